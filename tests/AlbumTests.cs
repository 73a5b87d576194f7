/*
 * Drives the album pages through PhoneTest's simulated phone. Each test seeds albums with
 * AddAlbum, calls SetCode, then taps, types and selects on Phone. It then checks the page shown,
 * list items, the last text in Phone.Shown, and the directories in Store. Answer is always set
 * before the tap whose OK/Cancel prompt it decides.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Shell;
using Xunit;

namespace PhotoLock.Tests
{
    /// <summary>
    /// The albums and their photos: listing, creating, showing and deleting them.
    /// </summary>
    public class AlbumTests : PhoneTest
    {
        /// <summary>
        /// Gives the pixel size as "WxH", so a 180 by 135 thumbnail gives "180x135". The cast
        /// throws if the source is not a BitmapSource.
        /// </summary>
        private string Size(object source)
        {
            BitmapSource bitmap = (BitmapSource)source;
            return bitmap.PixelWidth + "x" + bitmap.PixelHeight;
        }

        /// <summary>
        /// button is a position in the current page's ApplicationBar.Buttons; the cast throws if
        /// that entry is not an ApplicationBarIconButton.
        /// </summary>
        private bool Enabled(int button)
        {
            return ((ApplicationBarIconButton)Phone.Page.ApplicationBar.Buttons[button]).IsEnabled;
        }

        [Fact]
        public void AlbumsPageShowsEachAlbumWithItsLastThumbnailAndOpensIt()
        {
            AddAlbum("Empty");
            // As the show test below bears out, each number after the name gives one photo, shown
            // full size at that width in 4:3. So 640 gives 640x480, while its thumbnail is
            // 180x135.
            AddAlbum("Trip", 640, 800);
            SetCode();
            Album[] albums = List("AlbumsList").Items.Cast<Album>().ToArray();
            // Sorted first, so the list's own order is not part of the check.
            Assert.Equal(new[] { "Empty", "Trip" }, albums.Select(a => a.Name).OrderBy(n => n));
            // An album with no photos falls back to the no_picture.PNG image.
            Assert.Equal("no_picture.PNG", albums.Single(a => a.Name == "Empty").Image.UriSource.OriginalString);
            Assert.Equal("180x135", Size(albums.Single(a => a.Name == "Trip").Image));
            Select("AlbumsList", "Trip");
            Assert.IsType<PagePhotos>(Phone.Page);
            Assert.Equal("Trip", Title);
        }

        [Fact]
        public void CreateAlbumNeedsANewNameAndCancelReturns()
        {
            SetCode();
            Phone.Tap("add");
            Assert.False(Phone.Named<Button>("Create").IsEnabled);
            Phone.Type("Name", "Trip");
            Phone.Tap("create");
            Assert.Equal("Trip", List("AlbumsList").Items.Cast<Album>().Single().Name);
            Assert.True(Store.DirectoryExists("Thumbnails/Trip") && Store.DirectoryExists("Photos/Trip"));
            Phone.Tap("add");
            Phone.Type("Name", "Trip");
            Phone.Tap("create");
            Assert.Equal("message: The album name Trip already exists", Phone.Shown.Last());
            // A name with a path step must be refused, and no directory may appear outside the
            // album folders.
            Phone.Type("Name", "../Out");
            Phone.Tap("create");
            Assert.Equal("message: The album name ../Out is not valid", Phone.Shown.Last());
            Assert.False(Store.DirectoryExists("Out"));
            // A refused name keeps the user on the add page.
            Assert.IsType<PageAddAlbum>(Phone.Page);
            Phone.Tap("cancel");
            Assert.IsType<PanoramaPage1>(Phone.Page);
        }

        [Fact]
        public void TrialCopyRefusesAFourthAlbumAndOffersTheMarketplace()
        {
            AddAlbum("A");
            AddAlbum("B");
            AddAlbum("C");
            SetCode();
            Answer(MessageBoxResult.Cancel);
            Phone.Tap("add");
            Assert.StartsWith("message Buy Full Version: In trial version you can create only 3 albums,", Phone.Shown.Last());
            Assert.IsType<PanoramaPage1>(Phone.Page);
            Answer(MessageBoxResult.OK);
            Phone.Tap("add");
            Assert.Equal("marketplace: the app's detail page", Phone.Shown.Last());
            Assert.IsType<MainPage>(Phone.Page);
            // Still three album directories: neither answer created a fourth.
            Assert.Equal(3, Store.GetDirectoryNames("Thumbnails/*").Length);
        }

        [Fact]
        public void DeleteAlbumsRemovesTheSelectedOnesAfterConfirmation()
        {
            AddAlbum("A", 640);
            AddAlbum("B");
            AddAlbum("C");
            SetCode();
            // The first tap opens the delete page; the second, with nothing selected, gives the
            // message.
            Phone.Tap("delete");
            Assert.Equal(3, List("DeleteList").Items.Count);
            Phone.Tap("delete");
            Assert.Equal("message: You have to select at least one album", Phone.Shown.Last());
            Phone.Tap("select all");
            Assert.Equal(3, List("DeleteList").SelectedItems.Count);
            Phone.Tap("deselect all");
            Assert.Empty(List("DeleteList").SelectedItems);
            Select("DeleteList", "C");
            // Only C is selected here, so the prompt uses the singular "album".
            Answer(MessageBoxResult.Cancel);
            Phone.Tap("delete");
            Assert.StartsWith("message Delete Album: Are you sure you want to delete this album", Phone.Shown.Last());
            // Selecting C again clears it, as the result shows. A and B are selected, so the
            // prompt is plural, and C alone remains.
            Select("DeleteList", "C");
            Select("DeleteList", "A");
            Select("DeleteList", "B");
            Answer(MessageBoxResult.OK);
            Phone.Tap("delete");
            Assert.StartsWith("message Delete Albums: Are you sure you want to delete this albums", Phone.Shown.Last());
            Assert.Equal("C", List("AlbumsList").Items.Cast<Album>().Single().Name);
            Assert.Equal(new[] { "C" }, Store.GetDirectoryNames("Photos/*"));
            Phone.Tap("delete");
            Phone.Tap("cancel");
            Assert.IsType<PanoramaPage1>(Phone.Page);
        }

        [Fact]
        public void AlbumPageListsItsThumbnailsAndOpensThePhotoTapped()
        {
            AddAlbum("Empty");
            AddAlbum("Trip", 640, 800, 1024, 320);
            SetCode();
            Select("AlbumsList", "Empty");
            Assert.Empty(List("PhotoList").Items);
            // With no photos, button 2 and the first menu item are off.
            Assert.False(Enabled(2));
            Assert.False(((ApplicationBarMenuItem)Phone.Page.ApplicationBar.MenuItems[0]).IsEnabled);
            Phone.Back();
            Select("AlbumsList", "Trip");
            Assert.Equal("Trip", Title);
            // Every thumbnail is 180x135 whatever the photo's width, 320 and 1024 alike.
            Assert.Equal(new[] { "180x135", "180x135", "180x135", "180x135" }, List("PhotoList").Items.Cast<object>().Select(Size));
            Assert.True(Enabled(2));
            Phone.Select("PhotoList", 3);
            Assert.IsType<PageShow>(Phone.Page);
            // Index 3 is the last of four photos, so button 1, which the next test shows as
            // "next", is off.
            Assert.False(Enabled(1));
            Phone.Back();
            Assert.IsType<PagePhotos>(Phone.Page);
            Phone.Back();
            Assert.IsType<PanoramaPage1>(Phone.Page);
        }

        [Fact]
        public void ShowPhotoStepsThroughTheAlbumAtFullSize()
        {
            AddAlbum("Trip", 640, 800);
            SetCode();
            Select("AlbumsList", "Trip");
            Phone.Select("PhotoList", 0);
            string first = Size(Phone.Named<Image>("Photo").Source);
            // The list order is not fixed, so the first photo may be either one.
            Assert.Contains(first, new[] { "640x480", "800x600" });
            // On the first of two photos "prev" (button 0) is off and "next" (button 1) on; one
            // step forward swaps both.
            Assert.False(Enabled(0));
            Assert.True(Enabled(1));
            Phone.Tap("next");
            Assert.NotEqual(first, Size(Phone.Named<Image>("Photo").Source));
            Assert.True(Enabled(0));
            Assert.False(Enabled(1));
            Phone.Tap("prev");
            Assert.Equal(first, Size(Phone.Named<Image>("Photo").Source));
        }

        [Fact]
        public void DeletePhotosRemovesTheSelectedThumbnailsAndPhotos()
        {
            AddAlbum("Trip", 640, 800, 1024);
            SetCode();
            Select("AlbumsList", "Trip");
            Phone.Tap("delete");
            Assert.Equal(3, List("DeleteList").Items.Count);
            Phone.Tap("delete");
            Assert.Equal("message: You must select at least one photo", Phone.Shown.Last());
            Phone.Tap("select all");
            Phone.Tap("deselect all");
            Select("DeleteList", "Photo0.jpg");
            Answer(MessageBoxResult.Cancel);
            Phone.Tap("delete");
            // Cancel deletes nothing, as the three files still in Photos/Trip show.
            Assert.Equal("message Delete Photo: Are you sure you want to delete this photo? [ok/cancel]", Phone.Shown.Last());
            Assert.Equal(3, Files("Photos", "Trip").Length);
            // Photo0 stays selected after the cancelled prompt, so with Photo2 two photos go,
            // leaving Photo1 alone in both folders.
            Select("DeleteList", "Photo2.jpg");
            Answer(MessageBoxResult.OK);
            Phone.Tap("delete");
            Assert.IsType<PagePhotos>(Phone.Page);
            Assert.Single(List("PhotoList").Items);
            Assert.Equal(new[] { "Photo1.jpg" }, Files("Thumbnails", "Trip"));
            Assert.Equal(new[] { "Photo1.jpg" }, Files("Photos", "Trip"));
        }
    }
}
