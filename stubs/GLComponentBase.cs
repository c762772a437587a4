// Stands in for the canvas library's GLComponentBase: a named scene part that renders only while
// visible.
using System;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DLib
{
    public abstract class GLComponentBase : IDisposable
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public abstract PointF3D Center { get; }

        public void Render(GLRenderingService3D renderService)
        {
            if (Visible) DoRender(renderService);
        }

        public void Dispose()
        {
            Destroy();
        }

        protected abstract void DoRender(GLRenderingService3D renderService);

        protected abstract void Destroy();
    }
}
