using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhotoLock;
using WindowsPhone;

namespace Example
{
    /// <summary>
    /// The phone itself: starts PhotoLock on its UI thread, hands it the user's inputs, lets it
    /// settle after each and reads what its page shows.
    /// </summary>
    public sealed class Phone
    {
        private readonly UiThread ui = new UiThread();
        private readonly Action<string> show;
        private readonly Func<MessageBoxResult> ask;
        private readonly Queue<MessageBoxResult> answers = new Queue<MessageBoxResult>();
        private string lastScreen;

        /// <summary>
        /// A phone that shows the screen and what lies outside the app's pages with show, and whose
        /// user answers message boxes with ask; with none, with the answers handed in before.
        /// </summary>
        public Phone(Action<string> show = null, Func<MessageBoxResult> ask = null)
        {
            this.show = show;
            this.ask = ask;
        }

        /// <summary>
        /// What the phone showed outside the app's pages: message boxes and launchers.
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        public App App { get; private set; }

        /// <summary>
        /// When it turns true, the phone takes the user's next input before the app has settled.
        /// </summary>
        public Func<bool> Interrupt { get; set; }

        public bool Closed
        {
            get { return Host.Closed; }
        }

        public PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)App.RootFrame.Content; }
        }

        /// <summary>
        /// Starts the app from the phone's Start screen on the store as it is.
        /// </summary>
        public void Start()
        {
            Host.Start();
            Host.Show = line =>
            {
                // The screen as it is behind a message box or before a launcher.
                ShowScreen();
                Shown.Add(line);
                if (show != null)
                {
                    show(line);
                }
            };
            Host.Answer = ask ?? Answered;
            Do(() =>
            {
                App = new App();
                PhoneApplicationService.Current.RaiseLaunching();
                App.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            });
        }

        private MessageBoxResult Answered()
        {
            if (answers.Count == 0)
            {
                throw new InvalidOperationException("Nobody answers the message box.");
            }
            return answers.Dequeue();
        }

        /// <summary>
        /// The answer to the next OK/Cancel message box.
        /// </summary>
        public void Answer(MessageBoxResult answer)
        {
            answers.Enqueue(answer);
        }

        public void Touch(TouchAction action, double x, double y)
        {
            Do(() => System.Windows.Input.Touch.Report(action, new Point(x, y)));
        }

        /// <summary>
        /// Presses the button, app bar button or menu item of that name or caption.
        /// </summary>
        public void Tap(string nameOrCaption)
        {
            object found = Page.FindName(nameOrCaption) ?? Elements().FirstOrDefault(e => Text(e) == nameOrCaption);
            if (found is Button && ((Button)found).IsEnabled)
            {
                Do(((Button)found).Press);
            }
            else if (found is ApplicationBarMenuItem && ((ApplicationBarMenuItem)found).IsEnabled)
            {
                Do(((ApplicationBarMenuItem)found).Press);
            }
            else
            {
                throw new ArgumentException(found is Button || found is ApplicationBarMenuItem ? nameOrCaption + " is disabled." : "Nothing to tap is called " + nameOrCaption + ".");
            }
        }

        public void Type(string name, string text)
        {
            TextBox box = Named<TextBox>(name);
            Do(() => box.Text = text);
        }

        /// <summary>
        /// Taps item index of a list (in a multiple-selection list, a tap selects or deselects
        /// it), or swipes the panorama to item index.
        /// </summary>
        public void Select(string name, int index)
        {
            ItemsControl items = Named<ItemsControl>(name);
            if (index < 0 || index >= items.Items.Count)
            {
                throw new ArgumentException(name + " has no item " + index + ".");
            }
            ListBox list = items as ListBox;
            if (items is Panorama)
            {
                Do(() => ((Panorama)items).SelectedIndex = index);
            }
            else if (list.SelectionMode == SelectionMode.Single)
            {
                Do(() => list.SelectedIndex = index);
            }
            else if (list.SelectedItems.Contains(list.Items[index]))
            {
                Do(() => list.SelectedItems.Remove(list.Items[index]));
            }
            else
            {
                Do(() => list.SelectedItems.Add(list.Items[index]));
            }
        }

        public void Back()
        {
            Do(App.RootFrame.PressBack);
        }

        /// <summary>
        /// The user leaves the app and comes back to it.
        /// </summary>
        public void Leave()
        {
            Do(() => Host.LeaveAndComeBack(null, null));
        }

        /// <summary>
        /// The app closes without the Back key, as when the phone is turned off.
        /// </summary>
        public void Close()
        {
            Do(Host.Close);
        }

        /// <summary>
        /// Runs the app's UI thread until it has settled or until is true.
        /// </summary>
        public void Settle(Func<bool> until = null)
        {
            ui.Run(until, () => ShowScreen(), ex =>
            {
                if (Application.Current == null || !Application.Current.RaiseUnhandledException(ex))
                {
                    throw new TargetInvocationException("The app ended on an unhandled exception.", ex);
                }
            });
        }

        /// <summary>
        /// Shows the screen: always, or when it has changed since it was last shown.
        /// </summary>
        public void ShowScreen(bool always = false)
        {
            if (show == null || App == null || App.RootFrame.Content == null)
            {
                return;
            }
            string screen = Screen();
            if (always || screen != lastScreen)
            {
                show(screen);
            }
            lastScreen = screen;
        }

        public T Named<T>(string name) where T : class
        {
            T found = Page.FindName(name) as T;
            if (found == null)
            {
                throw new ArgumentException("The page has no " + typeof(T).Name + " called " + name + ".");
            }
            return found;
        }

        /// <summary>
        /// What a person reads on the screen: the page's class, its texts, buttons, lists,
        /// images and progress, and its application bar.
        /// </summary>
        public string Screen()
        {
            List<string> lines = new List<string> { "[" + Page.GetType().Name + "]" };
            List<object> elements = Elements().ToList();
            foreach (object element in elements)
            {
                if (element is ApplicationBarMenuItem && element == elements.OfType<ApplicationBarMenuItem>().First())
                {
                    lines.Add("app bar" + (Page.ApplicationBar.Mode == ApplicationBarMode.Minimized ? " (minimized)" : "") + ":");
                }
                string name = Page.Names.Where(n => n.Value == element).Select(n => n.Key + " ").FirstOrDefault() ?? "";
                if (element is TextBlock && !string.IsNullOrEmpty(((TextBlock)element).Text))
                {
                    lines.Add(((TextBlock)element).Text);
                }
                else if (element is TextBox)
                {
                    lines.Add(name + "[" + ((TextBox)element).Text + "]");
                }
                else if (element is Image)
                {
                    lines.Add("image " + name + Source(((Image)element).Source));
                }
                else if (element is ProgressBar)
                {
                    lines.Add("progress " + ((ProgressBar)element).Value + " of " + ((ProgressBar)element).Maximum);
                }
                else if (element is Panorama)
                {
                    lines.Add("panorama " + name + "at item " + ((Panorama)element).SelectedIndex);
                }
                else if (element is PanoramaItem)
                {
                    lines.Add("-- " + ((PanoramaItem)element).Header);
                }
                else if (element is ListBox)
                {
                    ListBox list = (ListBox)element;
                    lines.Add("list " + name + "(" + list.Items.Count + " items)");
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        lines.Add((list.SelectedItems.Contains(list.Items[i]) ? "  * " : "    ") + i + " " + Label(list.Items[i]));
                    }
                }
                else if (Caption(element) != null)
                {
                    lines.Add(Caption(element));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        private void Do(Action input)
        {
            ui.Post(state => input(), null);
            Settle(Interrupt);
        }

        // The page's elements in document order, the collapsed ones left out, then its app bar.
        private IEnumerable<object> Elements()
        {
            List<object> found = new List<object>();
            Walk(Page.Content, found);
            if (Page.ApplicationBar != null)
            {
                found.AddRange(Page.ApplicationBar.Buttons.Cast<object>());
                found.AddRange(Page.ApplicationBar.MenuItems.Cast<object>());
            }
            return found;
        }

        private static void Walk(object element, List<object> found)
        {
            if (!(element is UIElement) || ((UIElement)element).Visibility == Visibility.Collapsed)
            {
                return;
            }
            found.Add(element);
            if (element is Panel)
            {
                foreach (UIElement child in ((Panel)element).Children)
                {
                    Walk(child, found);
                }
            }
            else if (element is Panorama)
            {
                foreach (object item in ((Panorama)element).Items)
                {
                    Walk(item, found);
                }
            }
            else if (element is ContentControl)
            {
                Walk(((ContentControl)element).Content, found);
            }
        }

        // The caption of a button or of an app bar item.
        private static string Text(object element)
        {
            if (element is Button)
            {
                return ((Button)element).Content as string;
            }
            return element is ApplicationBarMenuItem ? ((ApplicationBarMenuItem)element).Text : null;
        }

        // A button's or an app bar item's caption, and whether it can be pressed.
        private static string Caption(object element)
        {
            if (Text(element) == null)
            {
                return null;
            }
            bool enabled = element is Button ? ((Button)element).IsEnabled : ((ApplicationBarMenuItem)element).IsEnabled;
            string kind = element is Button ? "" : element is ApplicationBarIconButton ? "  button " : "  menu ";
            return kind + "(" + Text(element) + ")" + (enabled ? "" : " disabled");
        }

        private static string Label(object item)
        {
            Album album = item as Album;
            return album != null ? album.Name + " " + Source(album.Image) : Source(item);
        }

        private static string Source(object source)
        {
            BitmapImage image = source as BitmapImage;
            if (image != null && image.UriSource != null)
            {
                return image.UriSource.OriginalString;
            }
            BitmapSource bitmap = source as BitmapSource;
            return bitmap == null ? "(none)" : "(picture " + bitmap.PixelWidth + "x" + bitmap.PixelHeight + ")";
        }
    }
}
