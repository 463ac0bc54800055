// Stand-in for AVPro Video's DisplayUGUI (a renderer's plug-in: not rebuilt; a UI graphic holding its player and default texture).
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public class DisplayUGUI : MaskableGraphic
    {
        public MediaPlayer _mediaPlayer;
        public Texture _defaultTexture;
    }
}
