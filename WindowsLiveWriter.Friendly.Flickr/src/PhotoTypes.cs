using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using FlickrNet;
using MetadataExtractor;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>One photo in the views: a service photo (Photo set) or a file on disk (PhotoParameter set).</summary>
    public class FFPhoto
    {
        public FFPhoto(Photo photo)
        {
            Photo = photo;
        }

        /// <summary>A picture file on disk, with its EXIF read.</summary>
        public FFPhoto(string fileName)
        {
            PhotoParameter = new PhotoParameter(fileName);
        }

        public Photo Photo { get; private set; }
        /// <summary>The cached details; null until they are loaded.</summary>
        public PhotoInfoFile PhotoInfo { get; set; }
        public PhotoFrm PhotoFrm { get; set; }
        /// <summary>The photo's row in the summary list, if it has one.</summary>
        public object PhotoListItem { get; set; }
        public PhotoParameter PhotoParameter { get; set; }

        // The loaded details give the address of each size; before that the list's address is used.
        // A size nobody knows gives StaticParameter.ErrorPhotoUrl.
        public string SquareThumbnailUrl { get { return GetUrl(PhotoInfo == null ? null : PhotoInfo.SquareUrl, p => p.SquareThumbnailUrl); } }
        public string ThumbnailUrl { get { return GetUrl(PhotoInfo == null ? null : PhotoInfo.ThumbnailUrl, p => p.ThumbnailUrl); } }
        public string SmallUrl { get { return GetUrl(PhotoInfo == null ? null : PhotoInfo.SmallUrl, p => p.SmallUrl); } }
        public string MediumUrl { get { return GetUrl(PhotoInfo == null ? null : PhotoInfo.MediumUrl, p => p.MediumUrl); } }
        public string LargeUrl { get { return GetUrl(PhotoInfo == null ? null : PhotoInfo.LargeUrl, p => p.LargeUrl); } }
        public string OriginalUrl { get { return GetUrl(PhotoInfo == null ? null : PhotoInfo.OriginalUrl, p => p.OriginalUrl); } }

        private string GetUrl(string cached, Func<Photo, string> fromList)
        {
            if (!string.IsNullOrEmpty(cached))
                return cached;
            string url = Photo == null ? null : fromList(Photo);
            return string.IsNullOrEmpty(url) ? StaticParameter.ErrorPhotoUrl : url;
        }
    }

    /// <summary>
    /// The details of one photo cached as an XML file in the cache folder. A missing or unreadable
    /// file starts empty: strings "", Public/Family/Friend -1 (never filled), Version 0.
    /// </summary>
    public class PhotoInfoFile
    {
        private readonly string myFileName;
        private readonly XmlDocument myDocument = new XmlDocument();

        public PhotoInfoFile(string fileName)
        {
            myFileName = FriendlyFlickr.GetTempFilename(fileName);
            try
            {
                myDocument.Load(myFileName);
            }
            catch
            {
                myDocument.LoadXml("<PhotoInfo />");
            }
        }

        private string Get(string name)
        {
            XmlElement element = myDocument.DocumentElement[name];
            return element == null ? string.Empty : element.InnerText;
        }

        private void Put(string name, string value)
        {
            XmlElement element = myDocument.DocumentElement[name];
            if (element == null)
                element = (XmlElement)myDocument.DocumentElement.AppendChild(myDocument.CreateElement(name));
            element.InnerText = value ?? string.Empty;
        }

        private int GetInt(string name, int empty)
        {
            int value;
            return int.TryParse(Get(name), out value) ? value : empty;
        }

        public string lastupdate_raw { get { return Get("lastupdate_raw"); } set { Put("lastupdate_raw", value); } }
        public string Description { get { return Get("Description"); } set { Put("Description", value); } }
        public string OwnerName { get { return Get("OwnerName"); } set { Put("OwnerName", value); } }
        public string WebUrl { get { return Get("WebUrl"); } set { Put("WebUrl", value); } }
        public string Title { get { return Get("Title"); } set { Put("Title", value); } }
        public string Accuracy { get { return Get("Accuracy"); } set { Put("Accuracy", value); } }
        public string Latitude { get { return Get("Latitude"); } set { Put("Latitude", value); } }
        public string Longitude { get { return Get("Longitude"); } set { Put("Longitude", value); } }
        public string DateTaken_Date { get { return Get("DateTaken_Date"); } set { Put("DateTaken_Date", value); } }
        public string DateTaken_Time { get { return Get("DateTaken_Time"); } set { Put("DateTaken_Time", value); } }
        public string DateUploaded_Date { get { return Get("DateUploaded_Date"); } set { Put("DateUploaded_Date", value); } }
        public string DateUploaded_Time { get { return Get("DateUploaded_Time"); } set { Put("DateUploaded_Time", value); } }
        public string Tag { get { return Get("Tag"); } set { Put("Tag", value); } }
        public string SquareUrl { get { return Get("SquareUrl"); } set { Put("SquareUrl", value); } }
        public string ThumbnailUrl { get { return Get("ThumbnailUrl"); } set { Put("ThumbnailUrl", value); } }
        public string SmallUrl { get { return Get("SmallUrl"); } set { Put("SmallUrl", value); } }
        public string MediumUrl { get { return Get("MediumUrl"); } set { Put("MediumUrl", value); } }
        public string LargeUrl { get { return Get("LargeUrl"); } set { Put("LargeUrl", value); } }
        public string OriginalUrl { get { return Get("OriginalUrl"); } set { Put("OriginalUrl", value); } }
        public string Model { get { return Get("Model"); } set { Put("Model", value); } }
        public string Make { get { return Get("Make"); } set { Put("Make", value); } }
        public string Software { get { return Get("Software"); } set { Put("Software", value); } }
        public string DateTime { get { return Get("DateTime"); } set { Put("DateTime", value); } }
        public string ISO_Speed { get { return Get("ISO_Speed"); } set { Put("ISO_Speed", value); } }
        public string Focal_Length { get { return Get("Focal_Length"); } set { Put("Focal_Length", value); } }
        public string Aperture { get { return Get("Aperture"); } set { Put("Aperture", value); } }
        public string Exposure_Bias { get { return Get("Exposure_Bias"); } set { Put("Exposure_Bias", value); } }
        public string Exposure { get { return Get("Exposure"); } set { Put("Exposure", value); } }
        public string Altitude { get { return Get("Altitude"); } set { Put("Altitude", value); } }
        public string Set { get { return Get("Set"); } set { Put("Set", value); } }
        public int Public { get { return GetInt("Public", -1); } set { Put("Public", value.ToString()); } }
        public int Family { get { return GetInt("Family", -1); } set { Put("Family", value.ToString()); } }
        public int Friend { get { return GetInt("Friend", -1); } set { Put("Friend", value.ToString()); } }
        public int Version { get { return GetInt("Version", 0); } set { Put("Version", value.ToString()); } }

        /// <summary>Writes the details back to the cache file.</summary>
        public void Close()
        {
            Write(myFileName);
        }

        /// <summary>Writes a copy of the details to another file.</summary>
        public void Write(string path)
        {
            lock (myDocument)
                myDocument.Save(path);
        }
    }

    /// <summary>What the upload form keeps for one picture file; stored in the settings between sessions.</summary>
    public class PhotoParameter
    {
        public PhotoParameter()
        {
        }

        /// <summary>A picture file with its EXIF read (Exif stays null when the file can't be read).</summary>
        public PhotoParameter(string fileName)
        {
            FileName = fileName;
            Exif = ExifInfo.Read(fileName);
        }

        public string FileName = string.Empty;
        public string Title = string.Empty;
        public string Descript = string.Empty;
        /// <summary>Tags joined with ";;;".</summary>
        public string Tag = string.Empty;
        public float Latitude;
        public float Longitude;
        public float Altitude;
        public float Speed;
        public GpsData ExifGps = new GpsData();
        public GpsData GpxGps = new GpsData();
        /// <summary>The index of the chosen item in the form's content type / safety level / hidden combo.</summary>
        public int ContentType;
        public int SafetyLevel;
        public int HiddenFromSearch;
        public bool Private;
        public bool Friend;
        public bool Family;
        public List<string> Groups = new List<string>();
        public List<string> Sets = new List<string>();
        public DateTime ExifTime;
        public RotateFlipType RotateFlipType = RotateFlipType.RotateNoneFlipNone;
        [XmlIgnore]
        public ExifInfo Exif;
    }

    /// <summary>The metadata of a picture file, by tag name (for example "Date/Time Original").</summary>
    public class ExifInfo
    {
        private readonly List<Exifdata> myData = new List<Exifdata>();

        public ExifInfo(string fileName)
        {
            foreach (Directory directory in ImageMetadataReader.ReadMetadata(fileName))
            {
                foreach (Tag tag in directory.Tags)
                    myData.Add(new Exifdata { Name = tag.Name, Value = tag.Description });
            }
        }

        /// <summary>The file's metadata, or null when the file can't be read.</summary>
        public static ExifInfo Read(string fileName)
        {
            try
            {
                return new ExifInfo(fileName);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>The value of the first tag with this name, or null when there is none.</summary>
        public string this[string name]
        {
            get
            {
                Exifdata data = myData.Find(d => d.Name == name);
                return data == null ? null : data.Value;
            }
        }

        public List<Exifdata> GetAllExifData()
        {
            return myData;
        }
    }

    public class Exifdata
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class GpsData
    {
        public float Latitude;
        public float Longitude;
        public float Altitude;
        public float Speed;
    }

    /// <summary>A job for a background worker and, once done, its result.</summary>
    public class BackgroundAction
    {
        public BackgroundAction(BackgroundState state, object userData)
        {
            BackgroundState = state;
            UserData = userData;
        }

        public BackgroundState BackgroundState { get; private set; }
        public object UserData { get; private set; }
        public object Result { get; set; }
    }

    public class ContactInfo
    {
        public Contact Contact { get; set; }
        public Image Image { get; set; }
    }

    public class PhotoSetInfo
    {
        public Photoset Set { get; set; }
        public Image Image { get; set; }
    }

    public class Favorites
    {
        public string UserId { get; set; }
        public int PerPage { get; set; }
    }
}
