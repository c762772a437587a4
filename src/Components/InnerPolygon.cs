using OpenGLCanvas3DLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvasBase;
using OpenGLCanvas3DProps.HUDs;

namespace OpenGLCanvas3DProps.Components
{
    /// <summary>
    /// Represents a polygon that is part of a bigger (outer) mesh.
    /// </summary>
    public class InnerPolygon : PolygonComponent
    {
        public static readonly float DefaultPointSize = 5f;
        public static readonly float DefaultPlainPolygonTransparency = 0.5f;
        public static readonly Color DefaultPlainColor = Color.DarkGray;
        /// <summary>
        /// One slot per index group, null where a group has no texture. It starts empty, so
        /// SetImageTexture throws until SetIndexGroups has sized it.
        /// </summary>
        private CountedRef<ManagedTexture>[] _imageTextures = new CountedRef<ManagedTexture>[0];

        public InnerPolygon()
        {
            PlainColor = DefaultPlainColor;
            PointSize = DefaultPointSize;
            PlainPolygonTransparency = DefaultPlainPolygonTransparency;
        }

        public InnerPolygonAppearanceType Appearance { get; set; }

        public float MinValue { get; set; }

        public float MaxValue { get; set; }

        public bool TriangleZOrderingEnabled { get; set; }

        public Color PlainColor { get; set; }

        public float PointSize { get; set; }

        public float PlainPolygonTransparency { get; set; }

        public IReadOnlyList<CountedRef<ManagedTexture>> ImageTextures { get { return _imageTextures; } }

        // ReSharper disable once ParameterTypeCanBeEnumerable.Local
        public void SetIndexGroups(uint[][] indexGroups)
        {
            // Both the array and every group must be non-null. The groups are stored as given, and
            // the z-ordering pass later rewrites them in place.
            if (indexGroups == null || indexGroups.Any(item => item == null)) throw new ArgumentNullException("indexGroups");
            IndexGroups = indexGroups;
            // Textures are released and slots reset only when the group count changes. With the
            // same count, existing textures stay on the same group positions.
            if (_imageTextures.Length != indexGroups.Length)
            {
                RemoveImageTexturesIfAny();
                _imageTextures = new CountedRef<ManagedTexture>[indexGroups.Length];
            }
        }

        public void SetImageTexture(CountedRef<ManagedTexture> texture, int indexGroupId)
        {
            if (indexGroupId < 0 || indexGroupId >= _imageTextures.Length) throw new ArgumentException("There is no texture associated with the specified index group id! Call SetIndexGroups() first!", "indexGroupId");
            // Stores its own Copy, taken before the slot's previous reference is released, so this
            // slot's reference is released independently of the caller's, even when it is the
            // slot's own. Passing null just clears the slot.
            CountedRef<ManagedTexture> copy = texture?.Copy();
            RemoveImageTextureIfAny(indexGroupId);
            _imageTextures[indexGroupId] = copy;
        }

        /// <summary>
        /// Sorts the triangles in the index groups by their z dimension. Try avoiding to use this method, as it can really kill performance!
        /// </summary>
        /// <param name="renderService">The renderservice to use.</param>
        private void PreProcessIndicesIfNeeded(GLRenderingService3D renderService)
        {
            //Only need to do this if this option is turned on...
            if (!TriangleZOrderingEnabled) return;

            //...and we're actually rendering some triangles.
            if (IndexGroups.Length == 0 || Appearance == InnerPolygonAppearanceType.PlainPointCloud || Appearance == InnerPolygonAppearanceType.ValueMappedPointCloud) return;

            // The sorted order is written back into IndexGroups. Because this runs on every
            // render, the stored groups stay permanently reordered.
            for (int i = 0; i < IndexGroups.Length; i++)
            {
                uint[] indices = IndexGroups[i];

                //Regroup triangles in groups of 3
                uint[][] triangleIndices = new uint[indices.Length / 3][];
                // Integer division drops a trailing partial triangle. For example, 8 indices give
                // 2 triangles, and the last 2 indices are lost from the rewritten group.
                for (int j = 0; j < triangleIndices.Length; j++)
                {
                    triangleIndices[j] = new uint[3];
                    for (int k = 0; k < 3; k++)
                    {
                        triangleIndices[j][k] = indices[j * 3 + k];
                    }
                }

                //Order this sucker
                uint[][] orderedTriangleIndices = triangleIndices.OrderBy(item =>
                {
                    // Each triangle is sorted by the NDC depth of its centroid. For example,
                    // corners at z 0, 3 and 6 give a center z of 3.
                    PointF3D triangleCenter = (Nodes[(int)item[0]].Position + Nodes[(int)item[1]].Position + Nodes[(int)item[2]].Position) / 3f;
                    // Sorting ascending on the negated Z puts the largest NDC Z first.
                    return renderService.TransformPointToNDC(triangleCenter).Z*-1f;
                }).ToArray();

                //Unwrap one more time, and store as new Indices
                IndexGroups[i] = orderedTriangleIndices.SelectMany(item => item).ToArray();
            }
        }

