using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValdeVan.Internal;

namespace ValdeVan
{
    /// <summary>
    /// Drives Target through Segments in order, using Timer against each segment's StartDelay,
    /// TimeToTake and EndDelay. Timer is local to the current segment and state.
    /// </summary>
    public class LerpT : MonoBehaviour      
    {
        /// <summary>
        /// Used by script for GUI purposes. Not to be modified by end-user.
        /// </summary>
        public bool isNotCollapsedInInspector;

        public TransformPointColours PointAndLineColours;

        /// <summary>
        /// List of "segments" which will be used in the Lerp itself.
        /// </summary>
        public List<Segment> Segments = new List<Segment>();

        /// <summary>
        /// If true, the script will run on start the LerpT object that this script is attached to. Set to false for full control of LerpT scripts.
        /// </summary>
        public bool RunOnStart;

        /// <summary>
        /// Set to true to indicate that LerpTs should calculate with the sum space of local-space and object
        /// </summary>
        public bool UseLocalSpace;

        /// <summary>
        /// Transform to apply the LerpT changes to.
        /// </summary>
        public Transform Target;

        /// <summary>
        /// Transform object which the target is being changed for. Used to calculate the offset for adjustment movement.
        /// </summary>
        public Transform LocalParent;

        /// <summary>
        /// Loop mode as a raw number: 0 means no loop, 2 and 4 allow rewinding, and 3 and 4 stop
        /// after NumberOfLoops.
        /// </summary>
        public int TypeOfLoop = 0;

        public int NumberOfLoops = 0;

        /// <summary>
        /// If true, Loops will be detached from rewinding animations between each loop.
        /// </summary>
        public bool SplitLoops = false;

        private int LoopCount = 0;

        /// <summary>
        /// Automatically loops the LerpT. Set to false to allow for independent end-point creation.
        /// </summary>
        public bool EndsJoined;

        public PositionInterpolation EndInterpolation;
        public bool EndUseSpeed;
        public float EndTimeOrSpeed;

        public bool EventsAllowed = false;

        public bool EventsRunOnLoop = false;

        private float Timer = 0;

        LerpState CurrentState;

        private int CurrentSegmentCount = 0;

        Segment CurrentSegmentActual;

        /// <summary>
        /// Scratch segment rebuilt in ManageSegment to carry the object from the last segment's end
        /// back to the first segment's start when EndsJoined is set.
        /// </summary>
        Segment VirtualEndSegment = new Segment();


        bool RewindAllowed = false;
        bool RewindEnabled = false; 

        /// <summary>
        /// Invokable event for the end of this Lerp. Useful if used for a single Lerp.
        /// </summary>
        public UnityEvent EndOfLerp = new UnityEvent();

        /// <summary>
        /// Invokable event for each object this lerp.
        /// </summary>
        public UnityEvent EndOfSegmentLerp = new UnityEvent();

        public UnityEvent EndOfLerpRewind = new UnityEvent();

        public UnityEvent EndOfALoop = new UnityEvent();

        private bool isRunning = false;
        /// <summary>
        /// Static, so one LerpT's Start switches every LerpT in the scene to Time.deltaTime. Until
        /// then, all of them use EditorDeltaTime.
        /// </summary>
        private static bool isLive = false;
        private static float EditorDeltaTime = 0;


        public bool isReserved = true;

        public string Name;

        void startStuff(float T, int Segment)
        {
            if (Segment < Segments.Count)
            {
                // The clamp keeps a requested start time inside the segment. For example, T = 5 on
                // a 2-second segment starts at 2.
                Timer = Mathf.Clamp(T, 0, Segments[Segment].TimeToTake);
                isRunning = true;
                LoopCount = 0;
                CurrentSegmentCount = Segment;
                CurrentSegmentActual = Segments[CurrentSegmentCount];
                // Skipping StartDelay when it is zero avoids spending a frame in a state that
                // would pass through at once. A start time past 0 is a point in the lerp itself, so
                // it skips the delay too.
                CurrentState = CurrentSegmentActual.StartDelay > 0 && Timer == 0 ? LerpState.StartDelay : LerpState.ActuallyLerping;
                RewindEnabled = false;
            }
            else
            {
                Debug.LogError("WARNING!!! Cannot start a LerpT script if the number of segments is 0 or if the segment to start at is greater than the number of segments.");
            }
        }

