using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static Example.RtsScene;

namespace UnityScripts.Tests
{
    /// <summary>The strategy game (jobs 9 to 16), built as the rts scene builds it: a camera looking straight down from 50 up.</summary>
    public class RtsTests : SceneTest
    {
        /// <summary>
        /// Tolerance of 1e-3 world units. The failure message carries the actual vector so a miss
        /// shows where it ended.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, actual.ToString());
        }

        // Job 9
        [Fact]
        public void CameraButtonsPanTheRig()
        {
            CameraMove control = Rig();
            // The expected end point assumes each Step moves ScrollSpeed units. Ten steps forward
            // give 10 × 0.5 = 5 on z, and four steps sideways give 4 × 0.5 = 2 toward −x.
            control.ScrollSpeed = 0.5f;
            control.MoveForward(false);
            Run(10 * Step);
            control.MoveSidewise(true);
            Run(4 * Step);
            control.StopMoving();
            // Half a second after StopMoving with no further change: the rig must not drift once
            // stopped, and its height stays at 50.
            Run(0.5f);
            Near(new Vector3(-2, 50, 5), control.Target.position);
        }

        // Job 10
        [Fact]
        public void ClickSelectsAUnitAndTheNextClickSendsItThere()
        {
            CameraMove control = Rig();
            GameObject unit = Unit("Tank", new Vector3(-10, 0, 0));
            // The first click comes only after a short run, so the new unit has been through its
            // first frames.
            Run(0.1f);
            Click(0, unit.transform.position);
            Assert.Same(unit.GetComponent<NavMeshAgent>(), control.SelectedAgent);
            Click(0, new Vector3(-10, 0, 10));
            // Enough time for the agent to cover the 10 units. control.Test is expected at the
            // clicked point too.
            Run(2.5f);
            Near(new Vector3(-10, 0, 10), control.Test.position);
            Near(new Vector3(-10, 0, 10), unit.transform.position);
            // A right click while a unit is selected clears the selection.
            Click(1, unit.transform.position);
            Assert.Null(control.SelectedAgent);
        }

        /// <summary>
        /// Selection needs both the "PlayerUnit" tag and CanBeSelectable. An enemy tag fails even
        /// when selectable.
        /// </summary>
        [Theory]
        [InlineData("PlayerUnit", true, true)]
        [InlineData("PlayerUnit", false, false)]
        [InlineData("EnemyUnit", true, false)]
        public void OnlyASelectablePlayerUnitIsSelected(string tag, bool selectable, bool selected)
        {
            CameraMove control = Rig();
            GameObject unit = Unit("Tank", new Vector3(5, 0, 5));
            unit.tag = tag;
            unit.GetComponent<SelectAble>().CanBeSelectable = selectable;
            Run(0.1f);
            Click(0, unit.transform.position);
            Assert.Equal(selected, control.SelectedAgent != null);
        }

        [Fact]
        public void RightClickTogglesBuildModeOnlyForTheLumperByName()
        {
            CameraMove control = Rig();
            control.BuildObject = Make("Preview", Vector3.zero).transform;
            // The preview starts hidden; entering build mode must show it.
            control.BuildObject.gameObject.SetActive(false);
            Lumper lumper = Worker(new Vector3(-10, 0, 0));
            Run(0.1f);
            Click(0, lumper.transform.position);
            Click(1, Vector3.zero);
            Assert.True(control.CouldBuild);
            Assert.True(control.BuildObject.gameObject.activeSelf);
            Click(1, Vector3.zero);
            Assert.False(control.CouldBuild);
            Assert.Null(control.SelectedAgent);
            // Under this name the same worker no longer enters build mode, yet the right click
            // still clears the selection.
            lumper.name = "Lumper(Clone)";
            Click(0, lumper.transform.position);
            Click(1, Vector3.zero);
            Assert.False(control.CouldBuild);
            Assert.Null(control.SelectedAgent);
        }

