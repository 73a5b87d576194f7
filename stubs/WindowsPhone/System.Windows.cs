// Stand-in of the Windows Phone platform: System.Windows of Silverlight for Windows Phone, the
// members that PhotoLock calls. Nothing is drawn or laid out.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public struct Point
    {
        public Point(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        public UIElement()
        {
            Opacity = 1;
        }

        public double Opacity { get; set; }
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }

        // Canvas.Left and Canvas.Top, as Canvas.SetLeft and SetTop attach them.
        internal double Left, Top;
    }

    public class FrameworkElement : UIElement
    {
        // The x:Name's of the XAML that this element was loaded from.
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }

        public object FindName(string name)
        {
            object found;
            Names.TryGetValue(name, out found);
            return found;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Reads the XAML that the URI names ("/Assembly;component/File.xaml") into the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            WindowsPhone.Xaml.Load(component, resourceLocator);
        }

        /// <summary>
        /// An exception escaped the app's code; true when the app's handler marked it handled.
        /// </summary>
        internal bool RaiseUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null)
            {
                UnhandledException(this, args);
            }
            return args.Handled;
        }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the text to the host and returns OK at once, while on the phone the call blocks
        /// until the user dismisses the box.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            WindowsPhone.Host.Show("message: " + messageBoxText);
            return MessageBoxResult.OK;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            if (button == MessageBoxButton.OK)
            {
                WindowsPhone.Host.Show("message " + caption + ": " + messageBoxText);
                return MessageBoxResult.OK;
            }
            // The button chosen comes from WindowsPhone.Host.Answer, not from a user on screen.
            WindowsPhone.Host.Show("message " + caption + ": " + messageBoxText + " [ok/cancel]");
            return WindowsPhone.Host.Answer();
        }
    }
}
