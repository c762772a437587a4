// Stands in for the canvas library's GLSceneOverlayBase: an overlay drawn in the 3D scene, which
// can tell the box it fills.
using OpenGLCanvasBase;

namespace OpenGLCanvas3DLib
{
    public abstract class GLSceneOverlayBase : GLOverlayBase
    {
        protected GLSceneOverlayBase(IUserInteractive userInteractive, bool autoRefresh) : base(userInteractive, autoRefresh)
        {
        }

        public abstract RectangleF3D? CalculateBoundingBox();
    }
}
