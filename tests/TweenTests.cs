using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using ValdeVan;
using Xunit;

namespace UnityScripts.Tests
{
    /// <summary>Jobs 1-8: the tween library (src/ValdeVan) and its four demo scripts.</summary>
    public class TweenTests : SceneTest
    {
        private static Light NewLight() { return new GameObject("Light").AddComponent<Light>(); }

        private static Segment Leg(Vector3 from, Vector3 to, float time)
        {
            // A straight, linear segment, so its length is just the distance between its ends.
            return new Segment { StartPosition = from, EndPosition = to, TimeToTake = time, positionInterpolation = PositionInterpolation.Linear };
        }

        // Job 1
        [Fact]
        public void StartTweensEachValueTypeToItsEnd()
        {
            float f = 0; int i = 0; Vector2 v2 = default; Vector3 v3 = default; Vector4 v4 = default; Quaternion q = default; Color c = default; bool b = false;
            Lerp.Start(0f, 10f, 1f, x => f = x);
            Lerp.Start(0, 10, 1f, x => i = x);
            Lerp.Start(Vector2.zero, new Vector2(1, 2), 1f, x => v2 = x);
            Lerp.Start(Vector3.zero, new Vector3(1, 2, 3), 1f, x => v3 = x);
            Lerp.Start(Vector4.zero, new Vector4(1, 2, 3, 4), 1f, x => v4 = x);
            Lerp.Start(Quaternion.identity, Quaternion.Euler(0, 90, 0), 1f, x => q = x);
            Lerp.Start(Color.black, Color.red, 1f, x => c = x);
            Lerp.Start(false, true, 1f, x => b = x);
            Run(0.5f);
            Assert.InRange(f, 4.5f, 5.5f);
            // The int tween truncates or rounds half way, so 4 and 5 both pass.
            Assert.InRange(i, 4, 5);
            Run(0.6f);
            // At the end every type lands exactly on its end value, not just near it.
            Assert.Equal(10f, f);
            Assert.Equal(10, i);
            Assert.Equal(new Vector2(1, 2), v2);
            Assert.Equal(new Vector3(1, 2, 3), v3);
            Assert.Equal(new Vector4(1, 2, 3, 4), v4);
            Assert.True(Quaternion.Angle(q, Quaternion.Euler(0, 90, 0)) < 0.01f);
            Assert.Equal(Color.red, c);
            Assert.True(b);
        }

        // Job 2
        [Theory]
        [InlineData(true, LerpS.TypeOfSampling.FromStrings)]
        [InlineData(false, LerpS.TypeOfSampling.FromStrings)]
        [InlineData(true, LerpS.TypeOfSampling.FromPool)]
        [InlineData(false, LerpS.TypeOfSampling.FromPool)]
        [InlineData(true, LerpS.TypeOfSampling.FromAllChars)]
        [InlineData(false, LerpS.TypeOfSampling.FromAllChars)]
        public void StringTweensEndOnTheEndStringThenRunTheEndAction(bool typeOut, LerpS.TypeOfSampling sampling)
        {
            string text = ""; int ended = 0;
            Lerp.String("", "Hello there", 1f, x => text = x, typeOut, new[] { 'a', 'b' }, true, sampling, () => ended++);
            Run(0.5f);
            Assert.NotEqual("Hello there", text);
            // Typing out, about half of the 11 characters show at half time. Otherwise all 11 show
            // at once, scrambled.
            if (typeOut)
                Assert.InRange(text.Length, 4, 7);
            else
                Assert.Equal(11, text.Length);
            Run(0.6f);
            Assert.Equal("Hello there", text);
            // The end action runs once, even though the run goes past the end.
            Assert.Equal(1, ended);
        }

        // Job 3
        [Fact]
        public void TriggerRunsItsActionOnceAfterItsTime()
        {
            int fired = 0;
            Lerp.Trigger(1f, () => fired++);
            Run(0.9f);
            Assert.Equal(0, fired);
            // Long past its time the trigger still counts 1: it does not repeat.
            Run(1f);
            Assert.Equal(1, fired);
        }

