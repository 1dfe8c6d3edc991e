/*
 * Turns Atom feed XML into album and image objects by matching each atom:entry's child elements on
 * their prefixed names. ParseAlbums fills PicasaAlbum objects from the entry id, name and
 * alternate link, keeps only those that pass Validate, and builds each kept album's slideshow
 * HTML. ParseImages fills PicasaImage objects, raises the static ImageLoading event for each
 * entry, and downloads a thumbnail through GetImage, blocking on one web request per media:content
 * element. Both return lists in document order, and neither catches parse or network failures.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using WindowsLive.Writer.Api;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    /// <summary>
    /// Summary description for GFeedParser.
    /// </summary>
    public class GFeedParser
    {
        #region Const definitions
        /// <summary>
        /// Group 1 captures everything after the first "authkey=" up to the end of the link, so any
        /// parameters that follow it are included.
        /// </summary>
        private const string REGEX_AUTHKEY = "authkey=(.*)";
        private const string ENTRY_NODE = "//atom:entry";
        private const string ATOM_NAMESPACE = "http://www.w3.org/2005/Atom";
        /// <summary>
        /// Children are compared by qualified Name, so these prefixes must match the ones written
        /// in the feed; namespace URIs are not checked.
        /// </summary>
        private const string CONST_GPHOTO_ID = "gphoto:id";
        private const string CONST_GPHOTO_WIDTH = "gphoto:width";
        private const string CONST_GPHOTO_HEIGHT = "gphoto:height";
        private const string CONST_GPHOTO_NAME = "gphoto:name";
        private const string CONST_MEDIA_TITLE = "media:title";
        private const string CONST_MEDIA_GROUP = "media:group";
        private const string CONST_MEDIA_CONTENT = "media:content";
        private const string CONST_ALBUM_LINK = "link";
        #endregion

        #region Events
        public static event EventHandler ImageLoading;
        #endregion

        #region Event methods...
        /// <summary>
        /// The event is static, so the sender is null and handlers must read progress from the
        /// event args.
        /// </summary>
        protected static void OnImageLoading(EventArgs e)
        {
            if (ImageLoading != null)
                ImageLoading(null, e);
        }
        #endregion

        public static ArrayList ParseAlbums(XmlDocument doc, string userID)
        {
            PicasaAlbum p;
            ArrayList albums = new ArrayList(10);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("atom", ATOM_NAMESPACE);

            XmlNodeList nodes = doc.SelectNodes(ENTRY_NODE, nsmgr);

            foreach (XmlNode entry in nodes)
            {
                // Each entry gets a new album; entries that fail Validate are dropped, so the list
                // can be shorter than the entry count.
                p = new PicasaAlbum();
                p.User = userID;

                foreach (XmlNode item in entry.ChildNodes)
                {
                    if (item.Name.Equals(CONST_GPHOTO_ID))
                    {
                        // Convert.ToInt64 throws on non-numeric text, which aborts the whole
                        // parse.
                        p.AlbumID = Convert.ToInt64(item.InnerText);
                    }
                    else if (item.Name.Equals(CONST_ALBUM_LINK))
                    {
                        // Once rel="alternate" is seen, alt stays set, so href is taken only if it
                        // comes after that rel attribute in attribute order; the break stops at
                        // the first such href.
                        bool alt = false;
                        foreach (XmlNode n in item.Attributes)
                        {
                            if (n == null)
                                break;

                            if (n.Name.Equals("rel") && n.InnerXml.Equals("alternate"))
                            {
                                alt = true;
                            }
                            if (alt && n.Name.Equals("href"))
                            {
                                p.AlbumLink = n.InnerXml;
                                Regex r = new Regex(REGEX_AUTHKEY, RegexOptions.IgnoreCase);
                                Match m = r.Match(p.AlbumLink);

                                // For example, "...?authkey=abc" gives the Authkey "abc"; a link
                                // without authkey leaves Authkey unchanged.
                                if (m.Success)
                                    p.Authkey = m.Groups[1].Captures[0].Value;

                                break;
                            }
                        }
                    }
                    else if (item.Name.Equals(CONST_GPHOTO_NAME))
                    {
                        p.AlbumName = item.InnerText;
                    }
                }
                if (p.Validate())
                {
                    p.GenerateSlideshowHtml();
                    albums.Add(p);
                }
            }
            return albums;
        }

        /// <summary>
        /// Parses the XML returned by Google Image Server and serializes into objects of type PicasaImage.
        /// </summary>
        public static ArrayList ParseImages(XmlDocument doc)
        {
            ArrayList images = new ArrayList(10);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("atom", ATOM_NAMESPACE);

            XmlNodeList nodes = doc.SelectNodes(ENTRY_NODE, nsmgr);
            // This 1-based position goes with each progress event, so the first event reports 1 of
            // nodes.Count, including entries later dropped by Validate.
            int curPos = 1;

            foreach (XmlNode entry in nodes)
            {
                OnImageLoading(new ImageLoadingEventArgs(curPos, nodes.Count));

                PicasaImage p = new PicasaImage();
                foreach (XmlNode item in entry.ChildNodes)
                {
                    if (item.Name.Equals(CONST_GPHOTO_ID))
                    {
                        p.ImageID = Convert.ToInt64(item.InnerText);
                    }
                    else if (item.Name.Equals(CONST_GPHOTO_WIDTH))
                    {
                        p.OriginalWidth = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name.Equals(CONST_GPHOTO_HEIGHT))
                    {
                        p.OriginalHeight = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name.Equals(CONST_MEDIA_GROUP))
                    {
                        foreach (XmlNode n in item.ChildNodes)
                        {
                            if (n.Name.Equals(CONST_MEDIA_TITLE))
                            {
                                p.Title = n.InnerText;
                            }
                            else if (n.Name.Equals(CONST_MEDIA_CONTENT))
                            {
                                string url = n.Attributes["url"].Value;
                                // A segment is inserted before the file name, so ".../abc/pic.jpg"
                                // becomes ".../abc/s{0}/pic.jpg", a format string whose {0} takes
                                // a size. If there is no slash, pos is -1 and the segment goes at
                                // the start.
                                int pos = url.LastIndexOf("/");
                                url = url.Insert(pos + 1, "s{0}/");

                                p.ContentURL = url;
                                // Formatting with 72 gives ".../abc/s72/pic.jpg", while ContentURL
                                // and UrlFormat keep the unformatted pattern.
                                p.ThumbnailURL = string.Format(url, "72");

                                p.UrlFormat = url;
                                // The download is synchronous, and an exception here ends
                                // ParseImages and discards the images collected so far.
                                p.ImageItem = GetImage(p.ThumbnailURL);
                            }
                        }
                    }
                }
                if (p.Validate())
                    images.Add(p);

                curPos++;
            }
			return images;
		}

		public static Image GetImage(string imgUrl)
		{
			Image image = null; 
			HttpWebRequest imageRequest = (HttpWebRequest)WebRequest.Create(imgUrl); 
			// Uses Writer's proxy settings; Timeout is in milliseconds, so the limit is 20
			// seconds.
			imageRequest.Proxy = PluginHttpRequest.GetWriterProxy(); imageRequest.Timeout = 20000; 
			// GetResponse throws a WebException on a timeout or an error status, and it propagates
			// to the caller.
			HttpWebResponse imageResponse = (HttpWebResponse)imageRequest.GetResponse(); 
			
			using (imageResponse) 
			{ 
				using (Stream imageStream = imageResponse.GetResponseStream())
				{ 
					// Image.FromStream needs its source stream to stay open for the image's
					// lifetime, so the picture is copied into a Bitmap of its own before the
					// stream is closed.
					using (Image fetched = Image.FromStream(imageStream))
						image = new Bitmap(fetched); 
				} 
			}
			return image;
		}
    }
}
