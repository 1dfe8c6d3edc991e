/*
 * Enumerations for photo sizes, background jobs and search, sort and display choices, and the
 * delegate types the forms and controls use for their events. Each enumeration numbers its members
 * from zero in the order written.
 */
namespace WindowsLiveWriter.Friendly.Flickr
{
    // Several names spell one value (the code uses both spellings); the aliases come last so they
    // don't shift the numbering.
    public enum PhotoSizeType { Square, Thumbnail, Small, Medium, Large, Original, SquareThumbnail = Square }

    public enum BackgroundState
    {
        CheckVersion, DeletePicture, GetUserInfo, GetContactList, DownloadContactImage, GetSetList, GetContactSetList,
        DownloadSetImage, SearchPhoto, SearchContactNewPhoto, SearchFavorites, SerachSet, DownloadImage, DownloadPicture,
        LoadImageFromDisk,
        /// <summary>
        /// Both aliases equal CheckVersion (0), so a switch can hold a case for only one of the
        /// three names.
        /// </summary>
        CHECK_VERSION = CheckVersion, CheckForUpdateNewVersion = CheckVersion
    }

    /// <summary>
    /// Anyone is the same value as AnyUser (0), and Contacts stays 2.
    /// </summary>
    public enum SearchUploadedType { AnyUser, Username, Contacts, Anyone = AnyUser }

    /// <summary>
    /// AllImages is the same value as Recent (0).
    /// </summary>
    public enum SearchType { Recent, Photoset, Tag, Favorites, AllImages = Recent }

    /// <summary>In the order of comboBox6's items.</summary>
    public enum SortType { None, DatePostedAsc, DatePostedDesc, DateTakenAsc, DateTakenDesc, InterestingnessAsc, InterestingnessDesc, Relevance }

    /// <summary>In the order of comboBox2's items.</summary>
    public enum Alignment { None, Left, Right, TextTop, Middle, Bottom, Baseline }

    public enum DisplayType { AnyUser, ByUser, FileOnDisk }

    public enum PictureSortType { TakenTimeAsc, TakenTimeDesc, FileNameAsc, FileNameDesc }

    public enum DownloadOwnerType { None, AllUser, UserName, Contact, ContactNewPhotos }

    public enum DownloadPhotoType { None, Tags, AllPhotos, PhotoSet, Favorite }

    public delegate string CreateHtmlHandler(BrowerPhotoFrm sender, PhotoSizeType size);
    public delegate void GroupsCheckChangeHandler(GroupsFrm sender, bool selected);
    public delegate void SelectedChangeHandler();
    public delegate void DragDropHandler(object sender);
    public delegate void DownloadPictureHandler(PhotoSizeType size);
    public delegate void CopyPictureUrlHandler(PhotoSizeType size);
    public delegate void BrowerPictureHandler(FFPhoto photo);
    public delegate void DeletePhotoFromFlickrServerHandler();
    public delegate void RemovePhotoFromListHandler();
    public delegate void AddPhotoFileHandler();
    /// <summary>
    /// Takes no sender, so a handler cannot tell which pane raised it.
    /// </summary>
    public delegate void CloseEditorFrmHandler();
}