        // Job 4
        [Fact]
        public void TextureSwapsAtTheEndsAndCurveBlendsTheKeys()
        {
            Texture a = new Texture2D(1, 1), b = new Texture2D(1, 1), tex = null;
            AnimationCurve curve = null;
            Lerp.Texture(a, b, 1f, x => tex = x);
            Lerp.Curve(AnimationCurve.Linear(0, 0, 1, 0), AnimationCurve.Linear(0, 2, 1, 4), 1f, x => curve = x);
            Run(0.5f);
            // A texture tween holds the start texture until the very end, then swaps.
            Assert.Same(a, tex);
            // At half time the key at t = 1 is blended from 0 toward 4, giving 2.
            Assert.InRange(curve.Evaluate(1f), 1.9f, 2.1f);
            Run(0.6f);
            Assert.Same(b, tex);
            Assert.Equal(4f, curve.Evaluate(1f));
        }

        // Job 5
        [Fact]
        public void ReservedWorkersStartAgainAndStayOutOfThePool()
        {
            LerpV v = Lerp.ReserveV();
            v.LerpData.endFloat = 2f;
            v.TimeToTake = 0.5f;
            v.TypeToBeLerped = TypeToLerp.Single;
            float f = 0;
            // The callback and start value given here stay with the reserved worker. The later
            // call with no arguments reuses them, which is why f is reset to 0 before it.
            Lerp.StartReservedV(v, x => f = x, 0f);
            Run(0.6f);
            Assert.Equal(2f, f);
            // A reserved worker that finishes is not put back in the pool.
            Assert.DoesNotContain(v, Lerp.InactiveLerpV);
            f = 0;
            Lerp.StartReservedV(v);
            Run(0.6f);
            Assert.Equal(2f, f);

            LerpS s = Lerp.ReserveS();
            s.StartString = ""; s.EndString = "abc"; s.TimeToTake = 0.3f; s.TypeStringOut = true;
            string text = "";
            Lerp.StartReservedS(s, x => text = x);
            Run(0.4f);
            Assert.Equal("abc", text);
            // Started again as a pool lerp to a longer string, it does not read the last text.
            s.TypeStringOut = false; s.SamplingType = LerpS.TypeOfSampling.FromPool; s.PoolOfCharactersToUse = new[] { 'x', 'y' }; s.EnforceRandomness = true; s.EndString = "abcdef";
            Lerp.StartReservedS(s);
            Run(0.4f);
            Assert.Equal("abcdef", text);

            // A reserved worker put back at the head of the pool is taken by the next Lerp.Start.
            float g = 0;
            Lerp.InsertAndStart(v, () => Lerp.Start(0f, 1f, 0.5f, x => g = x));
            // The pool is empty again because the Start inside the action took v. That lerp then
            // wrote its own end value of 1 into v.
            Assert.Empty(Lerp.InactiveLerpV);
            Run(0.6f);
            Assert.Equal(1f, g);
            Assert.Equal(1f, v.LerpData.endFloat);

            LerpT t = Lerp.ReserveT();
            t.Segments.Add(Leg(Vector3.zero, Vector3.right, 0.5f));
            Transform target = new GameObject("Target").transform;
            Lerp.StartReservedT(t, target);
            Run(0.6f);
            Assert.Equal(Vector3.right, target.position);
            Lerp.Return(v, false);
            // Return(v, false) is how a reserved worker goes back into the pool.
            Assert.Contains(v, Lerp.InactiveLerpV);
        }

