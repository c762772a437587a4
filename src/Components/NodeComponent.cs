/*
 * Models a single vertex that carries a position, texture coordinates, a scalar value and an
 * optional vector, and draws itself as a cross with that vector and an optional name label. Every
 * shorter constructor forwards to the five-argument one, filling in a zero value, empty texture
 * coordinates, the default color or the default size, so all nodes get the same text, cross and
 * vector styling. Polygons and lines hold these nodes, read their Position, UVs and Value for
 * vertex data, and call Render on them.
 */
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;
using System.Drawing;

namespace OpenGLCanvas3DProps.Components
{
    /// <summary>
    /// Represents a node, useful for defining lines or polygons.
    /// </summary>
    public class NodeComponent : GLComponentBase
    {
        public static readonly float DefaultSize = 1.25f;
        /// <summary>
        /// Shared by CrossWidth and VectorWidth, so both start at the same width.
        /// </summary>
        public static readonly float DefaultWidth = 5f;
        public static readonly float DefaultVectorArrowSize = 0.5f;
        public static readonly Color DefaultNodeColor = Color.OrangeRed;
        public static readonly Color DefaultTextColor = Color.Gold;
        public static readonly Color DefaultVectorColor = Color.Blue;
        public static readonly Font DefaultFontType = new Font("Verdana", 12.0f, FontStyle.Bold);

        public NodeComponent() : this(new PointF3D(), new PointF(), 0f, DefaultNodeColor, DefaultSize)
        {
        }

        public NodeComponent(PointF3D position) : this(position, new PointF(), 0f, DefaultNodeColor, DefaultSize)
        {
        }

        public NodeComponent(PointF3D position, PointF uvs) : this(position, uvs, 0f, DefaultNodeColor, DefaultSize)
        {
        }

        public NodeComponent(PointF3D position, float value) : this(position, new PointF(), value, DefaultNodeColor, DefaultSize)
        {
        }

        public NodeComponent(PointF3D position, PointF uvs, float value) : this(position, uvs, value, DefaultNodeColor, DefaultSize)
        {
        }

        public NodeComponent(PointF3D position, Color color) : this(position, new PointF(), 0f, color, DefaultSize)
        {
        }

        public NodeComponent(PointF3D position, Color color, float size) : this(position, new PointF(), 0f, color, size)
        {
        }

        /// <summary>
        /// Only color and size can be chosen here; the text color, cross width and vector styling
        /// always start from the defaults and have to be changed through the properties afterwards.
        /// </summary>
        public NodeComponent(PointF3D position, PointF uvs, float value, Color color, float size)
        {
            Position = position;
            UVs = uvs;
            Value = value;
            NodeColor = color;
            TextColor = DefaultTextColor;
            Size = size;
            CrossWidth = DefaultWidth;
            VectorColor = DefaultVectorColor;
            VectorWidth = DefaultWidth;
            VectorArrowSize = DefaultVectorArrowSize;
        }

        public bool IsSelected { get; set; }
        public PointF3D Position { get; set; }
        public PointF UVs { get; set; }
        public float Value { get; set; }
        public Color NodeColor { get; set; }
        public Color TextColor { get; set; }
        public float Size { get; set; }
        public float CrossWidth { get; set; }
        /// <summary>
        /// Left at its default, this is a zero vector, which DoRender still passes on to
        /// RenderVector.
        /// </summary>
        public PointF3D Vector { get; set; }
        public Color VectorColor { get; set; }
        public float VectorWidth { get; set; }
        public float VectorArrowSize { get; set; }

        public override PointF3D Center
        {
            get { return Position; }
        }
        /// <summary>
        /// Scales Vector at draw time without changing it, so the stored vector keeps its own
        /// units.
        /// </summary>
        internal float VectorMultiplier { get; set; }
        

        protected override void DoRender(GLRenderingService3D renderService)
        {
            // The cross is drawn before the vector and the label, so both end up on top of it.
            renderService.RenderInvariantCross(Position, Size, CrossWidth, NodeColor);
            // Each component is scaled separately, e.g. Vector (1,2,0) with multiplier 0.5 gives
            // (0.5,1,0).
            PointF3D scaledVector = new PointF3D(Vector.X * VectorMultiplier, Vector.Y * VectorMultiplier, Vector.Z * VectorMultiplier);
            renderService.RenderVector(Position, scaledVector, VectorColor, VectorWidth, false, VectorArrowSize);
            // The label box is a square eight times the node size, so the default size 1.25 gives
            // a 10 by 10 box.
            if (!renderService.HideLabels && !string.IsNullOrEmpty(Name)) renderService.RenderText(Position, TextColor, NodeComponent.DefaultFontType, Name, new SizeF(Size *8, Size*8));

        }

        protected override void Destroy()
        {

        }
    }
}
