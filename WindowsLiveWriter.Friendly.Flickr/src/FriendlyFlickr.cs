using System;
using System.IO;
using FlickrNet;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// What both forms share: the settings, the sign-in state, the service client and the cache
    /// folder (LocalApplicationData/Friendly.Flickr).
    /// </summary>
    public static class FriendlyFlickr
    {
        // Placeholders: the service stand-in does not check them.
        public static string FlickrApiKeys = "friendly-flickr-api-key";
        public static string FlickrSharedSecret = "friendly-flickr-shared-secret";

        /// <summary>The signed-in token; "" means signed out.</summary>
        public static string FlickrToken = string.Empty;
        public static FoundUser FlickrUser;

        private static FriendlyFlickrSettings mySettings;

        /// <summary>Loaded from disk on first use; FriendlyFlickrSettings.Save writes it back.</summary>
        public static FriendlyFlickrSettings Settings
        {
            get
            {
                if (mySettings == null)
                    mySettings = FriendlyFlickrSettings.Load();
                return mySettings;
            }
        }

        /// <summary>
        /// Signs in with a stored or new token. The token is checked with the service first; an
        /// empty or rejected token leaves the user signed out.
        /// </summary>
        public static string Token
        {
            set
            {
                FlickrToken = string.Empty;
                FlickrUser = null;
                Settings.Token = string.Empty;
                if (string.IsNullOrEmpty(value))
                    return;
                try
                {
                    Auth auth = Flickr(FlickrApiKeys, FlickrSharedSecret).AuthCheckToken(value);
                    FlickrToken = auth.Token;
                    FlickrUser = auth.User;
                    Settings.Token = auth.Token;
                }
                catch
                {
                }
            }
        }

        public static FlickrNet.Flickr Flickr()
        {
            return new FlickrNet.Flickr(FlickrApiKeys, FlickrSharedSecret, FlickrToken);
        }

        public static FlickrNet.Flickr Flickr(string apiKey, string sharedSecret)
        {
            return new FlickrNet.Flickr(apiKey, sharedSecret);
        }

        /// <summary>The value of the EXIF entry with this label, or "" when the photo has none.</summary>
        public static string GetExifString(ExifPhoto exif, string label)
        {
            foreach (ExifTag tag in exif.ExifTagCollection)
            {
                if (tag.Label == label)
                    return tag.Raw;
            }
            return string.Empty;
        }

        /// <summary>The full path of a file in the cache folder, which is made when missing.</summary>
        public static string GetTempFilename(string name)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Friendly.Flickr");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>The file name an address ends in: ".../1_a_t.jpg" gives "1_a_t.jpg".</summary>
        public static string GetUriFullName(string url)
        {
            return url.Substring(url.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// The file name without the picture's own extension, keeping the last one:
        /// ".../1_a_t.jpg.xml" gives "1_a_t.xml", the photo's details file.
        /// </summary>
        public static string GetUriName(string url)
        {
            string name = GetUriFullName(url);
            return Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(name)) + Path.GetExtension(name);
        }
    }
}
