// Stand-in for AVPro Video's audio filter hub (a renderer's plug-in: not rebuilt; decodes no sound, keeps the channels the mask selects).
using System;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class AudioFilterHub
    {
        public static readonly AudioFilterHub Instance = new AudioFilterHub();

        // output is the AudioOutput and mode its output mode (both declared with the audio output).
        public void RequestAudio(MonoBehaviour output, MediaPlayer mediaPlayer, float[] buffer, int channelMask, int channels, Enum mode)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                if ((channelMask & (1 << (i % channels))) == 0)
                {
                    buffer[i] = 0f;
                }
            }
        }
    }
}
