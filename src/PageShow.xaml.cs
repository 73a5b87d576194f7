/*
 * Shows one stored photo at a time from the Photos subfolder named by the "msg" query value,
 * starting at the position given by "msg2". PhotoIndex is a position in the file list returned by
 * GetFileNames for that folder. That list is read again on every load and every step. The
 * application bar's first and second buttons step backward and forward and are disabled at the
 * first and last positions.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO;
using Path = System.IO.Path;

namespace PhotoLock
{
    public partial class PageShow : PhoneApplicationPage
    {
        /// <summary>
        /// Folder name and current position, kept between button taps. image holds the bitmap shown
        /// in Photo.
        /// </summary>
        string DirectoryName;
        int PhotoIndex;
        BitmapImage image;

        public PageShow()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // When the shared login flag is set, the page redirects to the main page and loads
            // nothing.
            if (Global.BackToLogin == true)
            {
                this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            string msg = "";
            if (NavigationContext.QueryString.TryGetValue("msg", out msg))
            {
                DirectoryName = msg;
                if (NavigationContext.QueryString.TryGetValue("msg2", out msg))
                {
                    // Int32.Parse throws on a non-numeric value, and a position outside the file
                    // list throws from ElementAt.
                    PhotoIndex = Int32.Parse(msg as string);
                    using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        string[] lS = isoStore.GetFileNames(Path.Combine(Path.Combine("Photos", DirectoryName), "*.*"));
                        using (IsolatedStorageFileStream istream = isoStore.OpenFile(Path.Combine(Path.Combine("Photos", DirectoryName), lS.ElementAt(PhotoIndex)), FileMode.Open))
                        {
                            image = new BitmapImage();
                            image.SetSource(istream);
                            Photo.Source = image;
                        }
                        // Example: with 3 files, position 0 disables the first button and position
                        // 2 disables the second. With a single file both are disabled.
                        if (PhotoIndex == 0)
                        {
                            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                        }
                        else
                        {
                            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
                        }
                        if (PhotoIndex == (lS.Count()-1))
                        {
                            ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
                        }
                        else
                        {
                            ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = true;
                        }
                    }
                }
            }
        }

        private void Prev_Click(object sender, EventArgs e)
        {
            // The first button is disabled at position 0, which keeps this step from going below
            // 0.
            PhotoIndex = PhotoIndex - 1;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The list is re-read rather than cached, so files added or removed since the page
                // opened change which photo a position refers to.
                string[] lS = isoStore.GetFileNames(Path.Combine(Path.Combine("Photos", DirectoryName), "*.*"));
                using (IsolatedStorageFileStream istream = isoStore.OpenFile(Path.Combine(Path.Combine("Photos", DirectoryName), lS.ElementAt(PhotoIndex)), FileMode.Open))
                {
                    image = new BitmapImage();
                    image.SetSource(istream);
                    Photo.Source = image;
                }
                // Button states are recomputed after every step with the same rules as on
                // navigation.
                if (PhotoIndex == 0)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
                }
                if (PhotoIndex == (lS.Count() - 1))
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = true;
                }
            }
        }

        private void Next_Click(object sender, EventArgs e)
        {
            // The second button is disabled at the last position, which keeps this step inside the
            // file list.
            PhotoIndex = PhotoIndex + 1;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                string[] lS = isoStore.GetFileNames(Path.Combine(Path.Combine("Photos", DirectoryName), "*.*"));
                using (IsolatedStorageFileStream istream = isoStore.OpenFile(Path.Combine(Path.Combine("Photos", DirectoryName), lS.ElementAt(PhotoIndex)), FileMode.Open))
                {
                    image = new BitmapImage();
                    image.SetSource(istream);
                    Photo.Source = image;
                }
                if (PhotoIndex == 0)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
                }
                // Example: with 4 files, stepping from 2 to 3 disables this button and enables the
                // first.
                if (PhotoIndex == (lS.Count() - 1))
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
                }
                else
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = true;
                }
            }
        }


    }
}
