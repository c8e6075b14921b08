using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Player input: panning the camera rig, selecting units, moving them and placing buildings with
/// the mouse.
/// </summary>
public class CameraMove : MonoBehaviour {

    /// The transform referenced if for the translations of the camera.
    public Transform Target;
    public Camera MainCamera;

    /// The bool if it should start moving
    public bool startMoving;

    /// The Overall speed of the camera movement
    public float ScrollSpeed = 1;

    /// The future position of the camera.
    private Vector3 DirectionToMove;

    /// Test variable, no more use than that
    public Transform Test;

    /// The current selected target.
    public NavMeshAgent SelectedAgent;

    /// Checks if the player is allowed to build/has selected a worker (Lumper)
    public bool CouldBuild;

    /// The transform referenced for the moving 
    /// thing that shows where it will be built.
    public Transform BuildObject;

    /// Find The layers that we can check, to determine where to build, and what to select

    /// Also Checks if the players is allowed to, and if they are in proximity to a collider through 'AllowToBuild'
    public bool AllowToBuild = true;
    public LayerMask All;
    // Update is called once per frame
    void Update()
    {
        if (startMoving)
        {
            // Applied every frame while set, so speed depends on frame rate: ScrollSpeed 1 at 60
            // fps moves 60 units a second.
            Target.position += DirectionToMove;
        }

        RaycastHit Hit;

        if (CouldBuild)
        {
            // Ray length 1000 and mask All bound where the preview can be placed; triggers are
            // ignored so ranges and previews don't catch it.
            if (Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out Hit, 1000, All, QueryTriggerInteraction.Ignore))
            {
                BuildObject.position = new Vector3(Hit.point.x, Hit.point.y, Hit.point.z);

            }
        }
        //// Left Click to place Buildings, and Select Units.
        //// Check if we could build and if they aren't in any collider prox.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            /// if we have a worker selected, and said worker has a lumper script, build.
            if (CouldBuild && AllowToBuild && SelectedAgent.GetComponent<Lumper>() != null)
            {
                BuildObject.GetComponent<BuildObject>().Place();
                // Clearing the selection makes the next click select, not move, the busy worker.
                SelectedAgent = null;
            }
            else if (!CouldBuild || SelectedAgent.GetComponent<Lumper>() == null)
            {
                if (Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out Hit, 1000, All, QueryTriggerInteraction.Ignore))
                {
                    /// if the raycast is succesfull, found if we have an agent selected already.
                    /// If it's not null, Send the selectd unit to the place of the clicked point.

                    if (SelectedAgent != null)
                    {
                        // Test only marks the clicked point; the agent's destination is taken from
                        // it.
                        Test.position = new Vector3(Hit.point.x, Hit.point.y, Hit.point.z);
                        SelectedAgent.ResetPath();
                        SelectedAgent.SetDestination(Test.position);
                        // Clears any stop set elsewhere so the new path is followed.
                        SelectedAgent.isStopped = false;
                    }
                    else
                    {
                        /// See if we have somethinf that is allowed to be selected, if we are
                        /// Inded in a playerUnit.

                        if (Hit.collider.GetComponent<SelectAble>() != null && Hit.collider.GetComponent<SelectAble>().CanBeSelectable && Hit.collider.CompareTag("PlayerUnit"))
                        {
                            SelectedAgent = Hit.collider.gameObject.GetComponent<NavMeshAgent>();
                        }
                    }
                }
            }
        }
        /// On Right Click, deselect units, and toggle the build on and off.
        if (Input.GetKeyDown(KeyCode.Mouse1))
        {

            /// Check if we have a selectedAgent, and we have at the very least selected the right unit.
            if (SelectedAgent != null)
            {
                // Build mode toggles only for an agent whose object name is exactly this string;
                // clones or renamed objects won't match.
                if (SelectedAgent.name == "U@__Lumper")
                {
                    CouldBuild = !CouldBuild;
                    if (CouldBuild)
                    {
                        BuildObject.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Leaving build mode also deselects; the preview object stays active.
                        SelectedAgent = null;
                    }
                }
                else
                {
                    /// If not a Lumper + 'not selecting', make the selected agent equal to null again.
                    SelectedAgent = null;
                }
            }
        }

    }

    /// <summary>
    /// Move The camera position based on the direction chosen. And if true, opposite the direction in the vector3 asswell.
    /// </summary>
    /// <param name="Opposite"></param>
    public void MoveForward(bool Opposite)
    {
        startMoving = true;
        // Direction is sampled once; if Target turns during movement, this keeps the old heading
        // until called again.
        DirectionToMove = (!Opposite) ?
                            Target.forward :
                            -Target.forward;

        DirectionToMove *= ScrollSpeed;


    }
    public void MoveSidewise(bool Opposite)
    {
        startMoving = true;
        DirectionToMove = (!Opposite) ?
                            Target.right :
                            -Target.right;

        DirectionToMove *= ScrollSpeed;

    }

    /// <summary>
    /// Stop the camera from moving.
    /// </summary>
    public void StopMoving()
    {
        startMoving = false;
    }
}