        // Job 11
        [Fact]
        public void APlacedBuildingIsBuiltByTheWorkerIn10Seconds()
        {
            CameraMove control = Rig();
            Lumper lumper = Worker(new Vector3(-10, 0, 0));
            BuildObject build = Preview(control, Prefabs());
            Run(0.1f);
            Click(0, lumper.transform.position);
            Click(1, Vector3.zero);

            // At x = −8 the preview overlaps both the worker at −10 and this rock, so it shows
            // half-transparent red and building is refused.
            Box3(Make("Rock", new Vector3(-8, 0, 3)), new Vector3(2, 2, 2));
            Aim(new Vector3(-8, 0, 0));
            Run(0.1f);
            Near(new Vector3(-8, 0, 0), build.transform.position);
            Assert.Equal(new Color(1, 0, 0, 0.5f), build.BuildObjectMaterial.GetColor("_Color"));
            Assert.False(control.AllowToBuild);
            // The worker leaves the preview but the rock still overlaps it.
            Aim(new Vector3(-6, 0, 0));
            Run(0.1f);
            Assert.Equal(new Color(1, 0, 0, 0.5f), build.BuildObjectMaterial.GetColor("_Color"));
            // Clicking while the preview is red places nothing, so no "Template" appears.
            Click(0, new Vector3(-6, 0, 0));
            Assert.Null(GameObject.Find("Template"));

            Aim(new Vector3(10, 0, 0));
            Run(0.1f);
            Assert.Equal(new Color(0, 1, 0, 0.5f), build.BuildObjectMaterial.GetColor("_Color"));
            // A green placement ends build mode. It locks the worker out of selection until the
            // building is done. The shell starts fully transparent.
            Click(0, new Vector3(10, 0, 0));
            Assert.False(control.CouldBuild);
            Assert.False(lumper.GetComponent<SelectAble>().CanBeSelectable);
            MeshRenderer shell = GameObject.Find("Shell").GetComponent<MeshRenderer>();
            Assert.Equal(0f, shell.sharedMaterial.GetColor("_Color").a);

            // By 3.5 s the worker has stopped short of the site at x = 10, between 6.5 and 7.1,
            // and is healing it.
            Run(3.5f);
            Assert.True(lumper.HealBeam.isPlaying);
            float stop = lumper.transform.position.x;
            Assert.InRange(stop, 6.5f, 7.1f);
            // At 8.6 s after placing, the shell is part-way faded in and the finished building
            // does not exist yet.
            Run(5f);
            Assert.InRange(shell.sharedMaterial.GetColor("_Color").a, 0.4f, 0.7f);
            Assert.Null(GameObject.Find("Building"));
            // By 13.6 s the building stands at the site and the template is gone. The worker has
            // stayed exactly where it stopped, its beam is off, and it can be selected again.
            Run(5f);
            Near(new Vector3(10, 0, 0), GameObject.Find("Building").transform.position);
            Assert.Null(GameObject.Find("Template"));
            Assert.Equal(stop, lumper.transform.position.x);
            Assert.False(lumper.HealBeam.isPlaying);
            Assert.True(lumper.GetComponent<SelectAble>().CanBeSelectable);
        }

        // Job 12, with the lifter's call that passed a null option.
        [Fact]
        public void BackspaceBuildsAUnitThatRidesToTheRallyPoint()
        {
            // The first press pays 250 of the starting power. The second press, made while the
            // factory is busy, must take nothing.
            PlayerStats stats = Stats();
            Factory factory = BuildFactory(Prefabs());
            Run(0.5f);
            Press(KeyCode.Backspace);
            Assert.Equal(250f, stats.PlayersPower);
            Run(1.1f);
            // 1.1 s after the press the lifter has risen to 12.5, compared to three decimals.
            Assert.Equal(12.5f, factory.Lifter.localPosition.y, 3);
            Press(KeyCode.Backspace);
            Assert.Equal(250f, stats.PlayersPower);
            Run(10f);
            // At 11.6 s both heal beams run, but no unit exists yet.
            Assert.True(factory.HealBeam1.isPlaying && factory.HealBeam2.isPlaying);
            Assert.Null(GameObject.Find("Unit"));
            Run(15.5f);
            // By 27.1 s the unit has spawned riding the lifter, parented to it, with its agent off
            // and its body kinematic.
            GameObject unit = GameObject.Find("Unit");
            Assert.Same(factory.Lifter, unit.transform.parent);
            Assert.False(unit.GetComponent<NavMeshAgent>().enabled);
            Assert.True(unit.GetComponent<Rigidbody>().isKinematic);
            Run(2.6f);
            // After 2.6 s more it stands at the rally point (20, 0, 5). It is detached, its agent
            // is back on and gravity applies.
            Near(new Vector3(20, 0, 5), unit.transform.position);
            Assert.Null(unit.transform.parent);
            Assert.True(unit.GetComponent<NavMeshAgent>().enabled);
            Assert.True(unit.GetComponent<Rigidbody>().useGravity);
            // The factory stays busy, and the new unit stays unselectable, for a while after the
            // drop; 3 s later both are released.
            Assert.False(factory.FactoryClearToBuild);
            Assert.False(unit.GetComponent<SelectAble>().CanBeSelectable);
            Run(3f);
            Assert.True(factory.FactoryClearToBuild);
            Assert.True(unit.GetComponent<SelectAble>().CanBeSelectable);
        }

