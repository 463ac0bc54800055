/*
 * Declares a serializable Unity event whose listeners receive the StreamParser and a nested Args
 * value.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    /// <summary>
    /// Stream parsing complete event
    /// </summary>
    [Serializable]
    public partial class StreamParserEvent : UnityEvent<StreamParser, StreamParserEvent.Args>
    {
        /// <summary>
        /// Parameterless, so Unity can create the event when deserializing it.
        /// </summary>
        public StreamParserEvent() { }
    }
}
