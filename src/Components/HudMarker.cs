/*
 * Draws a small square screen marker over a slightly larger background square, and tests whether a
 * point lies on it. ColorScaleHud uses two of these as draggable min and max handles, setting
 * Position each frame before rendering and hit-testing.
 */
using System.Drawing;
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Components
{
    internal class HudMarker : GLComponentBase
    {
        public static readonly float DefaultSize = 7.5f;
        public static readonly Color DefaultColor = Color.DarkRed;

        public HudMarker()
        {
            Size = DefaultSize;
            MarkerColor = DefaultColor;
            BackgroundColor = Color.FromArgb(191, 64, 64, 64);
        }

        public PointF Position { get; set; }
        public float Size { get; set; }
        public Color MarkerColor { get; set; }
        public Color BackgroundColor { get; set; }
        public override PointF3D Center => new PointF3D(Position.X, Position.Y, 0);

        protected override void DoRender(GLRenderingService3D renderService)
        {
            // The background is 2 units wider and taller than the marker, leaving a 1-unit border
            // on each side. It is drawn first so the marker covers its middle.
            float adjustedSize = Size + 2.0f;
            renderService.RenderZAlignedOrthoQuad(Center - new PointF3D(adjustedSize * 0.5f, adjustedSize * 0.5f, 0), adjustedSize, adjustedSize, BackgroundColor, true);
            renderService.RenderZAlignedOrthoQuad(Center - new PointF3D(Size * 0.5f, Size * 0.5f, 0), Size, Size, MarkerColor, true);
        }

        /// <summary>
        /// Only the marker square counts for a hit, not its border, and the edges are inclusive.
        /// With Position (10,10) and Size 7.5, a hit needs X and Y within [6.25, 13.75].
        /// </summary>
        public bool HitTest(PointF location)
        {
            PointF startLocation = new PointF(Position.X - Size * 0.5f, Position.Y - Size * 0.5f);
            return location.X >= startLocation.X && location.X <= startLocation.X + Size
                   && location.Y >= startLocation.Y && location.Y <= startLocation.Y + Size;
        }
        
        protected override void Destroy(){}
    }
}
