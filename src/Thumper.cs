using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Turret unit: keeps a trigger-fed list of hostile units, picks the nearest on refresh every 2
/// seconds, aims each frame, and fires once per ROF seconds.
/// </summary>
public class Thumper: MonoBehaviour {
    /// Used to check if the units are going to be going out of there targets sight. 
    List<GameObject> UnitsInRange = new List<GameObject>();
    public float DistanceDifferenceAllowed = 0.25f;
    /// <summary>
    /// -100 never matches a real count, so the first GetTarget always allocates
    /// OldPostionsOfTargets.
    /// </summary>
    int OldArrayLength = -100;

    /// Used to assign a targeting class to all units. (look at how finds a target like slime.io)
    /// Also Used as an extra for targeting things out of sight.
    public string EnemyTag = "EnemyUnit";
    public string PlayerTag = "PlayerUnit";

    /// Structural Data
    /// ROF:  "Rate Of Fire". &&
    /// Weapon_Range: "Will be used for ability that incorporate the weapons range.
    public float ROF = 1;
    public float WeaponRange = 100;
    bool CanFire = true;
    /// <summary>
    /// World-space height added to the target point when aiming the barrel, e.g. 7.5 aims 7.5 units
    /// above the target's pivot.
    /// </summary>
    public float TargetHightMultiplier = 7.5F;

    [Space(15)]
    [Header("GameObject Data")]
    public Transform SightPoint;
    public Transform Turret;
    public Transform Barrel;
    public ValdeVan.LerpV TargetRefreshLerp;

    GameObject CurrentTarget;
    NavMeshAgent Agent;

    [Space(15)]
    [Header("Targeting Data.")]

    /// The overall Layers Used for the finding of targets by 
    /// the overall distance of it from all the targets Weapon.
    public LayerMask All;
    RaycastHit Hit;

    Vector3 OldPostion;
    Vector3[] OldPostionsOfTargets;
    float[] TempDistances;
    bool[] TempInSight;
    string TagForComparsion;


    [Space(15)]
    [Header("Projectile Data.")]

    /// Used for Instantiate Projectiles && Give them there force.
    public Transform ProjectileSpawnPoint;
    public GameObject Projectile;
    public float FireForce;
    public ValdeVan.LerpV FireLerp;

    [Space(15)]
    [Header("Recoil Data.")]
    public ValdeVan.LerpV BarrelRecoilLerp;
    public ValdeVan.LerpV BarrelRecoilLerp2;
    public AnimationCurve RecoilCurve;
    public AnimationCurve RecoilCurve2;

    public Transform BarrelSection1;
    public Transform BarrelSection2;

    void Start()
    {
        //// Get if i'm trageting the Player
        TagForComparsion = (gameObject.tag.ToString() == PlayerTag) ? TagForComparsion = EnemyTag : TagForComparsion = PlayerTag;

        /// Get Reference for movement, for following in the event i don't have a target.
        Agent = GetComponent<NavMeshAgent>();

        /// Reserves a lerp for continously checking if something is near the thumper.
        //(Not Generalized as much as it should);

        TargetRefreshLerp = ValdeVan.Lerp.ReserveV();
        // GetTarget calls TargetRefreshLerp.start() at its end, so this trigger keeps repeating
        // about every 2 seconds.
        ValdeVan.Lerp.InsertAndStart(TargetRefreshLerp, () =>
        {
            /// Finds the target in 2 seconds after falls.
            ValdeVan.Lerp.Trigger(2, () =>
            {
                GetTarget();
            });
        });

        /// Reserves a lerp for firing the thumpers projectile exactlly when done.
        FireLerp = ValdeVan.Lerp.ReserveV();
        // FireLerp turns CanFire from false to true over ROF seconds; with ROF 1, at most one shot
        // per second.
        FireLerp.TimeToTake = ROF;
        FireLerp.TypeToBeLerped = ValdeVan.TypeToLerp.Bool;

        /// Sets the LerpData for said lerp to true when thumper can fire.
        FireLerp.LerpData.startBool = false;
        FireLerp.LerpData.endBool = true;

        FireLerp.LerpData.returnBool = (x) =>
        {
            CanFire = x;
        };
        /// Fires the weapon when conditions are met.
        FireLerp.LerpEndFunction = () =>
        {
            // Fires right when the cooldown ends, if a target is still held.
            ClearToFire();
        };

        /// reserves a lerp for the two sections of the barrel used for recoil.
        /// The sections are independent as i want a overall jolting motion when fired.
        BarrelRecoilLerp = ValdeVan.Lerp.ReserveV();
        BarrelRecoilLerp.LerpData.startVector3 = new Vector3(0, 0, -0.9F);
        BarrelRecoilLerp.LerpData.endVector3 = new Vector3(0, 0, -0.2F);
        BarrelRecoilLerp.LerpCurve = RecoilCurve;
        BarrelRecoilLerp.TypeToBeLerped = ValdeVan.TypeToLerp.Vector3;
        BarrelRecoilLerp.Interpolation = ValdeVan.TypeOfInterpolation.CustomCurveDriven;

        // Recoil lasts the whole fire interval, so the barrel settles back just as the next shot
        // becomes possible.
        BarrelRecoilLerp.TimeToTake = ROF;
        BarrelRecoilLerp.LerpData.returnVector3 = (x) =>
        {
            BarrelSection1.localPosition = x;
        };

        /// 'Section2' Version
        BarrelRecoilLerp2 = ValdeVan.Lerp.ReserveV();
        BarrelRecoilLerp2.LerpData.startVector3 = new Vector3(0, 0, -1.25F);
        BarrelRecoilLerp2.LerpData.endVector3 = new Vector3(0, 0, -0.15F);
        BarrelRecoilLerp2.LerpCurve = RecoilCurve2;

        BarrelRecoilLerp2.TypeToBeLerped = ValdeVan.TypeToLerp.Vector3;
        BarrelRecoilLerp2.Interpolation = ValdeVan.TypeOfInterpolation.CustomCurveDriven;

        BarrelRecoilLerp2.TimeToTake = ROF;
        BarrelRecoilLerp2.LerpData.returnVector3 = (x) =>
        {
            BarrelSection2.localPosition = x;
        };
    }

