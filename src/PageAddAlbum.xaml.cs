/*
 * Creates a new album as a pair of same-named folders under Thumbnails and Photos in isolated
 * storage, then returns to the panorama page. The Create button is enabled only while the name box
 * holds text. A name with characters not allowed in a file name is refused, and an existing
 * Thumbnails folder of that name counts as a duplicate.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhotoLock
{
    public partial class PageAddAlbum : PhoneApplicationPage
    {
        public PageAddAlbum()
        {
            InitializeComponent();
            Create.IsEnabled = false;
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

		   // Application_Activated sets this on any reactivation not flagged as a camera return,
		   // so the user is sent to MainPage first.
		   if (Global.BackToLogin)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
		}
      
        private void Create_Click(object sender, RoutedEventArgs e)
        {
            using (var isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // A name that is no plain folder name, such as one holding a path separator, is
                // refused, so the album stays inside the Thumbnails and Photos folders.
                if (Name.Text.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    MessageBox.Show("The album name " + Name.Text + " is not valid");
                }
                else if (!isf.DirectoryExists(System.IO.Path.Combine("Thumbnails", Name.Text)))
                {
                    // Only the Thumbnails folder is checked for a duplicate; both folders are
                    // created because PagePhotos stores each capture in both under the album name.
                    isf.CreateDirectory(System.IO.Path.Combine("Thumbnails", Name.Text));
                    isf.CreateDirectory(System.IO.Path.Combine("Photos", Name.Text));
                    NavigationService.Navigate(new Uri("/PanoramaPage1.xaml", UriKind.Relative));
                }
                else
                {
                    MessageBox.Show("The album name " + Name.Text + " already exists");
                }
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/PanoramaPage1.xaml", UriKind.Relative));
        }

        private void Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box keeps Create disabled, so Create_Click is never reached with an empty
            // name from the button.
            if (Name.Text == "")
            {
                Create.IsEnabled = false;
            }
            else
            {
                Create.IsEnabled = true;
            }
        }
    }
}