        // Job 6
        [Fact]
        public void LerpTMovesAlongItsSegmentsFiresEventsAndRewinds()
        {
            Transform target = new GameObject("Target").transform;
            LerpT path = new GameObject("Path").AddComponent<LerpT>();
            path.Target = target;
            path.RunOnStart = true;
            // The test expects the path to play back toward its start once it ends, firing
            // EndOfLerpRewind once.
            path.TypeOfLoop = 2;
            path.EventsAllowed = true;
            path.EventsRunOnLoop = true;
            Segment first = Leg(Vector3.zero, new Vector3(10, 0, 0), 1f);
            first.EventsEnabled = true;
            int fired = 0, rewound = 0;
            LerpEvent halfway = new LerpEvent { TimeToFireAtLocal = 0.5f };
            halfway.EventToFire.AddListener(() => fired++);
            first.Events.Add(halfway);
            Segment second = new Segment { StartPosition = new Vector3(10, 0, 0), EndPosition = new Vector3(10, 0, 10), StartTangentPosition = new Vector3(15, 0, 0), EndTangentPosition = new Vector3(15, 0, 10), TimeToTake = 1f, StartDelay = 0.5f, positionInterpolation = PositionInterpolation.Bezier };
            path.Segments.Add(first);
            path.Segments.Add(second);
            path.EndOfLerpRewind.AddListener(() => rewound++);
            Run(0.5f);
            Assert.InRange(target.position.x, 4.5f, 5.5f);
            Run(0.9f);
            // At 1.4 s the halfway event has fired once and the target waits at the first
            // segment's end, because the second segment's 0.5 s delay runs until 1.5 s.
            Assert.Equal(1, fired);
            Assert.Equal(new Vector3(10, 0, 0), target.position);
            Run(0.5f);
            // The tangents at x = 15 pull the curve past x = 10.
            Assert.True(target.position.x > 10f);
            Run(0.6f);
            Assert.True(Vector3.Distance(new Vector3(10, 0, 10), target.position) < 0.3f);
            Run(2.2f);
            Assert.Equal(1, rewound);
            Assert.True(target.position.x < 2f);
        }

        // Job 7
        [Fact]
        public void HelpersEaseAndMeasureBezierCurves()
        {
            // Smoothstep at 0.25: 3 × 0.0625 − 2 × 0.015625 = 0.15625.
            Assert.Equal(0.15625f, LerpHelperClass.SetPercentage(0.25f, TypeOfInterpolation.SmoothStep, null), 5);
            Assert.Equal(0.5f, LerpHelperClass.SetPercentage(0.5f, TypeOfInterpolation.SmootherStep, null), 5);
            Assert.Equal(1f, LerpHelperClass.SetPercentage(1f, TypeOfInterpolation.sinLerp, null), 5);
            // The custom curve runs from 0 to 0.5, so halfway gives 0.25.
            Assert.Equal(0.25f, LerpHelperClass.SetPercentage(0.5f, TypeOfInterpolation.CustomCurveDriven, AnimationCurve.Linear(0, 0, 1, 0.5f)), 5);
            Vector3 s = Vector3.zero, e = new Vector3(10, 0, 0), st = new Vector3(0, 5, 0), et = new Vector3(10, 5, 0);
            Assert.Equal(s, LerpHelperClass.Bezier3(s, e, st, et, 0f));
            Assert.Equal(e, LerpHelperClass.Bezier3(s, e, st, et, 1f));
            // Bezier3 takes the ends before the tangents. At 0.5: x = 0.375 × 10 + 0.125 × 10 = 5,
            // y = 0.375 × 5 + 0.375 × 5 = 3.75.
            Assert.Equal(new Vector3(5, 3.75f, 0), LerpHelperClass.Bezier3(s, e, st, et, 0.5f));
            // Bezier3Tangent takes the points in curve order and returns a unit direction. The raw
            // derivative at 0.5 is (22.5, 0, 0).
            Assert.Equal(Vector3.right, LerpHelperClass.Bezier3Tangent(s, st, et, e, 0.5f));
            Segment curved = new Segment { StartPosition = s, EndPosition = e, StartTangentPosition = st, EndTangentPosition = et, positionInterpolation = PositionInterpolation.Bezier };
            Assert.InRange(curved.Distance(), 13f, 14f);
            Assert.Equal(10f, Leg(s, e, 1f).Distance());
        }

