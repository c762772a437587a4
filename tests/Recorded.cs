/*
 * Test helpers that filter a stub canvas's recorded render calls by name, build counted texture
 * references and 3D points, and compare points axis by axis.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;
using Xunit;

namespace OpenGLCanvas3DProps.Tests
{
    internal static class Recorded
    {
        /// <summary>
        /// Returns a new list in recorded order, which is empty when no call has that name.
        /// </summary>
        public static List<RenderCall> Calls(StubCanvas canvas, string name)
        {
            return canvas.RenderService.Calls.Where(call => call.Name == name).ToList();
        }

        public static CountedRef<ManagedTexture> Texture(int width)
        {
            // The bitmap is always one pixel high, so only the width varies.
            return new CountedRef<ManagedTexture>(new ManagedTexture(new Bitmap(width, 1)));
        }

        public static PointF3D P(float x, float y, float z)
        {
            return new PointF3D(x, y, z);
        }

        public static void Near(PointF3D expected, PointF3D actual)
        {
            // Each axis is rounded to three decimals before comparing, so 1.0004 matches 1.0.
            Assert.Equal(expected.X, actual.X, 3);
            Assert.Equal(expected.Y, actual.Y, 3);
            Assert.Equal(expected.Z, actual.Z, 3);
        }
    }
}
