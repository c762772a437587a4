// Stands in for the canvas library's TextAnchorType: which point of a text its position names.
namespace OpenGLCanvasBase
{
    public enum TextAnchorType
    {
        Center,
        BottomCenter
    }
}
