// Stand-in of the Windows Phone platform: the ties between the platform and the phone that runs
// the app (example/). The phone sets where the platform shows what lies outside the app's pages
// and where it asks the phone's user.
using System;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    internal static class Host
    {
        /// <summary>
        /// Shows a line outside the app's pages: a message box, a launcher.
        /// </summary>
        internal static Action<string> Show = Console.WriteLine;

        /// <summary>
        /// The phone user's answer to an OK/Cancel message box.
        /// </summary>
        internal static Func<MessageBoxResult> Answer = () => MessageBoxResult.Cancel;

        /// <summary>
        /// Set when the app has closed.
        /// </summary>
        internal static bool Closed;

        /// <summary>
        /// The app closes: Closing is raised and the phone is told.
        /// </summary>
        internal static void Close()
        {
            PhoneApplicationService.Current.RaiseClosing();
            Closed = true;
        }

        /// <summary>
        /// Queues work on the UI thread, after what is queued already.
        /// </summary>
        internal static void Post(Action action)
        {
            SynchronizationContext.Current.Post(state => action(), null);
        }

        /// <summary>
        /// A new start of the app: nothing of the app that ran before stays in the platform.
        /// </summary>
        internal static void Start()
        {
            Closed = false;
            Touch.Forget();
            IsolatedStorageSettings.Forget();
        }

        /// <summary>
        /// The user leaves the app and comes back: what was shown meanwhile, and a chooser's
        /// result, come between Deactivated and the current page's OnNavigatedTo.
        /// </summary>
        internal static void LeaveAndComeBack(string shown, Action completed)
        {
            PhoneApplicationService.Current.RaiseDeactivated();
            if (shown != null)
            {
                Show(shown);
            }
            PhoneApplicationService.Current.RaiseActivated();
            if (completed != null)
            {
                completed();
            }
            PhoneApplicationPage page = (PhoneApplicationPage)((PhoneApplicationFrame)Application.Current.RootVisual).Content;
            page.OnNavigatedTo(new NavigationEventArgs(page.Source, page));
        }
    }
}
