// Stands in for the canvas library's overlay base: an overlay shown on a canvas, rendered when the
// canvas calls Render.
using System;

namespace OpenGLCanvas3DLib
{
    public abstract class GLOverlayBase : IDisposable
    {
        private readonly bool _autoRefresh;

        protected GLOverlayBase(IUserInteractive userInteractive, bool autoRefresh)
        {
            UserInteractive = userInteractive;
            _autoRefresh = autoRefresh;
        }

        protected IUserInteractive UserInteractive { get; }
        protected GLRenderingService3D RenderService => UserInteractive.RenderService;

        public void Render()
        {
            DoRender();
        }

        public void Dispose()
        {
            Destroy();
        }

        protected void AutoRefreshWindow()
        {
            if (_autoRefresh) UserInteractive.RefreshWindow();
        }

        protected abstract void DoRender();

        protected abstract void Destroy();
    }
}
