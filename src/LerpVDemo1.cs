/*
 * Ramps five lights' intensity from 0 to 8, each showing one option: Flicker, Rewind, a printing
 * Actions callback, Looping and UseSpeed.
 */
using UnityEngine;

public class LerpVDemo1 : MonoBehaviour
{
    public Light Example1;
    public Light Example2;
    public Light Example3;
    public Light Example4;
    public Light Example5;

    void Start()
    {
        ValdeVan.Lerp.Start(0f, 8f, 8, (x) => { Example1.intensity = x; }, ValdeVan.Option.Flicker(1, -1, true, false));

        ValdeVan.Lerp.Start(0f, 8f, 4, (x) => { Example2.intensity = x; }, ValdeVan.Option.Rewind(true, 0, 0));

        ValdeVan.Lerp.Start(0f, 8f, 8, (x) => { Example3.intensity = x; }, ValdeVan.Option.Actions(() => { print("FINISHED!!!!"); }));

        ValdeVan.Lerp.Start(0f, 8f, 8, (x) => Example4.intensity = x, ValdeVan.Option.Looping(2, 0, true));

        ValdeVan.Lerp.Start(0f, 8f, 4, (x) => Example5.intensity = x, ValdeVan.Option.UseSpeed());
    }

}