    void Update()
    {
        /// Update the Turret and Barrels rotation to !!always!! Look at the target.
        /// The Plus 180 is based on my models facing direction (which is inconistent)
        /// There is a small diffrence in the target, since the target could be mid air or in a building.

        if (CurrentTarget != null)
        {
            Turret.rotation = Quaternion.LookRotation(CurrentTarget.transform.position - Turret.position, Vector3.up);
            // Keeps only yaw and adds 180 so the turret stays level and the model's back-facing
            // mesh points at the target.
            Turret.rotation = Quaternion.Euler(0, Turret.rotation.eulerAngles.y + 180, 0);
            Barrel.rotation = Quaternion.LookRotation(CurrentTarget.transform.position + Vector3.up * TargetHightMultiplier - Barrel.position, Vector3.up);
            // Roll is cleared; pitch is kept so the barrel elevates toward the raised aim point.
            Barrel.rotation = Quaternion.Euler(Barrel.rotation.eulerAngles.x, Barrel.rotation.eulerAngles.y + 180, 0);
            ClearToFire();
        }
        else
        {
            // Snap back to rest only once, rather than writing the rotation every frame while
            // idle.
            if (Turret.localRotation != Quaternion.identity)
            {
                Turret.localRotation = Quaternion.identity;
                Barrel.localRotation = Quaternion.identity;
            }
        }
    }

