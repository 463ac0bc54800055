using UnityEngine;
using UnityEngine.Events;
using RenderHeads.Media.AVProVideo;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public partial class IntellimarkController : MonoBehaviour
{
    /// <summary>
    /// A concrete serializable subclass, so Unity can serialize this generic UnityEvent and show it
    /// in the Inspector.
    /// </summary>
    [Serializable]
    public class MarkEvent : UnityEvent<MarkType>
    {
        public MarkEvent() : base() { }
    }

    /// <summary>
    /// The kind of mark whose dialogue is open, Nothing between marks.
    /// </summary>
    public enum MarkingProcessState
    {
        Nothing,
        SimpleZoom,
        VariableZoom,
        JumpForward,
        Loop
    }

    MarkingProcessState userAddMarkState = MarkingProcessState.Nothing;

    [HideInInspector] public MarkEvent onMarkAdded = new MarkEvent();
    [HideInInspector] public MarkEvent onMarkRemoved = new MarkEvent();

    HashSet<KeyValuePair<int, MarkType>> registeredListeners = new HashSet<KeyValuePair<int, MarkType>>();

    /// <summary>
    /// A playlist entry renamed to name: its mark collection takes the name, which the saved file
    /// keeps and a load shows as the entry's label.
    /// </summary>
    public void BroadcastSelectMarksOfCurrentVideoWithDelay(int uniqueId, string name)
    {
        StartCoroutine(SetCollectionNameWithDelay(uniqueId, name));
    }

    IEnumerator SetCollectionNameWithDelay(int uniqueId, string name)
    {
        yield return new WaitForEndOfFrame();
        var markCollection = intellimark.GetMarkCollection(uniqueId);
        if (markCollection != null)
        {
            markCollection.SetName(name);
        }
    }
}
