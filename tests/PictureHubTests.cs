/*
 * Checks moving pictures between the app's albums and a picture hub that the tests model as
 * folders under the test's temporary folder, one subfolder per hub album. The constructor points
 * MEDIA_LIBRARY at that folder. HubAlbum fills hub albums and Saved reads what an export wrote.
 * Progress reads the progress text while Phone.Interrupt holds an import or export partway
 * through. Trial checks rely on the cap of five photos per album named in the trial message.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Xunit;

namespace PhotoLock.Tests
{
    /// <summary>
    /// Import from the phone's picture hub into an album, and export from an album to the hub.
    /// </summary>
    public class PictureHubTests : PhoneTest
    {
        /// <summary>
        /// Lives inside the base class's Folder, so Dispose deletes it with everything else.
        /// </summary>
        private readonly string hub;

        /// <summary>
        /// The base constructor runs first and sets MEDIA_LIBRARY to null, so this constructor sets
        /// it again for each test in this class.
        /// </summary>
        public PictureHubTests()
        {
            hub = Path.Combine(Folder, "hub");
            Directory.CreateDirectory(hub);
            Environment.SetEnvironmentVariable("MEDIA_LIBRARY", hub);
        }

        /// <summary>
        /// Writes IMG_0.jpg, IMG_1.jpg and so on into one hub album, each 3:4 high, so a width of
        /// 640 gives 640x480; with no widths the album folder stays empty.
        /// </summary>
        private void HubAlbum(string album, params int[] widths)
        {
            Directory.CreateDirectory(Path.Combine(hub, album));
            for (int i = 0; i < widths.Length; i++)
            {
                // Jpeg takes a path relative to Folder, so the path starts with the hub subfolder.
                Jpeg(Path.Combine("hub", album, "IMG_" + i + ".jpg"), widths[i], widths[i] * 3 / 4);
            }
        }

        /// <summary>
        /// Sorted names of the files in the hub's Saved Pictures folder.
        /// </summary>
        private string[] Saved()
        {
            return Directory.GetFiles(Path.Combine(hub, "Saved Pictures")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// The Interrupt conditions below wait for this text to become non-empty, which marks the
        /// start of an import or export.
        /// </summary>
        private string Progress
        {
            get { return Phone.Named<TextBlock>("ProgressText").Text; }
        }

        // Unlocks, opens the album and the hub album to import from.
        private void OpenImport(string album, string hubAlbum)
        {
            SetCode();
            Select("AlbumsList", album);
            Phone.Tap("import");
            Select("AlbumsList", hubAlbum);
        }

        [Fact]
        public void ChooseAlbumListsTheHubAlbumsThatHoldPictures()
        {
            HubAlbum("Roll", 640, 800);
            HubAlbum("Empty");
            // Empty holds no picture and is not offered, while names with an ampersand are listed
            // unchanged.
            HubAlbum("Sun & Sea", 1024);
            AddAlbum("Trip & Co");
            SetCode();
            Select("AlbumsList", "Trip & Co");
            Phone.Tap("import");
            Album[] albums = List("AlbumsList").Items.Cast<Album>().ToArray();
            Assert.Equal(new[] { "Roll", "Sun & Sea" }, albums.Select(a => a.Name));
            // Each listed hub album shows a cover 100 pixels wide, though its pictures are 640 or
            // 1024 wide.
            Assert.Equal(new[] { 100, 100 }, albums.Select(a => a.Image.PixelWidth));
            // Back from the album chooser returns to the album that opened it.
            Phone.Back();
            Assert.Equal("Trip & Co", Title);
            Phone.Tap("import");
            Select("AlbumsList", "Roll");
            Assert.IsType<ImportPhotoPage>(Phone.Page);
            Assert.Equal(2, List("ImportList").Items.Count);
            // Cancel on the import page returns to the chooser, where another hub album can be
            // picked.
            Phone.Tap("cancel");
            Select("AlbumsList", "Sun & Sea");
            Assert.Single(List("ImportList").Items);
            Phone.Tap("cancel");
            Phone.Back();
            Assert.Equal("Trip & Co", Title);
        }

        [Fact]
        public void ImportShowsItsProgressAndSavesTheSelectedPicturesIntoTheAlbum()
        {
            HubAlbum("Roll", 640, 800, 1024);
            AddAlbum("Trip");
            OpenImport("Trip", "Roll");
            Phone.Tap("import");
            // Importing with nothing selected only shows a message.
            Assert.Equal("message: You have to select at least one photo", Phone.Shown.Last());
            Phone.Tap("select all");
            // Select all followed by deselect all leaves nothing selected, so only items 0 and 2
            // below are imported.
            Phone.Tap("deselect all");
            Phone.Select("ImportList", 0);
            Phone.Select("ImportList", 2);
            Phone.Interrupt = () => !string.IsNullOrEmpty(Progress);
            Phone.Tap("import");
            // Read at the first progress text: 0%, the layout dimmed to opacity 0.2, and Cancel
            // disabled while the import runs.
            Assert.Equal("Importing Photos - 0%", Progress);
            Assert.Equal(0.2, Phone.Named<Grid>("LayoutRoot").Background.Opacity);
            Assert.False(Phone.Named<Button>("Cancel").IsEnabled);
            Phone.Interrupt = null;
            Phone.Settle();
            Assert.IsType<PagePhotos>(Phone.Page);
            Assert.Equal(2, List("PhotoList").Items.Count);
            // The two picked pictures, 640 and 1024 wide, become PhotoDotLock0 and PhotoDotLock1
            // in list order and keep their sizes, while the thumbnail is 180x135.
            Assert.Equal(new[] { "PhotoDotLock0.jpg", "PhotoDotLock1.jpg" }, Files("Thumbnails", "Trip"));
            Assert.Equal("180x135", Size("Thumbnails", "Trip", "PhotoDotLock1.jpg"));
            Assert.Equal(new[] { "640x480", "1024x768" }, new[] { Size("Photos", "Trip", "PhotoDotLock0.jpg"), Size("Photos", "Trip", "PhotoDotLock1.jpg") });
        }

        [Fact]
        public void TrialImportStopsOnceTheAlbumHoldsFivePhotos()
        {
            HubAlbum("Roll", 640, 800, 1024);
            // Trip already has three photos, so of the three selected pictures only two fit under
            // the cap of five.
            AddAlbum("Trip", 320, 320, 320);
            OpenImport("Trip", "Roll");
            Phone.Tap("select all");
            // Cancel is queued for the trial message, so no marketplace page follows and the app
            // returns to the album.
            Answer(MessageBoxResult.Cancel);
            Phone.Tap("import");
            Assert.StartsWith("message Buy Full Version: In trial version you can save only 5 photos,", Phone.Shown.Last());
            Assert.IsType<PagePhotos>(Phone.Page);
            Assert.Equal(5, Files("Photos", "Trip").Length);
            Phone.Tap("import");
            Select("AlbumsList", "Roll");
            Phone.Select("ImportList", 0);
            // With the album full, one more picture is refused, and OK on the message opens the
            // marketplace.
            Answer(MessageBoxResult.OK);
            Phone.Tap("import");
            Assert.Equal("marketplace: the app's detail page", Phone.Shown.Last());
            Assert.Equal(5, Files("Photos", "Trip").Length);
        }

        [Fact]
        public void BackStopsTheLoadingOrTheImportAndCancelReturnsToTheHubAlbums()
        {
            HubAlbum("Roll", 640, 640, 640, 640, 640, 640);
            AddAlbum("Trip");
            // Holds the import page once the first of six pictures is in the list.
            Phone.Interrupt = () => Phone.Page is ImportPhotoPage && List("ImportList").Items.Count == 1;
            OpenImport("Trip", "Roll");
            Phone.Interrupt = null;
            // Back stops the loading but stays on the import page, with only part of the six
            // listed.
            Phone.Back();
            Assert.IsType<ImportPhotoPage>(Phone.Page);
            Assert.InRange(List("ImportList").Items.Count, 1, 5);
            Phone.Tap("cancel");
            Assert.IsType<PageChooseAlbum>(Phone.Page);
            Select("AlbumsList", "Roll");
            Phone.Tap("select all");
            Phone.Interrupt = () => !string.IsNullOrEmpty(Progress);
            Phone.Tap("import");
            Phone.Interrupt = null;
            // Back during the import returns to the album with one to five pictures saved.
            Phone.Back();
            Assert.IsType<PagePhotos>(Phone.Page);
            Assert.InRange(Files("Photos", "Trip").Length, 1, 5);
        }

        [Fact]
        public void ExportSavesTheSelectedPhotosIntoSavedPicturesCountingAcrossRestarts()
        {
            AddAlbum("Trip", 640, 800);
            SetCode();
            Select("AlbumsList", "Trip");
            Phone.Tap("export");
            Assert.Equal(2, List("ExportList").Items.Count);
            Phone.Tap("export");
            // The export page's message for an empty selection is worded differently from the
            // import page's.
            Assert.Equal("message: You must select at least one photo", Phone.Shown.Last());
            Phone.Select("ExportList", 1);
            Phone.Interrupt = () => !string.IsNullOrEmpty(Progress);
            Phone.Tap("export");
            Assert.Equal("Exporting Photos - 0%", Progress);
            Phone.Interrupt = null;
            Phone.Settle();
            Assert.IsType<PagePhotos>(Phone.Page);
            // Export numbering starts at 1; the exported item 1 is the album's Photo1.jpg.
            Assert.Equal(new[] { "PhotoLockSavedPicture1.jpg" }, Saved());
            Restart();
            Draw(1, 2, 3);
            Select("AlbumsList", "Trip");
            Phone.Tap("export");
            Phone.Tap("select all");
            Phone.Tap("export");
            // After a restart, the next two exports take numbers 2 and 3, so the export counter
            // persists.
            Assert.Equal(new[] { "PhotoLockSavedPicture1.jpg", "PhotoLockSavedPicture2.jpg", "PhotoLockSavedPicture3.jpg" }, Saved());
            // Heights 480 and 600 are the album widths 640 and 800 times 3/4, so the exports keep
            // full size; the first file is skipped because it came from the earlier export.
            Assert.Equal(new[] { 480, 600 }, Saved().Skip(1).Select(n => Decoded(Path.Combine(hub, "Saved Pictures", n))).OrderBy(h => h));
            Phone.Tap("export");
            // Cancel on the export page returns to the album.
            Phone.Tap("cancel");
            Assert.IsType<PagePhotos>(Phone.Page);
        }

        [Fact]
        public void BackWhileExportingStopsTheExport()
        {
            AddAlbum("Trip", 320, 320, 320, 320, 320);
            SetCode();
            Select("AlbumsList", "Trip");
            Phone.Tap("export");
            Phone.Tap("select all");
            Phone.Interrupt = () => !string.IsNullOrEmpty(Progress);
            Phone.Tap("export");
            Phone.Interrupt = null;
            Phone.Back();
            Assert.IsType<PagePhotos>(Phone.Page);
            // Five photos were selected, but Back leaves between one and four in Saved Pictures.
            Assert.InRange(Saved().Length, 1, 4);
        }

        [Fact]
        public void SavedPicturesIsAHubAlbumToImportFromAfterAnExport()
        {
            AddAlbum("Trip", 640);
            SetCode();
            Select("AlbumsList", "Trip");
            Phone.Tap("export");
            Phone.Tap("select all");
            Phone.Tap("export");
            Phone.Tap("import");
            // Saved Pictures, created by the export, now appears among the hub albums.
            Select("AlbumsList", "Saved Pictures");
            Phone.Tap("select all");
            Phone.Tap("import");
            // Trip now holds its own Photo0.jpg and the reimported copy, which keeps 640x480.
            Assert.Equal(2, List("PhotoList").Items.Count);
            Assert.Equal("640x480", Size("Photos", "Trip", "PhotoDotLock0.jpg"));
        }

        /// <summary>
        /// Decodes a hub picture with BitmapImage and returns its pixel height, used to check
        /// exported sizes.
        /// </summary>
        private static int Decoded(string file)
        {
            BitmapImage image = new BitmapImage();
            using (Stream stream = File.OpenRead(file))
            {
                image.SetSource(stream);
            }
            return image.PixelHeight;
        }
    }
}
