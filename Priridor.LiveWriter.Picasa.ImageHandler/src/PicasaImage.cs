/*
 * Holds one photo's data for embedding in a post: its id, its title, a URL format whose {0} takes
 * a resolution, the loaded thumbnail bitmap, and its wrapping and margin settings.
 * GetFormattedLink and GetFormattedImage fill the format with a resolution and download that
 * thumbnail through GFeedParser.GetImage. They use the bitmap's pixel size in an HTML snippet,
 * with an align attribute from GetTextWrapping. Serialize and Deserialize turn the public
 * properties into XML and back, leaving out the bitmap, and Clone makes a separate copy with its
 * own bitmap and margins.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	/// <summary>
	/// A class that describes an image
	/// </summary>
	public class PicasaImage : ICloneable
	{
		#region members
		private Int64 _id = 0;
		private string _title = null;
		/// <summary>
		/// Each formatting call replaces this bitmap and disposes the previous one first.
		/// </summary>
		private Image _image = null;
		/// <summary>
		/// Holds a {0} placeholder for the resolution, for example 288 or 1600.
		/// </summary>
		private string _urlFormat = null;
		private string _thumbnailUrl = null;
		private string _redimFormat = null;
		private string _contentUrl = null;
		private string _linkUrl = null;

		private int _originalWidth = 0;
		private int _originalHeight = 0;

		private int _previewResolution = 0;
		private int _linkResolution = 0;

		private TextWrapping _wrapping = null;
		private Margins _margins = null;
		/// <summary>
		/// {0} is the link target, {1} the thumbnail source, {2} the width, {3} the height, and {4}
		/// the align attribute or empty text.
		/// </summary>
		private const string CONST_IMAGE_HREF = @"<p><a href=""{0}"" atomicselection=""true""><img style=""border-right: 2px; border-top: 2px; border-left: 2px; border-bottom: 2px"" height=""{3}"" src=""{1}"" width=""{2}"" {4}></a></p>";
		/// <summary>
		/// {0} is the thumbnail source, {1} the width, {2} the height, and {3} the align attribute
		/// or empty text.
		/// </summary>
		private const string CONST_IMAGE = @"<p><img style=""border-right: 2px; border-top: 2px; border-left: 2px; border-bottom: 2px"" height=""{2}"" src=""{0}"" width=""{1}"" {3}></p>";
		private const string TEXT_ALIGN = @"align=""{0}""";
		#endregion
		#region public properties

		/// <summary>
		/// Created on first read, so readers never get null, even after null is assigned; Wrapping
		/// does the same with an inline default.
		/// </summary>
		public Margins Margin
		{
			get
			{
				if(_margins==null)
					_margins = new Margins();
				return _margins;
			}
			set
			{
				_margins=value;
			}
		}
		public TextWrapping Wrapping
		{
			get
			{
				if(_wrapping==null)
					_wrapping = new TextWrapping();
				return _wrapping;
			}
			set
			{
				_wrapping=value;
			}
		}
		public string LinkUrl
		{
			get
			{
				return _linkUrl;
			}
			set
			{
				_linkUrl = value;
			}
		}
		public int LinkResolution
		{
			get
			{
				return _linkResolution;
			}
			set
			{
				_linkResolution = value;
			}
		}
		public int PreviewResolution
		{
			get
			{
				return _previewResolution;
			}
			set
			{
				_previewResolution = value;
			}
		}
		public int OriginalWidth
		{
			get
			{
				return _originalWidth;
			}
			set
			{
				_originalWidth = value;
			}
		}
		public int OriginalHeight
		{
			get
			{
				return _originalHeight;
			}
			set
			{
				_originalHeight = value;
			}
		}
		public string ContentURL
		{
			get
			{
				return _contentUrl;
			}
			set
			{
				_contentUrl = value;
			}
		}
		public string RedimFormat
		{
			get
			{
				return _redimFormat;
			}
			set
			{
				_redimFormat= value;
			}
		}
		public string ThumbnailURL
		{
			get
			{
				return _thumbnailUrl;
			}
			set
			{
				_thumbnailUrl = value;
			}
		}
		public string UrlFormat
		{
			get
			{
				return _urlFormat;
			}
			set
			{
				_urlFormat = value;
			}
		}
		/// <summary>
		/// Left out of the XML, so a deserialized instance has no bitmap until a formatting call
		/// loads one.
		/// </summary>
		[XmlIgnore]
		public Image ImageItem
		{
			get
			{
				return _image;
			}
			set
			{
				_image = value;
			}
		}
		public Int64 ImageID
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}
		public PicasaImage()
		{
		}
		#endregion public properties
		/// <summary>
		/// Upload needs a positive id plus a title, a bitmap and a URL format; if any one is
		/// missing the result is false.
		/// </summary>
		internal bool Validate()
		{
			//Check to ensure all data is present to be able to upload the image. 
			if ((_id > 0) && (_title!=null) && (_image!=null) && (_urlFormat!=null))
				return true;
			return false;
		}

		/// <summary>
		/// Also records the chosen resolutions and link on the instance. Example: preview 288, link
		/// 1600 and no linkUrl give a thumbnail source built with 288 and an href built with 1600;
		/// a non-null linkUrl is used as the href unchanged. Width and height come from the
		/// downloaded bitmap, not from the stored original size.
		/// </summary>
		internal string GetFormattedLink(int previewResolution, int linkResolution, string linkUrl)
		{
			//Find out which style the image will be uploaded
			_thumbnailUrl = string.Format(_urlFormat, previewResolution);
			if (_image != null) _image.Dispose();
			_image = GFeedParser.GetImage(_thumbnailUrl);
			_previewResolution = previewResolution;
			_linkResolution = linkResolution;
			_linkUrl = linkUrl;
			string alignment = GetTextWrapping();
			string source = (linkUrl == null)?string.Format(_urlFormat, linkResolution):linkUrl;
			// The computed alignment goes into the img tag; inline adds nothing.
			return string.Format(CONST_IMAGE_HREF, source, _thumbnailUrl, _image.Width, _image.Height, alignment);
		}

		/// <summary>
		/// Loads the thumbnail the same way as GetFormattedLink but builds no anchor and leaves the
		/// stored resolutions unchanged.
		/// </summary>
		internal string GetFormattedImage(int previewResolution)
		{
			//Find out which style the image will be uploaded
			_thumbnailUrl = string.Format(_urlFormat, previewResolution);
			if (_image != null) _image.Dispose();
			_image = GFeedParser.GetImage(_thumbnailUrl);
			string alignment = GetTextWrapping();
			return string.Format(CONST_IMAGE, _thumbnailUrl, _image.Width, _image.Height, alignment);
		}

		/// <summary>
		/// Inline gives no attribute, left gives align="left", and any other setting value gives
		/// align="right".
		/// </summary>
		private string GetTextWrapping()
		{
			//Find out if the wrapping is set inline, left or right.
			if (Wrapping.Setting == TextWrapping.CONST_INLINE)
			{
				return string.Empty;
			}
			if (Wrapping.Setting == TextWrapping.CONST_LEFT)
			{
				return string.Format(TEXT_ALIGN,"left");
			}
			else
			{
				return string.Format(TEXT_ALIGN,"right");
			}
		}


		
		#region helpers
		#region statics
		/// <summary>
		/// Picks the smallest preset of 144, 288, 400 or 800 that both sides fit within, else 1600.
		/// Example: 300x200 is wider than 288, so it gives 400.
		/// </summary>
		internal static string GetAdaptedResolution(Size newSize)
		{
			if (newSize.Width <=144 && newSize.Height <=144)
				return "144";
			else if (newSize.Width <=288 && newSize.Height <=288)
				return "288";
			else if (newSize.Width <=400 && newSize.Height <=400)
				return "400";
			else if (newSize.Width <=800 && newSize.Height <=800)
				return "800";
			else
				return "1600";
		}
		#endregion

		/// <summary>
		/// Writes the public read/write properties to an XML string, with Margin and Wrapping as
		/// nested elements.
		/// </summary>
		internal string Serialize()
		{
			XmlSerializer serializer = new XmlSerializer(this.GetType());
			StringWriter writer = new StringWriter();
			try
			{
				serializer.Serialize (writer, this);
			}
			catch(Exception exc)
			{
				throw exc;
			}
			return writer.ToString();
		}

		/// <summary>
		/// Malformed XML makes XmlSerializer throw InvalidOperationException rather than return
		/// null.
		/// </summary>
		internal static PicasaImage Deserialize(string xml)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(PicasaImage));
			PicasaImage image = (PicasaImage)serializer.Deserialize(new StringReader(xml));
			if (image == null)
				return null;
			return image;
		}
		#endregion

		#region clone
		/// <summary>
		/// Margin gets a new Margins with copied values, and the clone's own default TextWrapping
		/// takes the copied setting, so changing either on the clone leaves this instance alone.
		/// </summary>
		public object Clone()
		{
			PicasaImage pi = new PicasaImage();
			pi.LinkUrl = this.LinkUrl;
			pi.LinkResolution = this.LinkResolution;
			pi.PreviewResolution = this.PreviewResolution;


			pi.OriginalWidth = this.OriginalWidth;
			pi.OriginalHeight = this.OriginalHeight;

			pi.ContentURL = this.ContentURL;
			pi.RedimFormat = this.RedimFormat;
			pi.ThumbnailURL = this.ThumbnailURL;
			pi.UrlFormat = this.UrlFormat;
			// The bitmap is copied so the clone can be disposed apart; with no image loaded the
			// clone has none either.
			pi.ImageItem = (this.ImageItem == null) ? null : new Bitmap(this.ImageItem);
			pi.ImageID = this.ImageID;
			pi.Title = this.Title;
			pi.Wrapping.Setting = this.Wrapping.Setting;
			pi.Margin = new Margins { Left = this.Margin.Left, Right = this.Margin.Right, Top = this.Margin.Top, Bottom = this.Margin.Bottom };
			return pi;
		}
		#endregion clone

		#region internalclasses
		/// <summary>
		/// The layout a stored wrapping setting stands for when publishing: inline means no
		/// alignment.
		/// </summary>
		public class AlignSetting
		{
			public const int None		= TextWrapping.CONST_INLINE;
			public const int Left		= TextWrapping.CONST_LEFT;
		}
		public class TextWrapping
		{
			public const int CONST_LEFT			= 0;
			public const int CONST_RIGHT		= 1;
			public const int CONST_INLINE		= 2;
			/// <summary>
			/// The values match the int constants, so Setting can be cast to this enum.
			/// </summary>
			public enum Wrapping
			{
				Left=CONST_LEFT,
				Right=CONST_RIGHT,
				Inline=CONST_INLINE
			}
			private int _wrapping;
			public int Setting
			{
				get{return _wrapping;}
				set{_wrapping=value;}
			}
			public TextWrapping()
			{
				// The default is inline, which GetTextWrapping turns into no align attribute.
				_wrapping = TextWrapping.CONST_INLINE;
			}
		}
		/// <summary>
		/// Plain fields that stay zero until set; Clone copies each one.
		/// </summary>
		public class Margins
		{
			public int Left;
			public int Right;
			public int Top;
			public int Bottom;
			public Margins()
			{
			}
		}
		#endregion
	}

}
