// Stands in for the canvas library's ManagedTexture, a GL texture made from a bitmap: it keeps the
// bitmap's width and a number of its own where the real one uploads the pixels.
using System;
using System.Drawing;
using System.Threading;

namespace OpenGLCanvas3DLib
{
    public class ManagedTexture : IDisposable
    {
        private static int _lastIdentifier;

        private readonly int _width;
        private readonly uint _identifier;
        private bool _disposed;

        public ManagedTexture(Bitmap bitmap)
        {
            _width = bitmap.Width;
            _identifier = (uint)Interlocked.Increment(ref _lastIdentifier);
        }

        public int Width
        {
            get
            {
                ThrowIfDisposed();
                return _width;
            }
        }

        public uint Identifier
        {
            get
            {
                ThrowIfDisposed();
                return _identifier;
            }
        }

        public void Dispose()
        {
            _disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(ManagedTexture));
        }
    }
}
