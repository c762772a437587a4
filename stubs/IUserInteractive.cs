// Stands in for the canvas library's IUserInteractive: what an overlay needs from the canvas it
// is shown on.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenGLCanvas3DLib
{
    public interface IUserInteractive
    {
        Size CanvasSize { get; }
        float VectorMultiplier { get; }
        object MovementLock { get; set; }
        GLRenderingService3D RenderService { get; }

        event MouseEventHandler MouseDown;
        event MouseEventHandler MouseMove;
        event MouseEventHandler MouseUp;
        event MouseEventHandler MouseClick;

        void SetCursor(Cursor cursor);
        void RefreshWindow();
        void RunOnRCThread(Action action);
    }
}
