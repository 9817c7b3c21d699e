// Test helper: stands in for WPF's transforms under Mono: only what turning a mask thumbnail
// names; with no turn or flip no transform is made.
using System.Collections.Generic;

namespace System.Windows.Media
{
    public abstract class Transform
    {
    }

    public sealed class TransformGroup : Transform
    {
        public TransformCollection Children { get; } = new TransformCollection();
    }

    public sealed class TransformCollection : List<Transform>
    {
    }

    public sealed class RotateTransform : Transform
    {
        public RotateTransform(double angle)
        {
        }
    }

    public sealed class ScaleTransform : Transform
    {
        public ScaleTransform(double scaleX, double scaleY)
        {
        }
    }
}
