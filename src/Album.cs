/*
 * Holds a bitmap image and a name, both given to the constructor and settable afterwards.
 */
using System.Windows.Media.Imaging;

namespace PhotoLock
{
    public class Album
    {
        public BitmapImage Image { get; set; }
        public string Name { get; set; }

        public Album(BitmapImage image, string name)
        {
            this.Image = image;
            this.Name = name;
        }
    }
}
