// Stand-in of the Windows Phone platform: touch and mouse input of Silverlight for Windows
// Phone. The phone reports the user's touch frames through Touch.

namespace System.Windows.Input
{
    public enum TouchAction
    {
        Down = 1,
        Move = 2,
        Up = 3
    }

    public class TouchPoint
    {
        internal TouchPoint(TouchAction action, Point position)
        {
            Action = action;
            Position = position;
        }

        public TouchAction Action { get; private set; }
        public Point Position { get; private set; }
    }

    public sealed class TouchFrameEventArgs : EventArgs
    {
        private readonly TouchPoint point;

        internal TouchFrameEventArgs(TouchPoint point)
        {
            this.point = point;
        }

        /// <summary>
        /// The phone reports its touch point in the coordinates of the touched element.
        /// </summary>
        public TouchPoint GetPrimaryTouchPoint(UIElement relativeTo)
        {
            return point;
        }
    }

    public delegate void TouchFrameEventHandler(object sender, TouchFrameEventArgs e);

    public static class Touch
    {
        public static event TouchFrameEventHandler FrameReported;

        /// <summary>
        /// The user's finger goes down, moves or lifts at that point.
        /// </summary>
        internal static void Report(TouchAction action, Point position)
        {
            if (FrameReported != null)
            {
                FrameReported(null, new TouchFrameEventArgs(new TouchPoint(action, position)));
            }
        }

        // A new start of the app: the pages of an app that ran before get no more frames.
        internal static void Forget()
        {
            FrameReported = null;
        }
    }

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}
