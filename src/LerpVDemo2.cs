using UnityEngine;
using ValdeVan;
using TMPro;

/// <summary>
/// Starts every demo lerp once. Each callback writes into an inspector field, so any field left
/// unassigned fails only when its callback first runs.
/// </summary>
public class LerpVDemo2 : MonoBehaviour
{
    public Light Example1;
    public Light Example2;
    public Transform Example3;
    public Transform Example4;
    public Transform Example5;
    public Material Example5Material;
    public Texture Example5StartTexture;
    public Texture Example5EndTexture;
    public AnimationCurve Example6Curve;
    public AnimationCurve StartCurve;
    public AnimationCurve EndCurve;

    public Light Example7;
    public Light Example8;

    // Start is called before the first frame update
    void Start()
    {
        //Example 1: This will change the intensity of a light from 0 to 8 in 8 seconds,  then rewind or reverse back to 0 in 8 second.
        ValdeVan.Lerp.Start(0.0f, 8.0f, 8.0f,
            (x) =>
            {
                Example1.intensity = x;
            },
            ValdeVan.Option.Looping(2));

        //Example 2: This does the same thing as above but we are using lerp speeds not times.   This means in other words the transformation between red and green would take four seconds.
        ValdeVan.Lerp.Start(Color.green, Color.red, 4.0f,
            (v) =>
            {
                Example2.color = v;
            },
            ValdeVan.Option.UseSpeed(), ValdeVan.Option.Looping(2)
            );

        //!!?Where we start the LERP is important.   You need to be careful of anything that might override this in the start function of the object, 
        //or another script that moves it into position after the object is enabled.   One way to guarantee it is just to put the transform's location/rotation/etc
        //into the 'first' position.   If you do this you should not get any undsired effects.

        //Example 3: Simple Lerp.  Change position of a transform moving it from -8,3,0 to 8,3,0 and back again over 3 seconds.
        ValdeVan.Lerp.Start(new Vector3(-8.0f, 3.0f, 0.0f), new Vector3(8.0f, 3.0f, 0.0f), 3.0f,
            (v) =>
            {
                Example3.position = v;
            },
            ValdeVan.Option.Looping(1)
            );

        //Example 3b:  Same as above except this time we use the speed.
        ValdeVan.Lerp.Start(new Vector3(-8.0f, 5.0f, 0.0f), new Vector3(8.0f, 5.0f, 0.0f), 10.0f,
            (v) =>
            {
                Example4.position = v;
            },
            ValdeVan.Option.Looping(2), ValdeVan.Option.UseSpeed()
            );

        //Example 3c:  .... changes a float3... lets spin around all axis.
        ValdeVan.Lerp.Start(Vector3.zero, Vector3.one * 90.0f, 100.0f,
            (v) =>
            {
                // Example4 is also moved by Example 3b. This lerp writes only its rotation, so the
                // two do not overwrite each other.
                Example4.eulerAngles = v;
            },
            ValdeVan.Option.Looping(2), ValdeVan.Option.UseSpeed()
            );

        //Example 4: rotation using quaternions.
        ValdeVan.Lerp.Start(Quaternion.identity, Quaternion.Euler(Vector3.one * 90.0f), 0.5f,
            (v) =>
            {
                // Both ends are quaternions, so the spin goes from no rotation to 90 degrees on
                // every axis.
                Example5.rotation = v;
            },
            ValdeVan.Option.Looping(1)
            );

        //Example 5: Metallic material setting.
        ValdeVan.Lerp.Start(0.0f, 1.0f, 1.0f,
            (x) =>
            {
                // Examples 5 to 10 all write to the same material, each to a different property.
                // The offset, scale and texture lerps all act on "_MainTex".
                Example5Material.SetFloat("_Metallic", x);
            },
            ValdeVan.Option.Looping(2)
            );

        //Example 6:  Emission setting.
        ValdeVan.Lerp.Start(Color.black, new Color(0.0f, 0.05f, 0.05f), 3.0f,
            (x) =>
            {
                Example5Material.SetColor("_EmissionColor", x);

            },
            ValdeVan.Option.Looping(2)
            );
        //In this instance on the material, the emission colour property is called '_EmissionColor' and
        //we lerp between black and a dark cyan colour.

        //Example 7: Change the smoothness/glossiness.
        ValdeVan.Lerp.Start(0.0f, 1.0f, 3.0f,
            (x) =>
            {
                Example5Material.SetFloat("_Glossiness", x);

            },
            ValdeVan.Option.Looping(2)
            );
        //Example 8: Texture Offset (used by UV decals for the asteroids).
        ValdeVan.Lerp.Start(Vector2.zero, Vector2.one * 2.0f, 2.0f,
            (x) =>
            {
                // An offset of 2 shifts the texture by two whole repeats, so the start and end
                // look the same where the texture tiles.
                Example5Material.SetTextureOffset("_MainTex", x);
            },
            ValdeVan.Option.Looping(2)
            );
        //Example 9: Texture Scale (used by UV decals for the asteroids).
        ValdeVan.Lerp.Start(Vector2.one * 0.1f, Vector2.one * 4.0f, 2.5f,
            (x) =>
            {
                // At a scale of 0.1 a tenth of the texture covers the surface; at 4 it repeats
                // four times.
                Example5Material.SetTextureScale("_MainTex", x);
            },
            ValdeVan.Option.Looping(2)
            );
        //Example 10: Swapping two textures. - rewind enabled.
        ValdeVan.Lerp.Texture(Example5StartTexture, Example5EndTexture, 2.0f,
            (x) =>
            {
                Example5Material.SetTexture("_MainTex", x);
            },
            ValdeVan.Option.Looping(1), ValdeVan.Option.Rewind(false)
        );

        //Example Curves: Doing lerps between animation curves.  Two different curves interpolated between eachother and output to a new curve.
        ValdeVan.Lerp.Curve(StartCurve, EndCurve, 3.0f,
            (x) =>
            {
                // The field is replaced by each curve the callback receives. StartCurve and
                // EndCurve are not assigned here.
                Example6Curve = x;
            },
            ValdeVan.Option.Looping(2)
            );

        //Example 11: Crossfade between two lights, one gets brighter as the other one dims.
        ValdeVan.Lerp.Start(0.0f, 4.0f, 1.0f,
            (x) =>
            {
                Example7.intensity = x;
                // The two intensities always add up to 4, so total light stays level. At x = 1 the
                // lights are 1 and 3.
                Example8.intensity = 4.0f - x;
            },
            ValdeVan.Option.Looping(2)
            );

        //Having an alternative lerp when it has finished my be easier
        ValdeVan.Lerp.Trigger(3.0f,
            ValdeVan.Option.Actions(()=>
            {
                print("Lerp Finished!");
            }, () =>
            {
                print("Rewind Finished!!");
            }),
            ValdeVan.Option.Looping(2)
        );
    }
}
