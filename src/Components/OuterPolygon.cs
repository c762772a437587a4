using OpenGLCanvas3DLib;
using OpenGLCanvasBase;
using System.Drawing;

namespace OpenGLCanvas3DProps.Components
{
    /// <summary>
    /// Represents a polygon that is not part of a bigger mesh.
    /// </summary>
    public class OuterPolygon : PolygonComponent
    {
        public static readonly Color DefaultOutlineColor = Color.Black;
        /// <summary>
        /// Null means no texture, and the id passed to rendering is then 0.
        /// </summary>
        private CountedRef<ManagedTexture> _imageTexture;

        public OuterPolygon()
        {
            OutlineColor = DefaultOutlineColor;
            OutlineWidth = 3f;
        }

        /// <summary>
        /// Creates an outer polygon made up of a textured quad, where the texture starts from the top left corner.
        /// </summary>
        /// <param name="topLeft">The top left corner in canvas coordinates.</param>
        /// <param name="size">The size in canvas coordinates.</param>
        /// <param name="flipY">If set, flips the Y axis of the texture when mapping to vertex coordinates.</param>
        /// <param name="yOffset">If set, applies a Y offset to the texture when mapping to vertex coordinates.</param>
        public static OuterPolygon CreateTexturedQuad(PointF topLeft, SizeF size, bool flipY, float yOffset)
        {
            OuterPolygon outerPolygon = new OuterPolygon();
            // Two triangles, 0-1-2 and 0-2-3, over the corners in the order top left, top right,
            // bottom right, bottom left.
            outerPolygon.SetIndices(new uint[] { 0, 1, 2, 0, 2, 3 });
            // With yOffset 0.1 and no flip, the top edge gets V = 0.1 and the bottom edge 0.9.
            // With flipY, these become 0.9 and 0.1.
            outerPolygon.Nodes.Add(new NodeComponent(new PointF3D(topLeft.X, topLeft.Y, 0f), new PointF(0f, flipY ? 1f - yOffset : yOffset)));
            outerPolygon.Nodes.Add(new NodeComponent(new PointF3D(topLeft.X + size.Width, topLeft.Y, 0f), new PointF(1.0f, flipY ? 1f - yOffset : yOffset)));
            outerPolygon.Nodes.Add(new NodeComponent(new PointF3D(topLeft.X + size.Width, topLeft.Y + size.Height, 0f), new PointF(1f, flipY ? yOffset : 1f - yOffset)));
            outerPolygon.Nodes.Add(new NodeComponent(new PointF3D(topLeft.X, topLeft.Y + size.Height, 0f), new PointF(0f, flipY ? yOffset : 1f - yOffset)));
            return outerPolygon;
        }

        public bool DisplayNodes { get; set; }
        public bool DisplayOutline { get; set; }
        public Color OutlineColor { get; set; }
        public float OutlineWidth { get; set; }
        public Color OverrideColor { get; set; }

        /// <summary>
        /// Gets or sets the image texture.
        /// </summary>
        /// <remarks>
        /// When setting it, increments the ref count if the texture isn't null.
        /// </remarks>
        public CountedRef<ManagedTexture> ImageTexture
        {
            get { return _imageTexture; }
            set
            {
                // The new texture is copied before the previous one is released, so assigning the
                // current texture keeps it alive, and assigning null just clears it.
                CountedRef<ManagedTexture> copy = value?.Copy();
                RemoveImageTexturesIfAny();
                _imageTexture = copy;
            }
        }

        /// <summary>
        /// Gets the id of the image texture, or zero to mark the absence of a texture.
        /// </summary>
        private uint ImageTextureId
        {
            get { return ImageTexture == null ? 0 : ImageTexture.Value.Identifier; }
        }

        public void SetIndices(uint[] indices)
        {
            if (indices == null) throw new System.ArgumentNullException("indices");
            IndexGroups = new uint[][]{indices};
        }

        protected override void DoRender(GLRenderingService3D renderService)
        {
            if (DisplayNodes)
            {
                foreach (NodeComponent node in Nodes)
                {
                    node.Render(renderService);
                }
            }
            // Any color other than Color.Empty, even Color.Transparent, replaces the texture with
            // a flat fill.
            if (OverrideColor != Color.Empty)
            {
                renderService.RenderTriangles(ExtractPositions(), Indices, OverrideColor, false);
            }
            else
            {
                renderService.RenderTexturedTriangles(ExtractPositions(), ExtractTexCoords(), Indices, ImageTextureId);
            }

            if (DisplayOutline)
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    // The modulo closes the outline from the last node back to the first. A
                    // segment is skipped if either end is hidden.
                    if (Nodes[i].Visible && Nodes[(i + 1)%Nodes.Count].Visible) renderService.RenderLine(Nodes[i].Position, Nodes[(i + 1)%Nodes.Count].Position, OutlineColor, OutlineWidth, false);
                }
            }
            RenderVectors(renderService);
            if (!renderService.HideLabels && !string.IsNullOrEmpty(Name)) renderService.RenderText(Center, TextColor, PolygonComponent.DefaultFontType, Name, TextAnchorType.Center);
        }

        protected override void RemoveImageTexturesIfAny()
        {
            if (_imageTexture == null) return;
            _imageTexture.Dispose();
            _imageTexture = null;
        }
    }
}
