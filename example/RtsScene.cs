using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Scene "rts": the strategy game. A camera rig looks straight down on the ground; the player
    /// selects the worker, moves it, places a building, has the factory build a unit and pans the
    /// camera, while the power generator runs and a player turret shoots the enemy units in range.
    /// Its builders are public: the tests build their objects with them.
    /// </summary>
    public static class RtsScene
    {
        /// <summary>
        /// Set by Rig; Aim and Click need Rig to have run first.
        /// </summary>
        static Camera cam;

        public static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = null)
        {
            GameObject go = new GameObject(name);
            // The parent is set without keeping world position, so the localPosition below is
            // relative to the parent.
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            if (tag != null)
                go.tag = tag;
            return go;
        }

        /// <summary>A box collider standing on the object's pivot.</summary>
        public static Collider Box3(GameObject go, Vector3 size, bool trigger = false)
        {
            Collider c = go.AddComponent<Collider>();
            c.size = size;
            // The centre at half the height puts the base on the pivot: size.y 2 gives centre y 1
            // and spans 0 to 2.
            c.center = new Vector3(0, size.y / 2, 0);
            c.isTrigger = trigger;
            return c;
        }

        static ParticleSystem Beam(Transform parent) { return Make("Beam", Vector3.zero, parent).AddComponent<ParticleSystem>(); }

        /// <summary>Prefabs live under an inactive root until copied.</summary>
        public static Transform Prefabs()
        {
            Transform prefabs = Make("Prefabs", Vector3.zero).transform;
            prefabs.gameObject.SetActive(false);
            return prefabs;
        }

        /// <summary>The ground and the camera rig, 50 above it, its camera looking straight down.</summary>
        public static CameraMove Rig()
        {
            // Pivot at y -1 and height 1 make the box span -1 to 0, so its top is the plane y 0
            // where everything stands.
            Box3(Make("Ground", new Vector3(0, -1, 0)), new Vector3(200, 1, 200));
            GameObject rig = Make("CameraRig", new Vector3(0, 50, 0));
            cam = Make("Main Camera", Vector3.zero, rig.transform, "MainCamera").AddComponent<Camera>();
            // 90° about x points the camera straight down. Screen up is then world +z, which Aim
            // relies on.
            cam.transform.localRotation = Quaternion.Euler(90, 0, 0);
            CameraMove control = rig.AddComponent<CameraMove>();
            control.Target = rig.transform;
            control.MainCamera = cam;
            control.Test = Make("ClickMarker", Vector3.zero).transform;
            // ~0 sets every layer bit.
            control.All = ~0;
            return control;
        }

        /// <summary>Points the mouse at a world point on the ground, as seen by the camera looking down.</summary>
        public static void Aim(Vector3 p)
        {
            // h is the camera's height above the point. The visible half height on the ground is
            // h·tan(fov/2), and the half width is that times the aspect. Example: camera at (0,
            // 50, 0) with fov 60 gives a half height of 28.9, so z = 10 maps to (10/28.9 + 1)/2 =
            // 0.673 of the screen height. The formula holds only while the rig has no yaw.
            float h = cam.transform.position.y - p.y, tan = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            Input.mousePosition = new Vector3(((p.x - cam.transform.position.x) / (h * tan * aspect) + 1) * Screen.width / 2,
                ((p.z - cam.transform.position.z) / (h * tan) + 1) * Screen.height / 2, 0);
        }

        public static void Click(int button, Vector3 p)
        {
            Aim(p);
            Input.SetMouseButton(button, true);
            // One frame runs with the button down so the scripts see the press; the release shows
            // up on the next frame.
            Scene.RunFrame(Program.Step);
            Input.SetMouseButton(button, false);
        }

        public static void Press(KeyCode key)
        {
            Input.PressKey(key);
            Scene.RunFrame(Program.Step);
            Input.ReleaseKey(key);
        }

        /// <summary>A selectable player unit that walks at 5.</summary>
        public static GameObject Unit(string name, Vector3 position)
        {
            GameObject unit = Make(name, position, null, "PlayerUnit");
            Box3(unit, new Vector3(2, 2, 2));
            unit.AddComponent<NavMeshAgent>().speed = 5;
            unit.AddComponent<SelectAble>();
            return unit;
        }

        public static Lumper Worker(Vector3 position)
        {
            GameObject worker = Unit("U@__Lumper", position);
            Lumper lumper = worker.AddComponent<Lumper>();
            lumper.TemplateMaterial = new Material(Shader.Find("Standard"));
            lumper.HealBeam = Beam(worker.transform);
            lumper.Turret = Make("Turret", new Vector3(0, 2, 0), worker.transform).transform;
            return lumper;
        }

        /// <summary>Building, its template and the preview that follows the mouse in build mode.</summary>
        public static BuildObject Preview(CameraMove control, Transform prefabs)
        {
            GameObject building = Make("Building", Vector3.zero, prefabs);
            Box3(building, new Vector3(4, 3, 4));
            GameObject template = Make("Template", Vector3.zero, prefabs);
            // The new centre of 1.5 makes the trigger span y 0.5 to 2.5 instead of 0 to 2.
            Box3(template, new Vector3(4, 2, 4), true).center = new Vector3(0, 1.5f, 0);
            template.AddComponent<ActualBuildableObject>().Meshs = new[] { Make("Shell", Vector3.zero, template.transform).AddComponent<MeshRenderer>() };
            GameObject preview = Make("BuildPreview", Vector3.zero);
            Box3(preview, new Vector3(4, 2, 4), true).center = new Vector3(0, 1.5f, 0);
            BuildObject build = preview.AddComponent<BuildObject>();
            build.Type = building;
            build.PlaceObject = template;
            build.PlayerControl = control;
            build.BuildObjectMaterial = new Material(Shader.Find("Transparent"));
            // Hidden until build mode shows it.
            preview.SetActive(false);
            control.BuildObject = preview.transform;
            return build;
        }

        /// <summary>The player's stats and texts.</summary>
        public static PlayerStats Stats()
        {
            GameObject stats = Make("PlayerStats", Vector3.zero);
            PlayerStats player = stats.AddComponent<PlayerStats>();
            player.Text1 = Make("Text1", Vector3.zero, stats.transform).AddComponent<Text>();
            player.Text2 = Make("Text2", Vector3.zero, stats.transform).AddComponent<Text>();
            return player;
        }

        public static Power Generator(Vector3 position)
        {
            GameObject generator = Make("PowerGenerator", position);
            Power power = generator.AddComponent<Power>();
            power.Top = Make("Top", new Vector3(0, 4, 0), generator.transform).transform;
            power.Paddle = Make("Paddle", new Vector3(2, 1, 0), generator.transform).transform;
            power.LerpCurvePaddle = AnimationCurve.Linear(0, 0, 1, 1);
            // The flash rises from 0 to full at the half point and falls back to 0.
            power.LerpCurveLight = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            power.LightToFlash = Make("Flash", new Vector3(0, 5, 0), generator.transform).AddComponent<Light>();
            return power;
        }

        /// <summary>The factory at (20, 0, 20): the unit it builds rides on the lifter, then slides to the rally point.</summary>
        public static Factory BuildFactory(Transform prefabs)
        {
            GameObject unit = Make("Unit", Vector3.zero, prefabs, "PlayerUnit");
            Box3(unit, new Vector3(2, 2, 2));
            unit.AddComponent<NavMeshAgent>();
            unit.AddComponent<Rigidbody>();
            unit.AddComponent<SelectAble>();
            // Children are local to the factory: the rally point lands at world (20, 0, 5) and the
            // gates at z 15.
            Transform factoryT = Make("Factory", new Vector3(20, 0, 20)).transform;
            Factory factory = factoryT.gameObject.AddComponent<Factory>();
            factory.FactoryRallyPoint = Make("RallyPoint", new Vector3(0, 0, -15), factoryT).transform;
            factory.GateLeft = Make("GateLeft", new Vector3(-3, 0, -5), factoryT).transform;
            factory.GateRight = Make("GateRight", new Vector3(3, 0, -5), factoryT).transform;
            factory.GateSwingAmmout = new Vector3(0, 90, 0);
            factory.LightCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            factory.EndLightCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.5f), new Keyframe(1, 0));
            factory.LightRotationHelper = Make("LightArm", new Vector3(0, 8, 0), factoryT).transform;
            factory.FactoryLight = Make("Light", Vector3.zero, factory.LightRotationHelper).AddComponent<Light>();
            factory.LightSwingAmmoutMin = new Vector3(-30, 0, 0);
            factory.LightSwingAmmoutMax = new Vector3(30, 0, 0);
            factory.Lifter = Make("Lifter", new Vector3(0, 2.5f, 0), factoryT).transform;
            factory.Lathes = Make("Lathes", Vector3.zero, Make("LatheRail", Vector3.zero, factoryT).transform).transform;
            factory.Max = new Vector3(2, 0, 0);
            factory.Min = new Vector3(-2, 0, 0);
            factory.HealBeam1 = Beam(factoryT);
            factory.HealBeam2 = Beam(factoryT);
            factory.BuildMaterial = new Material(Shader.Find("Transparent"));
            factory.TempInstantingObject = unit;
            factory.startPositionV3 = new Vector3(0, 0.5f, 0);
            factory.StartObjectParent = factory.Lifter;
            return factory;
        }

        /// <summary>A turret that sees 30 around and fires shells of 15 damage.</summary>
        public static Thumper Turret(Vector3 position, Transform prefabs, string tag = "PlayerUnit")
        {
            GameObject shell = Make("Shell", Vector3.zero, prefabs);
            // Both ~0 masks cover every layer.
            shell.AddComponent<Projectile>().All = ~0;
            GameObject turret = Make("Thumper", position, null, tag);
            // A 60x60 trigger reaches 30 on each side of the turret. That is the sight range in
            // the summary.
            Box3(turret, new Vector3(60, 10, 60), true);
            turret.AddComponent<NavMeshAgent>();
            Thumper thumper = turret.AddComponent<Thumper>();
            thumper.All = ~0;
            thumper.SightPoint = Make("Sight", new Vector3(0, 4, 0), turret.transform).transform;
            thumper.Turret = Make("Head", new Vector3(0, 3, 0), turret.transform).transform;
            thumper.Barrel = Make("Barrel", new Vector3(0, 1.5f, 0), thumper.Turret).transform;
            thumper.BarrelSection1 = Make("Section1", new Vector3(0, 0, -0.2f), thumper.Barrel).transform;
            thumper.BarrelSection2 = Make("Section2", new Vector3(0, 0, -0.15f), thumper.Barrel).transform;
            thumper.ProjectileSpawnPoint = Make("Muzzle", new Vector3(0, 0, -2), thumper.Barrel).transform;
            thumper.Projectile = shell;
            thumper.FireForce = 60;
            thumper.RecoilCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            thumper.RecoilCurve2 = AnimationCurve.Linear(0, 0, 1, 1);
            return thumper;
        }

        public static Health Enemy(Vector3 position, int maxHealth = 30, string name = "Enemy")
        {
            GameObject enemy = Make(name, position, null, "EnemyUnit");
            Box3(enemy, new Vector3(2, 3, 2));
            Health health = enemy.AddComponent<Health>();
            health.MaxHealth = maxHealth;
            return health;
        }

        static string V(Vector3 v) { return "(" + v.x.ToString("F1") + ", " + v.y.ToString("F1") + ", " + v.z.ToString("F1") + ")"; }

        public static void Run(float seconds)
        {
            if (seconds <= 0f)
                seconds = 40f;
            Transform prefabs = Prefabs();
            CameraMove control = Rig();
            Lumper lumper = Worker(new Vector3(-10, 0, 0));
            GameObject worker = lumper.gameObject;
            BuildObject build = Preview(control, prefabs);
            PlayerStats player = Stats();
            Generator(new Vector3(-30, 0, 20));
            Factory factory = BuildFactory(prefabs);

            // The player's turret and the enemy units within its range; 15 damage a shot.
            Thumper thumper = Turret(new Vector3(30, 0, -20), prefabs);
            GameObject wreck = Make("Wreck", Vector3.zero, prefabs);
            Health[] enemies = new Health[2];
            for (int i = 0; i < 2; i++)
            {
                // The enemies stand at x 45 and 53, 15 and 23 from the turret at x 30, both inside
                // its 30.
                enemies[i] = Enemy(new Vector3(45 + 8 * i, 0, -20), name: "Enemy" + (i + 1));
                enemies[i].DeathObject = wreck;
                // The second enemy has a gun part that shares its health.
                if (i == 1)
                    Make("Gun", new Vector3(0, 3, 0), enemies[i].transform).AddComponent<Health>().MaxHealth = 30;
            }

            int shots = 0;
            // Starts at the MaxHealth of 30 given to both enemies, so only real changes are
            // printed.
            int[] health = { 30, 30 };
            bool built = false, unitOut = false;
            string text1 = "", text2 = "";
            Action watch = () =>
            {
                // FindObjectsOfType skips inactive objects, so the shell prefab under the inactive
                // root is not counted. A drop in the count is only recorded, not printed.
                int n = UnityEngine.Object.FindObjectsOfType<Projectile>().Length;
                if (n > shots)
                    Console.WriteLine($"{Time.time,5:F2}s shot fired from {V(thumper.ProjectileSpawnPoint.position)}, barrel sections at z {thumper.BarrelSection1.localPosition.z:F2}/{thumper.BarrelSection2.localPosition.z:F2}");
                shots = n;
                for (int i = 0; i < 2; i++)
                {
                    // -1 marks an enemy whose object is gone, since a destroyed Unity object
                    // compares equal to null.
                    int now = enemies[i] == null ? -1 : enemies[i].currentHealth;
                    if (now != health[i])
                        Console.WriteLine($"{Time.time,5:F2}s " + (now < 0 ? $"Enemy{i + 1} destroyed, wreck left" : $"hit: Enemy{i + 1} health {health[i]} -> {now}"));
                    health[i] = now;
                }
                // GameObject.Find skips inactive objects, so the Building prefab under the
                // inactive root never matches.
                GameObject b = GameObject.Find("Building");
                if (!built && b != null)
                    Console.WriteLine($"{Time.time,5:F2}s building appeared at {V(b.transform.position)}, worker at {V(worker.transform.position)}");
                built |= b != null;
                GameObject u = GameObject.Find("Unit");
                // A unit counts as released once its NavMeshAgent is enabled. unitOut keeps this
                // to a single line.
                if (u != null && !unitOut && u.GetComponent<NavMeshAgent>().enabled)
                    Console.WriteLine($"{Time.time,5:F2}s new unit released at {V(u.transform.position)}, selectable {u.GetComponent<SelectAble>().CanBeSelectable}");
                unitOut |= u != null && u.GetComponent<NavMeshAgent>().enabled;
                // && binds tighter than ||, so each text is printed only on the frame it changes
                // to the given value.
                if (player.Text1.text != text1 && player.Text1.text == "YOU WON!" || player.Text2.text != text2 && player.Text2.text == "Thank you for playing.")
                    Console.WriteLine($"{Time.time,5:F2}s Text1 \"{player.Text1.text}\" Text2 \"{player.Text2.text}\"");
                text1 = player.Text1.text;
                text2 = player.Text2.text;
            };
            Action status = () => Console.WriteLine($"{Time.time,5:F2}s power {player.PlayersPower}, worker at {V(worker.transform.position)}");
            // ground is where the worker is sent at 1.5 s; site is where the building is placed at
            // 5 s.
            Vector3 ground = new Vector3(-10, 0, 10), site = new Vector3(-20, 0, 25);
            (float, Action)[] timeline =
            {
                (0.5f, status),
                (1f, () => { Click(0, worker.transform.position); Console.WriteLine($"{Time.time,5:F2}s click on worker: selected {control.SelectedAgent?.name}"); }),
                (1.5f, () => { Click(0, ground); Console.WriteLine($"{Time.time,5:F2}s click on ground {V(ground)}: worker sent"); }),
                (4f, () => { status(); Click(1, worker.transform.position); Console.WriteLine($"{Time.time,5:F2}s right-click: build mode {control.CouldBuild}"); }),
                (4.5f, () => { Aim(worker.transform.position + new Vector3(2, 0, 0)); }),
                (4.7f, () => { Console.WriteLine($"{Time.time,5:F2}s preview beside the worker, overlapping it: colour {build.BuildObjectMaterial.GetColor("_Color")}, may build {control.AllowToBuild}"); Aim(site); }),
                (5f, () => { Console.WriteLine($"{Time.time,5:F2}s preview at {V(build.transform.position)}: colour {build.BuildObjectMaterial.GetColor("_Color")}, may build {control.AllowToBuild}"); Click(0, site); Console.WriteLine($"{Time.time,5:F2}s click: template placed, build mode {control.CouldBuild}"); }),
                (6f, () => { Press(KeyCode.Backspace); Console.WriteLine($"{Time.time,5:F2}s Backspace: factory building, power {player.PlayersPower}"); }),
                (7f, () => Console.WriteLine($"{Time.time,5:F2}s lifter {V(factory.Lifter.localPosition)}, factory light {factory.FactoryLight.intensity:F2}")),
                (8f, () => { control.MoveForward(false); }),
                (8.5f, () => { control.StopMoving(); control.MoveSidewise(true); }),
                (9f, () => { control.StopMoving(); Console.WriteLine($"{Time.time,5:F2}s camera pan forward then left: rig at {V(control.transform.position)}"); }),
                (10f, status),
                (12f, () => Console.WriteLine($"{Time.time,5:F2}s worker building: heal beam {lumper.HealBeam.isPlaying}, template colour {GameObject.Find("Shell").GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color")}; factory lathes {V(factory.Lathes.localPosition)}, beams {factory.HealBeam1.isPlaying}")),
                (20f, status),
                (32.5f, () => Console.WriteLine($"{Time.time,5:F2}s new unit on the lifter at {V(GameObject.Find("Unit").transform.position)}, gates {factory.GateLeft.localEulerAngles.y:F0}/{factory.GateRight.localEulerAngles.y:F0}")),
                (33.5f, () => Console.WriteLine($"{Time.time,5:F2}s new unit riding at {V(GameObject.Find("Unit").transform.position)}, gates {factory.GateLeft.localEulerAngles.y:F0}/{factory.GateRight.localEulerAngles.y:F0}, factory clear to build {factory.FactoryClearToBuild}")),
                (seconds - 0.5f, () => { status(); Console.WriteLine($"{Time.time,5:F2}s factory clear to build {factory.FactoryClearToBuild}"); }),
            };
            // Put on the rig so the watch runs in LateUpdate every frame, after the scene's own
            // scripts.
            control.gameObject.AddComponent<Watcher>().Act = watch;
            // The last timeline entry fires at seconds - 0.5. With the 40 s default, that is after
            // the unit rides out at 33.5 s.
            Program.RunFrames(seconds, timeline);
        }

        /// <summary>Reports what changed, once per frame after the scripts have run.</summary>
        class Watcher : MonoBehaviour
        {
            public Action Act;
            void LateUpdate() { Act(); }
        }
    }
}
