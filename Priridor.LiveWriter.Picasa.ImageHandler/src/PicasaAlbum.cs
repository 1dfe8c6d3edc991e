/*
 * Holds one album's ID, name, link, owner, auth key and image list, and builds a slideshow embed
 * for it. GenerateSlideshowHtml must run before GetEmbeddedHtml, because the latter formats the
 * template that it stores.
 */
using System;
using System.Collections;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	public class PicasaAlbum : IDisposable
	{
		private long _id = 0;
		private string _name = null;
		private string _link = null;
		private ArrayList _images = null;
		private string _user = null;
		private string _authkey = null;
		// Embed picasa stuff
		const string EMBED_HTML = "<embed type=\"application/x-shockwave-flash\" "
			+
			"src=\"http://picasaweb.google.com/s/c/bin/slideshow.swf\" "
			+
			"width=\"{0}\" height=\"{1}\" "
			+
			"flashvars=\"host=picasaweb.google.com&RGB=0x000000&feed="
			+
			"http%3A%2F%2Fpicasaweb.google.com%2Fdata%2Ffeed%2Fapi%2Fuser%2F{2}%2Falbumid%2F{3}"	
			+
			"%3Fkind%3Dphoto%26alt%3Drss%26authkey%3D{4}\" "				
			+
			"pluginspage=\"http://www.macromedia.com/go/getflashplayer\">"
			+
			"</embed>";
		// Plugin Writer part
		private string _embedHtml = null;

		public string Authkey
		{
		get { return _authkey; }
		set { _authkey = value; }
		}

		public string User
		{
			get { return _user; }
			set { _user = value; }
		}

		public string AlbumLink
		{
			get { return _link; }
			set { _link = value; }
		}

		public string AlbumSlideshowLink
		{
			get 
			{ 
				// Turns the first "?" into "/photo?" and appends "#s" plus the first image's ID,
				// so ".../a?x=1" with image ID 5 gives ".../a/photo?x=1#s5".
				string retVal = _link.Replace("?", "/photo?");
				string imageId = null;
				// With no images, a message string is returned in place of a link.
				if (_images.Count <= 0) return "A link couldn't be generated - image count zero";
				PicasaImage image = _images[0] as PicasaImage;
				imageId = image.ImageID.ToString();
				return retVal + "#s" + imageId; 
			}
		}

		public ArrayList Images 
		{
			get { return _images; }
			set { _images = value; }
		}
	
		public string AlbumName
		{
			get { return _name; }
			set { _name = value; }
		}

		public long AlbumID
		{
			get { return _id; }
			set { _id = value; }
		}

		public PicasaAlbum()
		{
		}
	
		public PicasaAlbum(long id, string name)
		{	
			_id = id;
			_name = name;
		}

		internal bool Validate()
		{
			// Valid only when the ID is positive and a name is set.
			if (this._id > 0 && _name != null) return true; else return false;
		}

		internal void GenerateSlideshowHtml()
		{
			// Width and height are passed back in as "{0}" and "{1}", so those placeholders
			// survive this pass for GetEmbeddedHtml to fill.
			this._embedHtml = string.Format(EMBED_HTML, "{0}", "{1}", User, _id, _authkey);
		}

		public string GetEmbeddedHtml(int previewResolution, int coResolution)
		{
			// previewResolution becomes the width and coResolution the height.
			return string.Format(this._embedHtml, previewResolution, coResolution);		
		}

		public void Dispose()
		{
			_images = null;
		}

	}
}
