using UnityEngine;

/// <summary>
/// Placement preview that follows the mouse; it shows red while overlapping any trigger contact and
/// green otherwise.
/// </summary>
public class BuildObject : MonoBehaviour
{

    public GameObject Type;
    public GameObject PlaceObject;

    public CameraMove PlayerControl;

    public Material BuildObjectMaterial;

    void Start()
    {
        // Half-alpha green marks a free spot; the material asset is shared, so the colour applies
        // to every user of it.
        BuildObjectMaterial.SetColor("_Color", new Color(0, 1, 0, 0.5f));
        //// Set transparancy. Can't get CameraMove script to do so...

    }

    /// <summary>
    /// Gets the reference for the currently selected class, spawns the room at the clicked location.
    /// </summary>
    /// 
    Lumper TempScriptRef;
    GameObject TempObject;
    /// <summary>
    /// How many colliders overlap the preview now; placement is allowed again only when the last one leaves.
    /// </summary>
    int Overlaps;

    public void Place()
    {
        BuildObjectMaterial.SetColor("_Color", new Color(0, 1, 0, 0.5f));

        // Leaves build mode but resets AllowToBuild, since the preview is moved off and no exit
        // trigger may come.
        PlayerControl.CouldBuild = false;
        PlayerControl.AllowToBuild = true;

        TempScriptRef = PlayerControl.SelectedAgent.GetComponent<Lumper>();
        TempObject = Instantiate(PlaceObject, transform.position, transform.rotation);
        TempObject.GetComponent<ActualBuildableObject>().LumperThatWillBuild = PlayerControl.SelectedAgent.gameObject;
        // Precondition: the selected agent must have a Lumper, or TempScriptRef is null and this
        // call throws.
        TempScriptRef.BuildingGiven(TempObject, Type);
        // Parks the preview at (-10,-10,-10), away from the map until the next build mode.
        transform.position = Vector3.one * -10;
        TempScriptRef = null;
        TempObject = null;
    }

    /// <summary>
    /// === NON ESSENTIAL === But checks for collision events.
    /// </summary>
    /// <param name="col"></param>
    /// 
    private void OnTriggerEnter(Collider col)
    {
        // Any collider entering blocks placement until every overlapping collider has left.
        Overlaps++;
        PlayerControl.AllowToBuild = false;
        BuildObjectMaterial.SetColor("_Color", new Color(1, 0, 0, 0.5f));

    }

    private void OnTriggerExit(Collider col)
    {
        if (--Overlaps > 0)
            return;
        PlayerControl.AllowToBuild = true;
        BuildObjectMaterial.SetColor("_Color", new Color(0, 1, 0, 0.5f));

    }
}
