// Stands in for the canvas control, which is not rebuilt: it owns a recording renderer and a list
// of overlays, renders them on RefreshWindow, and delivers a user's mouse input as Windows Forms
// does (a release raises MouseClick, then MouseUp).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OpenGLCanvas3DLib
{
    public class StubCanvas : IUserInteractive
    {
        private MouseButtons _pressedButton = MouseButtons.None;

        public GLRenderingService3D RenderService { get; } = new GLRenderingService3D();
        public List<GLOverlayBase> Overlays { get; } = new List<GLOverlayBase>();
        public Size CanvasSize { get; set; } = new Size(800, 600);
        public float VectorMultiplier { get; set; } = 1f;
        public object MovementLock { get; set; }
        public Cursor Cursor { get; private set; }

        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseClick;

        public void SetCursor(Cursor cursor)
        {
            Cursor = cursor;
        }

        public void RefreshWindow()
        {
            RenderService.Calls.Clear();
            foreach (GLOverlayBase overlay in Overlays) overlay.Render();
        }

        public void RunOnRCThread(Action action)
        {
            action();
        }

        public void Press(Point location, MouseButtons button = MouseButtons.Left)
        {
            _pressedButton = button;
            MouseDown?.Invoke(this, new MouseEventArgs(button, 1, location.X, location.Y, 0));
        }

        public void Move(Point location)
        {
            MouseMove?.Invoke(this, new MouseEventArgs(_pressedButton, 0, location.X, location.Y, 0));
        }

        public void Release(Point location)
        {
            MouseEventArgs args = new MouseEventArgs(_pressedButton, 1, location.X, location.Y, 0);
            _pressedButton = MouseButtons.None;
            MouseClick?.Invoke(this, args);
            MouseUp?.Invoke(this, args);
        }
    }
}