        // Job 8
        [Fact]
        public void DemosDriveTheirLightsTextsAndTransforms()
        {
            LerpVDemo1 d1 = new GameObject("Demo1").AddComponent<LerpVDemo1>();
            d1.Example1 = NewLight(); d1.Example2 = NewLight(); d1.Example3 = NewLight(); d1.Example4 = NewLight(); d1.Example5 = NewLight();
            LerpVDemo2 d2 = new GameObject("Demo2").AddComponent<LerpVDemo2>();
            d2.Example1 = NewLight(); d2.Example2 = NewLight(); d2.Example7 = NewLight(); d2.Example8 = NewLight();
            d2.Example3 = new GameObject("3").transform; d2.Example4 = new GameObject("4").transform; d2.Example5 = new GameObject("5").transform;
            d2.Example5Material = new Material(Shader.Find("Standard"));
            d2.Example5StartTexture = new Texture2D(1, 1); d2.Example5EndTexture = new Texture2D(1, 1);
            d2.StartCurve = AnimationCurve.Linear(0, 0, 1, 1); d2.EndCurve = AnimationCurve.Linear(0, 1, 1, 3);
            TypingDemoScript typing = new GameObject("Typing").AddComponent<TypingDemoScript>();
            TextMesh[] texts = new TextMesh[5];
            for (int i = 0; i < 5; i++)
                texts[i] = new GameObject("Text").AddComponent<TextMesh>();
            typing.Example1 = texts[0]; typing.Example2 = texts[1]; typing.Example3 = texts[2]; typing.Example4 = texts[3]; typing.Example5 = texts[4];
            GeneralDemoStringManagerScript general = new GameObject("General").AddComponent<GeneralDemoStringManagerScript>();
            general.WelcomeText = new GameObject("Welcome").AddComponent<Text>();
            general.InterpolationWarningText = new GameObject("Warning").AddComponent<Text>();
            general.LightOne = NewLight(); general.LightTwo = NewLight();
            general.SmootherStepWarning(); general.WelcomeTextGo(); general.LightsGo();

            // Elapsed times from here: 2.1, 8.6, 25.6, 28.1 and 30.1 s.
            Run(2.1f);
            Assert.Equal(8f, d1.Example5.intensity);
            Assert.InRange(d1.Example2.intensity, 3.9f, 4.3f);
            Assert.Equal(4f, d2.Example7.intensity + d2.Example8.intensity, 4);
            Assert.NotEqual(Vector3.zero, d2.Example3.position);
            Assert.NotNull(d2.Example5Material.mainTexture);
            Assert.True(d2.Example6Curve.Evaluate(0.5f) > 0.5f);
            Assert.Equal("Welcome to this little demo. Enjoy the ride!!", general.WelcomeText.text);
            Assert.Equal("The rotation interpolation at segments 5 to 8 is Smoother step", general.InterpolationWarningText.text);
            Assert.NotEqual(Color.white, general.LightOne.color);
            Run(6.5f);
            Assert.Equal("", general.InterpolationWarningText.text);
            Assert.Equal(Color.clear, general.WelcomeText.color);
            Run(17f);
            Assert.Equal("Hello World. This is the most simple example.", texts[0].text);
            Assert.EndsWith("At the end we run an action.", texts[3].text);
            // The trigger at 27.5 s starts the cycle again with TypeOut off: the whole length at once.
            Run(2.5f);
            Assert.Equal(45, texts[0].text.Length);
            Assert.NotEqual("Hello World. This is the most simple example.", texts[0].text);
            Run(2f);
            Assert.Equal("Hello World. This is the most simple example.", texts[0].text);
        }

