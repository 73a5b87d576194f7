/*
 * Lists the device's picture albums that hold at least one picture so the user can pick one to
 * import from. The storage folder name arrives as the "msg" query value and is kept in
 * DirectoryName. Choosing an album sends the album name and that folder name on to the import
 * page. The back key goes to the photos page for the same folder.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using System.ComponentModel;

namespace PhotoLock
{
    public partial class PageChooseAlbum : PhoneApplicationPage
    {
        MediaLibrary library;
        PictureAlbum pictures;
        string DirectoryName;

        public PageChooseAlbum()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // When the shared login flag is set, the page goes to the main page and builds no
            // list.
            if (Global.BackToLogin == true)
            {
                this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            string msg = "";
            if (NavigationContext.QueryString.TryGetValue("msg", out msg))
            {
                DirectoryName = msg;
                library = new MediaLibrary();
                pictures = library.RootPictureAlbum;
                // Clearing first keeps a repeat visit from adding every album a second time.
                AlbumsList.Items.Clear();
                for (int i = 0; i < pictures.Albums.Count; i++)
                {
                    // Empty albums are skipped, so list positions do not line up with album
                    // indices. The import page finds the album by name instead.
                    if (pictures.Albums.ElementAt(i).Pictures.Count > 0)
                    {
                        BitmapImage albumImage = new BitmapImage();
                        // The cover image is the thumbnail of the album's last picture.
                        using (System.IO.Stream thumbnail = pictures.Albums.ElementAt(i).Pictures.Last().GetThumbnail())
                        {
                            albumImage.SetSource(thumbnail);
                        }
                        Album album = new Album(albumImage, pictures.Albums.ElementAt(i).Name);
                        this.AlbumsList.Items.Add(album);
                    }
                }
            }

        }

        /// <summary>
        /// Shrinks the touched thumbnail from 180 to 175 pixels and centers it, and
        /// Image_MouseLeave undoes both.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            Image immagine = (Image)sender;
            immagine.Width = 175;
            immagine.Height = 175;            
            immagine.HorizontalAlignment = HorizontalAlignment.Center;
        }
        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            Image immagine = (Image)sender;
            immagine.Width = 180;
            immagine.Height = 180;
            immagine.HorizontalAlignment = HorizontalAlignment.Left;
        }

        private void AlbumsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing or changing the items can raise this event with nothing selected.
            if (AlbumsList.SelectedItem != null)
            {
                string msg = ((Album)AlbumsList.SelectedItem).Name as string;
                this.NavigationService.Navigate(new Uri("/PageImportPhoto.xaml?msg=" + Uri.EscapeDataString(msg) + "&msg2=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Goes to the folder's photo page and cancels the default back navigation, so the back
            // key never simply returns to the previous page.
            this.NavigationService.Navigate(new Uri("/PagePhotos.xaml?msg=" + Uri.EscapeDataString(DirectoryName), UriKind.Relative));
            e.Cancel = true;
        }


    }
}