        /// <summary>
        /// Begin the LerpT.
        /// </summary>
        public void start()
        {
            startStuff(0, 0);
        }

        /// <summary>
        /// Begin the lerp at a point during the lerp at the segment specified. Segment must be within range of Number of Segments, or will throw and error.
        /// </summary>
        /// <param name="StartTime">Time to start the lerp at.</param>
        /// <param name="SegmentToStartAt">Segment to start at, overwritting the numbered segments inside the start script.</param>
        public void start(float StartTime, int SegmentToStartAt)
        {
            startStuff(StartTime, SegmentToStartAt);
        }

        /// <summary>
        /// Pauses the lerp, stopping movement for the Target.
        /// </summary>
        public void pause()
        {
            isRunning = false;
        }

        /// <summary>
        /// After this lerp has been paused by any means other than natural halting (WarpToEndLocations, Reset, or Stop), this script will resume the LerpT based on the last
        /// point the LerpT was left off at.
        /// </summary>
        public void resume()
        {
            // Only a lerp stopped partway through a segment resumes. Timer at exactly 0 or at
            // TimeToTake leaves it paused.
            if (Timer < CurrentSegmentActual.TimeToTake && Timer > 0)
            {
                isRunning = true;
            }
        }

        public void rewind()
        {
            // Rewinding is allowed mid-segment or on any segment after the first. RewindAllowed
            // only controls whether a rewind starts again automatically after a loop.
            if (Timer <= CurrentSegmentActual.TimeToTake && Timer > 0 || CurrentSegmentCount > 0)
            {
                RewindAllowed = TypeOfLoop == 2 || TypeOfLoop == 4;
                isRunning = true;
                CurrentState = LerpState.Rewinding;
                RewindEnabled = true;                
            }
        }

        public void forward()
        {
            if (Timer >= 0 && Timer < CurrentSegmentActual.TimeToTake)
            {
                isRunning = true;
                CurrentState = LerpState.ActuallyLerping;
                RewindEnabled = false;
            }
        }

        /// <summary>
        /// Stop the lerp from running, but keep the LerpT active as a running object.
        /// </summary>
		public void stop()
        {
            RewindEnabled = false;
            isRunning = false;
            CurrentState = LerpState.StartDelay;
            CurrentSegmentCount = 0;
            // Throws if Segments is empty. Timer is kept, unlike in Reset.
            CurrentSegmentActual = Segments[CurrentSegmentCount];
            if(!isLive)
            {
                RewindAllowed = false;
            }
        }

        /// <summary>
        /// Teleport back to the start of the lerp.
        /// </summary>
		public void Reset()
        {
            RewindEnabled = false;
            isRunning = false;
            CurrentState = LerpState.StartDelay;
            Timer = 0;
            CurrentSegmentCount = 0;
            CurrentSegmentActual = Segments.Count > 0 ? Segments[0] : new Segment();
            RewindAllowed = TypeOfLoop == 2 || TypeOfLoop == 4;
            if (!isReserved)
            {
                Segments.Clear();
                // isRunning was set false a few lines above, so this branch is never taken here.
                if (isRunning)
                {
                    Lerp.Return(this, true);
                }
            }
        }

        /// <summary>
        /// Invokes LerpT to Update, and can be used in editor to replicate Lerp results without entering play mode.
        /// </summary>
        public void RunUpdate()
        {
            Update();
        }
        
        /// <summary>
        /// Returns the current value Timer.
        /// </summary>
        /// <returns>Returns: Float, representing the Timer of the attached LerpT script.</returns>
        public float GetTimer()
        {
            return Timer;
        }

        /// <summary>
        /// Start stuff.
        /// </summary>

        private void Start()
        {
            // Falls back to an empty Segment so that members read through CurrentSegmentActual do
            // not hit null when there are no segments.
            CurrentSegmentActual = Segments.Count > 0 ? Segments[0] : new Segment();
            RewindAllowed = TypeOfLoop == 2 || TypeOfLoop == 4;
            isLive = true;
            if (RunOnStart)
            {
                start();
            }
        }

