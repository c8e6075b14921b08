// Stand-in for the Unity engine (not Unity): the UnityEngine.Rendering and UnityEngine.XR
// namespaces, which the remote-desktop scripts import without using anything of them.
namespace UnityEngine.Rendering { }

namespace UnityEngine.XR { }
