/*
 * Checks the stroke lock on MainPage: setting a code by drawing it twice, rejecting a wrong
 * stroke, changing the code, and locking again whenever the app is left. Passing states such as
 * the Wrong Code and Correct Code titles are read with Phone.Interrupt set just before the stroke.
 * The test then clears Interrupt and calls Settle so the page can move on.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace PhotoLock.Tests
{
    /// <summary>
    /// The code lock in front of the albums (MainPage) and the albums page it opens.
    /// </summary>
    public class CodeLockTests : PhoneTest
    {
        /// <summary>
        /// Returns the source URI of the named dot image; the tests tell a marked dot from a plain
        /// one by this URI.
        /// </summary>
        private string Dot(string name)
        {
            return ((BitmapImage)Phone.Named<Image>(name).Source).UriSource.OriginalString;
        }

        [Fact]
        public void StartAsksForANewCodeUntilOneIsSaved()
        {
            Assert.IsType<MainPage>(Phone.Page);
            Assert.Equal("Enter new Code", Title);
            SetCode();
            // A new Phone over the same store finds the saved code, so it asks for that code
            // instead of a new one.
            Restart();
            Assert.Equal("Enter Code", Title);
        }

        [Fact]
        public void NewCodeIsSetByTheSameStrokeTwiceAndAMismatchStartsOver()
        {
            Draw(1, 2, 3);
            Assert.Equal("Confirm Code", Title);
            Phone.Interrupt = () => true;
            // A confirming stroke that differs from the first, 1-5-9 after 1-2-3, shows Wrong Code
            // and then starts over at Enter new Code, dropping the first stroke.
            Draw(1, 5, 9);
            Assert.Equal("Wrong Code", Title);
            Phone.Interrupt = null;
            Phone.Settle();
            Assert.Equal("Enter new Code", Title);
            Draw(1, 5, 9);
            Assert.Equal("Confirm Code", Title);
            Phone.Interrupt = () => true;
            Draw(1, 5, 9);
            Assert.Equal("Correct Code", Title);
            Phone.Interrupt = null;
            Phone.Settle();
            Assert.IsType<PanoramaPage1>(Phone.Page);
            // The confirmed code is written to password.txt, and the Thumbnails and Photos folders
            // exist from then on.
            Assert.True(Store.FileExists("password.txt"));
            Assert.True(Store.DirectoryExists("Thumbnails") && Store.DirectoryExists("Photos"));
        }

        [Fact]
        public void WrongCodeIsMarkedThenClearedAndTheRightOneUnlocks()
        {
            SetCode();
            Restart();
            Phone.Interrupt = () => true;
            // Only dots 1 and 5 are crossed, so those two and the line between them get the wrong
            // images while dot 2 stays plain.
            Draw(1, 5);
            Assert.Equal("Wrong Code", Title);
            Assert.Equal(new[] { "DotWrong.PNG", "Dot.PNG", "DotWrong.PNG" }, new[] { Dot("Dot1"), Dot("Dot2"), Dot("Dot5") });
            Assert.Equal("LineWrong.PNG", ((BitmapImage)((Image)Phone.Named<Canvas>("CanvasLines").Children[0]).Source).UriSource.OriginalString);
            Phone.Interrupt = null;
            Phone.Settle();
            Assert.Equal("Enter Code", Title);
            Assert.Equal("Dot.PNG", Dot("Dot1"));
            Assert.Empty(Phone.Named<Canvas>("CanvasLines").Children);
            Draw(1, 2, 3);
            Assert.IsType<PanoramaPage1>(Phone.Page);
        }

        [Fact]
        public void ChangedCodeReplacesTheOldOneAfterARestart()
        {
            SetCode();
            // Changing the code first asks for the current one, then takes the new stroke twice.
            Phone.Tap("change code");
            Assert.Equal("Enter Code", Title);
            Draw(1, 2, 3);
            Assert.Equal("Enter new Code", Title);
            Draw(7, 8, 9);
            Draw(7, 8, 9);
            Assert.IsType<PanoramaPage1>(Phone.Page);
            Restart();
            // After the restart, the old code 1-2-3 keeps the lock shut, and only 7-8-9 opens it.
            Draw(1, 2, 3);
            Assert.IsType<MainPage>(Phone.Page);
            Draw(7, 8, 9);
            Assert.IsType<PanoramaPage1>(Phone.Page);
        }

        [Fact]
        public void LeavingTheAppOrBackOnTheAlbumsLocksItAndBackOnTheLockCloses()
        {
            SetCode();
            Phone.Tap("add");
            // Leaving from the add page still lands on the lock, which asks for the existing code.
            Phone.Leave();
            Assert.IsType<MainPage>(Phone.Page);
            Assert.Equal("Enter Code", Title);
            Draw(1, 2, 3);
            Phone.Tap("add");
            Phone.Tap("cancel");
            // The lock is the first page that Back shows, not the one below the albums.
            Phone.Interrupt = () => !(Phone.Page is PanoramaPage1);
            Phone.Back();
            Phone.Interrupt = null;
            Assert.IsType<MainPage>(Phone.Page);
            Phone.Settle();
            // Back on the lock itself closes the app.
            Phone.Back();
            Assert.True(Phone.Closed);
        }

        [Fact]
        public void AlbumsPageListsNoAlbumAtFirstAndOffersTheFullVersionToATrialCopy()
        {
            SetCode();
            Assert.Empty(List("AlbumsList").Items);
            Assert.Equal("buy full version", Phone.Named<Button>("Buy").Content);
            // The albums page is reopened through Leave and Draw before the button text is checked
            // again.
            Guide.IsTrialMode = false;
            Phone.Leave();
            Draw(1, 2, 3);
            Assert.Equal("check for update", Phone.Named<Button>("Buy").Content);
        }
    }
}
