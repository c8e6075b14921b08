/*
 * On wake, gives this object's renderer material one random strong color, used as both its main
 * and emission color.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviors
{
    public class RandomMaterialColorObject : MonoBehaviour
    {
        public void Awake()
        {
            var renderer = this.GetComponent<Renderer>();

            var color = Globals.GetRandomStrongColor();

            renderer.material.SetColor("_Color", color);
            renderer.material.SetColor("_EmissionColor", color);
        }
    }
}
