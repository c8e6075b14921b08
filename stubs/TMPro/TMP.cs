// Stand-in for the TextMesh Pro package of the Unity engine (not TextMesh Pro): plain holders of
// the text the scripts set and read.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }
}
