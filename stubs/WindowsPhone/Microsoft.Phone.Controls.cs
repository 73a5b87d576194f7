// Stand-in of the Windows Phone platform: the phone's frame, page and panorama. The frame
// navigates for real: it creates the page that a XAML file's x:Class names and keeps the back
// stack.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }

        // The URI that the page was navigated to.
        internal Uri Source;

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        // The pages to go back to, the last on top.
        internal readonly List<PhoneApplicationPage> BackStack = new List<PhoneApplicationPage>();
        private readonly NavigationService service;

        public PhoneApplicationFrame()
        {
            service = new NavigationService(this);
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        internal void Navigate(Uri source)
        {
            Host.Post(() => Load(source));
        }

        /// <summary>
        /// The Back key: the page may cancel it; otherwise the frame returns to the page on top of
        /// the back stack, and with none the app closes.
        /// </summary>
        internal void PressBack()
        {
            CancelEventArgs args = new CancelEventArgs();
            ((PhoneApplicationPage)Content).OnBackKeyPress(args);
            if (args.Cancel)
            {
                return;
            }
            if (BackStack.Count == 0)
            {
                Host.Close();
                return;
            }
            PhoneApplicationPage page = BackStack[BackStack.Count - 1];
            BackStack.RemoveAt(BackStack.Count - 1);
            Show(page);
        }

        private void Load(Uri source)
        {
            PhoneApplicationPage page;
            try
            {
                page = CreatePage(source);
            }
            catch (Exception ex)
            {
                Exception cause = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                NavigationFailedEventArgs failed = new NavigationFailedEventArgs(source, cause);
                if (NavigationFailed != null)
                {
                    NavigationFailed(this, failed);
                }
                if (!failed.Handled)
                {
                    ExceptionDispatchInfo.Capture(cause).Throw();
                }
                return;
            }
            if (Content != null)
            {
                BackStack.Add((PhoneApplicationPage)Content);
            }
            Show(page);
        }

        private PhoneApplicationPage CreatePage(Uri source)
        {
            string[] parts = source.OriginalString.Split(new[] { '?' }, 2);
            Dictionary<string, string> query = new Dictionary<string, string>();
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] keyValue = pair.Split(new[] { '=' }, 2);
                    query[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : "";
                }
            }
            Assembly app = Application.Current.GetType().Assembly;
            Type type = app.GetType(Xaml.ClassOf(app, parts[0].TrimStart('/')), true);
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.Source = source;
            page.NavigationService = service;
            page.NavigationContext = new NavigationContext(query);
            return page;
        }

        /// <summary>
        /// The page left behind gets no OnNavigatedFrom call here, and this page class declares
        /// none; Silverlight's Page calls OnNavigatedFrom on the page being navigated away from
        /// before the new page's OnNavigatedTo.
        /// </summary>
        private void Show(PhoneApplicationPage page)
        {
            Content = page;
            NavigationEventArgs args = new NavigationEventArgs(page.Source, page);
            page.OnNavigatedTo(args);
            if (Navigated != null)
            {
                Navigated(this, args);
            }
        }
    }

    public class Panorama : ItemsControl
    {
        private int selectedIndex;

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Setting it is the user's swipe to that item.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Every set raises SelectionChanged, even when the index does not change, and its args
            // carry no added or removed items; the platform's Panorama raises SelectionChanged
            // only when the selection changes, with those lists filled.
            set
            {
                selectedIndex = value;
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, new SelectionChangedEventArgs());
                }
            }
        }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
    }
}
