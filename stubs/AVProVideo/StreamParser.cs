// Stand-in for AVPro Video's StreamParser component (a renderer's plug-in: not rebuilt; the type the code names).
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class StreamParser : MonoBehaviour
    {
    }
}
