/*
 * Runs a nine-dot pattern lock page in a 3×3 grid: touch frames select dots in the order they are
 * crossed, and connecting line images are drawn on a canvas between them. On lift-off, the entered
 * sequence is compared with the code stored in isolated storage. If no code is stored yet, the
 * first sequence is taken as the new code and a second entry must match it. A DispatcherTimer
 * shows the coloured result for a moment, then resets the grid or leaves for the panorama page.
 * When the page is opened with msg=true, a correct code starts the new-code flow instead of
 * navigating.
 */
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.IO;

namespace PhotoLock
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Set once the entered sequence matches. While true, further touches are ignored until a
        /// timer tick clears it or the page is navigated to again.
        /// </summary>
        private Boolean passwordAccepted;
        /// <summary>
        /// Code read from password.txt, as dot numbers 1–9 in the order they were drawn.
        /// </summary>
        private List<Int32> passwordSaved;
        /// <summary>
        /// True when no stored code exists, or when a code change has been approved. In that case
        /// entries are checked against passwordConfirm instead of passwordSaved.
        /// </summary>
        private Boolean newPassword;
        /// <summary>
        /// First entry of a new code, kept so the second entry can be compared with it. It is
        /// emptied after a mismatch, so the user starts the new code over.
        /// </summary>
        private List<Int32> passwordConfirm;
        /// <summary>
        /// Dots selected in the current gesture, in touch order. Contains keeps each dot from being
        /// added twice.
        /// </summary>
        private List<Int32> password;
        /// <summary>
        /// Line images created for connections, so their source can be swapped to the correct or
        /// wrong picture after evaluation.
        /// </summary>
        private List<Image> lines;
        private BitmapImage Dot, DotSelected, DotCorrect, DotWrong;
        /// <summary>
        /// Set when the current touch frame added a dot. Only then is a connecting line drawn from
        /// the previous dot.
        /// </summary>
        private Boolean newDot;
        /// <summary>
        /// Delays the reset or navigation after evaluation. Touch input is ignored while it is
        /// running.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Taken from the "msg" query value. When true, a correct code leads on to entering a new
        /// code instead of opening the panorama page.
        /// </summary>
        private Boolean changeCode;

        public MainPage()
        {
            InitializeComponent();

            // Touch.FrameReported is an application-wide touch event, not tied to one control.
            // Positions are made relative to Canvas in the handler.
            Touch.FrameReported += new TouchFrameEventHandler(OnFrameReported);

            passwordAccepted = false;
            passwordSaved = new List<Int32>();
            // Must run before the title check, because it decides newPassword.
            LoadPassword();
            if (newPassword) PageTitle.Text = "Enter new Code";

            passwordConfirm = new List<Int32>();
            password = new List<Int32>();
            lines = new List<Image>();

            Dot = new BitmapImage(new Uri("Dot.PNG", UriKind.Relative));
            DotSelected = new BitmapImage(new Uri("DotSelected.PNG", UriKind.Relative));
            DotCorrect = new BitmapImage(new Uri("DotCorrect.PNG", UriKind.Relative));
            DotWrong = new BitmapImage(new Uri("DotWrong.PNG", UriKind.Relative)); ;

            timer = new DispatcherTimer();
            timer.Tick += timer_Tick;

            changeCode = false;
        }

        /// <summary>
        /// Resets the grid and title on every arrival, and reads whether this visit is a code
        /// change.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            Global.BackToLogin = false;

            // Change Passwort Case
            string message = "";
            // A present "msg" value other than "true" leaves changeCode as it was; only a missing
            // value clears it.
            if (NavigationContext.QueryString.TryGetValue("msg", out message))
            {
                if (message == "true") changeCode = true;
            }
            else changeCode = false;


            passwordAccepted = false;

            Dot1.Source = Dot;
            Dot2.Source = Dot;
            Dot3.Source = Dot;
            Dot4.Source = Dot;
            Dot5.Source = Dot;
            Dot6.Source = Dot;
            Dot7.Source = Dot;
            Dot8.Source = Dot;
            Dot9.Source = Dot;

            CanvasLines.Children.Clear();
            password.Clear();

            if(newPassword) PageTitle.Text = "Enter new Code";
            else PageTitle.Text = "Enter Code";

            // Empties the back stack, so the hardware back button cannot return to pages visited
            // before the lock.
            while (NavigationService.CanGoBack)
            {
                NavigationService.RemoveBackEntry();
            }
        }

        /// <summary>
        /// File layout is one Int32 count followed by that many Int32 dot numbers, matching what
        /// SavePassword writes.
        /// </summary>
        private void LoadPassword()
        {
            var isStorage = IsolatedStorageFile.GetUserStoreForApplication();
            if (isStorage.FileExists("password.txt"))
            {
                var stream = new IsolatedStorageFileStream("password.txt", FileMode.Open, isStorage);
                var reader = new BinaryReader(stream);

                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    passwordSaved.Add(reader.ReadInt32());
                }

                reader.Close();

                newPassword = false;
            }
            else
                newPassword = true;
        }

        /// <summary>
        /// Writes passwordConfirm, the confirmed new code, with FileMode.Create so any earlier code
        /// is overwritten.
        /// </summary>
        private void SavePassword()
        {
            var isStorage = IsolatedStorageFile.GetUserStoreForApplication();
            var stream = isStorage.OpenFile("password.txt", FileMode.Create);

            var writer = new BinaryWriter(stream);
            writer.Write(passwordConfirm.Count);
            for (int i = 0; i < passwordConfirm.Count; i++)
            {
                writer.Write(passwordConfirm.ElementAt(i));
            }
            writer.Close();

            // The Thumbnails and Photos directories are created together, but only when Thumbnails
            // is absent.
            if (!isStorage.DirectoryExists("Thumbnails"))
            {
                isStorage.CreateDirectory("Thumbnails");
                isStorage.CreateDirectory("Photos");
            }
        }

        /// <summary>
        /// Linear scan of the current entry; at most nine items, so the cost is trivial.
        /// </summary>
        private Boolean Contains(int n, List<int> l)
        {
            foreach (int i in password)
            {
                if (i == n)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Order-sensitive, element-by-element comparison. For example, with [1,5,9] stored,
        /// [1,5,9] passes, [9,5,1] fails on the first element, and [1,5] fails on length. The
        /// reference is the stored code, or the first entry while a new code is being set.
        /// </summary>
        private Boolean PasswordCorrect()
        {
            if (!newPassword)
            {
                if (passwordSaved.Count == password.Count)
                {
                    for (int i = 0; i < passwordSaved.Count; i++)
                    {
                        if (password.ElementAt(i) != passwordSaved.ElementAt(i))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
            else
            {
                if (passwordConfirm.Count == password.Count)
                {
                    for (int i = 0; i < passwordConfirm.Count; i++)
                    {
                        if (password.ElementAt(i) != passwordConfirm.ElementAt(i))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
        }

        private void OnFrameReported(object sender, TouchFrameEventArgs e)
        {
            // Input is dropped while result feedback is on screen or after acceptance, so a
            // finished entry cannot be changed.
            if (!timer.IsEnabled && !passwordAccepted)
            {
                TouchPoint primaryTouchPoint = e.GetPrimaryTouchPoint(Canvas);
                newDot = false;

                if (password.Count == 7)
                {
                    newDot = false;
                }
                // Down and Move extend the gesture; any other action, such as lifting the finger,
                // ends it and triggers evaluation.
                if (primaryTouchPoint.Action == TouchAction.Down || primaryTouchPoint.Action == TouchAction.Move)
                {
                    // Dot centres lie at 50, 195 and 340 on each axis (145 apart), and a touch
                    // within 50 units of a centre selects it. Dots are numbered row by row, 1–3 on
                    // top and 7–9 at the bottom.
                    if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 50, 2) + Math.Pow(primaryTouchPoint.Position.Y - 50, 2)) < 50)
                    {
                        if (!Contains(1, password))
                        {
                            Dot1.Source = DotSelected;
                            password.Add(1);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 195, 2) + Math.Pow(primaryTouchPoint.Position.Y - 50, 2)) < 50)
                    {
                        if (!Contains(2, password))
                        {
                            Dot2.Source = DotSelected;
                            password.Add(2);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 340, 2) + Math.Pow(primaryTouchPoint.Position.Y - 50, 2)) < 50)
                    {
                        if (!Contains(3, password))
                        {
                            Dot3.Source = DotSelected;
                            password.Add(3);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 50, 2) + Math.Pow(primaryTouchPoint.Position.Y - 195, 2)) < 50)
                    {
                        if (!Contains(4, password))
                        {
                            Dot4.Source = DotSelected;
                            password.Add(4);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 195, 2) + Math.Pow(primaryTouchPoint.Position.Y - 195, 2)) < 50)
                    {
                        if (!Contains(5, password))
                        {
                            Dot5.Source = DotSelected;
                            password.Add(5);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 340, 2) + Math.Pow(primaryTouchPoint.Position.Y - 195, 2)) < 50)
                    {
                        if (!Contains(6, password))
                        {
                            Dot6.Source = DotSelected;
                            password.Add(6);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 50, 2) + Math.Pow(primaryTouchPoint.Position.Y - 340, 2)) < 50)
                    {
                        if (!Contains(7, password))
                        {
                            Dot7.Source = DotSelected;
                            password.Add(7);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 195, 2) + Math.Pow(primaryTouchPoint.Position.Y - 340, 2)) < 50)
                    {
                        if (!Contains(8, password))
                        {
                            Dot8.Source = DotSelected;
                            password.Add(8);
                            newDot = true;
                        }
                    }
                    else if (Math.Sqrt(Math.Pow(primaryTouchPoint.Position.X - 340, 2) + Math.Pow(primaryTouchPoint.Position.Y - 340, 2)) < 50)
                    {
                        if (!Contains(9, password))
                        {
                            Dot9.Source = DotSelected;
                            password.Add(9);
                            newDot = true;
                        }
                    }

                    // A line is only drawn once there are two dots. It always runs from the
                    // second-to-last dot to the newest one.
                    if (newDot && password.Count > 1)
                    {
                        Image myImage = new Image();
                        myImage.Source = new BitmapImage(new Uri("Line.PNG", UriKind.Relative));
                        // Row and column come from the dot number: (n-1)%3 is the column and
                        // (n-1)/3 the row. For example, dot 5 gives column 1 and row 1, so left
                        // 195 and top 170.
                        Canvas.SetLeft(myImage, ((password.ElementAt(password.Count - 2) - 1) % 3) * 145 + 50);
                        Canvas.SetTop(myImage, ((password.ElementAt(password.Count - 2) - 1) / 3) * 145 + 25);
                        RotateTransform rotateTransform = new RotateTransform();
                        // Both ends use the same 145-unit grid offset by 25. Only their difference
                        // matters, for the angle and the length.
                        Vector2 endPos = new Vector2(((password.ElementAt(password.Count - 1) - 1) % 3) * 145 + 25, ((password.ElementAt(password.Count - 1) - 1) / 3) * 145 + 25);
                        Vector2 startPos = new Vector2(((password.ElementAt(password.Count - 2) - 1) % 3) * 145 + 25, ((password.ElementAt(password.Count - 2) - 1) / 3) * 145 + 25);
                        // Atan2 gives radians, and multiplying by 360/2/π converts them to
                        // degrees. From dot 1 (25,25) to dot 5 (170,170) the direction is
                        // (145,145), so the angle is 45.
                        rotateTransform.Angle = Math.Atan2(Vector2.Normalize(endPos - startPos).Y, Vector2.Normalize(endPos - startPos).X) * 360 / 2 / Math.PI;
                        // Rotation and scaling pivot at (0,25), the image's left edge at
                        // mid-height. The line therefore grows and turns from its start point.
                        rotateTransform.CenterX = 0;
                        rotateTransform.CenterY = 25;
                        ScaleTransform sizeTransform = new ScaleTransform();
                        // Length divided by 50. In the 1-to-5 example the distance is about 205.1,
                        // giving ScaleX of about 4.1.
                        sizeTransform.ScaleX = Vector2.Distance(endPos, startPos) / 50;
                        sizeTransform.CenterX = 0;
                        sizeTransform.CenterY = 25;
                        // Scale is added before rotate, so the image is stretched along its own x
                        // axis and then turned.
                        TransformGroup tg = new TransformGroup();
                        tg.Children.Add(sizeTransform);
                        tg.Children.Add(rotateTransform);
                        myImage.RenderTransform = tg;
                        CanvasLines.Children.Add(myImage);
                        lines.Add(myImage);
                        newDot = false;
                    }
                }
                else
                {
                    // First lift-off while setting a new code: the entry is stored as the value to
                    // confirm, and the grid is cleared for the second entry.
                    if (newPassword && passwordConfirm.Count == 0)
                    {
                        foreach (int i in password)
                        {
                            passwordConfirm.Add(i);
                        }
                        Dot1.Source = Dot;
                        Dot2.Source = Dot;
                        Dot3.Source = Dot;
                        Dot4.Source = Dot;
                        Dot5.Source = Dot;
                        Dot6.Source = Dot;
                        Dot7.Source = Dot;
                        Dot8.Source = Dot;
                        Dot9.Source = Dot;
                        CanvasLines.Children.Clear();
                        password.Clear();

                        PageTitle.Text = "Confirm Code";
                    }
                    else
                    {
                        // Each visited dot and every recorded line is recoloured to show the
                        // result before the timer fires.
                        if (PasswordCorrect())
                        {
                            foreach (int i in password)
                            {
                                if (i == 1) Dot1.Source = DotCorrect;
                                if (i == 2) Dot2.Source = DotCorrect;
                                if (i == 3) Dot3.Source = DotCorrect;
                                if (i == 4) Dot4.Source = DotCorrect;
                                if (i == 5) Dot5.Source = DotCorrect;
                                if (i == 6) Dot6.Source = DotCorrect;
                                if (i == 7) Dot7.Source = DotCorrect;
                                if (i == 8) Dot8.Source = DotCorrect;
                                if (i == 9) Dot9.Source = DotCorrect;
                            }
                            foreach (Image i in lines)
                            {
                                i.Source = new BitmapImage(new Uri("LineCorrect.PNG", UriKind.Relative));
                            }
                            passwordAccepted = true;
                            PageTitle.Text = "Correct Code";
                        }
                        else
                        {
                            foreach (int i in password)
                            {
                                if (i == 1) Dot1.Source = DotWrong;
                                if (i == 2) Dot2.Source = DotWrong;
                                if (i == 3) Dot3.Source = DotWrong;
                                if (i == 4) Dot4.Source = DotWrong;
                                if (i == 5) Dot5.Source = DotWrong;
                                if (i == 6) Dot6.Source = DotWrong;
                                if (i == 7) Dot7.Source = DotWrong;
                                if (i == 8) Dot8.Source = DotWrong;
                                if (i == 9) Dot9.Source = DotWrong;
                            }
                            foreach (Image i in lines)
                            {
                                i.Source = new BitmapImage(new Uri("LineWrong.PNG", UriKind.Relative));
                            }
                            // Clearing the stored first entry means a failed confirmation restarts
                            // new-code entry from scratch. In normal login this list is already
                            // empty.
                            passwordConfirm.Clear();
                            PageTitle.Text = "Wrong Code";
                        }

                        // A plain successful login uses a 0 ms interval, so navigation happens on
                        // the next dispatcher tick. Failures and code changes wait 500 ms so the
                        // colours stay visible.
                        if (passwordAccepted)
                        {
                            if (changeCode)
                                timer.Interval = TimeSpan.FromMilliseconds(500);
                            else timer.Interval = TimeSpan.FromMilliseconds(0);
                        }
                        else timer.Interval = TimeSpan.FromMilliseconds(500);

                        timer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per evaluation, since the timer is stopped first. It acts on the flags set
        /// when the gesture ended.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            
            if (passwordAccepted)
            {
                if (!changeCode)
                {
                    // Only a freshly confirmed code is written; a normal login leaves the stored
                    // file untouched.
                    if (newPassword)
                    {
                        SavePassword();
                    }
                    NavigationService.Navigate(new Uri("/PanoramaPage1.xaml", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    // Correct old code during a change: switch to new-code mode so the next two
                    // entries define and confirm the replacement. Clearing changeCode makes the
                    // confirmed replacement save and navigate on its later tick.
                    changeCode = false;
                    passwordAccepted = false;
                    newPassword = true;
                    Dot1.Source = Dot;
                    Dot2.Source = Dot;
                    Dot3.Source = Dot;
                    Dot4.Source = Dot;
                    Dot5.Source = Dot;
                    Dot6.Source = Dot;
                    Dot7.Source = Dot;
                    Dot8.Source = Dot;
                    Dot9.Source = Dot;
                    CanvasLines.Children.Clear();
                    password.Clear();
                }
                
            }
            else
            {
                // Wrong entry: clear the coloured dots and lines so the user can try again.
                Dot1.Source = Dot;
                Dot2.Source = Dot;
                Dot3.Source = Dot;
                Dot4.Source = Dot;
                Dot5.Source = Dot;
                Dot6.Source = Dot;
                Dot7.Source = Dot;
                Dot8.Source = Dot;
                Dot9.Source = Dot;
                CanvasLines.Children.Clear();
                password.Clear();
            }
            // After acceptance with changeCode unset the page is already leaving, so the title is
            // left alone. Otherwise it prompts according to the current mode.
            if(!passwordAccepted)
            {
                if (newPassword) PageTitle.Text = "Enter new Code";
                else PageTitle.Text = "Enter Code";
            }
            
        }
    }
}
