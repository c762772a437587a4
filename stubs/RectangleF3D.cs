// Stands in for the canvas library's RectangleF3D: a box given by its corner and its extent.
namespace OpenGLCanvasBase
{
    public struct RectangleF3D
    {
        public RectangleF3D(PointF3D location, PointF3D size)
        {
            Location = location;
            Size = size;
        }

        public PointF3D Location { get; }
        public PointF3D Size { get; }
    }
}
