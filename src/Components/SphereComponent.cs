/*
 * Holds a sphere's center, radius, colour and resolution, and renders it through the rendering
 * service.
 */
using System.Drawing;
using OpenGLCanvasBase;
using OpenGLCanvas3DLib;

namespace OpenGLCanvas3DProps.Components
{
    public class SphereComponent : GLComponentBase
    {
        public static readonly int DefaultResolution = 32;
        public static readonly Color DefaultColor = Color.FromArgb(128, Color.DarkGray);

        /// <summary>
        /// The center can only be changed through the constructor or SetCenter.
        /// </summary>
        private PointF3D _center;
        
        public SphereComponent() { }

        public SphereComponent(PointF3D center, float radius)
        {
            _center = center;
            Radius = radius;
        }

        public override PointF3D Center => _center;

        public void SetCenter(PointF3D center)
        {
            _center = center;
        }

        public float Radius { get; set; }
        public int Resolution { get; set; } = DefaultResolution;
        public Color Color { get; set; } = DefaultColor;

        protected override void DoRender(GLRenderingService3D renderService)
        {
            // The same Resolution value is passed for both subdivision arguments.
            renderService.RenderSphere(Center, Color, Radius, Resolution, Resolution);
        }

        protected override void Destroy(){}
    }
}