        // Slip: a double tween was truncated to whole numbers.
        [Fact]
        public void DoubleTweenSendsFractions()
        {
            List<double> sent = new List<double>();
            Lerp.Start(0.0, 1.0, 1f, x => sent.Add(x));
            Run(1.1f);
            // A fraction between 0.4 and 0.6 must be sent, and the last value sent must be exactly
            // 1.0.
            Assert.Contains(sent, x => x > 0.4 && x < 0.6);
            Assert.Equal(1.0, sent[sent.Count - 1]);
        }

        // Slip: Optimization wrote TypeOfLoop, so after Looping it turned the loop off.
        [Fact]
        public void OptimizationAfterLoopingKeepsTheLoop()
        {
            float f = 0;
            Lerp.Start(0f, 1f, 0.5f, x => f = x, Option.Looping(1), Option.Optimization(false, false));
            Run(0.75f);
            // At 0.75 s a 0.5 s lerp still running at a mid value shows it looped; the empty pool
            // shows its worker was not returned.
            Assert.InRange(f, 0.3f, 0.6f);
            Assert.Empty(Lerp.InactiveLerpV);
        }

        // Slip: StartReservedV<T> applied its options to the worker last taken, not to the lerp given.
        [Fact]
        public void StartReservedVAppliesOptionsToTheGivenLerp()
        {
            LerpV reserved = Lerp.ReserveV();
            reserved.TimeToTake = 0.5f;
            reserved.TypeToBeLerped = TypeToLerp.Single;
            reserved.LerpData.endFloat = 1f;
            int otherEnded = 0;
            float f = 0;
            // The trigger is started first, so the reserved lerp's options must not land on the
            // trigger's worker. The trigger ends once, and the reserved lerp loops.
            Lerp.Trigger(0.5f, () => otherEnded++);
            Lerp.StartReservedV(reserved, x => f = x, 0f, Option.Looping(1));
            Run(1.2f);
            Assert.Equal(1, otherEnded);
            Assert.InRange(f, 0.1f, 0.9f);
        }

        // Slip: facing a Bezier path used the wrong control point order. The target must face its motion.
        [Fact]
        public void OrientedBezierTargetFacesItsDirectionOfTravel()
        {
            Transform target = new GameObject("Target").transform;
            LerpT path = new GameObject("Path").AddComponent<LerpT>();
            path.Target = target;
            path.RunOnStart = true;
            path.Segments.Add(new Segment { StartPosition = Vector3.zero, EndPosition = new Vector3(10, 0, 0), StartTangentPosition = new Vector3(0, 0, 5), EndTangentPosition = new Vector3(10, 0, 5), TimeToTake = 1f, positionInterpolation = PositionInterpolation.Bezier, OrientateToPath = true });
            Run(0.9f);
            Vector3 before = target.position;
            Run(Step);
            Vector3 travel = (target.position - before).normalized;
            // Just before the end, the facing is compared with the actual step of motion.
            Assert.True(Vector3.Dot(target.forward, travel) > 0.99f, "forward " + target.forward + " travel " + travel);
        }

        // Slip: LengthOfBezier never sampled t = 1.
        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(100)]
        public void LengthOfAStraightBezierIsItsLength(int steps)
        {
            Vector3 e = new Vector3(10, 0, 0);
            // Tangents at one and two thirds make the cubic a straight line, so any sampling that
            // reaches both ends measures 10.
            Assert.Equal(10f, LerpHelperClass.LengthOfBezier(Vector3.zero, e, e / 3f, e * 2f / 3f, steps), 3);
        }

        // Slip: Return(LerpV, false) pooled the worker twice, so two later lerps shared it.
        [Fact]
        public void ReturnPoolsAWorkerOnceSoLaterLerpsGetTheirOwn()
        {
            LerpV worker = Lerp.ReserveV();
            Lerp.Return(worker, false);
            // The worker is in the pool exactly once; two entries would hand it to both Starts
            // below.
            Assert.Single(Lerp.InactiveLerpV, worker);
            float a = 0, b = 0;
            Lerp.Start(0f, 1f, 0.5f, x => a = x);
            Lerp.Start(0f, 2f, 0.5f, x => b = x);
            Run(0.6f);
            Assert.Equal(1f, a);
            Assert.Equal(2f, b);
        }

