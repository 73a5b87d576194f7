/*
 * Drives the app through its camera and store buttons and checks what ends up in isolated storage
 * and in Phone.Shown. Camera points CAMERA_PHOTO at a JPEG of the given size. The base setup
 * clears that variable, so a tap on camera with no Camera call acts as a cancelled capture. Trial
 * limits are checked by queuing a message box answer with Answer before the tap, then reading the
 * last entries of Phone.Shown.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using Xunit;

namespace PhotoLock.Tests
{
    /// <summary>
    /// The camera on the albums page and in an album, its counters and trial caps, and the
    /// albums page's store and mail buttons.
    /// </summary>
    public class CameraTests : PhoneTest
    {
        /// <summary>
        /// Call it before the tap on camera; the variable keeps its value until the next test's
        /// setup clears it.
        /// </summary>
        private void Camera(int width, int height)
        {
            Environment.SetEnvironmentVariable("CAMERA_PHOTO", Jpeg("camera.jpg", width, height));
        }

        [Fact]
        public void CameraOnTheAlbumsPageSavesIntoMyPhotosAndCountsAcrossRestarts()
        {
            Camera(640, 480);
            SetCode();
            Phone.Tap("camera");
            Assert.IsType<PanoramaPage1>(Phone.Page);
            Assert.Equal("My Photos", List("AlbumsList").Items.Cast<Album>().Single().Name);
            Assert.Equal(new[] { "PhotoDotLock0.jpg" }, Files("Photos", "My Photos"));
            // A 640x480 capture gives a 180x135 thumbnail, both 4:3, while the full photo keeps
            // its size.
            Assert.Equal("180x135", Size("Thumbnails", "My Photos", "PhotoDotLock0.jpg"));
            Assert.Equal("640x480", Size("Photos", "My Photos", "PhotoDotLock0.jpg"));
            Restart();
            // After a restart the code 1-2-3 set above unlocks the app again, and the next capture
            // is numbered 1, so the photo counter outlives the restart.
            Draw(1, 2, 3);
            Phone.Tap("camera");
            Assert.Equal(new[] { "PhotoDotLock0.jpg", "PhotoDotLock1.jpg" }, Files("Thumbnails", "My Photos"));
        }

        [Fact]
        public void CameraInAnAlbumAddsToItUntilTheTrialCapOfFivePhotos()
        {
            // Trip already holds four photos, so one capture brings it to five, the trial cap, and
            // the next capture is refused.
            AddAlbum("Trip", 640, 640, 640, 640);
            Camera(320, 240);
            SetCode();
            // The camera is taken while the album's thumbnails still load.
            Phone.Interrupt = () => Phone.Page is PagePhotos && List("PhotoList").Items.Count == 1;
            Select("AlbumsList", "Trip");
            Phone.Interrupt = null;
            Phone.Tap("camera");
            Assert.IsType<PagePhotos>(Phone.Page);
            Assert.Equal(5, List("PhotoList").Items.Count);
            Assert.Equal("320x240", Size("Photos", "Trip", "PhotoDotLock0.jpg"));
            // The answer is queued before the tap; OK on the trial message adds the marketplace
            // entry, which is why the message is second to last in Shown.
            Answer(MessageBoxResult.OK);
            Phone.Tap("camera");
            Assert.StartsWith("message Buy Full Version: In trial version you can save only 5 photos,", Phone.Shown[Phone.Shown.Count - 2]);
            Assert.Equal("marketplace: the app's detail page", Phone.Shown.Last());
            Assert.Equal(5, Files("Photos", "Trip").Length);
        }

        [Fact]
        public void CancelledCaptureSavesNothingAndATrialCopyWithThreeAlbumsGetsNoCamera()
        {
            SetCode();
            // No Camera call yet, so the capture yields nothing and no My Photos album is made.
            Phone.Tap("camera");
            Assert.IsType<PanoramaPage1>(Phone.Page);
            Assert.Empty(Store.GetDirectoryNames("Thumbnails/*"));
            AddAlbum("A");
            AddAlbum("B");
            AddAlbum("C");
            Camera(640, 480);
            // Leave locks the app, so Draw must unlock it before the camera is tried with three
            // albums in a trial copy.
            Phone.Leave();
            Draw(1, 2, 3);
            Answer(MessageBoxResult.OK);
            Phone.Tap("camera");
            Assert.StartsWith("message Buy Full Version: In trial version", Phone.Shown[Phone.Shown.Count - 2]);
            Assert.Equal("marketplace: the app's detail page", Phone.Shown.Last());
            // Still three album folders: the refused capture did not create My Photos.
            Assert.Equal(3, Store.GetDirectoryNames("Thumbnails/*").Length);
        }

        [Fact]
        public void PhotosTakenOnTheAlbumsPageAndInMyPhotosShareOneCounter()
        {
            Camera(640, 480);
            SetCode();
            Phone.Tap("camera");
            Select("AlbumsList", "My Photos");
            // The shot taken inside My Photos continues from PhotoDotLock0 to PhotoDotLock1
            // instead of starting again at 0.
            Phone.Tap("camera");
            Assert.Equal(2, List("PhotoList").Items.Count);
            Assert.Equal(new[] { "PhotoDotLock0.jpg", "PhotoDotLock1.jpg" }, Files("Photos", "My Photos"));
        }

        [Fact]
        public void StoreAndMailButtonsLeaveTheAppAndTheSecondItemMinimizesTheAppBar()
        {
            SetCode();
            // Panorama item 1 minimizes the application bar, and item 0 restores Default.
            Phone.Select("Panorama", 1);
            Assert.Equal(ApplicationBarMode.Minimized, Phone.Page.ApplicationBar.Mode);
            Phone.Select("Panorama", 0);
            Assert.Equal(ApplicationBarMode.Default, Phone.Page.ApplicationBar.Mode);
            // Each of these buttons leaves the app, which then comes back locked on MainPage and
            // needs Draw before the next tap; Shown records the three launches in tap order.
            Phone.Tap("buy full version");
            Assert.IsType<MainPage>(Phone.Page);
            Draw(1, 2, 3);
            Phone.Tap("rate");
            Assert.IsType<MainPage>(Phone.Page);
            Draw(1, 2, 3);
            Phone.Tap("support");
            Assert.IsType<MainPage>(Phone.Page);
            Assert.Equal(new[] { "marketplace: the app's detail page", "marketplace: the app's review page", "mail to support@photoapp.example, subject: Photo Dot Lock" }, Phone.Shown);
        }
    }
}
