/*
 * Renders a line through a chain of nodes: the start node, then the divider nodes in order, then
 * the end node. Each consecutive pair forms one segment, which can have its own colour and
 * midpoint label. Segments with a hidden endpoint are skipped. The node sequence from GetAllNodes
 * drives Center, labels and drawing alike.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Components
{
    public class PolylineComponent : LineComponent
    {
        private readonly List<NodeComponent> _dividerNodes = new List<NodeComponent>();

        public PolylineComponent() { }

        public PolylineComponent(NodeComponent startNode, NodeComponent endNode, params NodeComponent[] dividerNodes)
            : base(startNode, endNode)
        {
            // The divider nodes are copied into the list, so later changes to the passed array do
            // not affect the polyline.
            _dividerNodes.AddRange(dividerNodes);
        }

        public IList<NodeComponent> DividerNodes => _dividerNodes;
        public string[] DivisionLabels { get; set; }
        public Color[] DivisionColors { get; set; }

        /// <summary>
        /// This is the mean position of the visible nodes only. If no node is visible,
        /// Enumerable.Average throws InvalidOperationException on the empty array.
        /// </summary>
        public override PointF3D Center
        {
            get
            {
                NodeComponent[] visibleNodes = GetAllNodes().Where(item => item.Visible).ToArray();
                return new PointF3D(
                    visibleNodes.Average(item => item.Position.X),
                    visibleNodes.Average(item => item.Position.Y),
                    visibleNodes.Average(item => item.Position.Z));
            }
        }

        /// <summary>
        /// A new list is built on every call, so callers can index it freely. The order fixes the
        /// segment numbering used by DivisionLabels and DivisionColors.
        /// </summary>
        internal IList<NodeComponent> GetAllNodes()
        {
            List<NodeComponent> nodes = new List<NodeComponent> { StartNode };
            nodes.AddRange(DividerNodes);
            nodes.Add(EndNode);
            return nodes;
        }

        internal override void RenderText(GLRenderingService3D renderService)
        {
            if (DivisionLabels != null)
            {
                IList<NodeComponent> allNodes = GetAllNodes();
                // Label i belongs to the segment from node i to node i+1. Labels beyond the
                // segment count are ignored, and with fewer labels the later segments get none.
                for (int i = 0; i < allNodes.Count - 1 && i < DivisionLabels.Length; i++)
                {
                    NodeComponent node1 = allNodes[i];
                    NodeComponent node2 = allNodes[i + 1];
                    if (!node1.Visible || !node2.Visible)
                        continue;

                    renderService.RenderText((node1.Position + node2.Position) * 0.5f, TextColor, DefaultFontType, DivisionLabels[i], TextAnchorType.BottomCenter);
                }
            }

            // The base class still draws its own text after the per-segment labels.
            base.RenderText(renderService);
        }

        protected override void DoRender(GLRenderingService3D renderService)
        {
            IList<NodeComponent> allNodes = GetAllNodes();

            // Nodes are drawn before the segments unless only a plain line is wanted.
            if (!PlainLineOnly)
            {
                foreach (NodeComponent node in allNodes)
                    node.Render(renderService);
            }

            for (int i = 0; i < allNodes.Count - 1; i++)
            {
                NodeComponent node1 = allNodes[i];
                NodeComponent node2 = allNodes[i + 1];
                // A segment with no matching colour falls back to LineColor. For example, with
                // three segments and two colours, the third segment uses LineColor.
                Color lineColor = (DivisionColors != null && DivisionColors.Length > i) ? DivisionColors[i] : LineColor;
                if (!node1.Visible || !node2.Visible)
                    continue;

                renderService.RenderLine(node1.Position, node2.Position, lineColor, LineWidth, false);
            }
        }
    }
}
