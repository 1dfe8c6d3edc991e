// Stand-in for the FlickrNet library's result and option types (the library isn't served); only what the callers use.
using System;

namespace FlickrNet
{
    public class FlickrException : Exception
    {
        public FlickrException(string message) : base(message) { }
    }

    public enum AuthLevel { None, Read, Write, Delete }
    public enum ContentType { Photo = 1, Screenshot = 2, Other = 3 }
    public enum SafetyLevel { Safe = 1, Moderate = 2, Restricted = 3 }
    public enum HiddenFromSearch { Visible = 1, Hidden = 2 }
    public enum GroupThrottleMode { None, PerDay, PerWeek, PerMonth, Ever, Unlimited }
    public enum PrivacyFilter { None }
    public enum PhotoSearchSortOrder { None, DatePostedAscending, DatePostedDescending, DateTakenAscending, DateTakenDescending, InterestingnessAscending, InterestingnessDescending, Relevance }

    [Flags]
    public enum PhotoSearchExtras
    {
        License = 1, DateUploaded = 2, DateTaken = 4, OwnerName = 8, IconServer = 16, OriginalFormat = 32,
        LastUpdated = 64, Geo = 128, Tags = 256, MachineTags = 512, All = 1023
    }

    public class FoundUser { public string UserId; public string Username; }

    public class Auth { public string Token; public AuthLevel Permissions; public FoundUser User; }

    public class Person { public string UserName; public string PhotosUrl; public Uri BuddyIconUrl; }

    public class Contact { public string UserId; public string UserName; public int IsFriend; public int IsFamily; }

    public class Contacts { public Contact[] ContactCollection; }

    public class Photo
    {
        public string PhotoId, Secret, OwnerName, Title, WebUrl, CleanTags, lastupdate_raw;
        public string SquareThumbnailUrl, ThumbnailUrl, SmallUrl, MediumUrl, LargeUrl, OriginalUrl;
        public DateTime DateTaken, DateUploaded;
        public double Latitude, Longitude;
        public int Accuracy, IsPublic, IsFriend, IsFamily;
    }

    public class Photos { public Photo[] PhotoCollection; public long TotalPhotos; public long TotalPages; }

    public class Photoset
    {
        public string PhotosetId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int NumberOfPhotos { get; set; }
        public string PhotosetSquareThumbnailUrl { get; set; }
        public Photo[] PhotoCollection { get; set; }
    }

    public class Photosets { public Photoset[] PhotosetCollection; }

    public class PhotoSearchOptions
    {
        public string UserId { get; set; }
        public string Tags { get; set; }
        public int Page { get; set; }
        public int PerPage { get; set; }
        public PhotoSearchExtras Extras { get; set; }
        public PrivacyFilter PrivacyFilter { get; set; }
        public PhotoSearchSortOrder SortOrder { get; set; }
    }

    public class PhotoPermissions { public bool IsPublic, IsFamily, IsFriend; }

    public class PhotoInfoOwner { public string UserName; }
    public class PhotoDates { public DateTime TakenDate, PostedDate; public string raw_lastupdate; }
    public class PhotoLocation { public double Latitude, Longitude; public int Accuracy; }
    public class PhotoInfoTag { public string TagText; }
    public class PhotoInfoTags { public PhotoInfoTag[] TagCollection; }

    public class PhotoInfo
    {
        public string PhotoId, Title, Description, WebUrl;
        public PhotoInfoOwner Owner;
        public PhotoDates Dates;
        public PhotoLocation Location;  // null when the photo has no location
        public PhotoInfoTags Tags;
    }

    public class Size { public string Label, Source; }
    public class Sizes { public Size[] SizeCollection; }

    // Label is the tag name the service shows (see Flickr.PhotosGetExif), Raw its value as text.
    public class ExifTag { public string Label, Raw; }
    public class ExifPhoto { public ExifTag[] ExifTagCollection; }

    public class ContextSet { public string PhotosetId, Title; }
    public class AllContexts { public ContextSet[] Sets; }

    public class MemberGroupInfo
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public int NumberOfPhotos { get; set; }
    }

    public class GroupThrottleInfo { public GroupThrottleMode Mode { get; set; } public int Count { get; set; } }

    public class GroupFullInfo
    {
        public GroupThrottleInfo ThrottleInfo { get; set; }
        public Uri GroupIconUrl { get; set; }
    }
}
