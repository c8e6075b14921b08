/*
 * Serializable record pairing a UnityEvent with fire-time settings and a fired flag; no logic.
 */
using UnityEngine;
using UnityEngine.Events;


namespace ValdeVan {
    [System.Serializable]
    public class LerpEvent {
		public bool HasFired;
		public bool TimedByPercentage;
		public bool FireOnLoop;
		public float TimeToFireAtLocal, LocalPercentToFireAt;
		public UnityEvent EventToFire = new UnityEvent();
	}
}