        /// <summary>
        /// Exactly 250 is not enough. It takes nothing and leaves the factory clear. 251 pays 250,
        /// leaving 1, and makes the factory busy.
        /// </summary>
        [Theory]
        [InlineData(250f, 250f)]
        [InlineData(251f, 1f)]
        public void TheFactoryNeedsMoreThan250Power(float power, float left)
        {
            PlayerStats stats = Stats();
            stats.PlayersPower = power;
            Factory factory = BuildFactory(Prefabs());
            Run(0.1f);
            Press(KeyCode.Backspace);
            Assert.Equal(left, stats.PlayersPower);
            Assert.Equal(power == left, factory.FactoryClearToBuild);
        }

        // Job 13
        [Fact]
        public void PowerAdds100Every2Seconds()
        {
            PlayerStats stats = Stats();
            Power power = Generator(Vector3.zero);
            // Before the first 2 s tick the power is unchanged and the light is off, yet the top
            // and paddle already turn.
            Run(1.9f);
            Assert.Equal(500f, stats.PlayersPower);
            Assert.Equal(0f, power.LightToFlash.intensity);
            Assert.NotEqual(Quaternion.identity, power.Top.localRotation);
            Assert.NotEqual(Quaternion.identity, power.Paddle.localRotation);
            Run(0.3f);
            Assert.Equal(600f, stats.PlayersPower);
            Assert.True(power.LightToFlash.intensity > 0f);
            // Ticks at 2, 4 and 6 s: 500 + 3 × 100 = 800 by 6.2 s.
            Run(4f);
            Assert.Equal(800f, stats.PlayersPower);
        }

        // Job 14, with the second barrel section's recoil and the refire after ROF.
        [Fact]
        public void TheTurretAimsAtTheNearestHostileFiresAndRecoils()
        {
            Thumper thumper = Turret(Vector3.zero, Prefabs());
            Unit("Friend", new Vector3(-5, 0, 0));
            Health far = Enemy(new Vector3(0, 0, 15)), near = Enemy(new Vector3(10, 0, 0));
            Run(1.9f);
            // At 1.9 s the turret has not turned yet; the friendly unit nearer than both hostiles
            // never draws it.
            Assert.Equal(Quaternion.identity, thumper.Turret.localRotation);
            Run(0.6f);
            // The turret aims along −forward. The nearer hostile at x = 10 is chosen over the one
            // at z = 15.
            Near(Vector3.right, -thumper.Turret.forward);
            // One shot takes 15 from the hostile's 30, and both barrel sections are still
            // recoiled.
            Assert.Equal(15, near.currentHealth);
            Assert.InRange(thumper.BarrelSection1.localPosition.z, -0.85f, -0.25f);
            Assert.InRange(thumper.BarrelSection2.localPosition.z, -1.2f, -0.2f);
            Run(1f);
            // The refire a second later takes the last 15 and destroys the near hostile; the far
            // one is untouched.
            Assert.True(near == null);
            Assert.Equal(30, far.currentHealth);
        }

        // A wall hides the nearer hostile; it stays ignored on the next refresh, when nothing has moved.
        // The farther hostile's own part stands in the line of sight to its pivot, and it is still seen.
        [Fact]
        public void TheTurretTargetsOnlyHostilesInSight()
        {
            Thumper thumper = Turret(Vector3.zero, Prefabs());
            Box3(Make("Wall", new Vector3(5, 0, 0)), new Vector3(1, 10, 10));
            Enemy(new Vector3(10, 0, 0));
            Health far = Enemy(new Vector3(0, 0, 15), 1000);
            GameObject plate = Make("Plate", new Vector3(0, 0, -2), far.transform);
            // The plate is a child of the far hostile with its own Health, so hitting it still
            // counts as hitting that unit.
            Box3(plate, new Vector3(1, 2, 1));
            plate.AddComponent<Health>().MaxHealth = 1000;
            Run(2.5f);
            // Facing +z means the far hostile was chosen; the nearer one behind the wall is
            // ignored, and still is two seconds later.
            Near(Vector3.forward, -thumper.Turret.forward);
            Run(2f);
            Near(Vector3.forward, -thumper.Turret.forward);
            Assert.True(far.currentHealth < 1000);
        }

