using System;
using UnityEngine;
using UnityEngine.Events;

namespace TORNETEC
{
    /// <summary>
    /// Events that hand on encoded data, textures, desktop rects and input codes; the scene wires
    /// their listeners as an inspector would.
    /// </summary>
    [Serializable]
    public class UnityEventByteArray : UnityEvent<byte[]> { }

    [Serializable]
    public class UnityEventTexture : UnityEvent<Texture> { }

    [Serializable]
    public class UnityEventRect : UnityEvent<Rect> { }

    [Serializable]
    public class UnityEventInt : UnityEvent<int> { }
}
