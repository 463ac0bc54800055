using UnityEngine;
using UnityEngine.Events;
using RenderHeads.Media.AVProVideo;
using System;
using Newtonsoft.Json;

public class IntellimarkController : MonoBehaviour
{
    /// <summary>
    /// A concrete serializable subclass, so Unity can serialize this generic UnityEvent and show it
    /// in the Inspector.
    /// </summary>
    [Serializable]
    public class MarkEvent : UnityEvent<MarkData>
    {
        public MarkEvent() : base() { }
    }
}