        protected override void DoRender(GLRenderingService3D renderService)
        {
            // Each bound is widened by MinMaxOffset, so values equal to MinValue or MaxValue fall
            // inside the scale. Even with MinValue == MaxValue, the range stays 0.0002 wide.
            renderService.SetColorScaleMinMax(MinValue - ColorScaleHud.MinMaxOffset, MaxValue + ColorScaleHud.MinMaxOffset);
            // This must run before drawing, because the sort depends on the current view
            // transform.
            PreProcessIndicesIfNeeded(renderService);
            switch (Appearance)
            {
                case InnerPolygonAppearanceType.TextureAndValueMappedPolygon:
                    // The textured modes keep the groups separate and pass one texture id per
                    // group. The other modes use the flattened Indices.
                    renderService.RenderTexturedAndValuedTriangles(ExtractPositions(), ExtractTexCoords(), ExtractValues(), IndexGroups, ImageTextureIds);
                    break;
                case InnerPolygonAppearanceType.TexturedPolygon:
                    renderService.RenderTexturedTriangles(ExtractPositions(), ExtractTexCoords(), IndexGroups, ImageTextureIds);
                    break;
                case InnerPolygonAppearanceType.ValueMappedPolygon:
                    renderService.RenderValuedTriangles(ExtractPositions(), ExtractValues(), Indices, false, false);
                    break;
                case InnerPolygonAppearanceType.ValueMappedPolygonWithPlainMesh:
                    float[] positions = ExtractPositions();
                    // The plain pass is drawn first with the same flag as PlainMesh, and the
                    // value-mapped pass goes over it using the same positions.
                    renderService.RenderTriangles(positions, Indices, PlainColor, true);
                    renderService.RenderValuedTriangles(positions, ExtractValues(), Indices, false, false);
                    break;
                case InnerPolygonAppearanceType.PlainPolygon:
                    // PlainPolygonTransparency is the alpha fraction, so 0.5 gives alpha 127. A
                    // value outside 0 to 1 makes Color.FromArgb throw.
                    renderService.RenderTriangles(ExtractPositions(), Indices, Color.FromArgb((int)(255.0f * PlainPolygonTransparency), PlainColor), false);
                    break;
                case InnerPolygonAppearanceType.ValueMappedMesh:
                    renderService.RenderValuedTriangles(ExtractPositions(), ExtractValues(), Indices, false, true);
                    break;
                case InnerPolygonAppearanceType.PlainMesh:
                    renderService.RenderTriangles(ExtractPositions(), Indices, PlainColor, true);
                    break;
                case InnerPolygonAppearanceType.ValueMappedPointCloud:
                    renderService.RenderValuedPointCloud(ExtractPositions(), ExtractValues(), PointSize);
                    break;
                case InnerPolygonAppearanceType.PlainPointCloud:
                    renderService.RenderPointCloud(ExtractPositions(), PlainColor, PointSize);
                    break;
                default:
                    throw new NotSupportedException("Appearance");
            }

            //Render solely selected nodes
            foreach (NodeComponent node in Nodes.Where(item => item.Visible && item.IsSelected))
            {
                // Only visible, selected nodes are drawn individually; the others appear only as
                // part of the surface.
                node.Render(renderService);
            }

            RenderVectors(renderService);

            if (!renderService.HideLabels && !string.IsNullOrEmpty(Name)) renderService.RenderText(Center, TextColor, DefaultFontType, Name, TextAnchorType.Center);
        }

        private void RemoveImageTextureIfAny(int id)
        {
            if (_imageTextures[id] == null) return;
            _imageTextures[id].Dispose();
            _imageTextures[id] = null;
        }

        protected override void RemoveImageTexturesIfAny()
        {
            for (int i = 0; i < _imageTextures.Length; i++) RemoveImageTextureIfAny(i);
        }

        //Gets the ids of the managed textures, or returns zero if the index group has no texture associated with it
        private uint[] ImageTextureIds
        {
            // Zero marks a group with no texture, and the order matches IndexGroups.
            get { return _imageTextures.Select(item => (item == null) ? 0 : item.Value.Identifier).ToArray(); }
        }
    }

    public enum InnerPolygonAppearanceType
    {
        TextureAndValueMappedPolygon,
        TexturedPolygon,
        ValueMappedPolygon,
        ValueMappedPolygonWithPlainMesh,
        PlainPolygon,
        ValueMappedMesh,
        PlainMesh,
        ValueMappedPointCloud,
        PlainPointCloud,
    }
}
