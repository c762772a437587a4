/*
 * Holds a cylinder between two 3D points and renders it through the rendering service, with its
 * axis running from StartPosition to EndPosition.
 */
using System;
using System.Drawing;
using OpenGLCanvasBase;
using OpenGLCanvas3DLib;

namespace OpenGLCanvas3DProps.Components
{
    public class CylinderComponent : GLComponentBase
    {
        /// <summary>
        /// This is the midpoint of the axis. For a start of (0,0,0) and an end of (0,0,4), the
        /// center is (0,0,2).
        /// </summary>
        public override PointF3D Center => StartPosition + (EndPosition - StartPosition)/2;
        public PointF3D StartPosition { get; set; }
        public PointF3D EndPosition { get; set; }
        public float Radius { get; set; }
        public int Resolution { get; set; } = 32;
        public Color Color { get; set; } = Color.FromArgb(128, Color.DarkGray);

        protected override void DoRender(GLRenderingService3D renderService)
        {
            if (renderService == null)
                throw new ArgumentNullException(nameof(renderService));

            PointF3D direction = EndPosition - StartPosition;
            // The unnormalised direction vector is passed, and its length is used as the cylinder
            // height.
            renderService.RenderCylinder(Center, direction, Color, Radius, direction.Length, Resolution);
        }

        protected override void Destroy(){}
    }
}
