// Stands in for the canvas library's ManagedMatrix: a transform matrix that may be chained to a
// parent, which transforms a point first.
using System;

namespace OpenGLCanvasBase
{
    public class ManagedMatrix
    {
        private readonly float[,] _values;
        private readonly ManagedMatrix _parent;

        public ManagedMatrix(int size) : this(size, null)
        {
        }

        public ManagedMatrix(int size, ManagedMatrix parent)
        {
            _values = new float[size, size];
            _parent = parent;
            LoadIdentity();
        }

        public void LoadTranslation(float x, float y, float z)
        {
            LoadIdentity();
            _values[0, 3] = x;
            _values[1, 3] = y;
            _values[2, 3] = z;
        }

        /// <summary>
        /// Angles are in degrees; the point turns about X, then Y, then Z.
        /// </summary>
        public void LoadRotation(float xAngle, float yAngle, float zAngle)
        {
            LoadIdentity();
            Rotate(1, 2, xAngle);
            Rotate(2, 0, yAngle);
            Rotate(0, 1, zAngle);
        }

        public void LoadScale(float x, float y, float z)
        {
            LoadIdentity();
            _values[0, 0] = x;
            _values[1, 1] = y;
            _values[2, 2] = z;
        }

        public PointF3D Transform(PointF3D point)
        {
            if (_parent != null) point = _parent.Transform(point);
            float[] vector = { point.X, point.Y, point.Z, 1f };
            float[] result = new float[3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++) result[i] += _values[i, j] * vector[j];
            }
            return new PointF3D(result[0], result[1], result[2]);
        }

        private void LoadIdentity()
        {
            for (int i = 0; i < _values.GetLength(0); i++)
            {
                for (int j = 0; j < _values.GetLength(1); j++) _values[i, j] = i == j ? 1f : 0f;
            }
        }

        /// <summary>
        /// Left-multiplies by a rotation in the plane of axes a and b, turning a towards b.
        /// </summary>
        private void Rotate(int a, int b, float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            for (int j = 0; j < _values.GetLength(1); j++)
            {
                float valueA = _values[a, j];
                float valueB = _values[b, j];
                _values[a, j] = cos * valueA - sin * valueB;
                _values[b, j] = sin * valueA + cos * valueB;
            }
        }
    }
}
