/*
 * Lets the user pick photos of one album and copy them into the phone's media library. The album
 * name arrives in the msg query value. bw2 then steps through the album's thumbnail names, and
 * each progress callback on the UI thread decodes one thumbnail into an Album whose Name is its
 * index. Export runs bw the same way over the selected items, each callback copying the matching
 * full photo to the media library, and ends by returning to PagePhotos. Each worker spins until
 * its volatile flag is set again by the callback, so one file is handled at a time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.ComponentModel;

using Microsoft.Xna.Framework.Media;

namespace PhotoLock
{
    public partial class PageExportPhotos : PhoneApplicationPage
    {
        public PageExportPhotos()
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
        }

        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Handshake between bw_DoWork and bw_ProgressChanged: the worker waits until it is true,
        /// clears it and reports; the UI-thread handler sets it true when its file is done. It is
        /// volatile so the spinning loop sees that write.
        /// </summary>
        private volatile bool WorkDone;

        private BackgroundWorker bw2 = new BackgroundWorker();
        /// <summary>
        /// Same handshake for bw2, between bw_DoWork2 and bw_ProgressChanged2.
        /// </summary>
        private volatile bool WorkDone2;

        private string DirectoryName;

        /// <summary>
        /// Thumbnail file names in the order GetFileNames returned them; both the list loading and
        /// the export look files up by index into this array.
        /// </summary>
        string[] FileNames;
        BitmapImage image;


        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
			
				// After a reactivation not caused by the camera, the page defers to MainPage
				// instead of loading.
				if (Global.BackToLogin)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
			else
			{
            string msg = "";

            if ( NavigationContext.QueryString.TryGetValue("msg", out msg) )
            {
                DirectoryName = msg;
                using (var isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The list is emptied before bw2 fills it, so each item's position matches its
                    // index into FileNames.
                    FileNames = isf.GetFileNames(Path.Combine(Path.Combine("Thumbnails", DirectoryName), "*.*"));
                    ExportList.Items.Clear();
                    bw2.RunWorkerAsync();
                }
            }
			}
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // The button's caption doubles as its state, toggling between selecting every item and
            // clearing the selection.
            if ((string)SelectAll.Content == "select all")
            {
                ExportList.SelectAll();
                SelectAll.Content = "deselect all";
            }
            else
            {
                ExportList.SelectedItems.Clear();
                SelectAll.Content = "select all";
            }
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            if (ExportList.SelectedItems.Count > 0)
            {
                if (!bw.IsBusy)
                {
                    // The page is dimmed and its buttons disabled while the export runs, leaving
                    // the progress panel as the visible focus.
                    LayoutRoot.Background.Opacity = 0.2;
                    TitlePanel.Opacity = 0.2;
                    SelectAll.Opacity = 0.2;
                    SelectAll.IsEnabled = false;
                    Export.Opacity = 0.2;
                    Export.IsEnabled = false;
                    Cancel.Opacity = 0.2;
                    Cancel.IsEnabled = false;
                    ExportList.Opacity = 0.2;

                    ProgressPanel.Visibility = Visibility.Visible;
                    ProgressBar.Minimum = 0;
                    // Progress values are zero-based item indexes, so with 3 selected items the
                    // bar shows 0, 1 and 2 out of 3.
                    ProgressBar.Maximum = ExportList.SelectedItems.Count;
                    bw.RunWorkerAsync();
                }
            }
            else
            {
                MessageBox.Show("You must select at least one photo");
            }
            


        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            for (int i = 0; i < ExportList.SelectedItems.Count; i++)
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    while (!WorkDone) ;
                    WorkDone = false;
                    worker.ReportProgress(i);

                }

            }



        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));

        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int value = e.ProgressPercentage;

            ProgressBar.Value = value;
            // Maximum is a double, so the division keeps its fraction before the cast: with 3
            // selected and value 1, 100 / 3 gives 33.33 and shows 33%; the last item shows 66%.
            ProgressText.Text = "Exporting Photos - " + (int)((100 * value) / ProgressBar.Maximum) + "%";

            Album album = (Album)ExportList.SelectedItems[value];
            BitmapImage image = new BitmapImage();
            // Album.Name holds the thumbnail's index in FileNames as text, set by
            // bw_ProgressChanged2, so it is parsed back to find the file.
            int pos = Int32.Parse(album.Name);

            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            // One counter for every album gives each saved picture its own media library name: the
            // first export is PhotoLockSavedPicture1.jpg, the next 2, kept across runs in
            // application settings.
            if (!settings.Contains("countPhotoSaved"))
            {
                settings.Add("countPhotoSaved", 1);
            }
            else
            {
                settings["countPhotoSaved"] = (int)settings["countPhotoSaved"] + 1;
            }

            settings.Save();

            int count = (int)settings["countPhotoSaved"];
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The full photo is read from Photos under the thumbnail's file name, as
                // PagePhotos saves both copies under one name.
                using (IsolatedStorageFileStream fileStream = isf.OpenFile(Path.Combine(Path.Combine("Photos", DirectoryName), FileNames.ElementAt(pos)), FileMode.Open, FileAccess.Read))
                {
                    MediaLibrary library = new MediaLibrary();
                    library.SavePicture("PhotoLockSavedPicture" + count + ".jpg", fileStream);

                }
            }



            // Releases bw_DoWork to report the next item.
            WorkDone = true;
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While either worker runs, the back key requests cancellation and stays on the page;
            // the worker stops at its next check. Otherwise back navigation proceeds.
            if (bw.IsBusy)
            {
                if (bw.WorkerSupportsCancellation == true)
                {
                    bw.CancelAsync();
                    e.Cancel = true;

                }
            }
            else if (bw2.IsBusy)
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



        private void bw_DoWork2(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            

            for (int i = 0; i < FileNames.Count(); i++)
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    while (!WorkDone2) ;
                    WorkDone2 = false;
                    worker.ReportProgress(i);

                }
            }

        }

        private void bw_RunWorkerCompleted2(object sender, RunWorkerCompletedEventArgs e) { }

        private void bw_ProgressChanged2(object sender, ProgressChangedEventArgs e)
        {
            int number = e.ProgressPercentage;
            using (var isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream fileStream = isf.OpenFile(Path.Combine(Path.Combine("Thumbnails", DirectoryName), FileNames.ElementAt(number)), FileMode.Open))
                {
                    image = new BitmapImage();
                    image.SetSource(fileStream);
                    // The item's Name is its index, which bw_ProgressChanged later parses to reach
                    // the same file.
                    Album album = new Album(image, number.ToString());
                    ExportList.Items.Add(album);
                }
            }

            WorkDone2 = true;
        }
   
    }
}
