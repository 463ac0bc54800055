/*
 * Nests an Args enum inside StreamParserEvent; it declares no values.
 */
namespace RenderHeads.Media.AVProVideo
{
    public partial class StreamParserEvent
    {
        public enum Args { }
    }
}
