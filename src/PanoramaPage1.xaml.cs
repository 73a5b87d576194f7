/*
 * Lists the photo albums kept as subfolders of "Thumbnails" in isolated storage and saves new
 * camera shots into a "My Photos" album. OnNavigatedTo rebuilds the album list on each visit. Each
 * album shows the last file name returned for its folder as its cover, or a placeholder image when
 * the folder is empty. It also fills DirectotyNames, which the later handlers read for the trial
 * limit and to map a selected index back to a folder name. A capture is written twice under one
 * counter-based name: as a 180x135 thumbnail and at full size under "Photos".
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

namespace PhotoLock
{
    public partial class PanoramaPage1 : PhoneApplicationPage
    {
        /// <summary>
        /// Created and subscribed once in the constructor, so the capture result reaches
        /// photoCaptureCompleted when the camera returns to this page.
        /// </summary>
        CameraCaptureTask cameraCaptureTask;
        /// <summary>
        /// Album folder names found by the last OnNavigatedTo. They are in the same order as the
        /// AlbumsList items, so an item's index is also its index here. The field is null until
        /// OnNavigatedTo has run without BackToLogin set.
        /// </summary>
        string[] DirectotyNames;
        public PanoramaPage1()
        {
            InitializeComponent();
            cameraCaptureTask = new CameraCaptureTask();
            cameraCaptureTask.Completed += new EventHandler<PhotoResult>(photoCaptureCompleted);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // When this flag is set, the page sends the user to MainPage instead of building the
            // album list.
            if (Global.BackToLogin)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
            }
            else
            {
                using (IsolatedStorageFile IsoStor = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The pattern "Thumbnails\*" returns only the names of the subfolders, not
                    // full paths.
                    DirectotyNames = IsoStor.GetDirectoryNames(System.IO.Path.Combine("Thumbnails", "*"));
                    // The page is rebuilt on every visit, so the items are cleared first to avoid
                    // adding each album twice, and to drop them all once no album folder is left.
                    AlbumsList.Items.Clear();
                    if (DirectotyNames.Count() > 0)
                    {
                        for (int i = 0; i < DirectotyNames.Count(); i++)
                        {
                            // For an album named "Trip", this searches Thumbnails\Trip\*.* and
                            // gets file names only.
                            string[] str = IsoStor.GetFileNames(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectotyNames.ElementAt(i)), "*.*"));
                            Album album;
                            if (str.Count() == 0)
                                album = new Album(new BitmapImage(new Uri("no_picture.PNG", UriKind.Relative)), DirectotyNames.ElementAt(i));
                            else
                            {
                                BitmapImage img;
                                // The cover is the last entry in the order GetFileNames returns,
                                // opened from that album's thumbnail folder.
                                using (IsolatedStorageFileStream isfs = IsoStor.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectotyNames.ElementAt(i)), str.ElementAt(str.Count() - 1)), FileMode.Open))
                                {
                                    img = new BitmapImage();
                                    img.SetSource(isfs);
                                }
                                album = new Album(img, DirectotyNames.ElementAt(i));
                            }
                            AlbumsList.Items.Add(album);
                        }

                    }
                }
                // The button label is chosen from the license state on every visit.
                if (Guide.IsTrialMode)
                    Buy.Content = "buy full version";
                else
                    Buy.Content = "check for update";
            }
        }

        private void Panorama_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the second panorama item. The application bar is minimized there and
            // shown in full on the others.
            if (Panorama.SelectedIndex ==1)
            {
                this.ApplicationBar.Mode = ApplicationBarMode.Minimized;
            }
            else
            {
                this.ApplicationBar.Mode = ApplicationBarMode.Default;
            }
        }

        private void Camera_Click(object sender, EventArgs e)
        {
            // The full version always allows a capture. The trial version allows one only while
            // fewer than 3 album folders exist: with 2 folders the camera opens, with 3 the
            // purchase prompt appears. Create_Click uses the same test.
            if (!Guide.IsTrialMode || DirectotyNames.Count() < 3)
            {
                // The flag is set before Show so other code can tell that the next return comes
                // from the camera.
                Global.ComingFromCamera = true;
                cameraCaptureTask.Show();
            }
            else
            {
                MessageBoxResult m = MessageBox.Show("In trial version you can save only 5 photos, you want to buy the full version?", "Buy Full Version", MessageBoxButton.OKCancel);
                if (m == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.Show();
                }
            }
        }
        /// <summary>
        /// Runs when the camera task finishes and does nothing unless a photo was actually taken.
        /// </summary>
        private void photoCaptureCompleted(object sender, PhotoResult e)
        {
            //Add the photo to album if clicked ok
            if (e.TaskResult == TaskResult.OK)
            {
                BitmapImage bi = new BitmapImage();
                bi.SetSource(e.ChosenPhoto);

                // Get an Isolated Storage object and save the taken picture in it
                using (IsolatedStorageFile IsoStor = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The decoded photo is wrapped in a WriteableBitmap so it can be re-encoded as
                    // JPEG at two sizes.
                    WriteableBitmap WB = new WriteableBitmap(bi);
                    // Only the thumbnail folder is tested, and the matching Photos folder is
                    // created together with it.
                    if (!IsoStor.DirectoryExists(System.IO.Path.Combine("Thumbnails", "My Photos")))
                    {
                        IsoStor.CreateDirectory(System.IO.Path.Combine("Thumbnails", "My Photos"));
                        IsoStor.CreateDirectory(System.IO.Path.Combine("Photos", "My Photos"));
                    }
                    IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                    // The key is "countPhotoMy Photos". The first capture stores 0 and each later
                    // one adds 1, so files are named PhotoDotLock0.jpg, PhotoDotLock1.jpg, and so
                    // on. The counter is saved before the images are written.
                    if (!settings.Contains("countPhoto" + "My Photos"))
                    {
                        settings.Add("countPhoto" + "My Photos", 0);
                    }
                    else
                    {
                        settings["countPhoto" + "My Photos"] = (int)settings["countPhoto" + "My Photos"] + 1;
                    }
                    settings.Save();
                    int countPhoto = (int)settings["countPhoto" + "My Photos"];
                    // The thumbnail and the full photo get the same file name in their two
                    // folders, which pairs them.
                    using (IsolatedStorageFileStream isfs = IsoStor.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", "My Photos"), "PhotoDotLock" + countPhoto + ".jpg"), FileMode.OpenOrCreate))
                    {
                        // Encodes at 180x135, the same size Image_MouseLeave gives album images,
                        // with orientation 0 and quality 100.
                        WB.SaveJpeg(isfs, 180, 135, 0, 100);
                    }
                    using (IsolatedStorageFileStream isfs = IsoStor.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Photos", "My Photos"), "PhotoDotLock" + countPhoto + ".jpg"), FileMode.OpenOrCreate))
                    {
                        // The full-size copy keeps the photo's own pixel dimensions.
                        WB.SaveJpeg(isfs, WB.PixelWidth, WB.PixelHeight, 0, 100);
                    }

                }
            }
        }

        private void Create_Click(object sender, EventArgs e)
        {
            if (!Guide.IsTrialMode || DirectotyNames.Count() < 3)
            {
                NavigationService.Navigate(new Uri("/PageAddAlbum.xaml", UriKind.RelativeOrAbsolute));
            }
            else
            {
                MessageBoxResult m = MessageBox.Show("In trial version you can create only 3 albums, you want to buy the full version?", "Buy Full Version", MessageBoxButton.OKCancel);
                if (m == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.Show();
                }
            }
        }

        /// <summary>
        /// While pressed, the image shrinks to 175x130 and is centered. Image_MouseLeave restores
        /// it to 180x135, left aligned.
        /// </summary>
        private void Image_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Image img = (Image)sender;
            img.Width = 175;
            img.Height = 130;
            img.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

        }

        private void Image_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Image img = (Image)sender;
            img.Width = 180;
            img.Height = 135;
            img.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        }

        private void AlbumsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection can change to nothing, for instance when the list is cleared. Without this
            // check, that change would try to open an album.
            if (AlbumsList.SelectedItem != null)
            {
                // The folder name at the selected index is escaped into the msg query value, so
                // "My Photos" becomes "My%20Photos".
                NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectotyNames.ElementAt(AlbumsList.SelectedIndex)), UriKind.RelativeOrAbsolute));
            }
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/PageDeleteAlbum.xaml", UriKind.RelativeOrAbsolute));
        }

        private void ChangeCode_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the back key and BackToLogin routes, this navigation passes msg=true to
            // MainPage.
            NavigationService.Navigate(new Uri("/MainPage.xaml?msg=true", UriKind.RelativeOrAbsolute));
        }

        private void Rate_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
            marketplaceReviewTask.Show();
        }

        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
            marketplaceDetailTask.Show();
        }

        /// <summary>
        /// The default back navigation is cancelled and replaced by a new navigation to MainPage.
        /// Leaving this page with the back key therefore always leads to MainPage.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
            e.Cancel = true;
        }

        private void Support_Click(object sender, RoutedEventArgs e)
        {
            // Opens the mail composer with the recipient and subject filled in, and the user sends
            // the mail from there.
            EmailComposeTask emailHotmailTask = new EmailComposeTask();
            emailHotmailTask.To = "support@photoapp.example";
            emailHotmailTask.Subject = "Photo Dot Lock";
            emailHotmailTask.Show();
        }

        private void Supprt_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
    /// <summary>
    /// Static flags shared by every page for the app's lifetime, and false until set.
    /// </summary>
    public class Global
    {
        public static bool BackToLogin;
        public static bool ComingFromCamera;
    }
}
