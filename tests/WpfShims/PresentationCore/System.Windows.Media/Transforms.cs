// Test helper: stands in for WPF's transforms under Mono.
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    /// <summary>
    /// A transform; the tested code only builds groups of them (FlipRotateHelper) and turns a
    /// bitmap by none.
    /// </summary>
    public abstract class Transform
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

    public sealed class TransformCollection : Collection<Transform>
    {
    }

    public sealed class TransformGroup : Transform
    {
        public TransformCollection Children { get; } = new TransformCollection();
    }
}
