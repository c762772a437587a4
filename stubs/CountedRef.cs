// Stands in for the canvas library's CountedRef<T>: a counted reference to a shared disposable
// value, which is disposed when its last reference is released.
using System;

namespace OpenGLCanvasBase
{
    public class CountedRef<T> : IDisposable where T : IDisposable
    {
        private readonly Counter _counter;
        private bool _released;

        public CountedRef(T value) : this(value, new Counter())
        {
        }

        private CountedRef(T value, Counter counter)
        {
            Value = value;
            _counter = counter;
            _counter.Count++;
        }

        public T Value { get; }

        public CountedRef<T> Copy()
        {
            return new CountedRef<T>(Value, _counter);
        }

        public void Dispose()
        {
            if (_released) return;
            _released = true;
            if (--_counter.Count == 0) Value.Dispose();
        }

        private sealed class Counter
        {
            public int Count;
        }
    }
}