        // Job 15: the shot passes through a player unit and hits the enemy behind it.
        [Fact]
        public void AProjectilePassesPlayerUnitsAndDamagesEveryPartOfTheUnitItHits()
        {
            GameObject friend = Unit("Friend", new Vector3(5, 0, 0));
            Health friendHealth = friend.AddComponent<Health>();
            Health enemy = Enemy(new Vector3(10, 0, 0), 100);
            Health gun = Make("Gun", new Vector3(0, 3, 0), enemy.transform).AddComponent<Health>();
            gun.MaxHealth = 100;
            Box3(Make("Wall", new Vector3(14, 0, 0)), new Vector3(1, 5, 5));
            GameObject shot = Make("Shot", new Vector3(0, 1.5f, 0));
            // Forward points to −x, yet the shot must reach units at +x, so projectiles travel
            // along −forward, as the turret aims.
            shot.transform.rotation = Quaternion.LookRotation(Vector3.left);
            Projectile projectile = shot.AddComponent<Projectile>();
            // Every layer bit is set, so passing the friendly unit depends on the projectile
            // itself, not on the mask.
            projectile.All = ~0;
            projectile.Force = 20;
            Run(0.5f);
            Assert.Equal(100, friendHealth.currentHealth);
            // One hit takes 15 from the enemy and 15 from its child part.
            Assert.Equal(85, enemy.currentHealth);
            Assert.Equal(85, gun.currentHealth);
            // The shot is hidden on impact and destroyed half a second later.
            Assert.False(shot.activeSelf);
            Run(0.5f);
            Assert.True(shot == null);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AtZeroHealthTheWholeUnitDiesLeavingItsDeathObjectAndTheTurretsLerps(bool killedByTheHead)
        {
            Transform prefabs = Prefabs();
            Thumper thumper = Turret(new Vector3(0, 0, 0), prefabs, "EnemyUnit");
            Health health = thumper.gameObject.AddComponent<Health>();
            health.MaxHealth = 30;
            health.DeathObject = Make("Wreck", Vector3.zero, prefabs);
            Health head = thumper.Turret.gameObject.AddComponent<Health>();
            head.MaxHealth = 30;
            head.DeathObject = health.DeathObject;
            Run(0.5f);
            // Damage to the head reaches the unit's own Health: 30 − 20 = 10.
            head.Damage(20);
            Assert.Equal(10, health.currentHealth);
            Assert.NotNull(GameObject.Find("Thumper"));
            (killedByTheHead ? head : health).Damage(10);
            Run(Step);
            Assert.Null(GameObject.Find("Thumper"));
            Near(Vector3.zero, GameObject.Find("Wreck").transform.position);
            // After death the turret's lerps are stopped and back in the inactive pool, so none
            // keeps running on destroyed transforms.
            Assert.False(thumper.TargetRefreshLerp.isRunning);
            Assert.Contains(thumper.TargetRefreshLerp, ValdeVan.Lerp.InactiveLerpV);
            Assert.Contains(thumper.BarrelRecoilLerp2, ValdeVan.Lerp.InactiveLerpV);
        }

        // Job 16
        [Fact]
        public void OnceEveryEnemyIsGoneTheWinTextIsTyped()
        {
            PlayerStats stats = Stats();
            Health a = Enemy(new Vector3(0, 0, 10)), b = Enemy(new Vector3(0, 0, 20));
            Run(0.5f);
            Object.Destroy(a.gameObject);
            Run(1.5f);
            // One hostile left means no text yet.
            Assert.Equal("", stats.Text1.text);
            Object.Destroy(b.gameObject);
            Run(1.2f);
            // Within 1.2 s of the last hostile going, the first line is complete while the second
            // is still being typed.
            Assert.Equal("YOU WON!", stats.Text1.text);
            Assert.NotEqual("Thank you for playing.", stats.Text2.text);
            Run(2.6f);
            Assert.Equal("Thank you for playing.", stats.Text2.text);
            Assert.True(stats.Won);
        }
    }
}
