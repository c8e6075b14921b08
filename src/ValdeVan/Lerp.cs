/*
 * Pools LerpV, LerpS and LerpT components on one hidden GameObject that persists across scenes and
 * is created on first use, and starts them from static calls. Each entry point calls
 * CheckFactorySpawned, which makes that object if needed and then has GetLerp pop the first idle
 * component of the asked kind into TempValue, TempString or TempTransform, adding a new component
 * when that pool is empty. The entry point then fills the component's fields and calls its start.
 * For generic values, Start turns both ends into invariant-culture text and MapData parses them
 * back into the typed start and end fields, while SetAction stores the callback in the matching
 * typed field. ApplyOptions copies LerpSettings records, built by Option, onto whatever TempValue
 * holds, so it must run after GetLerp has set it. Return and Insert put components back into the
 * idle lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

namespace ValdeVan {
	/// <summary>
	/// The main Lerp class. Basicly allocates the lerps to do what they are going to do..
	/// </summary>
	public class Lerp : MonoBehaviour {
		/// <summary>
		/// The one host object for every pooled component; it stays null until CheckFactorySpawned
		/// first runs.
		/// </summary>
		private static GameObject Factory;
			/// <summary>
			/// Idle pools: GetLerp always takes index 0 and removes it, and Insert puts a component
			/// at index 0, so an inserted component is the next one handed out.
			/// </summary>
			public static List<LerpV> InactiveLerpV = new List<LerpV>();
			public static List<LerpS> InactiveLerpS = new List<LerpS>();
			public static List<LerpT> InactiveLerpT = new List<LerpT>();
			
			//This allocats the type that you need.
			private static LerpV TempValue;
			/// <summary>
			/// Together with TempValue, these hold the component GetLerp has just taken; callers
			/// read them straight after CheckFactorySpawned, and after each GetLerp at most one of
			/// the three is non-null.
			/// </summary>
			private static LerpS TempString;
			private static LerpT TempTransform;

			//These types are used with reseved lerps. They allow for pre reserved lerps to start, /regardless/ of the data type.
			private static readonly Type[] AllowedTypes = {typeof(Boolean), typeof(Int32), typeof(Single), typeof(Double), typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color) };

		/// <summary>
		/// The code maps 0 to LerpV, 1 to LerpT and 2 to LerpS; any other value leaves all three
		/// temps null. All three are cleared first so that a stale component from an earlier
		/// request is never reused. A pool only grows here: when it is empty a new component is
		/// added to Factory, so Factory must already exist, which is why callers go through
		/// CheckFactorySpawned.
		/// </summary>
		private static void GetLerp(int WhatAreWeAskingFor) {
				TempValue = null;TempTransform = null;TempString = null;	//Reset Temperal files
				switch(WhatAreWeAskingFor){
					case 0: //Val
						if (InactiveLerpV.Count == 0) { InactiveLerpV.Add(Factory.AddComponent<LerpV>());}
							TempValue = InactiveLerpV[0];
							InactiveLerpV.Remove(InactiveLerpV[0]);
						break;
					case 1: //Transform
						if (InactiveLerpT.Count == 0) { InactiveLerpT.Add(Factory.AddComponent<LerpT>());}
							TempTransform = InactiveLerpT[0];
							InactiveLerpT.Remove(InactiveLerpT[0]);
						break;
					case 2: //String
							if(InactiveLerpS.Count == 0) { InactiveLerpS.Add(Factory.AddComponent<LerpS>()); }
							TempString = InactiveLerpS[0];
							InactiveLerpS.Remove(InactiveLerpS[0]);
						break;
				}
			}
		    /// <summary>
		    /// Runs on every request, not only the first; the host is made only while Factory is
		    /// null, and it also gets a Lerp component.
		    /// </summary>
		    private static void CheckFactorySpawned(int WhatIsIt){
					if (Factory == null) {
							Factory = new GameObject();
							Factory.name = "The ValdeVan";
							Factory.AddComponent<Lerp>();
							// DontDestroyOnLoad keeps the pooled components alive across scene
							// loads, and HideAndDontSave keeps the host out of the hierarchy and
							// out of saved scenes.
							DontDestroyOnLoad(Factory);
							Factory.hideFlags = HideFlags.HideAndDontSave;
					}
					GetLerp(WhatIsIt);
			}

		    /// <summary>
		    /// Values arrive as their invariant-culture text and are parsed back in that culture;
		    /// Start writes the float components in full, so no digit is lost.
		    /// </summary>
		    private static void MapData<T>(string StartValue, string EndValue, Action<T> A, LerpSettings[] Options){
                // Every caller constrains T to struct, so default(T) boxes to a non-null value and
                // GetType returns T itself, for example Single for float.
                T TempDataForType = default(T);
                Type TypeCollect = TempDataForType.GetType();		 //Get The Type of Value.
					// SetAction and ApplyOptions both act on the component GetLerp has just put in
					// TempValue.
					SetAction(TempValue, A, TypeCollect);			 //Set the Action to Call.
					ValdeVan.Lerp.ApplyOptions(Options);			 //Apply the Options.

				//DataAssignment. Ina way generic lerps are necessary due to this, the fact that the requested types must be assigned /before/ the lerp data must be allocated.
				if (TypeCollect == AllowedTypes[0] || TypeCollect == AllowedTypes[1] || TypeCollect == AllowedTypes[2] || TypeCollect == AllowedTypes[3]) { //Single Value
							switch (Type.GetTypeCode(TypeCollect)) {
								case TypeCode.Boolean:
									// bool.Parse ignores case, so the "True" or "False" text from
									// bool.ToString parses back.
									TempValue.LerpData.startBool = bool.Parse(StartValue);
									TempValue.LerpData.endBool = bool.Parse(EndValue);
									break;
								case TypeCode.Int32:
									TempValue.LerpData.startInt = int.Parse(StartValue, CultureInfo.InvariantCulture);
									TempValue.LerpData.endInt = int.Parse(EndValue, CultureInfo.InvariantCulture);
									break;
								case TypeCode.Single:
									TempValue.LerpData.startFloat = float.Parse(StartValue, CultureInfo.InvariantCulture);
									TempValue.LerpData.endFloat = float.Parse(EndValue, CultureInfo.InvariantCulture);
									break;
								case TypeCode.Double:
									TempValue.LerpData.startDouble = double.Parse(StartValue, CultureInfo.InvariantCulture);
									TempValue.LerpData.endDouble = double.Parse(EndValue, CultureInfo.InvariantCulture);
									break;
							}
						}else { //MultiValue
								int StartOffset = 1;
								int	EndOffset = 2;
						       // Color text starts with five characters before its first number.
						       // Substring(5, n - 6) keeps characters 5 to n - 2 of a length-n
						       // string, so it drops the trailing ")" as well.
						       if (TypeCollect == AllowedTypes[8]) { //Color, only because Color ridiculously Color.ToString();
											StartOffset = 5;
											EndOffset = 6;
						       }
								// The substring drops the surrounding brackets of the ToString
								// output: one character each side for vectors and quaternions, and
								// the "RGBA(" prefix plus ")" for Color. For "(1.0, 2.0)" with
								// offsets 1 and 2 this leaves "1.0, 2.0"; the invariant culture's
								// decimal point keeps the commas for the split.
								string[] StartArray = StartValue.Substring(StartOffset, StartValue.Length - EndOffset).Split(',');
								string[] EndArray = EndValue.Substring(StartOffset, EndValue.Length - EndOffset).Split(',');
							
								// Z and W stay 0 when the text has only two parts, as for Vector2.
								// The space after each comma is harmless because float.Parse with
								// its default number style allows leading whitespace.
								float StartZ = 0; float StartW = 0;
								float StartX = float.Parse(StartArray[0], CultureInfo.InvariantCulture); float StartY = float.Parse(StartArray[1], CultureInfo.InvariantCulture);
						       if (StartArray.Length > 2) {
													StartZ = float.Parse(StartArray[2], CultureInfo.InvariantCulture);
                                        } if (StartArray.Length > 3) {
													StartW = float.Parse(StartArray[3], CultureInfo.InvariantCulture);
								}
								float EndX = float.Parse(EndArray[0], CultureInfo.InvariantCulture); float EndY = float.Parse(EndArray[1], CultureInfo.InvariantCulture);
								float EndZ = 0; float EndW = 0;
								if (EndArray.Length > 2) {
									EndZ = float.Parse(EndArray[2], CultureInfo.InvariantCulture);
								} if (EndArray.Length > 3) {
									EndW = float.Parse(EndArray[3], CultureInfo.InvariantCulture);
								}

                       // Each branch takes only as many components as its type has. Quaternion and
                       // Color take them in the order they were written: x, y, z, w and r, g, b,
                       // a.
                       if (TypeCollect == AllowedTypes[4]) { //Vector2
									TempValue.LerpData.startVector2 = new Vector2(StartX, StartY);
									TempValue.LerpData.endVector2 = new Vector2(EndX, EndY);
                       //Vector3, needed for transform related lerps.
                       }else if (TypeCollect == AllowedTypes[5]) {   
									TempValue.LerpData.startVector3 = new Vector3(StartX, StartY, StartZ);
									TempValue.LerpData.endVector3 = new Vector3(EndX, EndY, EndZ);
                       }else if (TypeCollect == AllowedTypes[6]) { //Vector4
									TempValue.LerpData.startVector4 = new Vector4(StartX, StartY, StartZ, StartW);
									TempValue.LerpData.endVector4 = new Vector4(EndX, EndY, EndZ, EndW);
							}else if (TypeCollect == AllowedTypes[7]) { //Quaternion
									TempValue.LerpData.startQuaternion = new Quaternion(StartX, StartY, StartZ, StartW);
									TempValue.LerpData.endQuaternion = new Quaternion(EndX, EndY, EndZ, EndW);
							}else if (TypeCollect == AllowedTypes[8]) { //For the love of god why?
									TempValue.LerpData.startColour = new Color(StartX, StartY, StartZ, StartW);
									TempValue.LerpData.endColour = new Color(EndX, EndY, EndZ, EndW);							
							}
						}
			}

		    /// <summary>
		    /// TypeOf is T itself, so among the as casts only the one matching T yields a non-null
		    /// delegate. That callback goes into one return field, and the field for every other
		    /// type is set to null. A null Lerp or a null A skips every assignment, so the
		    /// callbacks already on the component stay.
		    /// </summary>
		    private static void SetAction<T>(LerpV Lerp, Action<T> A, Type TypeOf){
						//Checks if the Lerp is Valid
						if (Lerp != null && A != null) {
								//Apply The Action to the Lerp Depending on the Type.
													if(TypeOf == AllowedTypes[0]){Lerp.LerpData.returnBool = A as Action<Boolean>;}
										if (TypeOf == AllowedTypes[1]) { Lerp.LerpData.returnInt = A as Action<Int32>;}
										if (TypeOf == AllowedTypes[2]) { Lerp.LerpData.returnFloat = A as Action<Single>;}
										if (TypeOf == AllowedTypes[3]) { Lerp.LerpData.returnDouble = A as Action<Double>;}
										if (TypeOf == AllowedTypes[4]) { Lerp.LerpData.returnVector2 = A as Action<Vector2>;}
										if (TypeOf == AllowedTypes[5]) { Lerp.LerpData.returnVector3 = A as Action<Vector3>;}
										if (TypeOf == AllowedTypes[6]) { Lerp.LerpData.returnVector4 = A as Action<Vector4>;}
										if (TypeOf == AllowedTypes[7]) { Lerp.LerpData.returnQuaternion = A as Action<Quaternion>;}
										if (TypeOf == AllowedTypes[8]) { Lerp.LerpData.returnColour = A as Action<Color>;}
						}
			}
		    /// <summary>
		    /// Options must not be null; a params call with no options passes an empty array, which
		    /// changes nothing. Records are applied in array order, so a later record of the same
		    /// kind overwrites an earlier one.
		    /// </summary>
		    private static void ApplyOptions(LerpSettings[] Options){
							for (int I = 0; I < Options.Length; I++) {	//Apply All Options
									switch (Options[I].WhatDoesItSet) {
										case LerpSettings.Setting.Actions:
											TempValue.LerpEndFunction = Options[I].A1;
											TempValue.RewindEndFunction = Options[I].A2;
												// A rewind end action turns rewind on but never
												// turns it off.
												if (TempValue.RewindEndFunction != null) {
														TempValue.RewindEnabled = true;
												}
											break;

										case LerpSettings.Setting.Interpolation:
											TempValue.Interpolation = Options[I].Interpolation;
											TempValue.LerpCurve = Options[I].LerpCurve;
											break;

										case LerpSettings.Setting.Flicker:
											TempValue.FlickerData.MinNumber = Options[I].FMin;
											TempValue.FlickerData.MaxNumber = Options[I].FMax;
											TempValue.FlickerData.MinCurve = Options[I].FlickerMin;
											TempValue.FlickerData.MaxCurve = Options[I].FlickerMax;
											TempValue.FlickerData.TypeOfFlicker = Options[I].FlickerSamplingType;
											TempValue.FlickerData.FlickerOnNormal = Options[I].FlickerOnLerp;
											TempValue.FlickerData.FlickerOnRewind = Options[I].FlickerOnRewind;
											break;

										case LerpSettings.Setting.Rewind:
											// RewindEnabled is written by the Actions, Rewind and
											// Looping cases, so the last of those in the array
											// decides it.
											TempValue.RewindEnabled = Options[I].RewindAllowed;
											TempValue.StartDelay = Options[I].SDelay;
											TempValue.EndDelay = Options[I].EDelay;
											break;

										case LerpSettings.Setting.Speed:
											// This only flags speed mode; the speed itself is the
											// TimeToTake passed to the entry point.
											TempValue.UseSpeed = true;
											break;

										case LerpSettings.Setting.Looping:
											TempValue.TypeOfLoop = Options[I].TypeOfLoop;
											// Option.Looping clamps the loop type to 0–4, and of
											// these only types 2 and 4 rewind.
											TempValue.RewindEnabled = (Options[I].TypeOfLoop == 2 || Options[I].TypeOfLoop == 4);
											TempValue.NumberOfLoops = Options[I].NumberOfLoops;
											TempValue.SplitLoops = Options[I].SplitLoops;
											break;

										case LerpSettings.Setting.Optimization:
											TempValue.DoesCheckMoreThanOneType = Options[I].DoesCheckMoreThanOneType;
											TempValue.DoesCheckTarget = Options[I].DoesCheckTarget;
											break;
								}
							}
			}

			//Start Functions
						//Reserve the Lerps //v,//s,//t
		    public static LerpV ReserveV(){
						// Takes a component the same way the start calls do, but marks it reserved
						// so the caller keeps it and starts it later through StartReservedV.
						ValdeVan.Lerp.CheckFactorySpawned(0);
							TempValue.isReserved = true;
							InactiveLerpV.Remove(TempValue);
							return TempValue;
				}
			/// <summary>
			/// For LerpS, isReserved makes Reset keep the configured strings and callbacks and
			/// keeps the component out of the idle pool, so StartReservedS can run it again.
			/// </summary>
			public static LerpS ReserveS() {
						ValdeVan.Lerp.CheckFactorySpawned(2);
							TempString.isReserved = true;
							InactiveLerpS.Remove(TempString);
							return TempString;
			}
			public static LerpT ReserveT() {
					ValdeVan.Lerp.CheckFactorySpawned(1);
						TempTransform.isReserved = true;
						InactiveLerpT.Remove(TempTransform);
						return TempTransform;
			}

						//Return the Lerps
			    public static void Return(LerpV Lerp, bool HasBeenReset){
						if (!ValdeVan.Lerp.InactiveLerpV.Contains(Lerp)) {
							Lerp.isReserved = false;
							if (!HasBeenReset) {
									Lerp.pause();
									Lerp.Reset();
							}
							if (!ValdeVan.Lerp.InactiveLerpV.Contains(Lerp)) { ValdeVan.Lerp.InactiveLerpV.Add(Lerp); }
						}
				}
			    /// <summary>
			    /// Trace with HasBeenReset false: Reset clears the LerpS and calls Return(this,
			    /// true), which adds it to the pool. Back here, the second Contains check finds it
			    /// and skips a second Add.
			    /// </summary>
			    public static void Return(LerpS Lerp, bool HasBeenReset){
						if (!ValdeVan.Lerp.InactiveLerpS.Contains(Lerp)) {
							Lerp.isReserved = false;
							if (!HasBeenReset) {
									Lerp.pause();
									Lerp.Reset();
							}
							if (!ValdeVan.Lerp.InactiveLerpS.Contains(Lerp)) {
								ValdeVan.Lerp.InactiveLerpS.Add(Lerp);
							}
						}
				}
			    public static void Return(LerpT Lerp, bool HasBeenReset) {
						if (!ValdeVan.Lerp.InactiveLerpT.Contains(Lerp)) {
							Lerp.isReserved = false;
							if (!HasBeenReset) {
									Lerp.pause();
									Lerp.Reset();
							}
							// Unlike the other two overloads, this one adds without a second
							// Contains check.
							ValdeVan.Lerp.InactiveLerpT.Add(Lerp);
						}
					}

						/*      Use These      */

						//Main Lerps
			    public static void Start<T>(T startValue, T endValue, float TimeToTake, Action<T> Progress, params LerpSettings[] Options) where T : struct{
						ValdeVan.Lerp.CheckFactorySpawned(0);
						int TempType = 0;
						    Type StartType = startValue.GetType();
						// The TypeToLerp value is the index plus one, so float at index 2 gives 3;
						// setting i to 100 ends the loop. A type not in AllowedTypes leaves
						// TempType at 0.
						for (int i = 0; i < AllowedTypes.Length; i++) {
								if (StartType == AllowedTypes[i]) {
										TempType = i + 1;
										i = 100;
								}
						}
						TempValue.TimeToTake = TimeToTake;
						TempValue.Speed = TimeToTake; //With the UseSpeed option the time given is the speed.
						TempValue.UseSpeed = false;
						// MapData runs after TimeToTake and UseSpeed are set, so a Speed option
						// applied inside it turns UseSpeed back on. Floats, doubles and the
						// components of vectors, quaternions and colours are written round-trip ("R"),
						// since the default text of the latter rounds them.
						string Form = TempType > 2 ? "R" : null;
						// bool is not IFormattable and uses plain ToString, giving "True" or
						// "False"; int is formatted with a null format in the invariant culture.
						MapData(startValue is IFormattable S ? S.ToString(Form, CultureInfo.InvariantCulture) : startValue.ToString(), endValue is IFormattable E ? E.ToString(Form, CultureInfo.InvariantCulture) : endValue.ToString(), Progress, Options);
						// The lerp type is set only after MapData has filled the typed data.
						TempValue.TypeToBeLerped = (TypeToLerp)TempType;
						TempValue.start();
					}

						//String Lerps
			    public static void String(string startValue, string endValue, float TimeToTake, Action<string> Progress, bool TypeOutOutput){
						// These overloads do not use LerpSettings; each sets the LerpS fields
						// directly. This one reveals or blends from the two strings only and sets
						// no end action.
						ValdeVan.Lerp.CheckFactorySpawned(2);
						TempString.TimeToTake = TimeToTake;
						TempString.StartString = startValue;
						TempString.EndString = endValue;
						TempString.returnString = Progress;
						TempString.TypeStringOut = TypeOutOutput;
						TempString.SamplingType = LerpS.TypeOfSampling.FromStrings;
						TempString.start();
					}
			/// <summary>
			/// Samples from Pool; EnforceRandomness makes each random character differ from the one
			/// shown just before it.
			/// </summary>
			public static void String(string startValue, string endValue, float TimeToTake, Action<string> Progress, bool TypeOutOutput, Char[] Pool, bool EnforceRandomness) {
					ValdeVan.Lerp.CheckFactorySpawned(2);
					TempString.TimeToTake = TimeToTake;
					TempString.StartString = startValue;
					TempString.EndString = endValue;
					TempString.returnString = Progress;
					TempString.TypeStringOut = TypeOutOutput;
					TempString.SamplingType = LerpS.TypeOfSampling.FromPool;
					TempString.EnforceRandomness = EnforceRandomness;
					TempString.PoolOfCharactersToUse = Pool;
					TempString.start();
					}
			/// <summary>
			/// The only overload that takes the sampling mode and an end action.
			/// </summary>
			public static void String(string startValue, string endValue, float TimeToTake, Action<string> Progress, bool TypeOutOutput, Char[] Pool, bool EnforceRandomness, LerpS.TypeOfSampling TypeOfSampling, Action ActionOnLerpEnd) {
					ValdeVan.Lerp.CheckFactorySpawned(2);
					TempString.TimeToTake = TimeToTake;
					TempString.StartString = startValue;
					TempString.EndString = endValue;
					TempString.returnString = Progress;
					TempString.TypeStringOut = TypeOutOutput;
					TempString.SamplingType = TypeOfSampling;
					TempString.EnforceRandomness = EnforceRandomness;
					TempString.PoolOfCharactersToUse = Pool;
					TempString.LerpEndFunction = ActionOnLerpEnd;
					TempString.start();
					}

						//Triggers
			    public static void Trigger(float TimeToTake, params LerpSettings[] Options){
						// Lerp type None means no value is mapped or reported, so only the timing
						// and options such as an Actions end callback take effect. UseSpeed is
						// cleared after the options are applied, so a Speed option has no effect
						// here.
						ValdeVan.Lerp.CheckFactorySpawned(0);
						ValdeVan.Lerp.ApplyOptions(Options);
						TempValue.TimeToTake = TimeToTake;
						TempValue.UseSpeed = false;
							TempValue.TypeToBeLerped = TypeToLerp.None;
						TempValue.start();
				}
				public static void Trigger(float TimeToTake, Action ActionToDo){
						ValdeVan.Lerp.CheckFactorySpawned(0);
							// Runs ActionToDo when TimeToTake has passed; no options are applied.
							TempValue.LerpEndFunction = ActionToDo;
							TempValue.TimeToTake = TimeToTake;
							TempValue.UseSpeed = false;
							TempValue.TypeToBeLerped = TypeToLerp.None;
							TempValue.start();
				}

						//Misc
			    public static void Texture(Texture StartTexture, Texture EndTexture, float TimeToTake, Action<Texture> Progress, params LerpSettings[] Options){
						// Options are applied before TimeToTake and Speed are set, and nothing
						// here clears UseSpeed, so a Speed option stays in force.
						ValdeVan.Lerp.CheckFactorySpawned(0);
						ValdeVan.Lerp.ApplyOptions(Options);
							TempValue.LerpData.startTexture = StartTexture;
							TempValue.LerpData.endTexture = EndTexture;
							TempValue.LerpData.returnTexture = Progress;
							TempValue.TimeToTake = TimeToTake;
							TempValue.Speed = TimeToTake;
							TempValue.TypeToBeLerped = TypeToLerp.Texture;
						TempValue.start();
				}
				public static void Curve(AnimationCurve StartCurve, AnimationCurve EndCurve, float TimeToTake, Action<AnimationCurve> Progress, params LerpSettings[] Options){
						ValdeVan.Lerp.CheckFactorySpawned(0);
						ValdeVan.Lerp.ApplyOptions(Options);
							TempValue.LerpData.startCurve = StartCurve;
							TempValue.LerpData.endCurve = EndCurve;
							TempValue.LerpData.returnCurve = Progress;
							TempValue.TimeToTake = TimeToTake;
							TempValue.Speed = TimeToTake;
							TempValue.TypeToBeLerped = TypeToLerp.Curve;
						TempValue.start();
				}

						/* Extra Functions*/
			    public static void Insert(LerpV Lerp){ 
							// Putting the component at the front means the next LerpV request
							// takes it.
							InactiveLerpV.Insert(0, Lerp);
				}
			public static void Insert(LerpS Lerp){ 
					InactiveLerpS.Insert(0, Lerp);
				}
			    /// <summary>
			    /// FunctionToRun runs after the insert, so a start call made inside it picks up
			    /// this very component through GetLerp.
			    /// </summary>
			    public static void InsertAndStart(LerpV Lerp, Action FunctionToRun){
					InactiveLerpV.Insert(0, Lerp);
					if(FunctionToRun != null){
						FunctionToRun.Invoke();
					}
				}
			public static void InsertAndStart(LerpS Lerp, Action FunctionToRun) {
					InactiveLerpS.Insert(0, Lerp);
					if (FunctionToRun != null) {
						FunctionToRun.Invoke();
					}
				}


						/*   Start Lerps  */
			    //Generic Float/Vector
			    public static void StartReservedV(LerpV Lerp){ 
							Lerp.start();
				}
			    /// <summary>
			    /// Only the callback and options change; the start and end values are the ones
			    /// already set on the reserved component, which also stays in TempValue afterwards.
			    /// </summary>
			    public static void StartReservedV<T>(LerpV Lerp, Action<T> Progress, T TypeHelper, params LerpSettings[] Options) where T : struct {
						Type TypeOf = TypeHelper.GetType();
						SetAction<T>(Lerp, Progress, TypeOf);
						// ApplyOptions writes to TempValue, so it is pointed at Lerp first.
						TempValue = Lerp;
						ValdeVan.Lerp.ApplyOptions(Options); //Apply Options.
							Lerp.start();
					
				}
				
				//String
	            public static void StartReservedS(LerpS Lerp){
						Lerp.start();
					}

			/// <summary>
			/// Replaces only the callback and restarts with the strings already set on the
			/// component.
			/// </summary>
			public static void StartReservedS(LerpS Lerp, Action<string> Progress) {
					Lerp.returnString = Progress;
					Lerp.start();
				}

				//Transform
			    public static void StartReservedT(LerpT Lerp){
						Lerp.start();
					}
			public static void StartReservedT(LerpT Lerp, Transform ObjectToLerp) {
					// Points the LerpT at a new Transform before starting it.
					Lerp.Target = ObjectToLerp;
					Lerp.start();
				}

		}
        
		/* Extra Settings */


		//Option takes the options you pick and turns them into the class LerpSettings.
		public class LerpSettings {
					/// <summary>
					/// Picks which of the fields below ApplyOptions reads; the other fields of the
					/// record are ignored.
					/// </summary>
					public Setting WhatDoesItSet;
				public enum Setting {
					Actions,
					Interpolation,
					Flicker,
					Rewind,
					Speed,
					Looping,
					Optimization
				}

				/// <summary>
				/// A1 runs when the lerp ends and A2 when the rewind ends; a non-null A2 also turns
				/// rewind on.
				/// </summary>
				public Action A1;
				public Action A2;

					public TypeOfInterpolation Interpolation;
					public AnimationCurve LerpCurve;

					public AnimationCurve FlickerMax;
					public AnimationCurve FlickerMin;
					public FlickerType FlickerSamplingType;
					/// <summary>
					/// FMin and FMax are the constant flicker bounds, and SDelay and EDelay are the
					/// start and end delays applied with a Rewind record.
					/// </summary>
					public float FMin, FMax, SDelay, EDelay;
					public bool FlickerOnLerp, FlickerOnRewind, RewindAllowed, SplitLoops;
					
					public bool DoesCheckMoreThanOneType;
					public bool DoesCheckTarget;
					/// <summary>
					/// TypeOfLoop is clamped to 0–4 by Option.Looping; types 2 and 4 turn rewind
					/// on.
					/// </summary>
					public int TypeOfLoop, NumberOfLoops;
			}

		/// <summary>
		/// Each method returns one LerpSettings record tagged with its kind, to be passed as params
		/// to Start, Trigger, Texture, Curve or StartReservedV.
		/// </summary>
		public class Option{
				//Actions 0
				public static LerpSettings Actions(Action ActionOnLerpEnd, Action ActionOnRewindEnd = null) { return new LerpSettings { A1 = ActionOnLerpEnd, A2 = ActionOnRewindEnd , WhatDoesItSet = LerpSettings.Setting.Actions }; }
				//Interpolation 1
				public static LerpSettings Interpolation(TypeOfInterpolation Interpolation) {return new LerpSettings {Interpolation = Interpolation == TypeOfInterpolation.CustomCurveDriven ? TypeOfInterpolation.Lerp : Interpolation, LerpCurve = null, WhatDoesItSet = LerpSettings.Setting.Interpolation }; }
				/// <summary>
				/// Only this overload yields CustomCurveDriven; the enum overload turns
				/// CustomCurveDriven into Lerp because it carries no curve.
				/// </summary>
				public static LerpSettings Interpolation(AnimationCurve Curve){ return new LerpSettings { Interpolation = TypeOfInterpolation.CustomCurveDriven, LerpCurve = Curve, WhatDoesItSet = LerpSettings.Setting.Interpolation }; }
				//Flicker 2
				public static LerpSettings Flicker(float Minimum, float Maximun, bool FlickerOnLerp = true, bool FlickerOnRewind = true) {return new LerpSettings { FMin = Minimum, FMax = Maximun, FlickerOnLerp = FlickerOnLerp, FlickerOnRewind = FlickerOnRewind, FlickerSamplingType = FlickerType.ConstantAndConstant, WhatDoesItSet = LerpSettings.Setting.Flicker }; }
				/// <summary>
				/// Uses curves for both bounds, so FMin and FMax stay 0.
				/// </summary>
				public static LerpSettings Flicker(AnimationCurve MinimumCurve, AnimationCurve MaximunCurve, bool FlickerOnLerp, bool FlickerOnRewind){return new LerpSettings { FlickerMin = MinimumCurve, FlickerMax = MaximunCurve, FlickerOnLerp = FlickerOnLerp, FlickerOnRewind = FlickerOnRewind, FlickerSamplingType = FlickerType.CurveAndCurve , WhatDoesItSet = LerpSettings.Setting.Flicker};}
				/// <summary>
				/// Sets both constant and curve bounds and lets the caller choose how they are
				/// sampled.
				/// </summary>
				public static LerpSettings Flicker(float Minimum, float Maximun, AnimationCurve MinimumCurve, AnimationCurve MaximunCurve, bool FlickerOnLerp, bool FlickerOnRewind, FlickerType SamplingType){return new LerpSettings { FMin = Minimum, FMax = Maximun, FlickerMin = MinimumCurve, FlickerMax = MaximunCurve, FlickerOnLerp = FlickerOnLerp, FlickerOnRewind = FlickerOnRewind, FlickerSamplingType = SamplingType, WhatDoesItSet = LerpSettings.Setting.Flicker };}
				//Rewind 3
				public static LerpSettings Rewind() {return new LerpSettings { RewindAllowed = true, SDelay = 0, EDelay =  0, WhatDoesItSet = LerpSettings.Setting.Rewind }; } //Two Way Ping Pong
				/// <summary>
				/// The parameterless overload matches Rewind(true) with both delays at 0.
				/// </summary>
				public static LerpSettings Rewind(bool RewindAllowed, float StartDelay = 0, float EndDelay = 0) {return new LerpSettings { RewindAllowed = RewindAllowed, SDelay = StartDelay, EDelay = EndDelay, WhatDoesItSet = LerpSettings.Setting.Rewind }; }
				//Speed 4
				public static LerpSettings UseSpeed() {return new LerpSettings { WhatDoesItSet = LerpSettings.Setting.Speed }; } //If this is not present, speed is not considered at all.
				//Looping 5
				public static LerpSettings Looping(int TypeOfLoop, int NumberOfLoops = 0, bool SplitLoops = false) {return new LerpSettings { TypeOfLoop = Mathf.Clamp(TypeOfLoop, 0 , 4), NumberOfLoops = NumberOfLoops, SplitLoops = SplitLoops, WhatDoesItSet = LerpSettings.Setting.Looping }; }
				//Optimization 6
				public static LerpSettings Optimization(bool DoesCheckMoreThanOneType, bool DoesCheckTarget) {return new LerpSettings { DoesCheckMoreThanOneType = DoesCheckMoreThanOneType, DoesCheckTarget = DoesCheckTarget, WhatDoesItSet = LerpSettings.Setting.Optimization }; }

			}

}