    public void GetTarget()
    {
        /// Check if there is any target within the list. (How Items gets Added and removed from the list)
        if (UnitsInRange.Count > 0)
        {
            /// Initate new array with the amount of Units in range.

            if (UnitsInRange.Count != OldArrayLength)
            {
                // Reallocated only when the count changes; stored positions and sight results then
                // match by index only while list order is stable.
                OldPostionsOfTargets = new Vector3[UnitsInRange.Count];
                TempInSight = new bool[UnitsInRange.Count];
            }

            TempDistances = new float[UnitsInRange.Count];

            //// Loops through all amounts
            for (int i = 0; i < UnitsInRange.Count; i++)
            {
                //// If the reference isn't somehow null...
                if (UnitsInRange[i] != null)
                {
                    /// check if the difference between the old position, and the new one.
                    if (Vector3.Distance(OldPostion, transform.position) > DistanceDifferenceAllowed)
                    {
                        /// check if the thumper has lost sight of the target
                        if (Physics.Linecast(SightPoint.position, UnitsInRange[i].transform.position, out Hit, All, QueryTriggerInteraction.Ignore))
                        {
                            /// feel that there is a better to check this... as if some will be unexpected effect(Like the target will swtich sometimes)
                            if (Hit.collider.transform.root != UnitsInRange[i].transform.root)
                            {
                                TempInSight[i] = true;
                            }
                            else
                            {
                                TempInSight[i] = false;
                            }
                        }
                    }
                    else
                    {
                        //// Check if the target has moved past its distance difference allowance
                        if (Vector3.Distance(OldPostionsOfTargets[i], UnitsInRange[i].transform.position) > DistanceDifferenceAllowed)
                        {
                            /// check if the thumper has lost sight of the target
                            if (Physics.Linecast(SightPoint.position, UnitsInRange[i].transform.position, out Hit, All, QueryTriggerInteraction.Ignore))
                            {
                                /// feel that there is a better to check this... as if some will be unexpected effect(Like the target will swtich sometimes)
                                if (Hit.collider.transform.root != UnitsInRange[i].transform.root)
                                {
                                    TempInSight[i] = true;
                                }
                                else
                                {
                                    TempInSight[i] = false;
                                }
                            }
                        }
                    }

                    /// Sets the distance of the iterated unit to the thumpers position
                    TempDistances[i] = Vector3.Distance(UnitsInRange[i].transform.position, transform.position);

                    /// Sets the new Position to check for if said target moves outside the distance threshold.
                    OldPostionsOfTargets[i] = UnitsInRange[i].transform.position;
                }
                else
                {
                    /// if for some reason the target is null, make its distance INFINITY asff.
                    TempDistances[i] = Mathf.Infinity;
                    TempInSight[i] = false;
                }
            }
            //// Find the index of the nearest unit, based on the distance list.
            int TempIndex = MinValue(TempDistances);

            /// Find The nearest unit to the thumper whereby is also in sight.
            CurrentTarget = (TempIndex >= 0) ? UnitsInRange[TempIndex] : null;

            // Moves only when the agent has no path, so player move orders are not overridden.
            if (CurrentTarget != null && !Agent.hasPath)
            {
                /// I am very wary of this as i dont want the thumper to run up to the target idly.
                /// It will stay at the mid point of where the target is in respect to the targets place in the world..
                if (Vector3.Distance(transform.position, CurrentTarget.transform.position) > WeaponRange / 2)
                {
                    // Closes half the gap: a target 80 away with WeaponRange 100 is over 50, so
                    // the agent walks 40 toward it.
                    Agent.SetDestination(Vector3.MoveTowards(transform.position, CurrentTarget.transform.position, Vector3.Distance(CurrentTarget.transform.position, transform.position) / 2));
                }
            }
        }
        else
        {
            /// Nullify currenttarget if there is noting in the list.
            CurrentTarget = null;
        }


        /// Check if the targeting thing is null, and remove it frmo the list if it is so.
        for (int i = 0; i < UnitsInRange.Count; i++)
        {
            // Removing inside an ascending index loop skips the element right after each removed
            // one; the rest go on the next refresh.
            if (UnitsInRange[i] == null)
            {
                UnitsInRange.Remove(UnitsInRange[i]);
            }
        }
        /// Cache important data for need in the next iteration of the loop.
        OldPostion = transform.position;
        // Taken after removing nulls, so the next refresh compares against the cleaned count.
        OldArrayLength = UnitsInRange.Count;

        /// Restart the Lerp for self refreshing (self instantiating hehehehehehe).
        TargetRefreshLerp.start();
    }

    public void ClearToFire()
    {
        /// If when refreshing the target that there is a target, the thumper can fire.
        /// "Not as generalized as i would like".
        if (CanFire && CurrentTarget != null)
        {
            // Cleared before firing so Update calling every frame cannot fire twice before
            // FireLerp ends.
            CanFire = false;
            FireWeapon();
            FireLerp.start();
            BarrelRecoilLerp.start();
            BarrelRecoilLerp2.start();
        }
    }

    /// Instantiate a projectile and give it the right position and rotation (plus some force).
    void FireWeapon()
    {
        GameObject FireINstantiate = Instantiate(Projectile, ProjectileSpawnPoint.position, ProjectileSpawnPoint.rotation);
        // Parenting then zeroing local pose places the projectile exactly at the spawn point, and
        // unparenting keeps it from following the turret.
        FireINstantiate.transform.SetParent(ProjectileSpawnPoint);
        FireINstantiate.transform.localEulerAngles = Vector3.zero;
        FireINstantiate.transform.localPosition = Vector3.zero;
        FireINstantiate.transform.SetParent(null);
        FireINstantiate.GetComponent<Projectile>().Force = FireForce;
    }

    private void OnTriggerEnter(Collider Col)
    {
        /// Add Unit into Target list if it in the 'Compared' Tag. 
        if (Col.CompareTag(TagForComparsion))
        {
            UnitsInRange.Add(Col.gameObject);
        }
    }
    private void OnTriggerExit(Collider Col)
    {
        /// Remove Unit into target list it in the 'Compared' Tag and it's in the list.
        if (Col.CompareTag(TagForComparsion))
        {
            UnitsInRange.Remove(Col.gameObject);
        }
    }

    /// <summary>
    /// Returns the index of the smallest value whose TempInSight entry is false, or -1 if none;
    /// ties keep the lower index.
    /// </summary>
    int MinValue(float[] values)
    {
        float min = Mathf.Infinity;
        int index = -1;

        for (int i = 0; i < values.Length; i++)
        {
            float v = values[i];
            /// Check if the value is lower than infinity and if the unit is not "TempInSight".
            if (v < min && !TempInSight[i])
            {
                min = v;
                index = i;
            }
        }
        return index;
    }
}
