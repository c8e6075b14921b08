using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Worker unit that walks to a placed structure template, tints it from clear to green over 10
/// seconds, then swaps it for the real building. Needs NavMeshAgent and SelectAble on the same
/// object.
/// </summary>
public class Lumper: MonoBehaviour {

    public Material TemplateMaterial;
    private Material BuildMaterial;

    ActualBuildableObject BuildObject;

    GameObject BuildingToBuild;
    GameObject BuildingType;

    NavMeshAgent Agent;
    SelectAble SelectionManager;

    public ParticleSystem HealBeam;
    public Transform Turret;

    ValdeVan.LerpV OpacityLerp;
    ValdeVan.LerpV TurretLerp;
    ValdeVan.LerpV FinishLerp;

    void Start () {

        /// Make the build-material the same as the 
       /// TempMaterial, and return it to a Opacity of 0.
        BuildMaterial = new Material(TemplateMaterial);
        // A per-instance copy, so fading one worker's template leaves TemplateMaterial and other
        // workers' templates untouched.
        BuildMaterial.name += " temp";

        OpacityLerp = ValdeVan.Lerp.ReserveV();

        /// Get All Neccesary References
        Agent = GetComponent<NavMeshAgent>();
        SelectionManager = GetComponent<SelectAble>();

        TurretLerp = ValdeVan.Lerp.ReserveV();
        // Alpha 0 makes an assigned template start invisible until StartBuilding fades it in.
        BuildMaterial.SetColor("_Color", new Color(0, 1f, 0, 0));

        FinishLerp = ValdeVan.Lerp.ReserveV();
        // Construction ends only through this callback, when the 10 second FinishLerp runs out.
        FinishLerp.LerpEndFunction = () =>
        {
            FinishConstruction();
        };

    }

    public void StartBuilding()
    {

        /// Stop moving when worker reaches Building
        Agent.ResetPath();
        HealBeam.Play();

        /// Make the Build Object Slowl Become opaque when built 
        ValdeVan.Lerp.InsertAndStart(OpacityLerp, () =>
        {
            /// Sets The Opacity of the build material over 10 seconds.
            ValdeVan.Lerp.Start(new Color(0, 1, 0, 0), Color.green, 10, (x) =>
            {
                BuildMaterial.SetColor("_Color", x);
            });
        });
        // Keep this equal to the opacity lerp's 10 seconds so the building appears just as the
        // template becomes fully green.
        FinishLerp.TimeToTake = 10;
        FinishLerp.start();

        ValdeVan.Lerp.Insert(TurretLerp);
        /// Sets the turrets rotation to look at the object.
        ValdeVan.Lerp.Start(Turret.transform.rotation, Quaternion.LookRotation(Turret.transform.position - BuildingToBuild.transform.position), 0.25f, (x) =>
        {
            Turret.rotation = x;
        });
    }

    /// <summary>
    /// Precondition: InputObject must carry ActualBuildableObject, or BuildObject is null and the
    /// loop below throws.
    /// </summary>
    public void BuildingGiven(GameObject InputObject, GameObject Type)
    {
        /// Get and set Room Reference. Get The Rooms
        /// Buildable Script.

        BuildingToBuild = InputObject;
        BuildingType = Type;

        BuildObject = BuildingToBuild.GetComponent<ActualBuildableObject>();

        /// When a Room is given, change the meshs material to the build version.
        /// set the agents destination on the room, and lock the selectionmanager.
        for (int i = 0; i < BuildObject.Meshs.Length; i++)
        {
            BuildObject.Meshs[i].material = BuildMaterial;
        }
        Agent.destination = BuildingToBuild.transform.position;
        // The worker can't be reselected until FinishConstruction, so no new order can replace
        // BuildingToBuild mid-build.
        SelectionManager.CanBeSelectable = false;
    }

    public void FinishConstruction()
    {
        // Spawn before Destroy, because Destroy takes effect at frame end and the template's
        // transform is still read here.
        Instantiate(BuildingType, BuildingToBuild.transform.position, BuildingToBuild.transform.rotation);
        Destroy(BuildingToBuild);

        SelectionManager.CanBeSelectable = true;

        HealBeam.Stop();

        ValdeVan.Lerp.Start(Turret.localRotation, Quaternion.identity, 0.25f, (x) =>
       {
           Turret.localRotation = x;
       });
        // Reset to clear so the shared BuildMaterial starts invisible on the next assignment.
        BuildMaterial.SetColor("_Color", new Color(0, 1, 0, 0));
    }

}
