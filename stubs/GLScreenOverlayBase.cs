// Stands in for the canvas library's GLScreenOverlayBase: an overlay drawn in screen pixels that
// takes the canvas's mouse input.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenGLCanvas3DLib
{
    public abstract class GLScreenOverlayBase : GLOverlayBase
    {
        protected GLScreenOverlayBase(IUserInteractive userInteractive, bool autoRefresh) : base(userInteractive, autoRefresh)
        {
            userInteractive.MouseDown += OnMouseDown;
            userInteractive.MouseMove += OnMouseMove;
            userInteractive.MouseUp += OnMouseUp;
            userInteractive.MouseClick += OnMouseClick;
        }

        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
        }

        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
        }

        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
        }

        protected virtual void OnMouseClick(object sender, MouseEventArgs e)
        {
        }

        protected Point ClampPointCoordsToWindow(Point point, int margin)
        {
            Size canvasSize = UserInteractive.CanvasSize;
            return new Point(
                Math.Min(Math.Max(point.X, margin), canvasSize.Width - margin),
                Math.Min(Math.Max(point.Y, margin), canvasSize.Height - margin));
        }
    }
}
