/*
 * Drives one value, or several at once, from a start to an end over time, and pushes each frame's
 * result into the callbacks held in LerpData. A public call such as start sets Timer, the state
 * and the running flag; Update then steps through the LerpState stages of start delay, lerping,
 * end delay and rewinding, with the loop type and counts deciding what follows each end. DoLerp
 * reshapes the fraction, adds optional flicker and fans out to DoAction by type, while bool and
 * texture values jump straight to start or end through DoBooleanAction. When a run truly ends,
 * Reset clears every setting and passes the component to ValdeVan.Lerp.Return, unless it is
 * already marked reserved.
 */
using ValdeVan.Internal;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValdeVan
{
    public class LerpV : MonoBehaviour
    {
        /// <summary>
        /// Reset replaces this with a fresh instance, so a reference taken before Reset still
        /// points at the old values and callbacks.
        /// </summary>
        public Lerpdata LerpData = new Lerpdata();
        public TypeToLerp TypeToBeLerped;
        public TypeOfInterpolation Interpolation;
        public AnimationCurve LerpCurve;
        /// <summary>
        /// When true, DoLerp and DoBooleanAction serve every type that has a callback, not only
        /// TypeToBeLerped.
        /// </summary>
        public bool DoesCheckMoreThanOneType = false;
        /// <summary>
        /// When true, a callback whose target is a destroyed Unity object is cleared before it
        /// would be called.
        /// </summary>
        public bool DoesCheckTarget = false;

        /// <summary>
        /// Loop type 0 runs once, then the rewind if RewindEnabled; types 1 and 3 restart forward
        /// after each end; types 2 and 4 go forward, end delay, optional rewind, start delay; types
        /// 3 and 4 count ends against NumberOfLoops.
        /// </summary>
        public int TypeOfLoop = 0;
        public int NumberOfLoops = 0;
        /// <summary>
        /// Counts ends for loop types 3 and 4; startStuff and Reset set it back to 0.
        /// </summary>
        private int LoopCount;
        /// <summary>
        /// For loop type 4, counts ends in both directions instead of only rewind ends.
        /// </summary>
        public bool SplitLoops = false;

        /// <summary>
        /// Seconds into the current stage; it counts up, or down while rewinding, and also times
        /// the start, end and super start delays.
        /// </summary>
        public float Timer = 0;
        public float TimeToTake = 0;
        /// <summary>
        /// Units per second, used only when UseSpeed turns it into TimeToTake through Distance.
        /// </summary>
        public float Speed = 0;
        public float StartDelay = 0;
        public float EndDelay = 0;
        public bool RewindEnabled = false;
        public bool UseSpeed = false;
        public bool RunOnStart = false;
        /// <summary>
        /// Wait before a RunOnStart lerp begins, counted on Timer in Update.
        /// </summary>
        public float SuperStartDelay = 0;
        /// <summary>
        /// Fraction of TimeToTake at which a RunOnStart lerp begins; e.g. 0.25 of 4 seconds starts
        /// Timer at 1. Mathf.Lerp clamps values outside 0..1.
        /// </summary>
        public float StartPercentageComplete = 0;

        public LerpState CurrentState = LerpState.StartDelay;

        public bool isRunning = false;

        public Flickerdata FlickerData = new Flickerdata();

        /// <summary>
        /// With a loop type other than 0, the end events fire only if EventsRunOnLoop is set; Reset
        /// sets EventsAllowed to true, unlike this default.
        /// </summary>
        public bool EventsAllowed = false;
        public bool EventsRunOnLoop = true;

        /// <summary>
        /// Flicker range for the current frame, refreshed in DoLerp only while noise is on;
        /// otherwise the last values remain.
        /// </summary>
        private float MinTemp = 0;
        private float MaxTemp = 0;

        private AnimationCurve TempCurve;

        public UnityEvent EndOfLerp = new UnityEvent();
        public UnityEvent EndOfLerpRewind = new UnityEvent();
        public UnityEvent EndOfALoop = new UnityEvent();

        /// <summary>
        /// Plain callbacks, run after the UnityEvents at each forward end and each rewind end
        /// respectively.
        /// </summary>
        public Action LerpEndFunction;
        public Action RewindEndFunction;

        /// <summary>
        /// Guards Reset: when false, Reset clears this component, sets the flag to true and returns
        /// the component; when true, Reset only removes it from ValdeVan.Lerp.InactiveLerpV.
        /// </summary>
        public bool isReserved = false;
        public string Name;

        /// <summary>
        /// start() begins at Timer 0, subject to StartDelay; start(float) begins partway through,
        /// clamped to 0..TimeToTake.
        /// </summary>
        public void start()
        { startStuff(0); }
        /// <summary>
        /// The clamp uses TimeToTake as it stands before startStuff may recompute it from Speed.
        /// </summary>
        public void start(float StartTime)
        { startStuff(Mathf.Clamp(StartTime, 0, TimeToTake)); }
        public void pause()
        { isRunning = false; }
        /// <summary>
        /// Resumes only strictly inside the run; at 0 or at TimeToTake it does nothing, and
        /// CurrentState is kept as it was.
        /// </summary>
        public void resume()
        {
            if (Timer < TimeToTake && Timer > 0)
            {
                isRunning = true;
            }
        }
        /// <summary>
        /// Accepts Timer in (0, TimeToTake] and runs backwards from the current Timer.
        /// </summary>
        public void rewind()
        { if (Timer <= TimeToTake && Timer > 0) { isRunning = true; CurrentState = LerpState.Rewinding; } }
        /// <summary>
        /// Accepts Timer in [0, TimeToTake) and switches to lerping forward, skipping any start
        /// delay.
        /// </summary>
        public void forward()
        { if (Timer >= 0 && Timer < TimeToTake) { isRunning = true; CurrentState = LerpState.ActuallyLerping; } }
        /// <summary>
        /// Jumps to TimeInput, with negatives raised to 0, and runs forward only if it lies below
        /// TimeToTake; Timer is set even when the run does not start.
        /// </summary>
        public void forward(float TimeInput)
        {
            if (TimeInput < 0)
            {
                TimeInput = 0;
            }
            Timer = TimeInput;
            if (Timer < TimeToTake) { isRunning = true; CurrentState = LerpState.ActuallyLerping; }
        }

        /// <summary>
        /// Halts and sends the end bool and texture, but leaves the other values where the last
        /// frame put them.
        /// </summary>
        public void stop()
        {
            isRunning = false;
            CurrentState = LerpState.StartDelay;
            DoBooleanAction(false, true, false);
        }
        /// <summary>
        /// Halts and snaps the value to the end (true) or the start (false), with easing but no
        /// noise; only the end choice also sends the end bool and texture, because DoNothing is
        /// true otherwise.
        /// </summary>
        public void stop(bool isFinalValueEndValue)
        {
            isRunning = false;
            CurrentState = LerpState.StartDelay;
            DoLerp(isFinalValueEndValue ? 1 : 0, false);
            DoBooleanAction(!isFinalValueEndValue, true, false);
        }


        /// <summary>
        /// Shared by both start overloads. It sets Timer to T, clears LoopCount and, with UseSpeed,
        /// derives TimeToTake as distance over Speed; e.g. a float from 0 to 10 at Speed 5 gives 2
        /// seconds. Under float rules, a Speed of 0 gives an infinite or NaN duration.
        /// </summary>
        private void startStuff(float T)
        {
            Timer = T;
            isRunning = true;
            LoopCount = 0;
            // With no start delay, or a start time past 0, the lerp begins now and the start bool
            // and texture go out at once. Otherwise they go out when the delay ends in Update.
            CurrentState = StartDelay > 0 && T == 0 ? LerpState.StartDelay : LerpState.ActuallyLerping;
            if (UseSpeed) { TimeToTake = Distance() / Speed; }
            if (CurrentState == LerpState.ActuallyLerping) { DoBooleanAction(false, false, false); }
        }
        /// <summary>
        /// With RunOnStart and no super delay, the run starts at once from StartPercentageComplete;
        /// otherwise Timer stays at 0 for Update to count the super delay. RunOnStart stays set
        /// here, so the first Update sets Timer again and clears the flag.
        /// </summary>
        private void Start()
        {
            if (RunOnStart)
            {
                Timer = 0;
                isRunning = false;
                if (SuperStartDelay <= 0)
                { isRunning = true; Timer = Mathf.Lerp(0, TimeToTake, StartPercentageComplete); }
            }
        }
        private void Update()
        {
            // Timer is shared with the lerp, so in the frame the super delay ends, the isRunning
            // block below also advances it. CurrentState is left as it was, StartDelay by default,
            // so the start delay is then timed from that Timer value.
            if (RunOnStart)
            {
                Timer += Time.deltaTime;
                if (Timer >= SuperStartDelay)
                {
                    isRunning = true; Timer = Mathf.Lerp(0, TimeToTake, StartPercentageComplete); RunOnStart = false;
                }
            }

            if (isRunning)
            {
                // Timer moves with frame time: up in every state except Rewinding, and down while
                // rewinding.
                Timer = CurrentState != LerpState.Rewinding ? Timer += Time.deltaTime : Timer = Timer -= Time.deltaTime;
                // Timer was set to 0 at the forward end, so the end delay counts from there;
                // afterwards the run rewinds from TimeToTake if RewindEnabled, and otherwise
                // stops.
                if (CurrentState == LerpState.EndDelay)
                {
                    if (Timer >= EndDelay)
                    {
                        if (RewindEnabled) { CurrentState = LerpState.Rewinding; Timer = TimeToTake; isRunning = true; }
                        else { isRunning = false; Timer = 0; }
                    }
                }
                else if (CurrentState == LerpState.StartDelay)
                {
                    // When the start delay passes, the start bool and texture go out and lerping
                    // begins at Timer 0; the check below then applies fraction 0 in the same
                    // frame.
                    if (Timer >= StartDelay)
                    {
                        DoBooleanAction(false, false, false);
                        CurrentState = LerpState.ActuallyLerping;
                        Timer = 0;
                    }
                }
                if (CurrentState == LerpState.ActuallyLerping || CurrentState == LerpState.Rewinding)
                {
                    // && binds before ||, so forward runs while Timer <= TimeToTake and rewind
                    // runs while Timer >= 0; e.g. Timer 1.5 of 3 gives fraction 0.5. Flicker
                    // follows FlickerOnNormal going forward and FlickerOnRewind going back.
                    if (Timer <= TimeToTake && CurrentState == LerpState.ActuallyLerping || Timer >= 0 && CurrentState == LerpState.Rewinding)
                    {
                        DoLerp(Timer / TimeToTake, CurrentState == LerpState.ActuallyLerping ? FlickerData.FlickerOnNormal : FlickerData.FlickerOnRewind);
                    }
                    else
                    {
                        // Past an end, the value snaps to exactly 1 or 0 so the last frame's
                        // overshoot or shortfall is not left; then the code decides stopping,
                        // events, the next state and the callbacks.
                        DoLerp(CurrentState == LerpState.ActuallyLerping ? 1 : 0, false);
                        // Captured before the loop branches below change CurrentState.
                        bool ForwardEnd = CurrentState == LerpState.ActuallyLerping;
                        // A rewind end stops a non-looping run and leaves Timer as it is; every
                        // other end resets Timer to 0 for the next stage.
                        if (CurrentState == LerpState.Rewinding && TypeOfLoop == 0) { isRunning = false; }
                        else { Timer = 0; }
                        // A forward end with no rewind and no loop also stops the run.
                        if (CurrentState == LerpState.ActuallyLerping && !RewindEnabled && TypeOfLoop == 0) { isRunning = false; }
                        if (EventsAllowed)
                        {
                            // Events fire on every end of a non-looping run, and on looping runs
                            // only when EventsRunOnLoop is set.
                            if (EventsRunOnLoop && TypeOfLoop != 0 || TypeOfLoop == 0)
                            {
                                if (CurrentState == LerpState.ActuallyLerping)
                                {
                                    EndOfLerp.Invoke();
                                }
                                else
                                {
                                    EndOfLerpRewind.Invoke();
                                }
                                // EndOfALoop marks a completed cycle: a forward end when looping
                                // without rewind, or any rewind end when RewindEnabled.
                                if (TypeOfLoop != 0 && CurrentState == LerpState.ActuallyLerping && !RewindEnabled || CurrentState == LerpState.Rewinding && RewindEnabled)
                                {
                                    EndOfALoop.Invoke();
                                }
                            }

                        }
                        // Loop types 0, 2 and 4 move a forward end to EndDelay and a rewind end to
                        // StartDelay.
                        if (TypeOfLoop == 0 || TypeOfLoop == 2 || TypeOfLoop == 4)
                        {
                            if (TypeOfLoop == 4)
                            {
                                // Type 4 counts rewind ends, or every end with SplitLoops; e.g.
                                // NumberOfLoops 3 without SplitLoops stops after the third rewind.
                                // The test is equality and the count starts at 1, so a
                                // NumberOfLoops of 0 or below never stops the run.
                                if (CurrentState == LerpState.Rewinding && !SplitLoops || ((CurrentState == LerpState.Rewinding || CurrentState == LerpState.ActuallyLerping) && SplitLoops))
                                {
                                    LoopCount++;
                                    if (LoopCount == NumberOfLoops) { isRunning = false; }
                                }
                            }
                            CurrentState = CurrentState == LerpState.ActuallyLerping ? LerpState.EndDelay : LerpState.StartDelay;
                        }
                        else if (TypeOfLoop == 1 || TypeOfLoop == 3)
                        {
                            // Types 1 and 3 go back to StartDelay after any end, so each cycle
                            // runs forward only; type 3 stops after NumberOfLoops ends.
                            if (TypeOfLoop == 3)
                            {
                                LoopCount++;
                                if (LoopCount == NumberOfLoops) { isRunning = false; }
                            }
                            CurrentState = LerpState.StartDelay;
                        }
                        // A forward end runs LerpEndFunction and a rewind end RewindEndFunction,
                        // whatever state the loop type moved on to.
                        if (LerpEndFunction != null && ForwardEnd) { LerpEndFunction(); }
                        if (RewindEndFunction != null && !ForwardEnd) { RewindEndFunction(); }
                        // Every end sends the end bool and texture, rewind ends included; if the
                        // run has stopped, isAtTrueEnd makes DoBooleanAction call Reset.
                        DoBooleanAction(false, true, isRunning ? false : true);
                    }
                }
            }
        }


        /// <summary>
        /// Turns a raw fraction into values for the callbacks. Flicker bounds start from the
        /// constants; the curve flicker types replace the max, the min or both with curves
        /// evaluated at the raw fraction, but only when a number callback is set, since only
        /// numbers take noise.
        /// </summary>
        private void DoLerp(float T, bool AddNoise)
        {
            if (AddNoise)
            {
                MinTemp = FlickerData.MinNumber;
                MaxTemp = FlickerData.MaxNumber;
                if (FlickerData.TypeOfFlicker == FlickerType.ConstantAndCurve || FlickerData.TypeOfFlicker == FlickerType.CurveAndCurve)
                {
                    if (LerpData.returnInt != null || LerpData.returnFloat != null || LerpData.returnDouble != null)
                    {
                        MaxTemp = FlickerData.MaxCurve.Evaluate(T);
                    }
                }
                if (FlickerData.TypeOfFlicker == FlickerType.CurveAndConstant || FlickerData.TypeOfFlicker == FlickerType.CurveAndCurve)
                {
                    if (LerpData.returnInt != null || LerpData.returnFloat != null || LerpData.returnDouble != null)
                    {
                        MinTemp = FlickerData.MinCurve.Evaluate(T);
                    }
                }
            }
            // Reshaping happens after the flicker curves have read the raw fraction.
            T = LerpHelperClass.SetPercentage(T, Interpolation, LerpCurve);
            // Either only TypeToBeLerped is served, or each type in turn; a type without a
            // callback does nothing in DoAction, and bool and texture are handled by
            // DoBooleanAction instead.
            if (!DoesCheckMoreThanOneType)
            {
                switch (TypeToBeLerped)
                {
                    case TypeToLerp.Integer:
                        DoAction(T, AddNoise, TypeToLerp.Integer);
                        break;
                    case TypeToLerp.Single:
                        DoAction(T, AddNoise, TypeToLerp.Single);
                        break;
                    case TypeToLerp.Double:
                        DoAction(T, AddNoise, TypeToLerp.Double);
                        break;
                    case TypeToLerp.Vector2:
                        DoAction(T, AddNoise, TypeToLerp.Vector2);
                        break;
                    case TypeToLerp.Vector3:
                        DoAction(T, AddNoise, TypeToLerp.Vector3);
                        break;
                    case TypeToLerp.Vector4:
                        DoAction(T, AddNoise, TypeToLerp.Vector4);
                        break;
                    case TypeToLerp.Quaternion:
                        DoAction(T, AddNoise, TypeToLerp.Quaternion);
                        break;
                    case TypeToLerp.Colour:
                        DoAction(T, AddNoise, TypeToLerp.Colour);
                        break;
                    case TypeToLerp.Curve:
                        DoAction(T, AddNoise, TypeToLerp.Curve);
                        break;
                }
            }
            else
            {
                DoAction(T, AddNoise, TypeToLerp.Integer);
                DoAction(T, AddNoise, TypeToLerp.Single);
                DoAction(T, AddNoise, TypeToLerp.Double);
                DoAction(T, AddNoise, TypeToLerp.Vector2);
                DoAction(T, AddNoise, TypeToLerp.Vector3);
                DoAction(T, AddNoise, TypeToLerp.Vector4);
                DoAction(T, AddNoise, TypeToLerp.Quaternion);
                DoAction(T, AddNoise, TypeToLerp.Colour);
                DoAction(T, AddNoise, TypeToLerp.Curve);
            }
        }
        /// <summary>
        /// Calls the callback for one type with its value at T. With DoesCheckTarget, a callback
        /// whose target is a destroyed Unity object is cleared and skipped, since
        /// UnityEngine.Object reports such objects as equal to null.
        /// </summary>
        private void DoAction(float T, bool AddNoise, TypeToLerp TypeOf)
        {
            switch (TypeOf)
            {
                case TypeToLerp.Integer:
                    if (LerpData.returnInt != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnInt.Target is UnityEngine.Object && LerpData.returnInt.Target.Equals(null)) { LerpData.returnInt = null; return; }
                        // Noise is added before the cast, which truncates toward zero; e.g. 0 to
                        // 10 at 0.37 with noise 0.5 gives 4.2, which is sent as 4.
                        LerpData.returnInt(AddNoise ? (int)(Mathf.Lerp(LerpData.startInt, LerpData.endInt, T) + UnityEngine.Random.Range(MinTemp, MaxTemp)) : (int)Mathf.Lerp(LerpData.startInt, LerpData.endInt, T));
                    }
                    break;
                case TypeToLerp.Single:
                    if (LerpData.returnFloat != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnFloat.Target is UnityEngine.Object && LerpData.returnFloat.Target.Equals(null)) { LerpData.returnFloat = null; return; }
                        LerpData.returnFloat(AddNoise ? Mathf.Lerp(LerpData.startFloat, LerpData.endFloat, T) + UnityEngine.Random.Range(MinTemp, MaxTemp) : Mathf.Lerp(LerpData.startFloat, LerpData.endFloat, T));
                    }
                    break;
                case TypeToLerp.Double:
                    if (LerpData.returnDouble != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnDouble.Target is UnityEngine.Object && LerpData.returnDouble.Target.Equals(null)) { LerpData.returnDouble = null; return; }
                        // The doubles are lerped in float, so 0..10 at 0.55 sends 5.5.
                        LerpData.returnDouble(AddNoise ? (double)(Mathf.Lerp((float)LerpData.startDouble, (float)LerpData.endDouble, T) + UnityEngine.Random.Range(MinTemp, MaxTemp)) : (double)Mathf.Lerp((float)LerpData.startDouble, (float)LerpData.endDouble, T));
                    }
                    break;
                case TypeToLerp.Vector2:
                    if (LerpData.returnVector2 != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnVector2.Target is UnityEngine.Object && LerpData.returnVector2.Target.Equals(null)) { LerpData.returnVector2 = null; return; }
                        // Vectors, quaternions, colours and curves take no noise.
                        LerpData.returnVector2(Vector2.Lerp(LerpData.startVector2, LerpData.endVector2, T));
                    }
                    break;
                case TypeToLerp.Vector3:
                    if (LerpData.returnVector3 != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnVector3.Target is UnityEngine.Object && LerpData.returnVector3.Target.Equals(null)) { LerpData.returnVector3 = null; return; }
                        LerpData.returnVector3(Vector3.Lerp(LerpData.startVector3, LerpData.endVector3, T));
                    }
                    break;
                case TypeToLerp.Vector4:
                    if (LerpData.returnVector4 != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnVector4.Target is UnityEngine.Object && LerpData.returnVector4.Target.Equals(null)) { LerpData.returnVector4 = null; return; }
                        LerpData.returnVector4(Vector4.Lerp(LerpData.startVector4, LerpData.endVector4, T));
                    }
                    break;
                case TypeToLerp.Quaternion:
                    // Nothing is sent when both rotations have equal Euler angles; Quaternion.Lerp
                    // normalizes its result.
                    if (LerpData.startQuaternion.eulerAngles != LerpData.endQuaternion.eulerAngles)
                    {
                        if (LerpData.returnQuaternion != null)
                        {
                            if (DoesCheckTarget == true && LerpData.returnQuaternion.Target is UnityEngine.Object && LerpData.returnQuaternion.Target.Equals(null)) { LerpData.returnQuaternion = null; return; }
                            LerpData.returnQuaternion(Quaternion.Lerp(LerpData.startQuaternion, LerpData.endQuaternion, T));
                        }
                    }
                    break;
                case TypeToLerp.Colour:
                    if (LerpData.returnColour != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnColour.Target is UnityEngine.Object && LerpData.returnColour.Target.Equals(null)) { LerpData.returnColour = null; return; }
                        LerpData.returnColour(Color.Lerp(LerpData.startColour, LerpData.endColour, T));
                    }
                    break;
                case TypeToLerp.Curve:
                    if (LerpData.returnCurve != null)
                    {
                        // Curves blend key by key only when the key counts match, and otherwise
                        // nothing is sent; tangentMode is blended and truncated like a number, and
                        // the target check runs after the new curve is built.
                        if (LerpData.startCurve.keys.Length == LerpData.endCurve.keys.Length)
                        {
                            Keyframe[] tempKeyFrames = new Keyframe[LerpData.endCurve.keys.Length];

                            for (int i = 0; i < tempKeyFrames.Length; i++)
                            {
                                tempKeyFrames[i].time = Mathf.Lerp(LerpData.startCurve.keys[i].time, LerpData.endCurve.keys[i].time, T);
                                tempKeyFrames[i].inTangent = Mathf.Lerp(LerpData.startCurve.keys[i].inTangent, LerpData.endCurve.keys[i].inTangent, T);
                                tempKeyFrames[i].outTangent = Mathf.Lerp(LerpData.startCurve.keys[i].outTangent, LerpData.endCurve.keys[i].outTangent, T);
                                tempKeyFrames[i].tangentMode = (int)Mathf.Lerp(LerpData.startCurve.keys[i].tangentMode, LerpData.endCurve.keys[i].tangentMode, T);
                                tempKeyFrames[i].value = Mathf.Lerp(LerpData.startCurve.keys[i].value, LerpData.endCurve.keys[i].value, T);
                            }
                            TempCurve = new AnimationCurve(tempKeyFrames);
                            if (DoesCheckTarget == true && LerpData.returnCurve.Target is UnityEngine.Object && LerpData.returnCurve.Target.Equals(null)) { LerpData.returnCurve = null; return; }
                            LerpData.returnCurve(TempCurve);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Bool and texture have no midpoint, so they jump: the start value when isEndValueNeeded
        /// is false and the end value when it is true. A destroyed target clears that callback but
        /// still lets the texture step run; DoNothing skips sending, yet isAtTrueEnd still calls
        /// Reset.
        /// </summary>
        private void DoBooleanAction(bool DoNothing, bool isEndValueNeeded, bool isAtTrueEnd)
        {
            if (!DoNothing)
            {
                if (TypeToBeLerped == TypeToLerp.Bool || DoesCheckMoreThanOneType == true)
                {
                    if (LerpData.returnBool != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnBool.Target is UnityEngine.Object && LerpData.returnBool.Target.Equals(null)) { LerpData.returnBool = null; }
                        else { LerpData.returnBool(isEndValueNeeded ? LerpData.endBool : LerpData.startBool); }
                    }
                }
                if (TypeToBeLerped == TypeToLerp.Texture || DoesCheckMoreThanOneType == true)
                {
                    if (LerpData.returnTexture != null)
                    {
                        if (DoesCheckTarget == true && LerpData.returnTexture.Target is UnityEngine.Object && LerpData.returnTexture.Target.Equals(null)) { LerpData.returnTexture = null; }
                        else { LerpData.returnTexture(isEndValueNeeded ? LerpData.endTexture : LerpData.startTexture); }
                    }
                }
            }
            if (isAtTrueEnd) { Reset(); }
        }

        /// <summary>
        /// Clears every setting, callback and event for a finished lerp, marks it reserved and
        /// passes it to ValdeVan.Lerp.Return; the new UnityEvents carry none of the old listeners.
        /// </summary>
        public void Reset()
        {
            if (!isReserved)
            {
                LerpData = new Lerpdata();
                FlickerData = new Flickerdata();
                Interpolation = TypeOfInterpolation.Lerp;
                CurrentState = LerpState.StartDelay;
                LerpCurve = null;
                TempCurve = null;
                LerpEndFunction = null;
                RewindEndFunction = null;
                DoesCheckMoreThanOneType = false;
                DoesCheckTarget = false;
                TypeOfLoop = 0;
                NumberOfLoops = 0;
                LoopCount = 0;
                SplitLoops = false;
                UseSpeed = false;
                RewindEnabled = false;
                RunOnStart = false;
                isRunning = false;
                isReserved = true;
                EventsAllowed = true;
                EventsRunOnLoop = true;
                Timer = 0;
                TimeToTake = 0;
                Speed = 0;
                StartDelay = 0;
                EndDelay = 0;
                SuperStartDelay = 0;
                StartPercentageComplete = 0;
                MinTemp = 0;
                MaxTemp = 0;
                EndOfLerp = new UnityEvent();
                EndOfLerpRewind = new UnityEvent();
                EndOfALoop = new UnityEvent();
                ValdeVan.Lerp.Return(this, true);
            }
            else
            {
                // A reserved instance keeps its settings and is only removed from
                // ValdeVan.Lerp.InactiveLerpV if it is listed there.
                if (ValdeVan.Lerp.InactiveLerpV.Contains(this)) { ValdeVan.Lerp.InactiveLerpV.Remove(this); }
            }
        }

        /// <summary>
        /// Size of the change for the current type, used by UseSpeed; Bool and Texture fall through
        /// to TimeToTake.
        /// </summary>
        public float Distance()
        {
            float tempFloat = TimeToTake;
            switch (TypeToBeLerped)
            {
                case TypeToLerp.Integer:
                    tempFloat = Mathf.Abs(LerpData.endInt - LerpData.startInt);
                    break;
                case TypeToLerp.Single:
                    tempFloat = Mathf.Abs(LerpData.endFloat - LerpData.startFloat);
                    break;
                case TypeToLerp.Double:
                    tempFloat = Mathf.Abs((float)LerpData.endDouble - (float)LerpData.startDouble);
                    break;
                case TypeToLerp.Vector2:
                    tempFloat = Mathf.Abs((LerpData.endVector2 - LerpData.startVector2).magnitude);
                    break;
                case TypeToLerp.Vector3:
                    tempFloat = Mathf.Abs((LerpData.endVector3 - LerpData.startVector3).magnitude);
                    break;
                case TypeToLerp.Vector4:
                    tempFloat = Mathf.Abs((LerpData.endVector4 - LerpData.startVector4).magnitude);
                    break;
                case TypeToLerp.Quaternion:
                    // Euler-angle difference scaled down by 100; e.g. 0 to 90 degrees on one axis
                    // gives 0.9. eulerAngles lie in 0..360, so going from 350 to 10 degrees counts
                    // as 340, giving 3.4.
                    tempFloat = Mathf.Abs((LerpData.endQuaternion.eulerAngles - LerpData.startQuaternion.eulerAngles).magnitude / 100);
                    break;
                case TypeToLerp.Colour:
                    Color tempColor1 = LerpData.startColour;
                    Color tempColor2 = LerpData.endColour;
                    // Treats the colours as RGBA vectors; e.g. opaque black to opaque white gives
                    // sqrt(3), about 1.73.
                    tempFloat = Mathf.Abs((new Vector4(tempColor2.r, tempColor2.g, tempColor2.b, tempColor2.a) - new Vector4(tempColor1.r, tempColor1.g, tempColor1.b, tempColor1.a)).magnitude);
                    break;
                case TypeToLerp.Curve:
                    // Average of the first-key and last-key value differences; e.g. start keys 0
                    // and 1 with end keys 2 and 5 give |(-2 + -4) / 2| = 3. Each curve needs at
                    // least one key.
                    tempFloat = Mathf.Abs((LerpData.startCurve.keys[0].value - LerpData.endCurve.keys[0].value + (LerpData.startCurve.keys[LerpData.startCurve.keys.Length - 1].value - LerpData.endCurve.keys[LerpData.endCurve.keys.Length - 1].value)) / 2);
                    break;
            }
            return tempFloat;
        }
    }
}