        /// <summary>
        /// Update stuff using the deltatime of the editor. Used to "play" the lerp in the editor.
        /// </summary>
        private void Update()
        {
            if (isRunning && Target != null)
            {
                if (CurrentState != LerpState.ClosingLoop)
                {
                    // While rewinding on VirtualEndSegment, CurrentSegmentCount is Segments.Count
                    // + 1, so this extra condition keeps the timer moving past the count check.
                    if (CurrentSegmentCount < Segments.Count || CurrentState == LerpState.Rewinding && RewindEnabled && CurrentSegmentActual == VirtualEndSegment)
                    {
                        if (CurrentState == LerpState.Rewinding && RewindEnabled)
                        {
                            Timer -= isLive ? Time.deltaTime : EditorDeltaTime;
                        }
                        else
                        {
                            Timer += isLive ? Time.deltaTime : EditorDeltaTime;
                        }
                    }
                }
                else
                {
                    // The closing leg runs outside the Segments range, so its timer advances
                    // without the count check.
                    Timer += isLive ? Time.deltaTime : EditorDeltaTime;
                }
                DoLerp();
            }
        }

        /// <summary>
        /// Sets the delta time of the editor for editor playback uses.
        /// </summary>
        /// <param name="input">Delta Time of the editor.</param>
        public void SetEditorDeltaTime(float input)
        {
            EditorDeltaTime = input;
        }

        /// <summary>
        /// Runs the logic for the current state of the lerp.
        /// </summary>

        public void DoLerp()
        {
            DoCurrentState();
        }

        void DoCurrentState()
        {

            switch (CurrentState)
            {
                case LerpState.StartDelay:
                    if (Timer >= CurrentSegmentActual.StartDelay)
                    {
                        CurrentState = LerpState.ActuallyLerping;
                        // Carrying the leftover time into the lerp keeps the timing exact when a
                        // frame overshoots the delay. For example, a delay of 1 and Timer 1.3
                        // starts the lerp at 0.3.
                        Timer -= CurrentSegmentActual.StartDelay;
                        // Recursion lets the lerp step run in the same frame the delay ends.
                        DoCurrentState();
                    }
                    
                    break;

                case LerpState.EndDelay:
                    if (Timer >= CurrentSegmentActual.EndDelay)
                    {
                        if (!RewindEnabled)
                        {
                            ManageSegment();
                        } else
                        {
                            ManageRewindSegment();
                        }
                    }
                    break;
            }

            if (CurrentState == LerpState.ActuallyLerping || CurrentState == LerpState.Rewinding || CurrentState == LerpState.ClosingLoop)
            {
                // Forward and closing states run while Timer is below TimeToTake. Rewinding runs
                // while Timer is above 0. Otherwise the segment is at its end.
                if (Timer < CurrentSegmentActual.TimeToTake && CurrentState == LerpState.ActuallyLerping || Timer > 0 && CurrentState == LerpState.Rewinding || Timer < CurrentSegmentActual.TimeToTake && CurrentState == LerpState.ClosingLoop)
                {                      
                    PositionMove();
                    RotationMove();
                    ScaleMove();

                    if (CurrentState == LerpState.ActuallyLerping)
                    {                        
                        if (CurrentSegmentActual.EventsEnabled && CurrentSegmentActual.Events.Count > 0)
                        {
                            for (int i = 0; i < CurrentSegmentActual.Events.Count; i++)
                            {
                                if (CurrentSegmentActual.Events[i].HasFired == false)
                                {
                                    if (Timer >= CurrentSegmentActual.Events[i].TimeToFireAtLocal)
                                    {
                                        CurrentSegmentActual.Events[i].HasFired = true;
                                        CurrentSegmentActual.Events[i].EventToFire.Invoke();
                                    }
                                }
                            }
                        }
                    }
                    
                }
                else
                {
                    
                    // Snaps to the exact end point (or 0 when rewinding) so the last pose is set
                    // precisely before the overshoot is carried on.
                    float Overshoot = Timer - CurrentSegmentActual.TimeToTake;
                    Timer = CurrentState == LerpState.Rewinding ? 0 : CurrentSegmentActual.TimeToTake;
                    
                    PositionMove();
                    RotationMove();
                    ScaleMove();
                    
                    if (CurrentState == LerpState.ActuallyLerping)
                    {
                        if(CurrentSegmentActual.EventsEnabled && CurrentSegmentActual.Events.Count > 0)
                        {

                            for (int i = 0; i < CurrentSegmentActual.Events.Count; i++)
                            {
                                if (CurrentSegmentActual.Events[i].HasFired == false)
                                {
                                    if (Timer >= CurrentSegmentActual.Events[i].TimeToFireAtLocal)
                                    { 
                                        CurrentSegmentActual.Events[i].HasFired = true;
                                        CurrentSegmentActual.Events[i].EventToFire.Invoke();
                                    }
                                }
                                // Events flagged FireOnLoop are re-armed after the segment
                                // completes, so they fire again on the next loop. Other events
                                // fire only once.
                                if(CurrentSegmentActual.Events[i].FireOnLoop && TypeOfLoop != 0)
                                {
                                    CurrentSegmentActual.Events[i].HasFired = false;
                                }
                            }
                        }
                    }
                    

                    // Keeps the overshoot past TimeToTake for the next state. When rewinding,
                    // Timer becomes 0.
                    Timer = CurrentState == LerpState.Rewinding ? 0 : Overshoot;
                    if (CurrentState != LerpState.ClosingLoop)
                    {
                        CurrentState = LerpState.EndDelay;
                        DoCurrentState();
                    } else
                    {
                        // The closing leg has no end delay and hands straight back to
                        // ManageSegment, which sees ClosingLoop and finishes the lap.
                        ManageSegment();
                    }
                }
            }
        }

