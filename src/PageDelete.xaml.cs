/*
 * Two phone pages let the user choose and remove pictures kept in isolated storage, where each
 * album is a folder under both Thumbnails and Photos holding files of the same names. The photo
 * page reads an album name from the "msg" query string and lists that album's thumbnail file
 * names. It then fills its list box one image at a time through a background worker whose
 * ProgressChanged handler runs on the UI thread, and a volatile flag makes the worker wait until
 * each image has been added before it reports the next. The album page builds its list in the
 * constructor, using each folder's last thumbnail as cover, and deleting an album empties and
 * removes both of its folders. Both pages go to the login page when the global flag is set, and
 * both ask for confirmation before deleting.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO;
using System.IO.IsolatedStorage;
using System.ComponentModel;

namespace PhotoLock
{
    public partial class PageDeletePhoto : PhoneApplicationPage
    {

        /// <summary>
        /// Set up in the constructor with progress reports and cancellation enabled; DoWork runs
        /// off the UI thread and only hands out indexes, while ProgressChanged reads the files and
        /// updates the list box.
        /// </summary>
        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Handshake between the two threads: the worker spins until this is true, sets it false,
        /// then reports, and bw_ProgressChanged sets it true after adding the item; volatile keeps
        /// the spinning loop reading the latest value.
        /// </summary>
        volatile bool WorkDone;
        
        /// <summary>
        /// Holds the most recently decoded thumbnail and is replaced on each progress report.
        /// </summary>
        BitmapImage image;
        /// <summary>
        /// Album folder name from the query string, used under both Thumbnails and Photos and
        /// passed back on return to PagePhotos.
        /// </summary>
        string DirectoryName;
        /// <summary>
        /// Thumbnail file names of the current album, set before the worker starts; bw_DoWork loops
        /// over its length and each progress report indexes into it.
        /// </summary>
        string[] FileNames;

        // Constructor
        public PageDeletePhoto()
        {

           
            InitializeComponent();


            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;

            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
            bw.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(bw_ProgressChanged);
            bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            

            // Must be true before the first RunWorkerAsync, or the worker's first wait never ends.
            WorkDone = true;
        
        }

        //Called when the page is navigated to it. If told to log out, goes to login. Otherwise it loads the needed objects an starts a background worker that is going 
        //to load the thumbnails
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
                
                // When the global logout flag is set, the page goes straight to MainPage and loads
                // nothing.
                if (Global.BackToLogin)
                {
                    NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                }
                else
                {

                    // If "msg" is absent nothing is loaded, and DirectoryName and FileNames keep
                    // whatever values they held before.
                    string _m = "";

                    // Get the album name back from the query string
                    if (NavigationContext.QueryString.TryGetValue("msg", out _m))
                    {
                        DirectoryName = _m;
                        using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) 
                        {
                            // Builds Thumbnails, the album name and the pattern *.* joined by the
                            // path separator; the returned bare file names are combined with the
                            // folder again wherever a file is opened or deleted.
                            FileNames = isolatedStorageFile.GetFileNames(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectoryName), "*.*"));
                            // Cleared before loading so coming back to the page does not duplicate
                            // entries; a load that still runs goes on into the same list.
                            if (!bw.IsBusy)
                            {
                                DeleteList.Items.Clear();
                                bw.RunWorkerAsync();
                            }
                        }
                    }
                }
        }

        // Will select all the images in the list box
        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // The button caption doubles as the toggle state, so both branches must use exactly
            // the same caption text.
            if ((string)SelectAll.Content == "select all")
            {
                DeleteList.SelectAll();
                SelectAll.Content = "deselect all";
            }
            else
            {
                // Clearing SelectedItems deselects every item without removing any from the list.
                DeleteList.SelectedItems.Clear();
                SelectAll.Content = "select all";
            }
        }

        //Will delete the images selected in the list box, both the thumbnails and the photos
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the user only gets a message and stays on the page.
            if (DeleteList.SelectedItems.Count > 0)
            {

                MessageBoxResult result;
                // Only the wording and title change with the selection count; both boxes offer OK
                // and Cancel.
                if (DeleteList.SelectedItems.Count == 1)
                {
                    result = MessageBox.Show("Are you sure you want to delete this photo?",
                           "Delete Photo",
                           MessageBoxButton.OKCancel);
                }
                else
                {
                    result = MessageBox.Show("Are you sure you want to delete this photos?",
                           "Delete Photos",
                           MessageBoxButton.OKCancel);
                        
                }

                // Cancel leaves storage and the page untouched.
                if (result == MessageBoxResult.OK)
                {
                    using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        for (int i = 0; i < DeleteList.SelectedItems.Count; i++)
                        {
                            // Album.Name holds the file name set in bw_ProgressChanged, the same
                            // name the file has in Thumbnails and in Photos.
                            Album album = (Album)DeleteList.SelectedItems[i];

                            // Only the thumbnail's existence is checked; the Photos file of the
                            // same name is then deleted without a check of its own.
                            if (isolatedStorageFile.FileExists(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectoryName), album.Name)))
                            {
                                isolatedStorageFile.DeleteFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectoryName), album.Name));
                                isolatedStorageFile.DeleteFile(System.IO.Path.Combine(System.IO.Path.Combine("Photos", DirectoryName), album.Name));
                            }
                        }

                    }

                // The album name is escaped so names with spaces or '&' stay a single msg value.
                NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
                }
            }
            else
            {
                MessageBox.Show("You must select at least one photo");
            }
        }

        // Cancels the deleting process returning to PagePhotos
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Returns with the same escaped album name as after a delete, with storage untouched.
            NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
        }

        #region "Background Methods"
        //Reports each image in turn so it gets added to the list box
        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // sender is the bw field itself.
            BackgroundWorker worker = sender as BackgroundWorker;

            // Each pass handles one file index; for an empty album the loop does not run and the
            // worker completes at once.
            for (int i = 0; i < FileNames.Count(); i++)
            {
                // Cancellation is checked once per file, before the wait on the handshake.
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;

                    return;  // necessary to avoid "error 80131623: Task cancelled".
                }
                else
                {
                    // Spins on the worker thread until the previous item has been added on the UI
                    // thread, so at most one report is pending and items arrive in file order.
                    do{} while(!WorkDone);

                    // Cleared before reporting so the next pass waits for bw_ProgressChanged to set
                    // it again, and its true is not overwritten.
                    WorkDone = false;

                    // The progress value carries a file index, not a percentage; for example, the
                    // fourth file is reported as 3.
                    worker.ReportProgress((int)(i));
                }                   
            }
        }

        //Nothing done on worker completed
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) { }
        
        //Will get the next image and add it to the list box
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Index into FileNames sent by bw_DoWork.
            int counter = e.ProgressPercentage;

            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The file is opened from the current album's Thumbnails folder, and SetSource is
                // called while the stream is still open.
                using (IsolatedStorageFileStream fileStream = isolatedStorageFile.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", DirectoryName), FileNames.ElementAt(counter)), System.IO.FileMode.Open))
                {

                    image = new BitmapImage();
                    image.SetSource(fileStream);
                    // The bare file name becomes the item's name, which Delete_Click uses to find
                    // both copies of the picture.
                    Album album = new Album(image, FileNames.ElementAt(counter));

                    DeleteList.Items.Add(album);
                }
            }
            // Set only after the item has been added, which releases the worker for the next
            // index.
            WorkDone = true;

        }
        #endregion
    }

    public partial class PageDeleteAlbum : PhoneApplicationPage
    {
        // Constructor
        public PageDeleteAlbum()
        {
            InitializeComponent();

            // The list is built here rather than in OnNavigatedTo, so it shows storage as it was
            // when this page object was created.
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) 
            {
                // Each directory under Thumbnails is listed as one album; the Photos folders are
                // not listed.
                string[] AlbumNames = isolatedStorageFile.GetDirectoryNames(System.IO.Path.Combine("Thumbnails", "*"));
                DeleteList.Items.Clear();
                for (int i = 0; i < AlbumNames.Count(); i++)
                {
                    //Will get the last image of the directory
                    string[] AlbumImages = isolatedStorageFile.GetFileNames(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", AlbumNames.ElementAt(i)), "*.*"));
                    Album album;
                    // An album folder with no thumbnails gets the packaged no_picture.PNG image as
                    // its cover.
                    if (AlbumImages.Count() == 0)
                    {
                        album = new Album(new BitmapImage(new Uri("no_picture.PNG", UriKind.Relative)), AlbumNames.ElementAt(i));
                    }
                    else
                    {
                        BitmapImage image;
                        // Takes the last name in the array from GetFileNames as the cover; with
                        // three files, for example, it opens index 2.
                        using (IsolatedStorageFileStream fileStream = isolatedStorageFile.OpenFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", AlbumNames.ElementAt(i)), AlbumImages.ElementAt(AlbumImages.Count() - 1)), System.IO.FileMode.Open))
                        {
                            image = new BitmapImage();
                            image.SetSource(fileStream);
                        }
                        album = new Album(image, AlbumNames.ElementAt(i));
                    }

                    DeleteList.Items.Add(album);

                }
            }       

        }

        /// <summary>
        /// Unlike the photo page, nothing is loaded here; only the logout flag is checked.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            
                if (Global.BackToLogin)
                {
                    NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                }

        }      
           
        // Will select all the albums in the list box
        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            if ((string)SelectAll.Content == "select all")
            {
                DeleteList.SelectAll();
                SelectAll.Content = "deselect all";
            }
            else
            {
                DeleteList.SelectedItems.Clear();
                SelectAll.Content = "select all";
            }
        }

        //Will delete the albums selected in the list box with all their thumbnails and photos
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (DeleteList.SelectedItems.Count > 0)
            {
                MessageBoxResult result;
                if (DeleteList.SelectedItems.Count == 1)
                {
                    result = MessageBox.Show("Are you sure you want to delete this album and all your content?",
                           "Delete Album",
                           MessageBoxButton.OKCancel);
                }
                else
                {
                    result = MessageBox.Show("Are you sure you want to delete this albums and all your content?",
                          "Delete Albums",
                          MessageBoxButton.OKCancel);
                        
                }

                if (result == MessageBoxResult.OK)
                {
                    using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        for (int i = 0; i < DeleteList.SelectedItems.Count; i++)
                        {
                            Album album = (Album)DeleteList.SelectedItems[i];
                            
                            // Only albums whose Thumbnails folder exists are removed, and the
                            // Photos folder is handled inside the same check.
                            if (isolatedStorageFile.DirectoryExists(System.IO.Path.Combine("Thumbnails", album.Name))) 
                            {
                                // DeleteDirectory in isolated storage needs an empty directory, so
                                // every file is deleted first.
                                string[] FileNames = isolatedStorageFile.GetFileNames(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", album.Name), "*.*"));
                                for (int j = 0; j < FileNames.Count(); j++){
                                    
                                    isolatedStorageFile.DeleteFile(System.IO.Path.Combine(System.IO.Path.Combine("Thumbnails", album.Name), FileNames.ElementAt(j)));
                                }
                                isolatedStorageFile.DeleteDirectory(System.IO.Path.Combine("Thumbnails", album.Name));

                                // The same array variable is reused for the listing of the Photos
                                // folder.
                                FileNames = isolatedStorageFile.GetFileNames(System.IO.Path.Combine(System.IO.Path.Combine("Photos", album.Name), "*.*"));
                                for (int j = 0; j < FileNames.Count(); j++){
                                    
                                    isolatedStorageFile.DeleteFile(System.IO.Path.Combine(System.IO.Path.Combine("Photos", album.Name), FileNames.ElementAt(j)));
                                }
                                isolatedStorageFile.DeleteDirectory(System.IO.Path.Combine("Photos", album.Name));
                            }
                        }
                    }
               
                    // After deleting, the user goes back to PanoramaPage1 instead of this list
                    // being refreshed.
                    NavigationService.Navigate(new Uri("/PanoramaPage1.xaml", UriKind.Relative));
                }
            }
            else
            {
                MessageBox.Show("You have to select at least one album");
            }
        }

        // Cancels the deleting process back to PanoramaPage1
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Leaves storage untouched.
            NavigationService.Navigate(new Uri("/PanoramaPage1.xaml", UriKind.Relative));
        }
    }       
}
