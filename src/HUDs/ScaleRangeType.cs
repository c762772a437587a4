/*
 * Lists three scale range choices: global, local and custom.
 */
namespace OpenGLCanvas3DProps.HUDs
{
    public enum ScaleRangeType
    {
        Global,
        Local,
        Custom
    }
}