        /// <summary>
        /// Change the target for the lerp.
        /// </summary>
        void ManageRewindSegment()
        {
            // Reaching segment 0 ends a rewind pass. For mode 4, each full forward-and-back pass
            // counts as one loop.
            if(CurrentSegmentCount == 0)
            {
                Timer = 0;
                CurrentState = LerpState.StartDelay;
                if (EventsAllowed)
                {
                    if (EventsRunOnLoop && TypeOfLoop != 0 || TypeOfLoop == 0)
                    {
                        if(isLive)
                        {
                            EndOfLerpRewind.Invoke();
                        }
                    }
                }
                if (TypeOfLoop == 4)
                {
                    LoopCount++;
                    isRunning = LoopCount < NumberOfLoops;
                }
                RewindEnabled = false;
                CurrentSegmentCount = 0;
                CurrentSegmentActual = Segments[CurrentSegmentCount];
                return;
            }

            isRunning = LoopCount <= NumberOfLoops;
            CurrentSegmentCount--;
            // Leaves VirtualEndSegment by stepping down from Segments.Count + 1. The index
            // Segments.Count is never valid in Segments.
            CurrentSegmentActual = CurrentSegmentCount == Segments.Count ? VirtualEndSegment : Segments[CurrentSegmentCount];
            RewindEnabled = isRunning;
            CurrentState = LerpState.Rewinding;
            // Rewinds start at the end of the segment and count down to 0.
            Timer = CurrentSegmentActual.TimeToTake;
        }

