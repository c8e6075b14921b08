/*
 * Animates text from StartString toward EndString over TimeToTake seconds and sends the current
 * text to returnString each frame. start pads the start and end character arrays to the same
 * length and resets the timers. Update then builds the text either by revealing characters one at
 * a time or by changing every position at once, taking characters from the strings, from a pool or
 * from random ranges between them. When the time is up it sends EndString, runs LerpEndFunction
 * and calls Reset, which clears the component and hands it back to Lerp's idle pool unless it is
 * reserved.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ValdeVan{
	/// <summary>
	/// Handles the lerping of string data
	/// </summary>
	public class LerpS : MonoBehaviour {
		/// <summary>
		/// True means characters are revealed one at a time; false means every position changes on
		/// each frame.
		/// </summary>
		public bool TypeStringOut;
		public enum TypeOfSampling{FromStrings, FromPool, FromAllChars}

		public TypeOfSampling SamplingType;
		public Char[] PoolOfCharactersToUse;
		public float TimeToTake;
		public string StartString;
		public string EndString;
		public Action<string> returnString;
		/// <summary>
		/// Start and end characters with the shorter array padded with '\0' to the longer one's
		/// length, so per-index blending never runs off the end.
		/// </summary>
		private Char[] TempCharForStart;
		private Char[] TempCharForEnd;
		private string TempString = "";
		/// <summary>
		/// Timer is the total elapsed time; TimerForCharacter counts toward the next revealed
		/// character.
		/// </summary>
		private float Timer, TimeToTakePerChar, TimerForCharacter;
            private int CurrentCharactorNumber, OldCharactorNumber;
		public bool isRunning;
            public Action LerpEndFunction;
		public bool isReserved, EnforceRandomness;
		//Manual Control
		public void pause() { isRunning = false;}
		/// <summary>
		/// Resumes only a lerp that has advanced but not finished; one whose Timer is still 0 stays
		/// paused.
		/// </summary>
		public void resume() { if (Timer < TimeToTake && Timer>0) { isRunning = true;}}
		public void start() { //Starts the Lerp
			// Padding is needed by every mode except revealing from the strings. Example: "ab" to
			// "wxyz" gives a start array of a, b, '\0', '\0'; equal lengths take the else branch
			// and copy the end array unchanged.
			if (!TypeStringOut || SamplingType == TypeOfSampling.FromAllChars || SamplingType == TypeOfSampling.FromPool) { //Handles Character Adjustments
				TempCharForStart = StartString.ToCharArray();
				TempCharForEnd = EndString.ToCharArray();

				if (TempCharForStart.Length < TempCharForEnd.Length) {
					Char[] DataJunk = new Char[TempCharForEnd.Length];
					for (int i = 0; i < TempCharForStart.Length; i++) {
						DataJunk[i] = TempCharForStart[i];
					}
					TempCharForStart = DataJunk;
				} else {
					Char[] DataJunk = new Char[TempCharForStart.Length];
					for (int i = 0; i < TempCharForEnd.Length; i++) {
						DataJunk[i] = TempCharForEnd[i];
					}
					TempCharForEnd = DataJunk;
				}
			} else {
				TempCharForEnd = EndString.ToCharArray();
				TempString = "";
			}
			// Example: 2 seconds over 4 end characters gives 0.5 seconds per character.
			TimeToTakePerChar = TimeToTake / TempCharForEnd.Length;
				CurrentCharactorNumber = 0; OldCharactorNumber = -1;
			isRunning = true;
			Timer = 0; TimerForCharacter = 0; TempString = "";
		}

		private void Update() { //The Heart of the Lerp
			if (isRunning) {
				Timer += Time.deltaTime;

				if (TypeStringOut) { //Out Type Lerp
					TimerForCharacter += Time.deltaTime;
					// At most one character is added per frame and the leftover time carries over,
					// so a long frame does not skip characters.
					if(TimerForCharacter >= TimeToTakePerChar) {
						CurrentCharactorNumber++;
						TimerForCharacter -= TimeToTakePerChar;
					}	    

                    switch (SamplingType) {
						case TypeOfSampling.FromStrings:
	                        // The string is rebuilt only when the character count has grown.
	                        if(CurrentCharactorNumber > OldCharactorNumber) {
		                        TempString = "";
		                    	for (int i = 0; i < CurrentCharactorNumber; i++) {
				                    TempString += TempCharForEnd[i];
		                    	}
		                    	OldCharactorNumber = CurrentCharactorNumber;
	                        }
						break;
						case TypeOfSampling.FromAllChars:
                            if(CurrentCharactorNumber != EndString.Length) {
                                TempString = "";
                                    for (int i = 0; i < CurrentCharactorNumber; i++) {
                                        TempString += TempCharForEnd[i];
                                    }
                                    // When the start and end characters are within 5 of each
                                    // other, the lower random bound is raised by 10. For example,
                                    // 'a' and 'c' differ by 2, so the lower bound becomes 'a' plus
                                    // 10.
                                    int MinMax = (Mathf.Abs(TempCharForStart[CurrentCharactorNumber] - TempCharForEnd[CurrentCharactorNumber]) < 5 ? 10 : 0);
                                    if(TempString.Length == 0) {
                                        TempString += (Char)UnityEngine.Random.Range(TempCharForStart[CurrentCharactorNumber] + MinMax, TempCharForEnd[CurrentCharactorNumber]);
                                    }else {
                                        TempString.Remove(TempString.Length - 1);
                                        TempString += (Char)UnityEngine.Random.Range(TempCharForStart[CurrentCharactorNumber] + MinMax, TempCharForEnd[CurrentCharactorNumber]);
                                    }
                            }
						break;
						case TypeOfSampling.FromPool:
                            if(CurrentCharactorNumber < EndString.Length) {
                                // The last shown character is read before the rebuild so the
                                // redraw below can avoid repeating it.
                                Char LastChar = (EnforceRandomness && TempString.Length > 0) ? TempString[TempString.Length - 1] : default(Char);
                                    TempString = "";
                                    // Keeps one fewer revealed character than the count, then
                                    // appends one pool character as the one being typed.
                                    for (int i = 0; i < CurrentCharactorNumber-1; i++) {
                                        TempString += TempCharForEnd[i];
                                    }
                                    Char TempCharForPool = PoolOfCharactersToUse[UnityEngine.Random.Range(0, PoolOfCharactersToUse.Length)];
                                    if (EnforceRandomness) { 
			                            bool Found = false;
			                            // Needs a non-empty pool with at least two different
			                            // characters; otherwise no character can differ from
			                            // LastChar.
			                            while (!Found) {
			                                TempCharForPool = PoolOfCharactersToUse[UnityEngine.Random.Range(0, PoolOfCharactersToUse.Length)];
			                                if (TempString.Length > 0) {
				                            if (TempCharForPool != LastChar) {
					                            Found = true;
				                            }
			                                } else {
				                            Found = true;
			                                }
			                              }    
                                    }
                                    if (TempString.Length == 0) {
                                        TempString += TempCharForPool;
                                    } else {
                                        TempString.Remove(TempString.Length - 1);
                                        TempString += TempCharForPool;
                                    }
                                }
						break;
					}
				} else { //StringLerp Style
					switch (SamplingType) {
						case TypeOfSampling.FromStrings:
							TempString = "";
							for (int i = 0; i < TempCharForEnd.Length; i++) {
								// Mathf.Lerp clamps t to 0–1 and the cast truncates. Example: 'a'
								// (97) to 'e' (101) at t = 0.5 gives 99, 'c'.
								TempString += ((Char)Mathf.Lerp(TempCharForStart[i], TempCharForEnd[i], Timer / TimeToTake));
							}
						break;
						case TypeOfSampling.FromPool:
							if (Timer >= TimeToTake) {
									CurrentCharactorNumber = TempCharForEnd.Length;
									TempString = EndString;
							}else {
									// Holds the previous frame's text, so each position is redrawn
									// until it differs from the character at the same index last
									// frame; on the first frame the text is empty and no check is
									// made.
									Char[] JunkCharArray = (EnforceRandomness ? TempString.ToCharArray() : new Char[0]);
									TempString = "";
									for (int i = 0; i < TempCharForEnd.Length; i++) {
										Char TempCharForPool = PoolOfCharactersToUse[UnityEngine.Random.Range(0, PoolOfCharactersToUse.Length)];

										if (EnforceRandomness) {
											bool Found = false;
											while (!Found) {
												if (JunkCharArray.Length != 0) {
													if (TempCharForPool != JunkCharArray[i]) {
														Found = true;
													}else {
														TempCharForPool = PoolOfCharactersToUse[UnityEngine.Random.Range(0, PoolOfCharactersToUse.Length)];
													}
												}else {
													Found = true;
												} 										
											}
										}
										TempString += TempCharForPool;
									}
							}
						break;
						case TypeOfSampling.FromAllChars:
							if (Timer >= TimeToTake) {
									CurrentCharactorNumber = TempCharForEnd.Length;
									TempString = EndString;
							}else {
									TempString = "";
									for (int i = 0; i < TempCharForEnd.Length; i++) {
							                       // Newlines stay in place, and a random '\n' becomes
							                       // '@', so the line breaks match EndString's.
							                       if(TempCharForEnd[i] == '\n') {
							                          TempString += "\n";
							                       }else {
							                        	Char TempC = (Char)UnityEngine.Random.Range(TempCharForStart[i], TempCharForEnd[i]);
							                        	if(TempC == '\n') {
							                            	TempC = '@';
							                        	}
							                        	TempString += TempC;
							                       }
									}
							}
						break;
					}
				}

			    // Ends by sending the exact EndString, then stops and runs the end action. Reset
			    // comes last, so the component rejoins the pool only after the callbacks, and a
			    // lerp started from them gets another component.
			    if (Timer >= TimeToTake) { //Handles if the Lerp has ended.
				    TempString = EndString;
                        if(returnString != null) {
                            returnString(TempString);
                        }
					isRunning = false;
                        if(LerpEndFunction != null) {
                            LerpEndFunction.Invoke();
                        }
				    Reset();
			    }else if(returnString != null) //Lerp is still working, Update the Appropriate information
                    returnString(TempString);
		    }
		}

		/// <summary>
		/// An unreserved component is cleared to defaults and handed to Lerp.Return, which does not
		/// add a duplicate. A reserved one keeps its data and takes itself out of the idle pool if
		/// it is there. EnforceRandomness and isReserved are not cleared.
		/// </summary>
		public void Reset() { //Resets the lerp back to defaults
			if (!isReserved) {
				TypeStringOut = true;
				isRunning = false;
				SamplingType = TypeOfSampling.FromStrings;
				TempCharForStart = new Char[0];
				TempCharForEnd = new Char[0];
				PoolOfCharactersToUse = new Char[0];
				StartString = "";
				EndString = "";
				TempString = "";
				returnString = null;
				LerpEndFunction = null;
				Timer = 0; TimeToTakePerChar = 0; TimerForCharacter = 0; TimeToTake = 0; CurrentCharactorNumber = 0; OldCharactorNumber = 0;
			if (!isRunning) {
																	Lerp.Return(this, true);
				}
			}else if (Lerp.InactiveLerpS.Contains(this)) {
					Lerp.InactiveLerpS.Remove(this);
			}
		}
	}
}
