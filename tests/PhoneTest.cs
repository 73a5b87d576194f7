using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Example;
using Microsoft.Xna.Framework.GamerServices;
using SkiaSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhotoLock.Tests
{
    /// <summary>
    /// Each test starts the app on a new phone: an empty store, a copy not bought, no camera
    /// picture and no picture hub.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        protected readonly string Folder = Directory.CreateTempSubdirectory("photolock").FullName;
        protected Phone Phone;

        protected PhoneTest()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            Global.BackToLogin = false;
            Global.ComingFromCamera = false;
            Guide.IsTrialMode = true;
            Environment.SetEnvironmentVariable("CAMERA_PHOTO", null);
            Environment.SetEnvironmentVariable("MEDIA_LIBRARY", null);
            Restart();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        protected static IsolatedStorageFile Store
        {
            get { return IsolatedStorageFile.GetUserStoreForApplication(); }
        }

        protected string Title
        {
            get { return Phone.Named<TextBlock>("PageTitle").Text; }
        }

        protected ListBox List(string name)
        {
            return Phone.Named<ListBox>(name);
        }

        /// <summary>
        /// Taps the item of that name (an album, a photo's file) in the list.
        /// </summary>
        protected void Select(string list, string name)
        {
            Phone.Select(list, List(list).Items.Cast<Album>().ToList().FindIndex(a => a.Name == name));
        }

        protected void Restart()
        {
            Phone = new Phone();
            Phone.Start();
        }

        /// <summary>
        /// One stroke through the dots, numbered 1 to 9 row by row.
        /// </summary>
        protected void Draw(params int[] dots)
        {
            Phone.Touch(TouchAction.Down, X(dots[0]), Y(dots[0]));
            foreach (int dot in dots.Skip(1))
            {
                Phone.Touch(TouchAction.Move, X(dot), Y(dot));
            }
            Phone.Touch(TouchAction.Up, X(dots.Last()), Y(dots.Last()));
        }

        /// <summary>
        /// Sets the code 1-2-3 on the new phone, which opens the albums page.
        /// </summary>
        protected void SetCode()
        {
            Draw(1, 2, 3);
            Draw(1, 2, 3);
            Assert.IsType<PanoramaPage1>(Phone.Page);
        }

        protected void Answer(MessageBoxResult answer)
        {
            Phone.Answer(answer);
        }

        /// <summary>
        /// A JPEG of that size in the test's folder.
        /// </summary>
        protected string Jpeg(string path, int width, int height)
        {
            path = Path.Combine(Folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream file = File.Create(path))
            {
                WriteJpeg(file, width, height);
            }
            return path;
        }

        /// <summary>
        /// An album in the store, with photos of those widths (each 3:4 high) under the names
        /// Photo0.jpg, Photo1.jpg and on.
        /// </summary>
        protected static void AddAlbum(string album, params int[] widths)
        {
            using (IsolatedStorageFile store = Store)
            {
                store.CreateDirectory(Path.Combine("Thumbnails", album));
                store.CreateDirectory(Path.Combine("Photos", album));
                for (int i = 0; i < widths.Length; i++)
                {
                    using (Stream file = store.OpenFile(Path.Combine("Thumbnails", album, "Photo" + i + ".jpg"), FileMode.Create))
                    {
                        WriteJpeg(file, 180, 135);
                    }
                    using (Stream file = store.OpenFile(Path.Combine("Photos", album, "Photo" + i + ".jpg"), FileMode.Create))
                    {
                        WriteJpeg(file, widths[i], widths[i] * 3 / 4);
                    }
                }
            }
        }

        protected static string[] Files(string folder, string album)
        {
            return Store.GetFileNames(Path.Combine(folder, album, "*.*")).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// The size of a JPEG in the store, decoded.
        /// </summary>
        protected static string Size(string folder, string album, string name)
        {
            using (Stream file = Store.OpenFile(Path.Combine(folder, album, name), FileMode.Open))
            using (SKBitmap bitmap = SKBitmap.Decode(file))
            {
                return bitmap.Width + "x" + bitmap.Height;
            }
        }

        private static void WriteJpeg(Stream file, int width, int height)
        {
            using (SKBitmap bitmap = new SKBitmap(width, height))
            using (SKCanvas canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(new SKColor((byte)width, (byte)height, 128));
                bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 90);
            }
        }

        private static double X(int dot)
        {
            return (dot - 1) % 3 * 145 + 50;
        }

        private static double Y(int dot)
        {
            return (dot - 1) / 3 * 145 + 50;
        }
    }
}
