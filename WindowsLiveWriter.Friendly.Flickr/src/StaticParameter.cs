/*
 * Holds one public static string, an image URL, that any code can reassign.
 */
namespace WindowsLiveWriter.Friendly.Flickr
{
    class StaticParameter
    {
        public static string ErrorPhotoUrl = "http://l.yimg.com/www.flickr.com/images/photo_unavailable.gif";
    }
}