        /// <summary>
        /// Change the target for the lerp.
        /// </summary>
        void ManageSegment()
        {

            // Last segment reached. With EndsJoined set, the closing leg runs first, and the lap
            // ends when this is called again in ClosingLoop state.
            if (CurrentSegmentCount == Segments.Count - 1)
            {
                if (!EndsJoined || CurrentState == LerpState.ClosingLoop)
                {
                    Timer = 0;
                    // Mode 4 counts here only when SplitLoops is set. Otherwise
                    // ManageRewindSegment counts the pass when the rewind finishes.
                    if (TypeOfLoop == 3 || (TypeOfLoop == 4 && SplitLoops == true))
                    {
                        LoopCount++;
                    }

                    if (TypeOfLoop != 0)
                    {
                        if (TypeOfLoop == 3 || TypeOfLoop == 4)
                        {
                            // NumberOfLoops of 0 or 1 stops after the first pass, because
                            // LoopCount is already 1 here.
                            isRunning = LoopCount < NumberOfLoops;
                        } else
                        {
                            isRunning = true;
                        }
                    } else
                    {
                        isRunning = false;
                    }

                    if (EventsAllowed)
                    {
                        if (EventsRunOnLoop && TypeOfLoop != 0 || TypeOfLoop == 0)
                        {
                            if (isLive)
                            {
                                EndOfSegmentLerp.Invoke();
                                EndOfLerp.Invoke();
                                if (TypeOfLoop != 0)
                                {
                                    EndOfALoop.Invoke();
                                }
                            }
                        }
                    }
                    CurrentState = LerpState.StartDelay;
                    if (RewindAllowed && isRunning)
                    {
                        RewindEnabled = true;
                        CurrentState = LerpState.EndDelay;
                        CurrentSegmentActual = VirtualEndSegment;
                        // Segments.Count + 1 marks the virtual segment, so that
                        // ManageRewindSegment's decrement yields Segments.Count and maps back to
                        // VirtualEndSegment.
                        CurrentSegmentCount = Segments.Count + 1;
                        return;
                    }
                    CurrentSegmentCount = 0;
                    CurrentSegmentActual = Segments[CurrentSegmentCount];
                    return;
                }
                // Carries the time left over after EndDelay into the closing leg.
                Timer -= CurrentSegmentActual.EndDelay;
                VirtualEndSegment.CalculationSteps = 10000; // Represents a noticeable curve.

                VirtualEndSegment.positionInterpolation = EndInterpolation;
                VirtualEndSegment.UseSpeed = EndUseSpeed;
                VirtualEndSegment.Speed = EndTimeOrSpeed;

                // The closing leg runs from the last segment's end back to the first segment's
                // start, reusing their tangents so that a Bezier close matches both ends.
                VirtualEndSegment.StartPosition = Segments[Segments.Count - 1].EndPosition;
                VirtualEndSegment.StartTangentPosition = Segments[Segments.Count - 1].EndTangentPosition;
                VirtualEndSegment.EndPosition = Segments[0].StartPosition;
                VirtualEndSegment.EndTangentPosition = Segments[0].StartTangentPosition;

                VirtualEndSegment.StartRotation = Segments[Segments.Count - 1].EndRotation;
                VirtualEndSegment.EndRotation = Segments[0].StartRotation;
                VirtualEndSegment.OrientateToPath = Segments[Segments.Count - 1].OrientateToPath;
                VirtualEndSegment.rotationInterpolation = Segments[Segments.Count - 1].rotationInterpolation;
                VirtualEndSegment.RotationCurve = Segments[Segments.Count - 1].RotationCurve;
                
                VirtualEndSegment.StartScale = Segments[Segments.Count - 1].EndScale;
                VirtualEndSegment.EndScale = Segments[0].StartScale;
                VirtualEndSegment.scaleInterpolation = Segments[Segments.Count - 1].scaleInterpolation;
                VirtualEndSegment.ScaleCurve = Segments[Segments.Count - 1].ScaleCurve;

                if (EndUseSpeed)
                {
                    // Time = distance / speed. For example, 10 units at a speed of 5 takes 2
                    // seconds. A speed of 0, or a None interpolation, gives infinity or 0.
                    VirtualEndSegment.TimeToTake = VirtualEndSegment.Distance() / VirtualEndSegment.Speed;
                } else
                {
                    // When EndUseSpeed is off, EndTimeOrSpeed holds the duration in seconds.
                    VirtualEndSegment.TimeToTake = VirtualEndSegment.Speed;
                }

                CurrentState = LerpState.ClosingLoop;
                CurrentSegmentActual = VirtualEndSegment;

                if (EventsAllowed)
                {
                    EndOfSegmentLerp.Invoke();
                }
                return;
            }
            // Removes the EndDelay just spent, so the leftover time flows into the next segment's
            // StartDelay.
            Timer -= CurrentSegmentActual.EndDelay;
            CurrentSegmentCount++;
            CurrentSegmentActual = Segments[CurrentSegmentCount];

            CurrentState = LerpState.StartDelay;
            // Runs the next segment's delay check in the same frame, so the leftover time is not
            // lost.
            DoCurrentState();

            if (EventsAllowed)
            {
                EndOfSegmentLerp.Invoke();
            }
        }

        // Individual Movement Behaviour

