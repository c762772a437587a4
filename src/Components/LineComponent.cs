/*
 * Draws a straight segment between two node components, optionally drawing the nodes themselves,
 * with its label placed at a point derived from which endpoints are visible.
 */
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;
using System.Drawing;

namespace OpenGLCanvas3DProps.Components
{
    /// <summary>
    /// Represents a line, defined by two nodes.
    /// </summary>
    public class LineComponent : GLComponentBase
    {
        public static readonly float DefaultLineWidth = 3.0f;
        public static readonly Color DefaultLineColor = Color.Black;
        public static readonly Color DefaultTextColor = Color.Gold;
        public static readonly Font DefaultFontType = new Font("Verdana", 12.0f, FontStyle.Bold);

        /// <summary>
        /// The parameterless form builds two fresh default nodes, so both endpoints start at the
        /// same default position.
        /// </summary>
        public LineComponent() : this(new NodeComponent(), new NodeComponent())
        {
        }

        public Color LineColor { get; set; } = DefaultLineColor;
        public float LineWidth { get; set; } = DefaultLineWidth;
        public Color TextColor { get; set; } = DefaultTextColor;

        public LineComponent(NodeComponent startNode, NodeComponent endNode)
        {
            StartNode = startNode;
            EndNode = endNode;
        }

        public NodeComponent StartNode { get; set; }
        public NodeComponent EndNode { get; set; }
        public bool PlainLineOnly { get; set; }

        /// <summary>
        /// If the end node is hidden, this returns the start position even when the start is hidden
        /// too; only with both visible is it the midpoint, e.g. (0,0,0) and (4,2,0) give (2,1,0).
        /// </summary>
        public override PointF3D Center
        {
            get
            {
                if (!EndNode.Visible) return StartNode.Position;
                if (!StartNode.Visible) return EndNode.Position;
                return (StartNode.Position + EndNode.Position) * 0.5f;
            }
        }

        /// <summary>
        /// Label drawing is kept out of DoRender, so callers decide when it runs; it uses Center,
        /// so the label follows whichever endpoint is visible.
        /// </summary>
        internal virtual void RenderText(GLRenderingService3D renderService)
        {
            if(!renderService.HideLabels && !string.IsNullOrEmpty(Name)) renderService.RenderText(Center, TextColor, LineComponent.DefaultFontType, Name, TextAnchorType.Center);
        }

        protected override void DoRender(GLRenderingService3D renderService)
        {
            // With PlainLineOnly set, only the segment is drawn and the endpoint markers are
            // skipped.
            if (!PlainLineOnly)
            {
                StartNode.Render(renderService);
                EndNode.Render(renderService);
            }
            // The segment needs both endpoints visible; a single visible node is drawn as a marker
            // without any line.
            if(StartNode.Visible && EndNode.Visible) renderService.RenderLine(StartNode.Position, EndNode.Position, LineColor, LineWidth, false);
        }

        protected override void Destroy()
        {

        }
    }
}
