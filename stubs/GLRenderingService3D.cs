// Stands in for the canvas library's OpenGL renderer, which is not rebuilt: it draws nothing and
// records each call with its name and arguments, in order, in Calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DLib
{
    public class GLRenderingService3D
    {
        public List<RenderCall> Calls { get; } = new List<RenderCall>();
        public bool HideLabels { get; set; }

        public void SetCurrentColorScale(uint textureId, int textureWidth) => Record(nameof(SetCurrentColorScale), textureId, textureWidth);

        public void SetColorScaleMinMax(float min, float max) => Record(nameof(SetColorScaleMinMax), min, max);

        public void RenderLine(PointF3D start, PointF3D end, Color color, float width, bool stippled) => Record(nameof(RenderLine), start, end, color, width, stippled);

        public void RenderInvariantCross(PointF3D position, float size, float width, Color color) => Record(nameof(RenderInvariantCross), position, size, width, color);

        public void RenderVector(PointF3D position, PointF3D vector, Color color, float width, bool bidirectional, float arrowSize) => Record(nameof(RenderVector), position, vector, color, width, bidirectional, arrowSize);

        public void RenderText(PointF3D position, Color color, Font font, string text, SizeF boxSize) => Record(nameof(RenderText), position, color, font, text, boxSize);

        public void RenderText(PointF3D position, Color color, Font font, string text, TextAnchorType anchor) => Record(nameof(RenderText), position, color, font, text, anchor);

        public void RenderText(PointF3D position, Color color, Font font, string text, TextAnchorType anchor, bool inScene) => Record(nameof(RenderText), position, color, font, text, anchor, inScene);

        public void RenderSphere(PointF3D center, Color color, float radius, int slices, int stacks) => Record(nameof(RenderSphere), center, color, radius, slices, stacks);

        public void RenderCylinder(PointF3D center, PointF3D direction, Color color, float radius, float length, int resolution) => Record(nameof(RenderCylinder), center, direction, color, radius, length, resolution);

        public void RenderTriangles(float[] positions, uint[] indices, Color color, bool wireframe) => Record(nameof(RenderTriangles), positions, indices, color, wireframe);

        public void RenderTexturedTriangles(float[] positions, float[] texCoords, uint[] indices, uint textureId) => Record(nameof(RenderTexturedTriangles), positions, texCoords, indices, textureId);

        public void RenderTexturedTriangles(float[] positions, float[] texCoords, uint[][] indexGroups, uint[] textureIds) => Record(nameof(RenderTexturedTriangles), positions, texCoords, indexGroups, textureIds);

        public void RenderTexturedAndValuedTriangles(float[] positions, float[] texCoords, float[] values, uint[][] indexGroups, uint[] textureIds) => Record(nameof(RenderTexturedAndValuedTriangles), positions, texCoords, values, indexGroups, textureIds);

        public void RenderValuedTriangles(float[] positions, float[] values, uint[] indices, bool ortho, bool wireframe) => Record(nameof(RenderValuedTriangles), positions, values, indices, ortho, wireframe);

        public void RenderValuedPointCloud(float[] positions, float[] values, float pointSize) => Record(nameof(RenderValuedPointCloud), positions, values, pointSize);

        public void RenderPointCloud(float[] positions, Color color, float pointSize) => Record(nameof(RenderPointCloud), positions, color, pointSize);

        public void RenderZAlignedOrthoQuad(PointF3D position, float width, float height, Color color, bool filled) => Record(nameof(RenderZAlignedOrthoQuad), position, width, height, color, filled);

        public void DisableDepthTest() => Record(nameof(DisableDepthTest));

        public void EnableDepthTest() => Record(nameof(EnableDepthTest));

        public SizeF GetTextSize(Font font, string text)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                return graphics.MeasureString(text, font);
            }
        }

        /// <summary>
        /// The stand-in has no camera, so the point is returned as it is.
        /// </summary>
        public PointF3D TransformPointToNDC(PointF3D point) => point;

        private void Record(string name, params object[] args)
        {
            Calls.Add(new RenderCall(name, args));
        }
    }
}
