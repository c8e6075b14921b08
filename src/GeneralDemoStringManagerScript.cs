/*
 * Plays scripted UI text and light effects for a demo; each public method schedules its own set of
 * lerps and triggers when it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralDemoStringManagerScript : MonoBehaviour
{
  public Text WelcomeText;
  public Text InterpolationWarningText;
  public Light LightOne;
  public Light LightTwo;

  public void SmootherStepWarning()
  {
    // The warning fades in over 0.75 s, and the trigger types the message once that fade has
    // finished.
    ValdeVan.Lerp.Start(Color.clear, Color.black, 0.75f, (x) => { InterpolationWarningText.color = x; }, ValdeVan.Option.Rewind(true, 0, 5.5f));
    ValdeVan.Lerp.Trigger(0.75f, () =>
      ValdeVan.Lerp.String("", "The rotation interpolation at segments 5 to 8 is Smoother step", 0.5f, (x) => { InterpolationWarningText.text = x; }, true));
    // The font size grows from 14 to 50 and the text slides from (0, -10) toward (-50, -500), each
    // with its own Rewind settings.
    ValdeVan.Lerp.Start(14, 50, 1, (x) => { InterpolationWarningText.fontSize = x; },
    ValdeVan.Option.Rewind(true, 1.25f, 2.1f));
    ValdeVan.Lerp.Start(new Vector2(0, -10), new Vector2(-50, -500), 0.5f, (x) => { InterpolationWarningText.rectTransform.anchoredPosition = x; },
      ValdeVan.Option.Rewind(true, 1.35f, 2), ValdeVan.Option.Interpolation(ValdeVan.TypeOfInterpolation.cosLerp));
    // At 8 s the warning text is cleared.
    ValdeVan.Lerp.Trigger(8, () => { InterpolationWarningText.text = ""; });
  }
  public void WelcomeTextGo()// Explaining WelcomeText
  {
    // Timeline: typing starts at 0.5 s, the green to red colour looping starts at 1.75 s, and a
    // 0.25 s fade to clear starts at 6 s.
    ValdeVan.Lerp.Trigger(0.5f, () =>
      ValdeVan.Lerp.String("", "Welcome to this little demo. Enjoy the ride!!", 1, (x) => WelcomeText.text = x, true));
    ValdeVan.Lerp.Trigger(1.75f, () =>
      ValdeVan.Lerp.Start(Color.green, Color.red, 1, (x) => WelcomeText.color = x, ValdeVan.Option.Looping(4, 2)));

    ValdeVan.Lerp.Trigger(6f, () =>
      ValdeVan.Lerp.Start(Color.green, Color.clear, 0.25f, (x) => WelcomeText.color = x));
  }
  public void LightsGo() //Explaining the lights
  {
    // Each light cycles its colour and ramps its intensity from 2 to 2.1 with a Flicker option;
    // loop counts and flicker ranges differ per light.
    ValdeVan.Lerp.Start(Color.blue, Color.cyan, 0.5f, (x) => LightOne.color = x, ValdeVan.Option.Looping(2));

    ValdeVan.Lerp.Start(Color.black, Color.red, 0.5f, (x) => LightTwo.color = x, ValdeVan.Option.Looping(1));

    ValdeVan.Lerp.Start(2, 2.1f, 5, (x) => LightOne.intensity = x,
       ValdeVan.Option.Flicker(-0.5f, 0.5f), ValdeVan.Option.Looping(2));

    ValdeVan.Lerp.Start(2, 2.1f, 5, (x) => LightTwo.intensity = x,
 ValdeVan.Option.Flicker(0, 0.5f), ValdeVan.Option.Looping(1));

    print("Lights turned on. Notice that this event is only called once.");
  }

}