        // Rule: a worker returns itself to the pool once when it ends, and the next lerp reuses it.
        [Fact]
        public void FinishedWorkerIsPooledOnceAndReused()
        {
            Lerp.Start(0f, 1f, 0.2f, x => { }, Option.Rewind(true, 0, 0.1f));
            Run(0.6f);
            // A 0.2 s lerp with a 0.1 s end delay and its rewind is done well within 0.6 s and
            // pooled once.
            LerpV worker = Assert.Single(Lerp.InactiveLerpV);
            Lerp.Start(0f, 1f, 0.2f, x => { });
            // The next Start takes that pooled worker, and it returns to the pool once the 0.2 s
            // lerp ends.
            Assert.Empty(Lerp.InactiveLerpV);
            Run(0.3f);
            Assert.Same(worker, Assert.Single(Lerp.InactiveLerpV));
        }

        // Rules of the options: rewind with an end delay and end actions, counted loops, speed, easing.
        [Theory]
        [InlineData(0, 2.3f, 0f, 1, 1)]
        [InlineData(1, 4.3f, 0f, 2, 2)]
        [InlineData(2, 0.55f, 1f, 0, 0)]
        [InlineData(3, 0.25f, 0.15625f, 0, 0)]
        [InlineData(4, 2.3f, 1f, 2, 0)]
        public void OptionsShapeTheTween(int option, float seconds, float expected, int ends, int rewinds)
        {
            // f starts at −1 so a callback that never ran fails the check.
            float f = -1; int ended = 0, rewound = 0;
            Action end = () => ended++, rewind = () => rewound++;
            LerpSettings[][] options =
            {
                new[] { Option.Rewind(true, 0, 0.1f), Option.Actions(end, rewind) },
                new[] { Option.Actions(end, rewind), Option.Looping(4, 2) },
                new[] { Option.UseSpeed() },
                new[] { Option.Interpolation(TypeOfInterpolation.SmoothStep) },
                new[] { Option.Actions(end, rewind), Option.Looping(3, 2) },
            };
            // With UseSpeed the time given is a speed: 1 unit at 2 units a second takes 0.5 s.
            Lerp.Start(0f, 1f, option == 2 ? 2f : 1f, x => f = x, options[option]);
            Run(seconds);
            // Case 0: 1 s forward, 0.1 s delay, 1 s back, so by 2.3 s f is 0, with one end and one
            // rewind. Case 2: 1 unit at speed 2 takes 0.5 s. Case 3: smoothstep at 0.25 gives
            // 0.15625.
            Assert.Equal(expected, f, 2);
            Assert.Equal(ends, ended);
            Assert.Equal(rewinds, rewound);
        }

        // Started again, a limited loop runs all its loops again; a reserved LerpV's speed lerp takes distance / Speed each time.
        [Fact]
        public void RestartedLoopsAndSpeedLerpsRunAsAtFirst()
        {
            Transform target = new GameObject("Target").transform;
            LerpT path = new GameObject("Path").AddComponent<LerpT>();
            path.Target = target; path.TypeOfLoop = 3; path.NumberOfLoops = 2;
            path.Segments.Add(Leg(Vector3.zero, new Vector3(10, 0, 0), 0.5f));
            LerpV v = Lerp.ReserveV(), fast = Lerp.ReserveV();
            v.TypeOfLoop = 3; v.NumberOfLoops = 2; v.TimeToTake = 0.5f;
            float f = 0;
            // With UseSpeed the 1 s TimeToTake is ignored: 2 units at speed 4 take 0.5 s, so f
            // reaches 2 by 0.6 s.
            fast.TypeToBeLerped = TypeToLerp.Single; fast.LerpData.endFloat = 2f; fast.TimeToTake = 1f; fast.Speed = 4f; fast.UseSpeed = true; fast.LerpData.returnFloat = x => f = x;
            for (int i = 0; i < 2; i++)
            {
                path.start(); v.start(); fast.start(); f = 0;
                Run(0.6f);
                Assert.Equal(2f, f);
                Run(0.15f);
                // At 0.75 s the path is halfway through its second 0.5 s loop.
                Assert.InRange(target.position.x, 3f, 7f);
                Run(0.5f);
                // By 1.25 s v's two loops of 0.5 s are done. The second pass of the for loop
                // checks that a restart runs them all again.
                Assert.False(v.isRunning);
            }
        }

