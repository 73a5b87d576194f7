// Stand-in of the Windows Phone platform: page navigation of Silverlight for Windows Phone. The
// root frame (PhoneApplicationFrame) does the work; a page reaches it through NavigationService.
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(Uri uri, object content)
        {
            Uri = uri;
            Content = content;
        }

        public Uri Uri { get; private set; }
        public object Content { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        /// <summary>
        /// The navigation is queued on the UI thread, as on the phone.
        /// </summary>
        public bool Navigate(Uri source)
        {
            frame.Navigate(source);
            return true;
        }

        public bool CanGoBack
        {
            get { return frame.BackStack.Count > 0; }
        }

        public void RemoveBackEntry()
        {
            frame.BackStack.RemoveAt(frame.BackStack.Count - 1);
        }
    }
}
