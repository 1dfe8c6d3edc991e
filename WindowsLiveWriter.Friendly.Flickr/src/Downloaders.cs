using System.Drawing;
using System.IO;
using System.Net;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.IO;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>Saves the file at an address, through a proxy ("host:port") when one is given.</summary>
    public class FileDownloader
    {
        private readonly string myUrl, myFile, myProxy;

        public FileDownloader(string url, string file) : this(url, file, null)
        {
        }

        public FileDownloader(string url, string file, string proxy)
        {
            myUrl = url;
            myFile = file;
            myProxy = proxy;
        }

        public void StartDownload()
        {
            using (WebClient client = new WebClient())
            {
                if (myProxy != null)
                    client.Proxy = new WebProxy(myProxy);
                client.DownloadFile(myUrl, myFile);
            }
        }
    }

    /// <summary>Fetches the picture at an address, through a proxy ("host:port") when one is given.</summary>
    public class BitmapDownloader
    {
        private readonly string myUrl, myProxy;

        public BitmapDownloader(string url) : this(url, null)
        {
        }

        public BitmapDownloader(string url, string proxy)
        {
            myUrl = url;
            myProxy = proxy;
        }

        /// <summary>The picture, or null when it can't be fetched or read.</summary>
        public Bitmap StartDownload()
        {
            try
            {
                WebRequest request = WebRequest.Create(myUrl);
                if (myProxy != null)
                    request.Proxy = new WebProxy(myProxy);
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (Image image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>Reads the small preview picture a JPEG keeps in its EXIF data.</summary>
    public static class ExifThumbReader
    {
        /// <summary>The preview, or null when the file has none (or isn't a readable JPEG).</summary>
        public static Image ReadThumb(string path)
        {
            try
            {
                ExifThumbnailDirectory thumb = null;
                foreach (MetadataExtractor.Directory d in ImageMetadataReader.ReadMetadata(path))
                {
                    if (d is ExifThumbnailDirectory)
                        thumb = (ExifThumbnailDirectory)d;
                }
                int offset, length;
                if (thumb == null || !thumb.TryGetInt32(ExifThumbnailDirectory.TagThumbnailOffset, out offset)
                    || !thumb.TryGetInt32(ExifThumbnailDirectory.TagThumbnailLength, out length))
                    return null;
                using (FileStream fs = File.OpenRead(path))
                {
                    foreach (JpegSegment segment in JpegSegmentReader.ReadSegments(new SequentialStreamReader(fs), new[] { JpegSegmentType.App1 }))
                    {
                        // The offset counts from the TIFF header, which follows "Exif\0\0".
                        if (segment.Bytes.Length > 6 && System.Text.Encoding.ASCII.GetString(segment.Bytes, 0, 4) == "Exif")
                            return new Bitmap(new MemoryStream(segment.Bytes, 6 + offset, length));
                    }
                }
            }
            catch
            {
            }
            return null;
        }
    }
}
