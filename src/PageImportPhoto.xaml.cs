/*
 * Copies chosen pictures from one device album into the app's isolated storage folder named by
 * DirectoryName, as a full-size JPEG plus a thumbnail. Two BackgroundWorkers pace the work one
 * item at a time: bw2 fills the list with the album's thumbnails after navigation, and bw saves
 * the selected pictures after Import. Each DoWork loop only hands out indices through
 * ReportProgress. The matching ProgressChanged handler does the media-library and storage work on
 * the UI thread, then sets a volatile flag that lets the loop report the next index. In trial mode
 * a folder is capped by its thumbnail count.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using System.IO;
using Path = System.IO.Path;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Phone.Tasks;

namespace PhotoLock
{
    public partial class ImportPhotoPage : PhoneApplicationPage
    {
        BackgroundWorker bw = new BackgroundWorker();
        BackgroundWorker bw2 = new BackgroundWorker();
        /// <summary>
        /// Handshake flags between each DoWork loop and its ProgressChanged handler, volatile so
        /// the background loop sees the UI thread's write. They start true so the first index is
        /// reported at once.
        /// </summary>
        volatile bool WorkDone;
        volatile bool WorkDone2;

        MediaLibrary library;
        PictureAlbum pictures;
        string AlbumName;
        /// <summary>
        /// Position of the chosen album in the root album's list, found by name. It stays 0 if no
        /// album has that name, and the first album with a matching name wins.
        /// </summary>
        int AlbumIndex;
        string DirectoryName;
        /// <summary>
        /// Read from Guide.IsTrialMode on every navigation. When true, bw_ProgressChanged stops
        /// saving once the folder holds 5 thumbnails.
        /// </summary>
        Boolean IsTrial;
        public ImportPhotoPage()
        {
            InitializeComponent();
            
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            WorkDone = true;

            bw2.WorkerReportsProgress = true;
            bw2.WorkerSupportsCancellation = true;
            bw2.DoWork += new DoWorkEventHandler(bw_DoWork2);
            bw2.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged2);
            bw2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted2);
            WorkDone2 = true;

            IsTrial = false;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (Global.BackToLogin == true)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            if (Guide.IsTrialMode)
            {
                IsTrial = true;
            }
            else
            {
                IsTrial = false;
            }

            string msg = "";
            // Both values are needed: "msg" is the album name and "msg2" the storage folder name,
            // in the order the album page sends them.
            if (NavigationContext.QueryString.TryGetValue("msg", out msg))
            {
                AlbumName = msg;
                if (NavigationContext.QueryString.TryGetValue("msg2", out msg))
                {
                    DirectoryName = msg;
                    library = new MediaLibrary();
                    pictures = library.RootPictureAlbum;
                    AlbumIndex = 0;
                    for (int i = 0; i < pictures.Albums.Count; i++)
                    {
                        if (AlbumName == pictures.Albums.ElementAt(i).Name)
                        {
                            AlbumIndex = i;
                            break;
                        }
                    }
                    // Clearing before starting bw2 keeps a repeat visit from listing the pictures
                    // twice.
                    ImportList.Items.Clear();
                    bw2.RunWorkerAsync();
                }
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // The button's caption holds the toggle state, so this text must match the caption the
            // button starts with.
            if ((string)SelectAll.Content == "select all")
            {               
                ImportList.SelectAll();
                SelectAll.Content = "deselect all";
            }
            else
            {                
                ImportList.SelectedItems.Clear();
                SelectAll.Content = "select all";
            }
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            if (ImportList.SelectedItems.Count > 0)
            {
                // A click while bw is running is ignored. Dimming and disabling the buttons blocks
                // another run. The bar's maximum is the number of selected items, so each reported
                // index is one step.
                if (!bw.IsBusy)
                {
                    LayoutRoot.Background.Opacity = 0.2;
                    TitlePanel.Opacity = 0.2;
                    SelectAll.Opacity = 0.2;
                    SelectAll.IsEnabled = false;
                    Import.Opacity = 0.2;
                    Import.IsEnabled = false;
                    Cancel.Opacity = 0.2;
                    Cancel.IsEnabled = false;
                    ImportList.Opacity = 0.2;
                    ProgressPanel.Visibility = Visibility.Visible;
                    ProgressBar.Minimum = 0;
                    ProgressBar.Maximum = ImportList.SelectedItems.Count;
                    bw.RunWorkerAsync();
                }
            }
            else
            {
                MessageBox.Show("You have to select at least one photo");
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Passes the folder name as "msg", the value the album page reads.
            NavigationService.Navigate(new Uri("/PageChooseAlbum.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            for (int Counter = 0; Counter < ImportList.SelectedItems.Count; ++Counter)
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
                // Spins until the previous item's handler sets WorkDone back to true, so pictures
                // are saved one after another.
                while (WorkDone == false)
                { }
                // The flag is cleared before ReportProgress is queued, and the handler sets it back
                // to true when it finishes.
                WorkDone = false;
                // The value travels in ProgressPercentage but is an index into SelectedItems, not
                // a percentage.
                worker.ReportProgress(Counter);
            }
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string[] lS;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Counts the files in Thumbnails/<folder> before each item. This count is what the
                // trial limit checks.
                lS = isoStore.GetFileNames(Path.Combine(Path.Combine("Thumbnails", DirectoryName), "*.*"));
            }
            // Example: with 4 thumbnails stored, a trial user's next item is saved, making 5. The
            // item after that shows the purchase prompt instead.
            if (IsTrial == false || lS.Count() < 5)
            {
                int counter = e.ProgressPercentage;

                this.ProgressBar.Value = counter;
                // Uses the index of the item about to be saved: with 4 selected, index 2 shows 50%
                // and the last shows 75%.
                this.ProgressText.Text = "Importing Photos - " + (int)((100 * counter) / ProgressBar.Maximum) + "%";

                Album album = (Album)ImportList.SelectedItems[counter];
                BitmapImage image = new BitmapImage();

                // The item's Name is the picture's index in the album as text, set by
                // bw_ProgressChanged2. Parsing it gives the position to read from the same album.
                int indice = int.Parse(album.Name as string);
                using (Stream picture = pictures.Albums.ElementAt(AlbumIndex).Pictures.ElementAt(indice).GetImage())
                {
                    image.SetSource(picture);
                }

                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    WriteableBitmap writeableBitmap = new WriteableBitmap(image);
                    IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                    // A per-folder counter names the files: the first import stores 0 and each
                    // later one adds 1, giving PhotoDotLock0.jpg, PhotoDotLock1.jpg and so on. The
                    // count keeps rising across separate imports.
                    if (!settings.Contains("countPhoto" + DirectoryName))
                    {
                        settings.Add("countPhoto" + DirectoryName, 0);
                    }
                    else
                    {
                        settings["countPhoto" + DirectoryName] = (int)settings["countPhoto" + DirectoryName] + 1;
                    }
                    settings.Save();
                    int i = (int)settings["countPhoto" + DirectoryName];
                    // The thumbnail and the full copy share one file name in Thumbnails and
                    // Photos. The thumbnail is encoded at 180 by 135 and the full copy at its own
                    // pixel size, both at quality 100.
                    using (IsolatedStorageFileStream localStream = isoStore.OpenFile(Path.Combine(Path.Combine("Thumbnails", DirectoryName), "PhotoDotLock" + i + ".jpg"), FileMode.Create))
                    {
                        writeableBitmap.SaveJpeg(localStream, 180, 135, 0, 100);
                    }
                    using (IsolatedStorageFileStream localStream = isoStore.OpenFile(Path.Combine(Path.Combine("Photos", DirectoryName), "PhotoDotLock" + i + ".jpg"), FileMode.Create))
                    {
                        writeableBitmap.SaveJpeg(localStream, writeableBitmap.PixelWidth, writeableBitmap.PixelHeight, 0, 100);
                    }
                }
                WorkDone = true;
            }
            else
            {
                MessageBoxResult result = MessageBox.Show("In trial version you can save only 5 photos, you want to buy the full version?", "Buy Full Version",
                MessageBoxButton.OKCancel);
                bw.CancelAsync();
                if (result == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    // OK opens the store details page; Cancel goes back to the folder's photo
                    // page.
                    marketplaceDetailTask.Show();
                }
                else
                {
                    this.NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
                }
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Back during a run cancels the active worker and keeps the user on the page. bw is
            // checked before bw2, and the normal back step happens only when neither is busy.
            if (bw.IsBusy)
            {
                if (bw.WorkerSupportsCancellation == true)
                {
                    bw.CancelAsync();
                    e.Cancel = true;
                }
            }
            else
            {
                if (bw2.IsBusy)
                {
                    if (bw2.WorkerSupportsCancellation == true)
                    {
                        bw2.CancelAsync();
                        e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = false;
                }
            }
        }

        private void bw_DoWork2(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            for (int Counter = 0; Counter < pictures.Albums.ElementAt(AlbumIndex).Pictures.Count; ++Counter)
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
                while (WorkDone2 == false)
                { }
                // Same handshake as bw_DoWork, so thumbnails are added to the list one at a time
                // in album order.
                WorkDone2 = false;
                worker.ReportProgress(Counter);
            }
        }

        private void bw_RunWorkerCompleted2(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }

        private void bw_ProgressChanged2(object sender, ProgressChangedEventArgs e)
        {
            int counter = e.ProgressPercentage;
            BitmapImage albumImage = new BitmapImage();
            using (Stream thumbnail = pictures.Albums.ElementAt(AlbumIndex).Pictures.ElementAt(counter).GetThumbnail())
            {
                albumImage.SetSource(thumbnail);
            }
            // Using the index as the item's name lets bw_ProgressChanged find the same picture
            // later.
            Album album = new Album(albumImage, counter.ToString());
            this.ImportList.Items.Add(album);
            WorkDone2 = true;
        }


    }
}
