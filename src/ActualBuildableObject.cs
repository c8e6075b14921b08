using UnityEngine;

public class ActualBuildableObject : MonoBehaviour
{
    public GameObject LumperThatWillBuild;
    public MeshRenderer[] Meshs;

    void Start()
    {
        Meshs = GetComponentsInChildren<MeshRenderer>();
    }

    void OnTriggerEnter(Collider Col)
    {
        // Only the assigned lumper entering the trigger starts building; other colliders are
        // ignored.
        if (Col.gameObject == LumperThatWillBuild)
        {
            LumperThatWillBuild.GetComponent<Lumper>().StartBuilding();
        }
    }
}
