/*
 * Holds an image file's path and a size string, and derives the file name, which also serves as
 * its display text.
 */
using System.IO;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    public class UploadImage
    {
        private string _size = null;
        private string _path = null;

        internal string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        internal string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal string Name
        {
            // Fully qualified because the Path property shadows System.IO.Path; "C:\pics\cat.jpg"
            // gives "cat.jpg", and a null path gives null.
            get { return System.IO.Path.GetFileName(_path); }
        }

        public UploadImage()
        {
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
