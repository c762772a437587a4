// Part of the renderer stand-in: one recorded call, its name and its arguments.
using System.Collections;
using System.Globalization;
using System.Linq;

namespace OpenGLCanvas3DLib
{
    public class RenderCall
    {
        public RenderCall(string name, object[] args)
        {
            Name = name;
            Args = args;
        }

        public string Name { get; }
        public object[] Args { get; }

        public override string ToString() => Name + "(" + string.Join(", ", Args.Select(Format)) + ")";

        private static string Format(object arg)
        {
            if (arg is IEnumerable items && !(arg is string)) return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
            return string.Format(CultureInfo.InvariantCulture, "{0}", arg);
        }
    }
}
