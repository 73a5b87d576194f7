// Stand-in of the Windows Phone platform: the XNA parts that PhotoLock uses: Vector2, the trial
// state, and the phone's picture hub, kept in the folder named by the environment variable
// MEDIA_LIBRARY (one sub-folder an album).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator -(Vector2 value1, Vector2 value2)
        {
            return new Vector2(value1.X - value2.X, value1.Y - value2.Y);
        }

        public static float Distance(Vector2 value1, Vector2 value2)
        {
            float x = value1.X - value2.X;
            float y = value1.Y - value2.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }

        public static Vector2 Normalize(Vector2 value)
        {
            float length = Distance(value, new Vector2());
            return new Vector2(value.X / length, value.Y / length);
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static Guide()
        {
            // The platform's Guide gives no way to set IsTrialMode; apps try their trial behaviour
            // through Guide.SimulateTrialMode, which this stub does not have.
            IsTrialMode = true;
        }

        /// <summary>
        /// The marketplace answers for a copy that was not bought; only a test may say otherwise.
        /// </summary>
        public static bool IsTrialMode { get; internal set; }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public sealed class MediaLibrary
    {
        private PictureAlbum root;

        private static string Folder
        {
            get { return Environment.GetEnvironmentVariable("MEDIA_LIBRARY"); }
        }

        public PictureAlbum RootPictureAlbum
        {
            get
            {
                if (root == null)
                {
                    string[] albums = string.IsNullOrEmpty(Folder) ? new string[0] : Directory.GetDirectories(Folder);
                    root = new PictureAlbum("", albums.OrderBy(a => a, StringComparer.Ordinal).Select(a => new PictureAlbum(a, new PictureAlbum[0])));
                }
                return root;
            }
        }

        /// <summary>
        /// Saves the picture into the hub's album "Saved Pictures".
        /// </summary>
        public Picture SavePicture(string name, Stream source)
        {
            if (string.IsNullOrEmpty(Folder))
            {
                throw new InvalidOperationException("The phone has no picture hub: MEDIA_LIBRARY is not set.");
            }
            string album = Path.Combine(Folder, "Saved Pictures");
            Directory.CreateDirectory(album);
            using (Stream file = File.Create(Path.Combine(album, name)))
            {
                source.CopyTo(file);
            }
            return new Picture(Path.Combine(album, name));
        }
    }

    public sealed class PictureAlbum
    {
        private readonly string folder;

        internal PictureAlbum(string folder, IEnumerable<PictureAlbum> albums)
        {
            this.folder = folder;
            Albums = new PictureAlbumCollection(albums.ToList());
        }

        public string Name
        {
            get { return Path.GetFileName(folder); }
        }

        public PictureAlbumCollection Albums { get; private set; }

        public PictureCollection Pictures
        {
            get
            {
                string[] extensions = { ".jpg", ".jpeg", ".png" };
                IEnumerable<string> files = folder == "" ? new string[0] : Directory.GetFiles(folder)
                    .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => f, StringComparer.Ordinal);
                return new PictureCollection(files.Select(f => new Picture(f)).ToList());
            }
        }
    }

    public sealed class PictureAlbumCollection : ReadOnlyCollection<PictureAlbum>
    {
        internal PictureAlbumCollection(IList<PictureAlbum> albums)
            : base(albums)
        {
        }
    }

    public sealed class PictureCollection : ReadOnlyCollection<Picture>
    {
        internal PictureCollection(IList<Picture> pictures)
            : base(pictures)
        {
        }
    }

    public sealed class Picture
    {
        private readonly string file;

        internal Picture(string file)
        {
            this.file = file;
        }

        public Stream GetImage()
        {
            return File.OpenRead(file);
        }

        /// <summary>
        /// A small JPEG of the picture, its longer side 100 pixels.
        /// </summary>
        public Stream GetThumbnail()
        {
            using (SKBitmap bitmap = SKBitmap.Decode(file))
            {
                double scale = 100.0 / Math.Max(bitmap.Width, bitmap.Height);
                MemoryStream thumbnail = new MemoryStream();
                Extensions.WriteJpeg(bitmap, thumbnail, Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)), 90);
                thumbnail.Position = 0;
                return thumbnail;
            }
        }
    }
}
