/*
 * Immutable event data carrying a scale range type with its minimum and maximum values, all fixed
 * at construction.
 */
using System;

namespace OpenGLCanvas3DProps.HUDs
{
  public class ScaleChangedEventArgs : EventArgs
  {
    public ScaleChangedEventArgs(ScaleRangeType rangeType, float minValue, float maxValue)
    {
      RangeType = rangeType;
      MinValue = minValue;
      MaxValue = maxValue;
    }

    public ScaleRangeType RangeType { get; }

    public float MinValue { get; }

    public float MaxValue { get; }
  }
}
