/*
 * Persists the Friendly.Flickr options for the insert and upload forms as one XML document, using
 * XmlSerializer over this class's public fields. Load builds an instance from the file and falls
 * back to a fresh default object on any failure. Save writes the current values back, so callers
 * load once, change fields, then save. Because the serializer starts from the parameterless
 * constructor, fields whose elements are missing from an older file keep the initial values
 * declared here.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// Everything both forms remember between sessions, kept as XML in
    /// LocalApplicationData/Friendly.Flickr/Settings/Settings.xml (a subfolder, so clearing the
    /// cache's *.xml files leaves it alone).
    /// </summary>
    public class FriendlyFlickrSettings
    {
        public string Token = string.Empty;

        // Insert form
        public PhotoSizeType PhotoSizeType = PhotoSizeType.Medium;
        public SearchUploadedType SearchUploadedType = SearchUploadedType.AnyUser;
        public string UploadedBy = string.Empty;
        public SearchType SearchType = SearchType.Tag;
        public string SearchTag = string.Empty;
        /// <summary>
        /// Boolean and integer fields without an initializer start as false and zero, both for new
        /// settings and for elements absent from the saved XML.
        /// </summary>
        public bool SearchSummaryList;
        public int MaxSearchCount = 20;
        public SortType SortType = SortType.DatePostedDesc;
        public bool EnableLayout;
        public Alignment Alignment = Alignment.None;
        public int Border;
        public string CssClass = string.Empty;
        public int HorizontalSpacing;
        public int VerticalSpacing;
        public int VerticalWidth;
        public int VerticalHeight;
        public bool Layout_IncludeLinkToImage = true;
        public bool Layout_OpenLinkInNewWindow;
        public bool Layout_IncludePhotoIndex;
        public bool Layout_IncludePhotoTitle;
        public int Layout_IncludePhotoIndexNum = 1;
        public bool EnableAdvanceLayout;
        /// <summary>
        /// The HTML is held as plain text, and XmlSerializer escapes its angle brackets and quotes
        /// on save and restores them on load.
        /// </summary>
        public string AdvanceLayout = "<a href=\"{url}\" title=\"{title}\"><img src=\"{image}\" alt=\"{title}\" /></a><br />{title}<br />{descript}<br />Tags: {tags}";
        public bool EnableBBCode;
        public bool BBCode_IncludeLinkToImage = true;
        public bool BBCode_IncludePhotoIndex;
        public bool BBCode_IncludePhotoTitle;
        public int BBCode_IncludePhotoIndexNum = 1;
        public string KmzCreatorHtmlOnFlickr = "<a href=\"{url}\"><img src=\"{image_s}\" alt=\"{title}\" /></a><br />{title}<br />{descript}<br />{taken_date}";
        public string KmzCreatorHtmlOnHardDisk = "<img src=\"{image}\" alt=\"{title}\" /><br />{title}<br />{descript}<br />{taken_date}";
        public bool SummaryListGetPhotoInfo = true;
        public bool SummaryListGetExif;
        public bool SummaryListGetSet;
        public bool UsesProxy;
        public string ProxyUri = string.Empty;
        public int ProxyPort = 8080;

        // Upload form
        public PhotoParameter[] UploadPhotoTemp = new PhotoParameter[] { };
        public string UploadPhotoTempGPX = string.Empty;
        public string UploadPhotoTempSet = string.Empty;
        public string ImportPictureDirectory = string.Empty;
        public string TagCommonWords = string.Empty;
        public bool AddExtToUploadTitle;
        public int ErrorRetryCount = 3;
        public bool ImportVistaMetaDataToTag = true;
        public bool ImportExifGpsData = true;
        public bool ImportExifCameraDataToTag;
        public bool ImportExifCameraDataToDescript;
        public bool ImportExifMakeToTag = true;
        public bool ImportExifModelToTag = true;
        public bool ImportExifFocalLengthToTag;
        public bool ImportExifDateTimeToTag;
        public bool ImportExifFNumberToTag;
        public bool ImportExifShutterSpeedToTag;
        public bool ImportExifIsoToTag;
        public bool ImportExifMakeToDescript = true;
        public bool ImportExifModelToDescript = true;
        public bool ImportExifFocalLengthToDescript = true;
        public bool ImportExifDateTimeToDescript = true;
        public bool ImportExifFNumberToDescript = true;
        public bool ImportExifShutterSpeedToDescript = true;
        public bool ImportExifIsoToDescript = true;

        /// <summary>
        /// The path is rebuilt on each access from the per-user local application data folder. The
        /// nested two-argument Combine calls give
        /// LocalAppData\Friendly.Flickr\Settings\Settings.xml.
        /// </summary>
        public static string FileName
        {
            get { return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Friendly.Flickr"), "Settings"), "Settings.xml"); }
        }

        /// <summary>The saved settings, or the defaults when none are saved or the file can't be read.</summary>
        public static FriendlyFlickrSettings Load()
        {
            // Any exception, such as a missing file on first run, malformed XML or an element the
            // serializer can't convert, falls through to the catch, so callers never see a load
            // error.
            try
            {
                using (FileStream fs = File.OpenRead(FileName))
                    return (FriendlyFlickrSettings)new XmlSerializer(typeof(FriendlyFlickrSettings)).Deserialize(fs);
            }
            catch
            {
                // The defaults are not written to disk here, so a missing or unreadable file stays
                // as it is until Save is called.
                return new FriendlyFlickrSettings();
            }
        }

        public void Save()
        {
            // CreateDirectory creates every missing folder in the path and does nothing when the
            // folder already exists, so the first save works on a clean profile.
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            // File.Create replaces any existing file, and unlike Load, this method lets I/O and
            // serialization exceptions reach the caller.
            using (FileStream fs = File.Create(FileName))
                new XmlSerializer(typeof(FriendlyFlickrSettings)).Serialize(fs, this);
        }
    }
}
