/*
 * Each frame, adds the audio level times ScaleIntensity on each axis to the scale captured in
 * Start; e.g. level 0.5 with intensity (2, 0, 0) widens x by 1.
 */
using UnityEngine;
using Assets.Scripts.ReactiveEffects.Base;

namespace Assets.Scripts.ReactiveEffects
{
    public class ObjectScaleReactiveEffect : VisualizationEffectBase
    {
        private Vector3 _initialScale;
        public Vector3 ScaleIntensity;

        public override void Start()
        {
            base.Start();
            _initialScale = transform.localScale;
        }

        public void Update()
        {
            var level = GetAudioData();
            var scaleX = level * ScaleIntensity.x;
            var scaleY = level * ScaleIntensity.y;
            var scaleZ = level * ScaleIntensity.z;
            gameObject.transform.localScale = _initialScale + new Vector3(scaleX, scaleY, scaleZ);
        }
    }
}
