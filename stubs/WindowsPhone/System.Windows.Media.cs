// Stand-in of the Windows Phone platform: brushes and transforms of Silverlight for Windows
// Phone, kept as values. Nothing is drawn.
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    public class Brush
    {
        public Brush()
        {
            Opacity = 1;
        }

        public double Opacity { get; set; }
    }

    public class SolidColorBrush : Brush
    {
    }

    public abstract class ImageSource
    {
    }

    public abstract class Transform
    {
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public class ScaleTransform : Transform
    {
        public double ScaleX { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public class TransformGroup : Transform
    {
        public TransformGroup()
        {
            Children = new Collection<Transform>();
        }

        public Collection<Transform> Children { get; private set; }
    }
}

namespace System.Windows.Media.Animation
{
    // Stand-in of the Windows Phone platform: PhotoLock names this namespace but uses no
    // animation.
    public class Storyboard
    {
    }
}
