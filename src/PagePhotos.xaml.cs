/*
 * Shows the thumbnails of one album, named by the msg query value, and leads to capturing,
 * importing, deleting and exporting its photos. On each visit the thumbnail names are read, the
 * list is emptied and bw walks the names. Each progress callback on the UI thread decodes one
 * thumbnail into PhotoList, then sets WorkDone to release the next. A camera capture is stored
 * twice under one file name, as a small thumbnail and a full-size photo. Tapping a thumbnail opens
 * PageShow with the album and the item's index.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using Microsoft.Xna.Framework.GamerServices;

namespace PhotoLock
{
    public partial class PagePhotos : PhoneApplicationPage
    {
        // Constructor
        public PagePhotos()
        {
            InitializeComponent();

            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            WorkDone = true;

            cameraCaptureTask = new CameraCaptureTask();
            cameraCaptureTask.Completed += new EventHandler<PhotoResult>(photoCaptureCompleted);
        }

        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Handshake flag: bw_DoWork spins until it is true, clears it and reports an index;
        /// bw_ProgressChanged sets it after adding the image. Volatile keeps the UI thread's write
        /// visible to the loop.
        /// </summary>
        private volatile bool WorkDone;

        /// <summary>
        /// Set when the page is shown again while the load still runs; the load then starts over.
        /// </summary>
        private bool LoadAgain;

        /// <summary>
        /// Created once in the constructor, so its Completed handler is attached before the camera
        /// is ever shown.
        /// </summary>
        private CameraCaptureTask cameraCaptureTask;

        private string DirectoryName;
        string[] FileNames;
        
        BitmapImage image;

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

			// Application_Activated sets this on any reactivation not flagged as a camera return,
			// so the page redirects to MainPage instead of loading the album.
			if (Global.BackToLogin)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
			else
			{
				string msg = "";

			if (NavigationContext.QueryString.TryGetValue("msg", out msg))
            {
                DirectoryName = msg;
                PageTitle.Text = DirectoryName;
                using (var isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    FileNames = isf.GetFileNames(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectoryName), "*.*"));
                    PhotoList.Items.Clear();
				}
                // A load that still runs, as on coming back from the viewer or the camera, is
                // cancelled, and bw_RunWorkerCompleted starts it again.
                if (bw.IsBusy)
                {
                    LoadAgain = true;
                    bw.CancelAsync();
                }
                else
                    bw.RunWorkerAsync();
            }

            // The Delete button, the third icon, and the Export menu item are enabled only when
            // the album holds thumbnails.
            if (FileNames.Count() == 0)
            {

                ApplicationBarIconButton appBarDeleteButton = (ApplicationBarIconButton)ApplicationBar.Buttons[2];
                appBarDeleteButton.IsEnabled = false;
                ApplicationBarMenuItem Export = (ApplicationBarMenuItem)this.ApplicationBar.MenuItems[0];
                Export.IsEnabled = false;
            }
            else
            {

                ApplicationBarIconButton appBarDeleteButton = (ApplicationBarIconButton)ApplicationBar.Buttons[2];
                appBarDeleteButton.IsEnabled = true;
                ApplicationBarMenuItem Export = (ApplicationBarMenuItem)this.ApplicationBar.MenuItems[0];
                Export.IsEnabled = true;
             }
			}
        }


        private void photoCaptureCompleted(object sender, PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                BitmapImage b = new BitmapImage();
                b.SetSource(e.ChosenPhoto);
                using (var isf = IsolatedStorageFile.GetUserStoreForApplication()) 
                {
                    WriteableBitmap wbitmap = new WriteableBitmap(b);

                    IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

                    // The per-album counter starts at 0 and grows by one with each capture, so
                    // files are named PhotoDotLock0.jpg, PhotoDotLock1.jpg and so on; keeping it
                    // in settings carries it across visits and runs.
                    if (!settings.Contains("countPhoto" + DirectoryName))
                    {
                        settings.Add("countPhoto" + DirectoryName, 0);
                    }
                    else
                    {
                        settings["countPhoto" + DirectoryName] = (int)settings["countPhoto" + DirectoryName] + 1;
                    }

                    settings.Save();

                    int count = (int)settings["countPhoto" + DirectoryName];
                    // The thumbnail is re-encoded at 180 by 135 pixels, quality 100, while the
                    // full copy keeps the bitmap's own size; both share one file name so other
                    // pages can pair them.
                    using (IsolatedStorageFileStream fileStream = isf.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectoryName), "PhotoDotLock" + count + ".jpg"),FileMode.Create))
                    {
                        wbitmap.SaveJpeg(fileStream, 180, 135, 0, 100);
                    }

                    using (IsolatedStorageFileStream fileStream = isf.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Photos", DirectoryName), "PhotoDotLock" + count + ".jpg"), FileMode.Create))
                    {
                        wbitmap.SaveJpeg(fileStream, wbitmap.PixelWidth, wbitmap.PixelHeight, 0, 100);
                    }

                }
            }

        }

        private void Camera_Click(object sender, EventArgs e)
        {
            // Outside trial mode capture is unlimited; in trial mode it is allowed only while the
            // album has fewer than 5 thumbnails, otherwise the user is offered the store page.
            if (!Guide.IsTrialMode || FileNames.Count() < 5)
            {
			    // Marks the coming deactivation as a camera trip, so Application_Activated does
			    // not send the user back to login.
			    Global.ComingFromCamera = true;
                cameraCaptureTask.Show();
            }
            else
            {
                MessageBoxResult resul = MessageBox.Show("In trial version you can save only 5 photos, you want to buy the full version?", "Buy Full Version", MessageBoxButton.OKCancel) ;
                if(resul == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.Show();
                }

            }
        }

        private void Import_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/PageChooseAlbum.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/PageDeletePhoto.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
        }


        /// <summary>
        /// The selected index is passed as msg2; it matches the position in FileNames because
        /// bw_ProgressChanged adds items in that order.
        /// </summary>
        private void PhotoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If selected index is -1 (no selection) do nothing
            if (PhotoList.SelectedItem == null)
                return;

            // Navigate to the new page
            NavigationService.Navigate(new Uri("/PageShow.xaml?msg=" + Uri.EscapeDataString(DirectoryName) + "&msg2=" + PhotoList.SelectedIndex.ToString(), UriKind.Relative));

        }


        /// <summary>
        /// Back always goes to the panorama page instead of the previous entry in the back stack.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            NavigationService.Navigate(new Uri("/PanoramaPage1.xaml", UriKind.Relative));
            e.Cancel = true;
        }


        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Each pass waits for the previous image to be added, then reports its index; a
            // pending cancel ends the run at the next pass.
            for (int i = 0; i < FileNames.Count(); i++)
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
            // A run cancelled by OnNavigatedTo is restarted here after emptying any items added
            // before the cancel took hold, so the list is rebuilt from the FileNames just read; a
            // run that ended normally leaves the list as is.
            if (LoadAgain)
            {
                LoadAgain = false;
                PhotoList.Items.Clear();
                bw.RunWorkerAsync();
            }
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int number = e.ProgressPercentage;
            using (var isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The reported index selects the file name, so item i in PhotoList is the
                // thumbnail FileNames[i].
                using (IsolatedStorageFileStream fileStream = isf.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectoryName), FileNames.ElementAt(number)),FileMode.Open))
                {
                    image = new BitmapImage();
                    image.SetSource(fileStream);
                    PhotoList.Items.Add(image);
                }
            }

             // Releases bw_DoWork to report the next index.
             WorkDone = true;
        }

        private void Export_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/PageExportPhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
        }
   }
}