        /// <summary>
        /// This function handles the positional aspect of the lerp.
        /// </summary>
        void PositionMove()
        {
            switch (CurrentSegmentActual.positionInterpolation)
            {
                //No change.
                case PositionInterpolation.None:
                    // Jumps from start to end at TimeToTake with no motion in between.
                    Target.position = Timer >= CurrentSegmentActual.TimeToTake ? CurrentSegmentActual.EndPosition : Target.position = CurrentSegmentActual.StartPosition;
                    break;
                //A->B->Teleport to A LERP
                case PositionInterpolation.Linear:
                    // TimeToTake of 0 makes the fraction NaN or infinite, so segments need a
                    // positive duration.
                    Target.position = Vector3.Lerp(CurrentSegmentActual.StartPosition, CurrentSegmentActual.EndPosition, Timer / CurrentSegmentActual.TimeToTake);
                    break;

                case PositionInterpolation.Bezier:
                    Target.position = LerpHelperClass.Bezier3(CurrentSegmentActual.StartPosition, CurrentSegmentActual.EndPosition, CurrentSegmentActual.StartTangentPosition, CurrentSegmentActual.EndTangentPosition, Timer / CurrentSegmentActual.TimeToTake);
                    break;

            }

            if (LocalParent != null)
            {
                Vector3 AdjustmentOffset = new Vector3();
                if (!UseLocalSpace)
                {
                    // Rotates the computed path point about the origin by the parent's rotation,
                    // then shifts it by the parent's position, so the path follows LocalParent.
                    AdjustmentOffset = (LocalParent.rotation * Target.position) - Target.position;
                } else
                {
                    AdjustmentOffset = (LocalParent.localRotation * Target.localPosition) - Target.localPosition;
                }
                AdjustmentOffset += UseLocalSpace ? LocalParent.localPosition : LocalParent.position;

                Target.position += AdjustmentOffset;
            }
        }

        /// <summary>
        /// This function handles the rotational aspect of the lerp.
        /// </summary>
        void RotationMove()
        {

            if (!CurrentSegmentActual.OrientateToPath)
            {
                // Equal start and end rotations leave the rotation unchanged, so rotation set by
                // other code is not overwritten.
                if (CurrentSegmentActual.EndRotation.eulerAngles != CurrentSegmentActual.StartRotation.eulerAngles)
                {
                    Target.localRotation = Quaternion.Lerp(CurrentSegmentActual.StartRotation, CurrentSegmentActual.EndRotation, LerpHelperClass.SetPercentage(Timer / CurrentSegmentActual.TimeToTake, CurrentSegmentActual.rotationInterpolation, CurrentSegmentActual.RotationCurve));
                }
            } else
            {
                
                switch (CurrentSegmentActual.positionInterpolation)
                {
                    case PositionInterpolation.None:
                    case PositionInterpolation.Linear:
                        Target.rotation = Quaternion.LookRotation((CurrentSegmentActual.EndPosition - CurrentSegmentActual.StartPosition).normalized);
                        break;
                    case PositionInterpolation.Bezier:
                        // Faces along the curve's direction at the current fraction. RotOffset is
                        // then added in Euler degrees.
                        Target.rotation = Quaternion.LookRotation(LerpHelperClass.Bezier3Tangent(CurrentSegmentActual.StartPosition, CurrentSegmentActual.StartTangentPosition, CurrentSegmentActual.EndTangentPosition, CurrentSegmentActual.EndPosition, Timer / CurrentSegmentActual.TimeToTake));
                        break;
                }
                Target.rotation = Quaternion.Euler(Target.rotation.eulerAngles + CurrentSegmentActual.RotOffset);
            }
        }

        /// <summary>
        /// This function handles the scale aspect of the lerp.
        /// </summary>
        void ScaleMove()
        {
            // Scale changes only when start and end scales differ, matching the rotation check
            // above.
            if (CurrentSegmentActual.StartScale != CurrentSegmentActual.EndScale)
            {
                Target.localScale = Vector3.Lerp(CurrentSegmentActual.StartScale, CurrentSegmentActual.EndScale, LerpHelperClass.SetPercentage(Timer / CurrentSegmentActual.TimeToTake, CurrentSegmentActual.scaleInterpolation, CurrentSegmentActual.ScaleCurve));
                if (LocalParent != null)
                {
                    Vector3 OffsetScale = new Vector3();
                    OffsetScale = UseLocalSpace ? LocalParent.localScale : LocalParent.lossyScale;
                    // The parent's scale is added to the target's scale, not multiplied. For
                    // example, a lerped scale of (1,1,1) with a parent scale of (2,2,2) gives
                    // (3,3,3).
                    Target.localScale += OffsetScale;
                }
            }
        }
    }
}
