/*
 * Runs a factory's unit build sequence as a chain of timed lerps. Pressing Backspace with the
 * factory clear and more than 250 power calls startBuildingUnit. That method starts the lights and
 * the lifter and, after a 1 s trigger on TimerLerp, calls startActualUnitBuilding. A 25 s trigger
 * then calls BuildingUnitEnding, which spawns the unit, and a further 1 s trigger calls
 * BuildingUnitAbsoluteEnd to move the unit out and swing the gates. FactoryClearToBuild blocks a
 * new build until GateClose has counted both gates rewinding, and UnitBuilt holds the spawned unit
 * only from its spawn until that point.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Factory : MonoBehaviour
{

    /// <summary>
    /// TimerLerp drives each of the three stage delays in turn: 1 s, then 25 s, then 1 s.
    /// </summary>
    ValdeVan.LerpV TimerLerp;
    ValdeVan.LerpV GateLerp1;
    ValdeVan.LerpV GateLerp2;
    ValdeVan.LerpV LightRotationLerp;
    ValdeVan.LerpV LightLerp1;
    ValdeVan.LerpV LightLerp2;
    ValdeVan.LerpV LatheLerp;

    public Transform FactoryRallyPoint;
    public Transform GateLeft;
    public Transform GateRight;
    public Vector3 GateSwingAmmout;
    /// <summary>
    /// Counts gate lerps that have finished rewinding; GateClose resets it to 0 when it reaches 2.
    /// </summary>
    int NumberOfGatesClosed;

    [Space(15)]
    public AnimationCurve LightCurve;
    public AnimationCurve EndLightCurve;
    public Transform LightRotationHelper;
    public Light FactoryLight;
    public Vector3 LightSwingAmmoutMin;
    public Vector3 LightSwingAmmoutMax;

    public Transform Lifter;
    public bool BuildingUnit;

    [Space(15)]
    public Transform Lathes;
    public Vector3 Max;
    public Vector3 Min;
    public ParticleSystem HealBeam1;
    public ParticleSystem HealBeam2;
    public Material BuildMaterial;
    GameObject UnitBuilt;

    public GameObject TempInstantingObject;
    public Vector3 startPositionV3;
    public Vector3 StartRotation;
    public Transform StartObjectParent;

    void Start()
    {
        // Starts the build material as green with alpha 0; startActualUnitBuilding raises the
        // alpha to 1, and BuildingUnitEnding sets it back to 0.
        BuildMaterial.SetColor("_Color", new Color(0, 1, 0, 0));

        TimerLerp = ValdeVan.Lerp.ReserveV();
        GateLerp1 = ValdeVan.Lerp.ReserveV();
        GateLerp2 = ValdeVan.Lerp.ReserveV();
        LightRotationLerp = ValdeVan.Lerp.ReserveV();
        LightLerp1 = ValdeVan.Lerp.ReserveV();
        LightLerp2 = ValdeVan.Lerp.ReserveV();
        LatheLerp = ValdeVan.Lerp.ReserveV();

        // Each gate calls GateClose when its rewind finishes, and the second of these calls ends
        // the build.
        GateLerp1.RewindEndFunction = () => { GateClose(); };
        GateLerp2.RewindEndFunction = () => { GateClose(); };

        // Starts the idle light swing on LightRotationLerp from zero toward LightSwingAmmoutMin;
        // its Actions callback calls LightSwing, which flips the target and restarts the same
        // lerp, so the swing keeps going back and forth.
        ValdeVan.Lerp.Insert(LightRotationLerp);
        ValdeVan.Lerp.Start(Vector3.zero, LightSwingAmmoutMin, 1, (x) => { LightRotationHelper.localRotation = Quaternion.Euler(x); },
            ValdeVan.Option.Rewind(), ValdeVan.Option.Actions(() => { LightSwing(); }));
    }


    void Update()
    {
        // Power must be strictly above 250: with 250 nothing happens, while with 251 a build
        // starts and leaves 1.
        if (Input.GetKeyDown(KeyCode.Backspace) && FactoryClearToBuild && StaticHelper.PlayerData.PlayersPower > 250)
        {
            startBuildingUnit();
            StaticHelper.PlayerData.PlayersPower -= 250;
        }
    }
    public bool FactoryClearToBuild = true;
    public void startBuildingUnit()
    {
        // Cleared here and set again only in GateClose, so Backspace presses during a build are
        // ignored.
        FactoryClearToBuild = false;
        BuildingUnit = true;
        ValdeVan.Lerp.InsertAndStart(LightLerp1, () =>
        {
            ValdeVan.Lerp.Start(0f, 5f, 3, (x) => { FactoryLight.intensity = x; },
            ValdeVan.Option.Interpolation(LightCurve));
        });

        ValdeVan.Lerp.InsertAndStart(LightLerp2, () =>
        {
            ValdeVan.Lerp.Start(FactoryLight.color, Color.red, 3, (x) => { FactoryLight.color = x; },
            ValdeVan.Option.Interpolation(LightCurve));
        });

        // Raises the lifter to y 12.5 over 1 s; BuildingUnitEnding lowers it to 2.5.
        ValdeVan.Lerp.Start(Lifter.localPosition, new Vector3(0, 12.5f, 0), 1, (x) => { Lifter.localPosition = x; },
        ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.sinLerp));

        ValdeVan.Lerp.Insert(LightRotationLerp);
        ValdeVan.Lerp.Start(Vector3.zero, LightSwingAmmoutMin, 1, (x) => { LightRotationHelper.localRotation = Quaternion.Euler(x); },
            ValdeVan.Option.Rewind(), ValdeVan.Option.Actions(() => { LightSwing(); }), ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.SmoothStep));

        // After 1 s on TimerLerp, the actual build stage begins.
        ValdeVan.Lerp.InsertAndStart(TimerLerp, () =>
        {
            ValdeVan.Lerp.Trigger(1, () =>
            {
                startActualUnitBuilding();
            });
        });
    }

    public void startActualUnitBuilding()
    {
        BuildingUnit = true;

        // LatheLerp is reset and flagged isReserved before each reinsertion, the same pattern that
        // BuildingUnitEnding uses for the light lerps.
        LatheLerp.Reset();
        LatheLerp.isReserved = true;
        ValdeVan.Lerp.Insert(LatheLerp);
        // Lathe swing: each finished run calls LatheEnd, which alternates the target between Max
        // and Min for as long as BuildingUnit is true.
        ValdeVan.Lerp.Start(Vector3.zero, Max, 1, (x) => { Lathes.localPosition = x; },
         ValdeVan.Option.Rewind(), ValdeVan.Option.Actions(() => { LatheEnd(); }), ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.SmoothStep));

        // Over 10 s the lathe assembly rises to y 6.5, and over 20 s the material alpha goes from
        // 0 to 1; both end before the 25 s trigger below.
        ValdeVan.Lerp.Start(Vector3.zero, new Vector3(0, 6.5f, 0), 10, (x) => { Lathes.parent.localPosition = x; }
        );

        ValdeVan.Lerp.Start(new Color(0,1,0,0), Color.green, 20, (x) => { BuildMaterial.SetColor("_Color", x); }
        );

        HealBeam1.Play();
        HealBeam2.Play();
        
        // The build ends after 25 s, which is longer than either of the two lerps above.
        ValdeVan.Lerp.InsertAndStart(TimerLerp, () =>
        {
            ValdeVan.Lerp.Trigger(25, () =>
            {
                BuildingUnitEnding();
            });
        });

    }

    public void BuildingUnitEnding()
    {
        BuildingUnit = false;
        // The light lerps are reset and reserved again so they can be reinserted, this time for
        // intensity 2.5 to 8 over 2.5 s and colour green to white over 1 s.
        LightLerp1.Reset();
        LightLerp1.isReserved = true;
        LightLerp2.Reset();
        LightLerp2.isReserved = true;

        ValdeVan.Lerp.InsertAndStart(LightLerp1, () =>
        {
            ValdeVan.Lerp.Start(2.5f, 8, 2.5f, (x) => { FactoryLight.intensity = x; },
            ValdeVan.Option.Interpolation(EndLightCurve));
        });

        ValdeVan.Lerp.InsertAndStart(LightLerp2, () =>
        {
            ValdeVan.Lerp.Start(Color.green, Color.white, 1, (x) => { FactoryLight.color = x; },
            ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.Lerp));
        });


        ValdeVan.Lerp.Start(Lifter.localPosition, new Vector3(0, 2.5f, 0), 1, (x) => { Lifter.localPosition = x; },
        ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.sinLerp));

        // Moves the lathes and their parent back to zero over 1 s; BuildingUnit was cleared above,
        // so LatheEnd stops alternating the swing.
        LatheLerp.Reset();
        LatheLerp.isReserved = true;
        ValdeVan.Lerp.Insert(LatheLerp);
        ValdeVan.Lerp.Start(Lathes.localPosition, Vector3.zero, 1, (x) => { Lathes.localPosition = x; },
         ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.SmoothStep));

        ValdeVan.Lerp.Start(Lathes.parent.localPosition, Vector3.zero, 1, (x) => { Lathes.parent.localPosition = x; }
        );

        HealBeam1.Stop();
        HealBeam2.Stop();

        // Sets the swing helper to zero and clears the quaternion data held by LightRotationLerp,
        // then restarts the idle swing from that zero rotation toward LightSwingAmmoutMin.
        LightRotationHelper.localRotation = Quaternion.Euler(Vector3.zero);
        LightRotationLerp.LerpData.startQuaternion = Quaternion.identity;
        LightRotationLerp.LerpData.endQuaternion = Quaternion.identity;
        LightRotationLerp.LerpData.returnQuaternion = null;
        ValdeVan.Lerp.Insert(LightRotationLerp);
        ValdeVan.Lerp.Start(LightRotationHelper.localRotation.eulerAngles, LightSwingAmmoutMin, 1, (x) => { LightRotationHelper.localRotation = Quaternion.Euler(x); },
            ValdeVan.Option.Rewind(), ValdeVan.Option.Actions(() => { LightSwing(); }));

        BuildMaterial.SetColor("_Color", new Color(0,1,0,0));

        // The new unit is spawned with its NavMeshAgent off and its Rigidbody kinematic and
        // without gravity. It is parented to StartObjectParent at the start pose and made
        // unselectable; ReleaseUnit and GateClose undo these settings later.
        UnitBuilt = Instantiate(TempInstantingObject);
        UnitBuilt.GetComponent<NavMeshAgent>().enabled = false;
        UnitBuilt.GetComponent<Rigidbody>().useGravity = false;
        UnitBuilt.GetComponent<Rigidbody>().isKinematic = true;
        UnitBuilt.transform.SetParent(StartObjectParent);
        UnitBuilt.transform.localPosition = startPositionV3;
        UnitBuilt.transform.localRotation = Quaternion.Euler(StartRotation);
        UnitBuilt.GetComponent<SelectAble>().CanBeSelectable = false;

        // After 1 s the unit is moved out and the gates open.
        ValdeVan.Lerp.InsertAndStart(TimerLerp, () =>
        {
            ValdeVan.Lerp.Trigger(1, () =>
            {
                BuildingUnitAbsoluteEnd();
            });
        });
    }

    public void BuildingUnitAbsoluteEnd()
    {
        // Moves the unit in world space to the rally point over 1.5 s, then calls ReleaseUnit.
        ValdeVan.Lerp.Start(UnitBuilt.transform.position, FactoryRallyPoint.position, 1.5f, (x) => { UnitBuilt.transform.position = x; },
        ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.SmootherStep), ValdeVan.Option.Actions(() => { ReleaseUnit(); })
        );

        // Each gate opens by GateSwingAmmout, mirrored for the right gate, and rewinds with its
        // own random value (0 to 0.1 on the left, 0.05 to 0.2 on the right); each rewind end calls
        // GateClose.
        ValdeVan.Lerp.InsertAndStart(GateLerp1, () =>
        {
           ValdeVan.Lerp.Start(Vector3.zero, GateSwingAmmout, 1, (x) => { GateLeft.localRotation = Quaternion.Euler(x); },
           ValdeVan.Option.Rewind(true, UnityEngine.Random.Range(0f,0.1f) , 2), ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.sinLerp));
        });

        ValdeVan.Lerp.InsertAndStart(GateLerp2, () =>
        {
            ValdeVan.Lerp.Start(Vector3.zero, GateSwingAmmout * -1, 1, (x) => { GateRight.localRotation = Quaternion.Euler(x); },
            ValdeVan.Option.Rewind(true, UnityEngine.Random.Range(0.05f,0.2f), 2), ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.sinLerp));
        });
    }

    public void ReleaseUnit()
    {
        // Detaches the unit from StartObjectParent, then hands its movement back to the
        // NavMeshAgent and to physics.
        UnitBuilt.transform.SetParent(null);
        UnitBuilt.GetComponent<NavMeshAgent>().enabled = true;
        UnitBuilt.GetComponent<Rigidbody>().isKinematic = false;
        UnitBuilt.GetComponent<Rigidbody>().useGravity = true;
    }

    public void LatheEnd()
    {
        if(BuildingUnit)
        {
            // Example: a run that ended at Max gets Min as its new end, and any other end value
            // gets Max.
            LatheLerp.LerpData.endVector3 = LatheLerp.LerpData.endVector3 == Max ? Min : Max;
            ValdeVan.Lerp.StartReservedV(LatheLerp);
        }
    }

    public void LightSwing()
    {
        // Same toggle between LightSwingAmmoutMin and LightSwingAmmoutMax, but with no
        // BuildingUnit guard, so the light swing keeps alternating.
        LightRotationLerp.LerpData.endVector3 = LightRotationLerp.LerpData.endVector3 == LightSwingAmmoutMin ? LightSwingAmmoutMax : LightSwingAmmoutMin;
        ValdeVan.Lerp.StartReservedV(LightRotationLerp);
    }

    public void GateClose()
    {
        // Called once per gate; only the second call finishes the build by resetting the counter,
        // making the unit selectable, dropping the UnitBuilt reference and allowing a new build.
        NumberOfGatesClosed++;
        if (NumberOfGatesClosed == 2)
        {
            NumberOfGatesClosed = 0;
            UnitBuilt.GetComponent<SelectAble>().CanBeSelectable = true;
            UnitBuilt = null;
            FactoryClearToBuild = true;
        }
    }
}
