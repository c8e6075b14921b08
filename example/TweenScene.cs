using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Scene "tween": the tween library's four demo scripts, with the three demo buttons clicked.</summary>
    public static class TweenScene
    {
        private static Light NewLight(string name) { return new GameObject(name).AddComponent<Light>(); }

        private static string F(float f) { return f.ToString("F2", CultureInfo.InvariantCulture); }

        public static void Run(float seconds)
        {
            if (seconds <= 0f)
                seconds = 30f;

            LerpVDemo1 d1 = new GameObject("LerpVDemo1").AddComponent<LerpVDemo1>();
            d1.Example1 = NewLight("Light1");
            d1.Example2 = NewLight("Light2");
            d1.Example3 = NewLight("Light3");
            d1.Example4 = NewLight("Light4");
            d1.Example5 = NewLight("Light5");

            LerpVDemo2 d2 = new GameObject("LerpVDemo2").AddComponent<LerpVDemo2>();
            d2.Example1 = NewLight("Example1");
            d2.Example2 = NewLight("Example2");
            d2.Example3 = new GameObject("Example3").transform;
            d2.Example4 = new GameObject("Example4").transform;
            d2.Example5 = new GameObject("Example5").transform;
            d2.Example5Material = new Material(Shader.Find("Standard"));
            d2.Example5StartTexture = new Texture2D(4, 4) { name = "Rock" };
            d2.Example5EndTexture = new Texture2D(4, 4) { name = "Ice" };
            d2.Example6Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            d2.StartCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            d2.EndCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 2f);
            d2.Example7 = NewLight("Example7");
            d2.Example8 = NewLight("Example8");

            TypingDemoScript typing = new GameObject("TypingDemo").AddComponent<TypingDemoScript>();
            TextMesh[] texts = new TextMesh[5];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = new GameObject("Text" + (i + 1)).AddComponent<TextMesh>();
            typing.Example1 = texts[0];
            typing.Example2 = texts[1];
            typing.Example3 = texts[2];
            typing.Example4 = texts[3];
            typing.Example5 = texts[4];

            GeneralDemoStringManagerScript general = new GameObject("GeneralDemo").AddComponent<GeneralDemoStringManagerScript>();
            general.WelcomeText = new GameObject("WelcomeText").AddComponent<Text>();
            general.InterpolationWarningText = new GameObject("WarningText").AddComponent<Text>();
            general.LightOne = NewLight("LightOne");
            general.LightTwo = NewLight("LightTwo");

            Action print = () =>
            {
                Console.WriteLine("t={0}", F(Time.time));
                Console.WriteLine("  demo1 intensities: " + F(d1.Example1.intensity) + " " + F(d1.Example2.intensity) + " " + F(d1.Example3.intensity) + " " + F(d1.Example4.intensity) + " " + F(d1.Example5.intensity));
                Material m = d2.Example5Material;
                Console.WriteLine("  demo2: light1 " + F(d2.Example1.intensity) + ", light2 " + d2.Example2.color + ", ex3 " + d2.Example3.position + ", ex4 " + d2.Example4.position + " " + d2.Example4.eulerAngles + ", ex5 " + d2.Example5.rotation);
                Console.WriteLine("  demo2 material: metallic " + F(m.GetFloat("_Metallic")) + ", gloss " + F(m.GetFloat("_Glossiness")) + ", emission " + m.GetColor("_EmissionColor") + ", offset " + m.GetTextureOffset("_MainTex") + ", scale " + m.GetTextureScale("_MainTex") + ", texture " + (m.mainTexture == null ? "-" : m.mainTexture.name));
                Console.WriteLine("  demo2: curve(1) " + F(d2.Example6Curve.Evaluate(1f)) + ", crossfade " + F(d2.Example7.intensity) + "/" + F(d2.Example8.intensity));
                foreach (TextMesh t in texts)
                    Console.WriteLine("  typing: \"" + new string(Array.ConvertAll(t.text.ToCharArray(), c => char.IsControl(c) ? '.' : c)) + "\"");
                Console.WriteLine("  general: welcome \"" + general.WelcomeText.text + "\" " + general.WelcomeText.color + ", warning \"" + general.InterpolationWarningText.text + "\" size " + general.InterpolationWarningText.fontSize + " " + general.InterpolationWarningText.rectTransform.anchoredPosition);
                Console.WriteLine("  general lights: " + general.LightOne.color + " " + F(general.LightOne.intensity) + ", " + general.LightTwo.color + " " + F(general.LightTwo.intensity));
            };

            List<(float, Action)> timeline = new List<(float, Action)>
            {
                (0.5f, general.WelcomeTextGo),
                (1f, general.LightsGo),
                (2f, general.SmootherStepWarning),
            };
            for (float t = 1f; t < seconds; t += 4.5f)
                timeline.Add((t, print));
            Program.RunFrames(seconds, timeline.ToArray());
            print();
        }
    }
}
