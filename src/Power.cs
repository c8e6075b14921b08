/*
 * Animates a power building and adds PowerGeneratedPerCycle to the player's power every 2 s. Three
 * reserved lerps restart themselves: TopLerp's end function restarts it with a new random duration
 * of 3 to 5 s, and PaddleLerp's end function restarts its 0.5 s spin. PowerIncrease is restarted
 * from AddPower after each 2 s trigger.
 */
using UnityEngine;

public class Power : MonoBehaviour
{
    public float PowerGeneratedPerCycle = 100;

    ValdeVan.LerpV PowerIncrease;
    ValdeVan.LerpV TopLerp;
    ValdeVan.LerpV PaddleLerp;

    public Transform Top;
    public Transform Paddle;

    public AnimationCurve LerpCurvePaddle;
    public AnimationCurve LerpCurveLight;
    public Light LightToFlash;

    void Start()
    {
        LightToFlash.intensity = 0;

        PowerIncrease = ValdeVan.Lerp.ReserveV();
        TopLerp = ValdeVan.Lerp.ReserveV();
        PaddleLerp = ValdeVan.Lerp.ReserveV();

        TopLerp.LerpEndFunction = () =>
        {
            TopLerp.TimeToTake = UnityEngine.Random.Range(3f, 5f);
            TopLerp.start(0f);
        };

        PaddleLerp.LerpEndFunction = () =>
        {
            PaddleLerp.start(0f);
        };

        ValdeVan.Lerp.InsertAndStart(TopLerp, () =>
        {
            // Top turns from 0 to 180 degrees, and its first duration is also random in the 3 to 5
            // s range.
            ValdeVan.Lerp.Start(Quaternion.Euler(Vector3.zero), Quaternion.Euler(new Vector3(0, 180, 0)), UnityEngine.Random.Range(3f, 5f), (x) =>
            { Top.localRotation = x; }
            );
        });

        ValdeVan.Lerp.Insert(PaddleLerp);
        ValdeVan.Lerp.Start(Vector3.zero, new Vector3(360, 0 , 0), 0.5f,
        (x) => { Paddle.localRotation = Quaternion.Euler(x); }, ValdeVan.Option.Interpolation(LerpCurvePaddle));

        ValdeVan.Lerp.InsertAndStart(PowerIncrease, ()=> 
        {
            ValdeVan.Lerp.Trigger(2, () => { AddPower(); });
        } 
        );
    }


    public void AddPower()
    {
        StaticHelper.PlayerData.PlayersPower += PowerGeneratedPerCycle;
        // Flashes the light to 8 over 0.3 s following LerpCurveLight, then restarts the 2 s timer.
        ValdeVan.Lerp.Start(0f, 8f, 0.3f, (x) => { LightToFlash.intensity = x; }, ValdeVan.Option.Interpolation(LerpCurveLight));
        PowerIncrease.start(0f);
    }
}