        // A LerpV set to run on start runs to its end; its text values keep every digit, in any culture.
        [Fact]
        public void RunOnStartAndTextValuesReachTheirEnds()
        {
            LerpV runs = new GameObject("V").AddComponent<LerpV>();
            float f = 0; Vector3 v = default; Vector2 w = default; Quaternion q = default;
            runs.RunOnStart = true; runs.TimeToTake = 0.5f; runs.TypeToBeLerped = TypeToLerp.Single; runs.LerpData.endFloat = 1f; runs.LerpData.returnFloat = x => f = x;
            Quaternion small = Quaternion.Euler(0, 0.01f, 0);
            Lerp.Start(Vector3.zero, new Vector3(0.123f, 0, 0), 0.5f, x => v = x);
            Lerp.Start(Quaternion.identity, small, 0.5f, x => q = x);
            CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // The decimal and group separators are swapped against the invariant culture, so a
            // value written in one culture and read in the other would not come back as 1.5.
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            try
            {
                CultureInfo.CurrentCulture = comma;
                Lerp.Start(Vector2.zero, new Vector2(1.5f, 0.25f), 0.5f, x => w = x);
            }
            finally { CultureInfo.CurrentCulture = culture; }
            Run(0.6f);
            Assert.Equal(1f, f);
            Assert.Equal(new Vector3(0.123f, 0, 0), v);
            Assert.Equal(small.y, q.y, 6);
            Assert.Equal(new Vector2(1.5f, 0.25f), w);
        }

        /// <summary>
        /// A MonoBehaviour target, so the target check has an object it can see destroyed.
        /// </summary>
        private class Receiver : MonoBehaviour
        {
            public float Value;
            public void Set(float x) { Value = x; }
        }

        [Fact]
        public void FlickerStaysInItsBounds()
        {
            List<float> sent = new List<float>();
            // With start and end both 5, every value sent other than 5 comes from the flicker.
            Lerp.Start(5f, 5f, 1f, x => sent.Add(x), Option.Flicker(-1f, 1f, true, false));
            Run(1.1f);
            // A flicker of −1 to 1 around 5 keeps values within 4 to 6. The last value sent is
            // exactly the end value.
            Assert.All(sent, x => Assert.InRange(x, 4f, 6f));
            Assert.Equal(5f, sent[sent.Count - 1]);
            Assert.Contains(sent, x => x != 5f);
        }

        [Fact]
        public void TargetCheckDropsTheCallbackOfADestroyedObject()
        {
            Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
            Lerp.Start(0f, 1f, 1f, receiver.Set, Option.Optimization(false, true));
            Run(0.5f);
            UnityEngine.Object.Destroy(receiver.gameObject);
            // Destroy takes effect at the end of the frame, so one Step passes before the value is
            // read.
            Run(Step);
            float kept = receiver.Value;
            Run(0.6f);
            // After the destroy the callback is no longer called, so the value stays where it was
            // near half way.
            Assert.Equal(kept, receiver.Value);
            Assert.InRange(kept, 0.4f, 0.6f);
        }
    }
}
