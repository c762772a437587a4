/*
 * Holds a polygon's node list and triangle index groups, and supplies the geometry and transform
 * steps its subclasses use to render. Nodes store positions, texture coordinates and values, and
 * the extract methods flatten these into per-node arrays in Nodes order, so the node indices in
 * IndexGroups address them directly. Until SetAsOriginForTransformations is called, the transform
 * methods move the current node positions. Once it is called, each transform starts again from a
 * stored snapshot around a fixed center. Destroy hands texture release to the subclass through
 * RemoveImageTexturesIfAny.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;

namespace OpenGLCanvas3DProps.Components
{
    /// <summary>
    /// Represents a generic polygon (inner or outer).
    /// </summary>
    public abstract class PolygonComponent : GLComponentBase
    {
        public static readonly float DefaultVectorWidth = 1.5f;
        public static readonly float DefaultVectorArrowSize = 0.5f;
        public static readonly Color DefaultTextColor = Color.Gold;
        public static readonly Color DefaultVectorColor = Color.Black;
        public static readonly Font DefaultFontType = new Font("Verdana", 12.0f, FontStyle.Bold);

        /// <summary>
        /// A snapshot taken in SetAsOriginForTransformations; null means no origin is set, and the
        /// transform methods then work from the current positions.
        /// </summary>
        private PointF3D[] _originPositions;
        private PointF3D _transformationCenter;
        private ManagedMatrix _currentScaleMat;
        private ManagedMatrix _currentRotationMat;
        private ManagedMatrix _currentTranslationMat;

        protected PolygonComponent()
        {
            TextColor = DefaultTextColor;
            VectorColor = DefaultVectorColor;
            VectorWidth = DefaultVectorWidth;
            VectorArrowSize = DefaultVectorArrowSize;
            VectorsBidirectional = true;
        }

        /// <summary>
        /// Each group is a flat list of indices into Nodes, three per triangle.
        /// </summary>
        protected uint[][] IndexGroups { get; set; } = new uint[0][];
        protected PointF3D[] PrimaryVectors { get; set; } = new PointF3D[0];
        protected PointF3D[] SecondaryVectors { get; set; } = new PointF3D[0];

        public List<NodeComponent> Nodes { get; } = new List<NodeComponent>();

        /// <summary>
        /// Joins all groups in order into a fresh array, so changes to the result do not reach
        /// IndexGroups.
        /// </summary>
        protected uint[] Indices
        {
            get
            {
                return IndexGroups.SelectMany(item => item).ToArray();
            }
        }

        /// <summary>
        /// This is the midpoint of the bounding box of the visible nodes, not their average: x
        /// values 0, 1 and 10 give a center x of 5. With no visible node it is the default point.
        /// </summary>
        public override PointF3D Center
        {
            get
            {
                NodeComponent[] activeNodes = Nodes.Where(item => item.Visible).ToArray();
                if (activeNodes.Length == 0) return new PointF3D();
                PointF3D min = new PointF3D(activeNodes.Min(item => item.Position.X), activeNodes.Min(item => item.Position.Y), activeNodes.Min(item => item.Position.Z));
                PointF3D max = new PointF3D(activeNodes.Max(item => item.Position.X), activeNodes.Max(item => item.Position.Y), activeNodes.Max(item => item.Position.Z));
                return (min + max) * 0.5f;
            }
        }

        public Color TextColor { get; set; }
        public Color VectorColor { get; set; }
        public float VectorWidth { get; set; }
        public float VectorArrowSize { get; set; }
        public bool VectorsBidirectional { get; set; }
        internal float VectorMultiplier { get; set; }

        /// <summary>
        /// Keeps only the triangles whose three nodes are all visible, e.g. {0,1,2, 2,3,0} with
        /// node 3 hidden becomes {0,1,2}; the removed triangles do not come back when the nodes are
        /// shown again.
        /// </summary>
        public void FilterOutInvalidTriangles()
        {
            for (int i = 0; i < IndexGroups.Length; i++)
            {
                uint[] currentIndices = IndexGroups[i];
                List<uint> filteredIndices = new List<uint>();
                for (int j = 0; j < currentIndices.Length; j += 3)
                {
                    if (Nodes[(int)currentIndices[j]].Visible && Nodes[(int)currentIndices[j + 1]].Visible && Nodes[(int)currentIndices[j + 2]].Visible)
                    {
                        filteredIndices.Add(currentIndices[j]);
                        filteredIndices.Add(currentIndices[j + 1]);
                        filteredIndices.Add(currentIndices[j + 2]);
                    }
                }
                IndexGroups[i] = filteredIndices.ToArray();
            }
        }

        /// <summary>
        /// Vector i is anchored at node i when drawn; the array is stored as given, not copied.
        /// </summary>
        public void SetPrimaryVectors(PointF3D[] vectors)
        {
            PrimaryVectors = vectors;
        }

        public void SetSecondaryVectors(PointF3D[] vectors)
        {
            SecondaryVectors = vectors;
        }

        /// <summary>
        /// Each matrix is constructed with the previous one passed in: scale, then rotation, then
        /// translation. The center is fixed now, so later transforms all pivot around the same
        /// point.
        /// </summary>
        public void SetAsOriginForTransformations()
        {
            _originPositions = Nodes.Select(item => item.Position).ToArray();
            _transformationCenter = Center;
            _currentScaleMat = new ManagedMatrix(4);
            _currentRotationMat = new ManagedMatrix(4, _currentScaleMat);
            _currentTranslationMat = new ManagedMatrix(4, _currentRotationMat);
        }

        /// <summary>
        /// After this, transforms again work from the current positions and the live Center.
        /// </summary>
        public void ResetOrigin()
        {
            _originPositions = null;
            _transformationCenter = new PointF3D();
            _currentScaleMat = null;
            _currentRotationMat = null;
            _currentTranslationMat = null;
        }

        /// <summary>
        /// Without an origin, the offset is added to current positions, so two calls with x = 1
        /// move visible nodes 2 units. With an origin, every call restarts from the snapshot.
        /// </summary>
        public void SetTranslation(float x, float y, float z)
        {
            if (_currentTranslationMat != null)
            {
                _currentTranslationMat.LoadTranslation(x, y, z);
                TransformPoints(_currentTranslationMat);
            }
            else
            {
                foreach (NodeComponent node in Nodes)
                {
                    if (node.Visible)
                    {
                        PointF3D position = node.Position;
                        node.Position = new PointF3D(position.X + x, position.Y + y, position.Z + z);
                    }
                }
            }
        }

        /// <summary>
        /// The rotation is loaded into the chained rotation matrix, but with an origin set the
        /// translation matrix is the one applied to the points.
        /// </summary>
        public void SetRotation(float xAngle, float yAngle, float zAngle)
        {
            ManagedMatrix workingMatrix = _currentRotationMat ?? new ManagedMatrix(4);
            workingMatrix.LoadRotation(xAngle, yAngle, zAngle);
            ManagedMatrix finalMatrix = _originPositions != null ? _currentTranslationMat : workingMatrix;
            TransformPoints(finalMatrix);
        }

        /// <summary>
        /// Negative scale factors mirror the nodes around the center instead of resizing them.
        /// </summary>
        public void SetFlip(bool flipX, bool flipY, bool flipZ)
        {
            ManagedMatrix workingMatrix = _currentScaleMat ?? new ManagedMatrix(4);
            workingMatrix.LoadScale(flipX ? -1f : 1f, flipY ? -1f : 1f, flipZ ? -1f : 1f);
            ManagedMatrix finalMatrix = _originPositions != null ? _currentTranslationMat : workingMatrix;
            TransformPoints(finalMatrix);
        }

        /// <summary>
        /// Hidden nodes are never moved. Each visible node is shifted so the center is at zero,
        /// transformed, then shifted back, so rotation and flips pivot around the center.
        /// </summary>
        private void TransformPoints(ManagedMatrix transformMatrix)
        {
            PointF3D center = _originPositions != null ? _transformationCenter : Center;
            for (int i = 0; i < Nodes.Count; i++)
            {
                NodeComponent node = Nodes[i];
                if (node.Visible)
                {
                    // Nodes added after the snapshot have no stored origin and start from their
                    // current position.
                    PointF3D position = _originPositions != null && i < _originPositions.Length ? _originPositions[i] : node.Position;

                    position = position - center;
                    position = transformMatrix.Transform(position);
                    node.Position = position + center;
                }
            }
        }

        /// <summary>
        /// Depth testing is off while vectors are drawn, so geometry does not hide them, and it is
        /// turned back on afterwards. Vectors without a matching visible node are skipped.
        /// </summary>
        protected void RenderVectors(GLRenderingService3D renderService)
        {
            renderService.DisableDepthTest();
            for (int i = 0; i < PrimaryVectors.Length; i++)
            {
                PointF3D currentVector = PrimaryVectors[i] * VectorMultiplier;
                if (i < Nodes.Count && Nodes[i].Visible) renderService.RenderVector(Nodes[i].Position, currentVector, VectorColor, VectorWidth, VectorsBidirectional, VectorArrowSize);
            }
            for (int i = 0; i < SecondaryVectors.Length; i++)
            {
                PointF3D currentVector = SecondaryVectors[i] * VectorMultiplier;
                if (i < Nodes.Count && Nodes[i].Visible) renderService.RenderVector(Nodes[i].Position, currentVector, VectorColor, VectorWidth, VectorsBidirectional, VectorArrowSize);
            }
            renderService.EnableDepthTest();
        }

        /// <summary>
        /// Three floats per node in Nodes order, hidden nodes included, so index n in IndexGroups
        /// reads floats 3n to 3n+2.
        /// </summary>
        protected float[] ExtractPositions()
        {
            List<float> positions = new List<float>(3 * Nodes.Count);
            foreach (NodeComponent currentNode in Nodes)
            {
                positions.Add(currentNode.Position.X);
                positions.Add(currentNode.Position.Y);
                positions.Add(currentNode.Position.Z);
            }
            return positions.ToArray();
        }

        /// <summary>
        /// Two floats per node, in the same node order as ExtractPositions.
        /// </summary>
        protected float[] ExtractTexCoords()
        {
            List<float> texCoords = new List<float>(2 * Nodes.Count);
            foreach (NodeComponent currentNode in Nodes)
            {
                texCoords.Add(currentNode.UVs.X);
                texCoords.Add(currentNode.UVs.Y);
            }
            return texCoords.ToArray();
        }

        protected float[] ExtractValues()
        {
            return Nodes.Select(item => item.Value).ToArray();
        }

        /// <summary>
        /// Texture storage differs between the subclasses, so the release is left to each of them.
        /// </summary>
        protected override void Destroy()
        {
            RemoveImageTexturesIfAny();
        }

        protected abstract void RemoveImageTexturesIfAny();
    }
}
