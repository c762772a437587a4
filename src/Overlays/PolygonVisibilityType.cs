/*
 * Lists polygon visibility choices: all, outer, inner or none.
 */
namespace OpenGLCanvas3DProps.Overlays
{
    public enum PolygonVisibilityType
    {
        All,
        OuterOnly,
        InnerOnly,
        None
    }
}
