/*
 * Signs in to the Picasa Web Albums Google Data service and reads album and photo feeds over HTTP.
 * Connect posts the credentials to ClientLogin, and SetAuthorization stores the returned Auth
 * value with the user name in a new PicasaSettings. GetAlbums and GetImages then read that object
 * for the user id and the GoogleLogin header, so Connect or SetAuthorization must run first.
 * Connect, GetAlbums and GetImages pass their addresses through ServiceUrl and send them with
 * MakeWebRequest, which reports failure as a message string that these methods show in a message
 * box. GFeedParser parses the album and photo XML, and new albums are stored in the settings and
 * announced through AlbumCollectionChanged.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Collections;
using System.Text.RegularExpressions;
using WindowsLive.Writer.Api;
using System.Runtime.CompilerServices;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	public class PicasaFeedConnector : IConnect
	{
		/// <summary>
		/// Created by SetAuthorization and null until then, so GetAlbums, GetAlbumsFromXml and
		/// GetImages depend on Connect or SetAuthorization having run.
		/// </summary>
		private PicasaSettings _settings = null;
		/// <summary>
		/// Owner window for the error message boxes; the parameterless constructor leaves it null,
		/// so those boxes have no owner.
		/// </summary>
		private System.Windows.Forms.Control _windowHandle = null;
		#region regex
		/// <summary>
		/// QueryContent matches this case-insensitively, so an "Auth=" line in the login reply
		/// matches; the capture stops at the end of that line because '.' does not cross a newline.
		/// </summary>
		private const String AUTH_TOKEN = @"auth=(.*)\n";
		/// <summary>
		/// Matches the first id element in the album feed; GetAlbumsFromXml keeps the text after
		/// its last slash as the user id.
		/// </summary>
		private const string USER_ID_URL_TOKEN = @"<id>([^<]*)</id>";
		private const string USER_ID_TOKEN = @"<title type='text'>([^<]*)</title>.*";

		private const string CLIENT_LOGIN_URL = "https://www.google.com/accounts/ClientLogin";
		/// <summary>
		/// Form body for ClientLogin; {0} and {1} receive the URL-encoded e-mail and password.
		/// </summary>
		private const string LOGIN_POST_DATA = "Email={0}&Passwd={1}&service=lh2&source=priridor-picasa-1";
		/// <summary>
		/// {0} is the user id; IMAGES_URI also takes the album id as {1}.
		/// </summary>
		private const string ALBUM_URI = "http://picasaweb.google.com/data/feed/api/user/{0}?kind=album";	
		private const string IMAGES_URI = "http://picasaweb.google.com/data/feed/api/user/{0}/albumid/{1}?kind=photo";

		/// <summary>
		/// Atom entry sent as the first part of a photo upload; {0} is the escaped title.
		/// </summary>
		private const String IMAGE_UPLOAD = @"<entry xmlns='http://www.w3.org/2005/Atom'><title>{0}</title><summary></summary><category scheme=""http://schemas.google.com/g/2005#kind"" term=""http://schemas.google.com/photos/2007#photo""/></entry>";
		#endregion 
		public event EventHandler AlbumCollectionChanged;

		public string ImageURL { get { return string.Empty; } }
		public PicasaSettings Settings { get { return _settings; } }
		public string Output { get { return string.Empty; } }

		public PicasaFeedConnector():this(null)
		{}

		public PicasaFeedConnector(System.Windows.Forms.Control handle)
		{
			_windowHandle = handle;
		}

		/// <summary>
		/// Returns false after showing the failure text when the login request fails; on success
		/// the whole reply body goes to SetAuthorization, and the user name given here becomes the
		/// first UserID.
		/// </summary>
		public bool Connect(string user, string pwd)
		{
			// Encoding keeps characters such as & or = in the password from splitting the form
			// fields.
			string authPostData = String.Format(LOGIN_POST_DATA, HttpUtility.UrlEncode(user), HttpUtility.UrlEncode(pwd));
			string authLocation = ServiceUrl(CLIENT_LOGIN_URL);
			Uri authUri = new Uri(authLocation);
			string authContent = null;
			bool success = MakeWebRequest(authUri, "POST", authPostData, null,false, out authContent);
			if (!success)
			{
				MessageBox.Show(_windowHandle, authContent);
				return false;
			}
			SetAuthorization(user, authContent);
			return true;
		}

		/// <summary>
		/// Replaces any earlier settings, including stored albums; AuthToken ends up null when the
		/// reply has no Auth line ending in a newline.
		/// </summary>
		public void SetAuthorization(string user, string content)
		{
			_settings					= new PicasaSettings();
			_settings.UserID			= user;
			_settings.AuthToken			= QueryContent(content, PicasaFeedConnector.AUTH_TOKEN);
		}

		/// <summary>
		/// When the request fails, shows the error text and returns without touching the settings;
		/// otherwise hands the feed text to GetAlbumsFromXml.
		/// </summary>
		public void GetAlbums()
		{
			Uri picasaLocation		= new Uri(ServiceUrl(String.Format(ALBUM_URI, _settings.UserID)));
			string picasaContent	= null;
			bool success =  MakeWebRequest
				(
					picasaLocation, 
					"GET", 
					null, 
					_settings.AuthToken, 
					out picasaContent
				);
			if (!success)
			{
				MessageBox.Show(_windowHandle, picasaContent);
				//there was no data to fetch
				return;
			}
			GetAlbumsFromXml(picasaContent);
		}

		/// <summary>
		/// Parses the album entries, then rewrites UserID from the feed's own id. Albums are
		/// replaced and the event is raised only for a non-empty list, so an empty feed keeps the
		/// albums already stored. Example: an id ending in /user/12345 gives UserID 12345 and keeps
		/// the full id text in UserIDUrl.
		/// </summary>
		public void GetAlbumsFromXml(string xml)
		{
			XmlDocument xmlContent = new XmlDocument();
			xmlContent.LoadXml(xml);
			ArrayList albumList		= GFeedParser.ParseAlbums(xmlContent, _settings.UserID);
			if (albumList !=null && albumList.Count > 0)
			{
				_settings.Albums		= albumList;
				OnAlbumCollectionChanged(new AlbumEventArgs(albumList));
			}
			string userIDUrl = QueryContent(xml, USER_ID_URL_TOKEN);
			int userIDSepPos = userIDUrl.LastIndexOf(@"/",StringComparison.InvariantCulture);
			if (userIDSepPos == -1)
			{
				MessageBox.Show(_windowHandle, "User could not be terminated");
				//there was no userID
				return;
			}
			string userID			= userIDUrl.Substring(userIDSepPos + 1);
			_settings.UserID		= userID;
			_settings.UserIDUrl		= userIDUrl;
		}

		/// <summary>
		/// Returns null after showing the error text when the request fails; otherwise returns the
		/// photo list parsed from the feed.
		/// </summary>
		public ArrayList GetImages(PicasaAlbum album)
		{
			Uri imageLocation = new Uri(ServiceUrl(string.Format(IMAGES_URI, _settings.UserID, album.AlbumID)));
			string imageContent = null;
			bool success = MakeWebRequest
				(
				imageLocation, 
				"GET", 
				null, 
				_settings.AuthToken,
				out imageContent
				);

			if (!success)
			{
				MessageBox.Show(_windowHandle, imageContent);
				//there was no data to fetch
				return null;
			}
			return GetImagesFromXml(imageContent);
		}

		/// <summary>
		/// LoadXml throws XmlException on malformed text; otherwise the result is whatever
		/// GFeedParser.ParseImages returns.
		/// </summary>
		public ArrayList GetImagesFromXml(string xml)
		{
			XmlDocument xmlContent = new XmlDocument();
			xmlContent.LoadXml(xml);
			return GFeedParser.ParseImages(xmlContent);
		}

		#region connect
		/// <summary>
		/// When the PICASA_SERVICE_URL setting is set, the address keeps its path and query but is
		/// sent to that base address instead; otherwise it stays as written.
		/// </summary>
		internal static string ServiceUrl(string url)
		{
			// Example: with the variable set to a base ending in a slash, that slash is trimmed
			// and the path /data/feed/api/user/{id}?kind=album is appended, so no double slash
			// appears.
			string service = Environment.GetEnvironmentVariable("PICASA_SERVICE_URL");
			if (String.IsNullOrEmpty(service)) return url;
			return service.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		#region MakeWebRequest
		/// <summary>
		/// Shorthand for the full overload, with a form-encoded body for POST.
		/// </summary>
		internal static bool MakeWebRequest(Uri location, string method, string postData, string token, out string content)
		{
			return MakeWebRequest(location,method,postData,token,false,out content);
		}

		/// <summary>
		/// Builds a multipart/related POST made of a preamble, an Atom part naming the photo, a
		/// JPEG part with the raw bytes, and the closing delimiter. ContentLength is the exact sum
		/// of the three byte arrays written, so any change to the text must keep these counts in
		/// step. A failure in GetResponse returns false with the exception message and, when there
		/// is one, the error response body. Failures while opening or writing the request stream
		/// are not caught here and reach the caller.
		/// </summary>
		public static bool MakeMultipartWebRequest(Uri location, byte[] imageData, string token, string imageName, out string content)
		{
			content = null;
			bool success = true;

			// now create an http request object
			HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(location);
			httpRequest.Method = "POST";
			httpRequest.Proxy = PluginHttpRequest.GetWriterProxy();
			httpRequest.KeepAlive = false;
			// Each part starts with "--" plus this value, and the body ends with "--" plus it plus
			// "--"; the same value goes into the Content-Type header.
			string boundary = "END_OF_PART";
			httpRequest.Headers["Authorization"] = string.Format(@"GoogleLogin auth={0}",token);
			StringBuilder sb = new StringBuilder();
			sb.Append("Media multipart posting");
			sb.Append("\r\n");
			sb.Append("--");
			sb.Append(boundary);
			sb.Append("\r\n");
			sb.Append("Content-Disposition: related; name=\"atom+xml\"");
			sb.Append("\r\n");
			sb.Append("Content-Type: application/atom+xml; charset=utf8");
			sb.Append("\r\n");
			sb.Append("\r\n");
			// The image name is escaped for the Atom XML, so a name holding markup characters
			// stays the entry's title.
			sb.Append(String.Format(IMAGE_UPLOAD, System.Security.SecurityElement.Escape(imageName)));
			sb.Append("\r\n");
			sb.Append("\r\n");
			sb.Append("--");
			sb.Append(boundary);
			sb.Append("\r\n");
			sb.Append("Content-Disposition: related; name=\"image/jpeg\"");
			sb.Append("\r\n");
			sb.Append("Content-Type: image/jpeg; ");
			sb.Append("\r\n"); 
			sb.Append("\r\n");
			string meta = sb.ToString();
			// The header text is UTF-8 because the escaped title may hold non-ASCII characters;
			// the closing delimiter is plain ASCII.
			byte[] bmeta = Encoding.UTF8.GetBytes(meta);
			byte[] bclosing = System.Text.Encoding.ASCII.GetBytes("\r\n--"+boundary+"--\r\n");
			long length = bmeta.Length + imageData.Length + bclosing.Length;

			// set the http content type & length
			httpRequest.ContentLength = length;
			httpRequest.ContentType= "multipart/related; boundary=\""+boundary+"\";";
			httpRequest.Headers.Add("MIME-Version", "1.0");
			// send the image and xml to the service provider
			using(Stream stream = httpRequest.GetRequestStream())
			{
				stream.Write(bmeta, 0, bmeta.Length);
				stream.Write(imageData, 0, imageData.Length);
				stream.Write(bclosing, 0, bclosing.Length);
			}

			StringBuilder sResult = new StringBuilder();
			try
			{
				using(HttpWebResponse webResponse = (HttpWebResponse)httpRequest.GetResponse())
				{
					using(Stream replyStream = webResponse.GetResponseStream())
					{
						using(StreamReader readStream = new StreamReader(replyStream, Encoding.UTF8))
						{
							sResult.Append(readStream.ReadToEnd());
						}
					}
				}
			}
			catch(WebException e)
			{
				success = false;
				sResult.Append(e.Message);
				sResult.Append("\r\n");
				if (e.Response != null)
				{
					using(Stream replyStream = ((HttpWebResponse)e.Response).GetResponseStream())
					{
						using(StreamReader readStream = new StreamReader(replyStream, Encoding.UTF8))
						{
							sResult.Append(readStream.ReadToEnd());
						}
					}
				}
			}
			catch (Exception exc)
			{
				success = false;
				sResult.Append(exc.Message);
			}
			content = sResult.ToString();
			return success;
		}

		/// <summary>
		/// Sends a POST of postData as ASCII bytes only when method is exactly "POST"; any other
		/// method value becomes a GET. On success, content holds the UTF-8 reply body and the
		/// method returns true. Each caught failure returns false with a readable message in
		/// content instead of throwing.
		/// </summary>
		internal static bool MakeWebRequest(Uri location, string method, string postData, string token, bool xmlContent, out string content)
		{
			bool success = true;
			content = null;
			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(location);
			webRequest.KeepAlive = false;
			byte[] bytes = new byte[0];
			if(method == "POST")
			{
				webRequest.Method = "POST";
				webRequest.ContentType = (!xmlContent)?"application/x-www-form-urlencoded":"application/atom+xml";
				// With null postData the empty array is still written, so the POST goes out with
				// no body.
				if (postData != null)
				{
					ASCIIEncoding ascii = new ASCIIEncoding();
					bytes = ascii.GetBytes(postData);
					webRequest.ContentLength = bytes.Length;
				}
			}
			else
			{
				webRequest.Method = "GET";
				webRequest.ContentType = "text/html";
			}
			webRequest.Proxy = PluginHttpRequest.GetWriterProxy();
			// Only authenticated calls pass a token; Connect passes null for the login request.
			if (token != null)
			{
				webRequest.Headers["Authorization"] =string.Format(@"GoogleLogin auth={0}",token);
			}
			if(method == "POST")
			{
				Stream newStream = null;
				try
				{
					newStream= webRequest.GetRequestStream();
					newStream.Write(bytes, 0, bytes.Length);
				}
				catch(WebException wex)
				{
					// A dropped connection becomes a plain hint to check the network; other write
					// errors keep their message and type.
					if(wex.Message.ToLower().IndexOf("the underlying connection was closed") !=-1)
					{
						content = "Please check your internet connection and try again";
					}
					else
					{
						content = String.Format("{0} / {1}",wex.Message,wex.GetType().ToString());
					}
					return false;
				}
				catch(Exception exc)
				{
					content = String.Format("{0} / {1}",exc.Message,exc.GetType().ToString());
					return false;
				}
				finally
				{
					if (newStream!=null)
					{
						newStream.Close();
					}
				}
			}
			try
			{
				using(HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
				{
					using(Stream replyStream = webResponse.GetResponseStream())
					{
						using(StreamReader readStream = new StreamReader(replyStream, Encoding.UTF8))
						{
							content = readStream.ReadToEnd();
						}
					}
				}
			}
			catch(WebException wex)
			{
				// Any failure whose message contains 403 is reported as wrong credentials,
				// whichever call made the request.
				if(wex.Message.IndexOf("403")!=-1)
				{
					content = "Username and password wrong";
				}
				else
				{
					content = String.Format("{0} / {1}",wex.Message,wex.GetType().ToString());
				}
				return false;
			}
			catch (Exception exc)
			{
				content = String.Format("{0} / {1}",exc.Message,exc.GetType().ToString());
				return false;
			}
			return success;
		}
		/// <summary>
		/// Returns the first capture group of the first case-insensitive match, or null when
		/// nothing matches; any further groups are ignored.
		/// </summary>
		private string QueryContent(string text, string token)	
		{
			string retVal=null;
			Regex reg = new Regex(token, RegexOptions.IgnoreCase);
			Match m = reg.Match(text);
			if ( m.Success )
			{
				int i = 0;
				foreach (Group grp in m.Groups)
				{
					if(i==0)
					{
					}
					else if (i==1)
						retVal = grp.Captures[0].Value;
					i++;
				}
			}
			return retVal;
		}
		#endregion
		#endregion


		#region events
		/// <summary>
		/// This event is called when the Albums have been received
		/// </summary>
		/// <param name="e">Argument containing the Albums</param>
		protected virtual void OnAlbumCollectionChanged(AlbumEventArgs e)
		{
			// Nothing is raised when no handler is attached.
			if(AlbumCollectionChanged  != null)
			{
				AlbumCollectionChanged(this, e);
			}
		} 
		#endregion
	}
}
