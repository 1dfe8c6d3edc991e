// Stand-in for the FlickrNet client together with the Flickr service: every call is answered from the photo store,
// the folder named by the environment variable FLICKR_STORE (store.xml and the picture files beside it).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace FlickrNet
{
    public class Flickr
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly object StoreLock = new object();
        static readonly Random Rnd = new Random();
        // Size labels with the file suffix and longest side; the last one is the uploaded file itself.
        static readonly string[] SizeLabels = { "Square", "Thumbnail", "Small", "Medium", "Large", "Original" };
        static readonly string[] SizeSuffixes = { "_s", "_t", "_m", "", "_b" };
        static readonly int[] SizeSides = { 75, 100, 240, 500, 1024 };
        readonly string store;

        public Flickr(string apiKey, string sharedSecret) : this(apiKey, sharedSecret, null) { }

        /// <summary>
        /// The apiKey and sharedSecret arguments are ignored in this stub. No key is checked and no
        /// request is signed, unlike FlickrNet, which signs its calls with the shared secret and is
        /// refused by the service when the key is unknown.
        /// </summary>
        public Flickr(string apiKey, string sharedSecret, string token)
        {
            AuthToken = token;
            store = Environment.GetEnvironmentVariable("FLICKR_STORE");
            if (!string.IsNullOrEmpty(store))
                store = Path.GetFullPath(store);
        }

        public string AuthToken { get; set; }

        // ---- sign-in: frobs and tokens are kept in the store's <auth> element ----

        public string AuthGetFrob()
        {
            return Use(true, s => { string frob = NewKey(); Part(s, "auth").Add(new XElement("frob", new XAttribute("perms", "read"), frob)); return frob; });
        }

        /// <summary>
        /// FlickrNet builds the service's sign-in address, carrying the api_key and an api_sig
        /// signature, without making a call. This stub returns a local address with neither, and it
        /// writes the requested perms onto the frob in the store.
        /// </summary>
        public string AuthCalcUrl(string frob, AuthLevel authLevel)
        {
            string perms = authLevel.ToString().ToLowerInvariant();
            Use(true, s => { AuthEntry(s, "frob", frob).SetAttributeValue("perms", perms); return true; });
            return "http://127.0.0.1/services/auth/?perms=" + perms + "&frob=" + frob;
        }

        /// <summary>
        /// The service hands out a token only for a frob that a user has approved at the sign-in
        /// address. Here any frob issued by AuthGetFrob becomes a token at once, with the perms
        /// stored on it.
        /// </summary>
        public Auth AuthGetToken(string frob)
        {
            return Use(true, s =>
            {
                XElement f = AuthEntry(s, "frob", frob);
                f.Remove();
                XElement token = new XElement("token", new XAttribute("perms", A(f, "perms")), NewKey());
                Part(s, "auth").Add(token);
                return ToAuth(s, token);
            });
        }

        public Auth AuthCheckToken(string token)
        {
            return Use(false, s => ToAuth(s, AuthEntry(s, "token", token)));
        }

        // ---- people and contacts ----

        public FoundUser PeopleFindByUsername(string username)
        {
            return FindUser(p => string.Equals(A(p, "name"), username, StringComparison.OrdinalIgnoreCase));
        }

        public FoundUser PeopleFindByEmail(string email)
        {
            return FindUser(p => string.Equals(A(p, "email"), email, StringComparison.OrdinalIgnoreCase));
        }

        public Person PeopleGetInfo(string userId)
        {
            // PhotosUrl is the store folder's file URI, the same for every user, rather than that
            // person's photostream page on the service. BuddyIconUrl is a local file as well.
            return Use(false, s =>
            {
                XElement person = Find(s, "people", userId, "User not found");
                XElement latest = Visible(s, Caller(s)).Where(p => A(p, "owner") == userId).OrderByDescending(p => Date(p, "posted")).FirstOrDefault();
                return new Person { UserName = A(person, "name"), PhotosUrl = new Uri(store).AbsoluteUri, BuddyIconUrl = Icon(person, latest) };
            });
        }

        public Contacts ContactsGetList()
        {
            return Use(false, s =>
            {
                SignedIn(s);
                return new Contacts
                {
                    ContactCollection = Part(s, "contacts").Elements("contact").Select(c => new Contact
                    { UserId = A(c, "id"), UserName = UserName(s, A(c, "id")), IsFriend = N(c, "friend"), IsFamily = N(c, "family") }).ToArray()
                };
            });
        }

        // ---- photo lists ----

        public Photos PhotosSearch(PhotoSearchOptions options)
        {
            return Use(false, s =>
            {
                string caller = Caller(s);
                string[] tags = (options.Tags ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Clean).ToArray();
                IEnumerable<XElement> found = Visible(s, caller).Where(p => (string.IsNullOrEmpty(options.UserId) || A(p, "owner") == options.UserId)
                    && (A(p, "owner") == caller || N(p, "hidden") != (int)HiddenFromSearch.Hidden)
                    && (tags.Length == 0 || Tags(p).Select(Clean).Intersect(tags).Any()));
                return Page(s, Sort(s, found, options.SortOrder, tags), options.Page, options.PerPage, options.Extras);
            });
        }

        // The newest photos of the signed-in user's contacts, at most count of them, as one page.
        public Photos PhotosGetContactsPhotos(int count)
        {
            // The count goes straight into the page size. The service's defaults are ignored: it
            // gives 10 photos when count is not passed and never more than 50. Here a count of 0
            // or less gives up to 100.
            return Use(false, s =>
            {
                HashSet<string> contacts = new HashSet<string>(Part(s, "contacts").Elements("contact").Select(c => A(c, "id")));
                Photos r = Page(s, Visible(s, SignedIn(s)).Where(p => contacts.Contains(A(p, "owner"))).OrderByDescending(p => Date(p, "posted")), 1, count, 0);
                r.TotalPhotos = r.PhotoCollection.Length;
                r.TotalPages = 1;
                return r;
            });
        }

        // The user's favourites, the latest marked first.
        public Photos FavoritesGetList(string userId, int perPage, int page)
        {
            return Use(false, s =>
            {
                string caller = Caller(s);
                if (string.IsNullOrEmpty(userId))
                    userId = SignedIn(s);
                IEnumerable<XElement> faves = Part(s, "favorites").Elements("fave").Where(f => A(f, "user") == userId).Reverse()
                    .Select(f => Visible(s, caller).FirstOrDefault(p => A(p, "id") == A(f, "photo"))).Where(p => p != null);
                return Page(s, faves, page, perPage, 0);
            });
        }

        // ---- sets ----

        public Photosets PhotosetsGetList(string userId)
        {
            return Use(false, s =>
            {
                string caller = Caller(s);
                if (string.IsNullOrEmpty(userId))
                    userId = SignedIn(s);
                return new Photosets { PhotosetCollection = Part(s, "sets").Elements("set").Where(e => A(e, "owner") == userId).Select(e => ToSet(s, e, caller)).ToArray() };
            });
        }

        public Photoset PhotosetsGetPhotos(string photosetId, PhotoSearchExtras extras, PrivacyFilter privacyFilter, int page, int perPage)
        {
            return Use(false, s =>
            {
                string caller = Caller(s);
                XElement set = Find(s, "sets", photosetId, "Photoset not found");
                Photoset r = ToSet(s, set, caller);
                r.PhotoCollection = Page(s, Listed(s, set.Elements("photo"), caller), page, perPage <= 0 ? 500 : perPage, extras).PhotoCollection;
                return r;
            });
        }

        public Photoset PhotosetsCreate(string title, string description, string primaryPhotoId)
        {
            return Use(true, s =>
            {
                string caller = SignedIn(s);
                Own(s, primaryPhotoId);
                XElement set = new XElement("set", new XAttribute("id", NewId(s, "sets")), new XAttribute("owner", caller), new XAttribute("title", title ?? ""),
                    new XAttribute("description", description ?? ""), new XAttribute("primary", primaryPhotoId), new XElement("photo", new XAttribute("id", primaryPhotoId)));
                Part(s, "sets").Add(set);
                return ToSet(s, set, caller);
            });
        }

        public void PhotosetsAddPhoto(string photosetId, string photoId)
        {
            Use(true, s =>
            {
                XElement set = Find(s, "sets", photosetId, "Photoset not found");
                if (A(set, "owner") != SignedIn(s))
                    throw new FlickrException("Permission denied");
                Own(s, photoId);
                if (set.Elements("photo").Any(e => A(e, "id") == photoId))
                    throw new FlickrException("Photo already in set");
                set.Add(new XElement("photo", new XAttribute("id", photoId)));
                return true;
            });
        }

        // ---- one photo ----

        public PhotoPermissions PhotosGetPerms(string photoId)
        {
            return Use(false, s =>
            {
                XElement p = Seen(s, photoId);
                return new PhotoPermissions { IsPublic = N(p, "public") == 1, IsFriend = N(p, "friend") == 1, IsFamily = N(p, "family") == 1 };
            });
        }

        public PhotoInfo PhotosGetInfo(string photoId, string secret)
        {
            return Use(false, s =>
            {
                XElement p = Seen(s, photoId);
                if (!string.IsNullOrEmpty(secret) && secret != A(p, "secret"))
                    throw new FlickrException("Photo not found");
                return new PhotoInfo
                {
                    PhotoId = photoId, Title = A(p, "title"), Description = A(p, "description"), WebUrl = SizeUrl(p, 5),
                    Owner = new PhotoInfoOwner { UserName = UserName(s, A(p, "owner")) },
                    Dates = new PhotoDates { TakenDate = Date(p, "taken"), PostedDate = Date(p, "posted"), raw_lastupdate = A(p, "lastupdate") },
                    Location = A(p, "lat") == "" ? null : new PhotoLocation { Latitude = D(p, "lat"), Longitude = D(p, "lon"), Accuracy = N(p, "accuracy") },
                    Tags = new PhotoInfoTags { TagCollection = Tags(p).Select(t => new PhotoInfoTag { TagText = t }).ToArray() }
                };
            });
        }

        public Sizes PhotosGetSizes(string photoId)
        {
            return Use(false, s =>
            {
                XElement p = Seen(s, photoId);
                return new Sizes { SizeCollection = Enumerable.Range(0, 6).Where(i => File.Exists(SizeFile(p, i))).Select(i => new Size { Label = SizeLabels[i], Source = SizeUrl(p, i) }).ToArray() };
            });
        }

        // The EXIF and GPS tags of the stored original, under MetadataExtractor's tag names (e.g. "Date/Time Original")
        // except these, which the service labels its own way.
        static readonly Dictionary<string, string> ExifLabels = new Dictionary<string, string> { { "Date/Time", "Date and Time" }, { "ISO Speed Ratings", "ISO Speed" },
            { "F-Number", "Aperture" }, { "Exposure Bias Value", "Exposure Bias" }, { "Exposure Time", "Exposure" }, { "GPS Altitude", "Altitude" } };

        public ExifPhoto PhotosGetExif(string photoId)
        {
            string file = Use(false, s => SizeFile(Seen(s, photoId), 5));
            List<ExifTag> tags = new List<ExifTag>();
            foreach (MetadataExtractor.Directory d in ImageMetadataReader.ReadMetadata(file))
                if ((d is ExifDirectoryBase && !(d is ExifThumbnailDirectory)) || d is GpsDirectory)
                    tags.AddRange(d.Tags.Select(t => new ExifTag { Label = ExifLabels.ContainsKey(t.Name) ? ExifLabels[t.Name] : t.Name, Raw = t.Description }));
            return new ExifPhoto { ExifTagCollection = tags.ToArray() };
        }

        public AllContexts PhotosGetAllContexts(string photoId)
        {
            return Use(false, s =>
            {
                Seen(s, photoId);
                return new AllContexts
                {
                    Sets = Part(s, "sets").Elements("set").Where(e => e.Elements("photo").Any(x => A(x, "id") == photoId))
                        .Select(e => new ContextSet { PhotosetId = A(e, "id"), Title = A(e, "title") }).ToArray()
                };
            });
        }

        public void PhotosDelete(string photoId)
        {
            List<string> files = Use(true, s =>
            {
                XElement p = Own(s, photoId);
                List<string> all = Enumerable.Range(0, 6).Select(i => SizeFile(p, i)).ToList();
                // Set members and pool entries are <photo id> elements too.
                s.Descendants("photo").Where(e => A(e, "id") == photoId).Remove();
                Part(s, "favorites").Elements("fave").Where(f => A(f, "photo") == photoId).Remove();
                foreach (XElement set in Part(s, "sets").Elements("set").Where(e => A(e, "primary") == photoId).ToList())
                {
                    if (set.Element("photo") == null)
                        set.Remove();
                    else
                        set.SetAttributeValue("primary", A(set.Element("photo"), "id"));
                }
                return all;
            });
            foreach (string f in files)
                File.Delete(f);
        }

        // ---- upload and changes by the owner ----

        // Stores the file as the original, makes the smaller sizes from it and returns the new photo's id.
        // Tags are separated by spaces; a tag in double quotes may hold spaces.
        public string UploadPicture(string filename, string title, string description, string tags, bool isPublic, bool isFamily, bool isFriend)
        {
            DateTime taken = DateTime.Now;
            try
            {
                ExifSubIfdDirectory exif = ImageMetadataReader.ReadMetadata(filename).OfType<ExifSubIfdDirectory>().FirstOrDefault();
                DateTime t;
                if (exif != null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out t))
                    taken = t;
            }
            catch (ImageProcessingException)
            {
            }
            return Use(true, s =>
            {
                // Photo ids count up from 1001 and set ids from 5001, each one more than the
                // highest in the store. This differs from the service's own ids, and all smaller
                // sizes are made here during the upload call.
                string id = NewId(s, "photos"), secret = NewKey().Substring(0, 10);
                XElement p = new XElement("photo", new XAttribute("id", id), new XAttribute("secret", secret), new XAttribute("owner", SignedIn(s)),
                    new XAttribute("title", title ?? ""), new XAttribute("description", description ?? ""),
                    new XAttribute("taken", taken.ToString(DateFormat, CultureInfo.InvariantCulture)),
                    new XAttribute("posted", DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture)), new XAttribute("lastupdate", Now()),
                    new XAttribute("public", isPublic ? 1 : 0), new XAttribute("friend", isFriend ? 1 : 0), new XAttribute("family", isFamily ? 1 : 0),
                    new XAttribute("original", id + "_" + secret + "_o" + Path.GetExtension(filename).ToLowerInvariant()),
                    TagElements(tags));
                File.Copy(filename, SizeFile(p, 5));
                using (Image image = Image.FromFile(SizeFile(p, 5)))
                    for (int i = 0; i < 5; i++)
                        SaveSize(image, SizeSides[i], i == 0, SizeFile(p, i));
                Part(s, "photos").Add(p);
                return id;
            });
        }

        public void PhotosSetMeta(string photoId, string title, string description)
        {
            Change(photoId, p => { p.SetAttributeValue("title", title ?? ""); p.SetAttributeValue("description", description ?? ""); });
        }

        // Replaces all tags, written as for UploadPicture.
        public void PhotosSetTags(string photoId, string tags)
        {
            Change(photoId, p => { p.Elements("tag").Remove(); p.Add(TagElements(tags)); });
        }

        public void PhotosSetContentType(string photoId, ContentType contentType)
        {
            Change(photoId, p => p.SetAttributeValue("contenttype", (int)contentType));
        }

        public void PhotosSetSafetyLevel(string photoId, SafetyLevel safetyLevel, HiddenFromSearch hidden)
        {
            Change(photoId, p => { p.SetAttributeValue("safety", (int)safetyLevel); p.SetAttributeValue("hidden", (int)hidden); });
        }

        // Without an accuracy the service records street level (16).
        public void PhotosGeoSetLocation(string photoId, double latitude, double longitude)
        {
            Change(photoId, p =>
            {
                p.SetAttributeValue("lat", latitude.ToString(CultureInfo.InvariantCulture));
                p.SetAttributeValue("lon", longitude.ToString(CultureInfo.InvariantCulture));
                p.SetAttributeValue("accuracy", 16);
            });
        }

        // ---- groups ----

        public MemberGroupInfo[] GroupsPoolsGetGroups()
        {
            return Use(false, s =>
            {
                SignedIn(s);
                return Part(s, "groups").Elements("group").Where(g => N(g, "member") == 1)
                    .Select(g => new MemberGroupInfo { GroupId = A(g, "id"), GroupName = A(g, "name"), NumberOfPhotos = g.Elements("photo").Count() }).ToArray();
            });
        }

        public GroupFullInfo GroupsGetInfo(string groupId)
        {
            return Use(false, s =>
            {
                XElement g = Find(s, "groups", groupId, "Group not found");
                XElement latest = Listed(s, g.Elements("photo").OrderByDescending(e => Date(e, "added")), Caller(s)).FirstOrDefault();
                return new GroupFullInfo { ThrottleInfo = new GroupThrottleInfo { Mode = Throttle(g), Count = N(g, "count") }, GroupIconUrl = Icon(g, latest) };
            });
        }

        // A person's or group's icon: the store's file named by its icon attribute, else the square size of the latest photo.
        Uri Icon(XElement e, XElement latest)
        {
            string icon = A(e, "icon") != "" ? Path.Combine(store, A(e, "icon")) : latest == null ? null : SizeFile(latest, 0);
            return icon == null ? null : new Uri(icon);
        }

        // The group's throttle caps how many photos one member may add per day, week, month or ever.
        public void GroupsPoolsAdd(string photoId, string groupId)
        {
            Use(true, s =>
            {
                string caller = SignedIn(s);
                Own(s, photoId);
                XElement g = Find(s, "groups", groupId, "Group not found");
                if (N(g, "member") != 1)
                    throw new FlickrException("You are not a member of this group");
                if (g.Elements("photo").Any(e => A(e, "id") == photoId))
                    throw new FlickrException("Photo already in pool");
                GroupThrottleMode mode = Throttle(g);
                DateTime since = mode == GroupThrottleMode.PerDay ? DateTime.Now.AddDays(-1) : mode == GroupThrottleMode.PerWeek ? DateTime.Now.AddDays(-7)
                    : mode == GroupThrottleMode.PerMonth ? DateTime.Now.AddMonths(-1) : mode == GroupThrottleMode.Ever ? DateTime.MinValue : DateTime.MaxValue;
                if (since != DateTime.MaxValue && g.Elements("photo").Count(e => A(e, "by") == caller && Date(e, "added") >= since) >= N(g, "count"))
                    throw new FlickrException("Maximum number of photos in group pool");
                g.Add(new XElement("photo", new XAttribute("id", photoId), new XAttribute("by", caller),
                    new XAttribute("added", DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture))));
                return true;
            });
        }

        // ---- the store ----

        T Use<T>(bool save, Func<XElement, T> job)
        {
            if (string.IsNullOrEmpty(store))
                throw new FlickrException("FLICKR_STORE is not set");
            string file = Path.Combine(store, "store.xml");
            lock (StoreLock)
            {
                XDocument doc = XDocument.Load(file);
                T result = job(doc.Root);
                if (save)
                    doc.Save(file);
                return result;
            }
        }

        void Change(string photoId, Action<XElement> change)
        {
            Use(true, s =>
            {
                XElement p = Own(s, photoId);
                change(p);
                p.SetAttributeValue("lastupdate", Math.Max(Now(), L(p, "lastupdate") + 1));
                return true;
            });
        }

        static XElement Part(XElement s, string name)
        {
            if (s.Element(name) == null)
                s.Add(new XElement(name));
            return s.Element(name);
        }

        static XElement Find(XElement s, string part, string id, string error)
        {
            XElement e = Part(s, part).Elements().FirstOrDefault(x => A(x, "id") == id);
            if (e == null)
                throw new FlickrException(error);
            return e;
        }

        static string A(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            return a == null ? "" : a.Value;
        }

        static long L(XElement e, string name)
        {
            long v;
            long.TryParse(A(e, name), out v);
            return v;
        }

        static int N(XElement e, string name)
        {
            return (int)L(e, name);
        }

        static double D(XElement e, string name)
        {
            double v;
            double.TryParse(A(e, name), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
            return v;
        }

        static DateTime Date(XElement e, string name)
        {
            DateTime v;
            DateTime.TryParseExact(A(e, name), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out v);
            return v;
        }

        static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        static string NewKey()
        {
            lock (Rnd)
                return Rnd.Next().ToString("x8") + Rnd.Next().ToString("x8");
        }

        static string NewId(XElement s, string part)
        {
            return (Part(s, part).Elements().Select(e => L(e, "id")).DefaultIfEmpty(part == "sets" ? 5000 : 1000).Max() + 1).ToString();
        }

        static IEnumerable<string> Tags(XElement p)
        {
            return p.Elements("tag").Select(t => t.Value);
        }

        static IEnumerable<XElement> TagElements(string tags)
        {
            return Regex.Matches(tags ?? "", "\"([^\"]+)\"|(\\S+)").Cast<Match>().Select(m => new XElement("tag", m.Groups[1].Success ? m.Groups[1].Value : m.Value)).ToList();
        }

        static string Clean(string tag)
        {
            return new string(tag.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
        }

        static string UserName(XElement s, string userId)
        {
            XElement p = Part(s, "people").Elements("person").FirstOrDefault(e => A(e, "id") == userId);
            return p == null ? "" : A(p, "name");
        }

        static GroupThrottleMode Throttle(XElement g)
        {
            GroupThrottleMode mode;
            Enum.TryParse(A(g, "throttle"), true, out mode);
            return mode;
        }

        // ---- sign-in state ----

        static XElement AuthEntry(XElement s, string kind, string value)
        {
            XElement e = Part(s, "auth").Elements(kind).FirstOrDefault(x => x.Value == value);
            if (e == null)
                throw new FlickrException("Invalid " + kind);
            return e;
        }

        static Auth ToAuth(XElement s, XElement token)
        {
            AuthLevel level;
            Enum.TryParse(A(token, "perms"), true, out level);
            string id = A(Part(s, "account"), "id");
            return new Auth { Token = token.Value, Permissions = level, User = new FoundUser { UserId = id, Username = UserName(s, id) } };
        }

        // The account's id when this client holds a token the store issued, otherwise null.
        string Caller(XElement s)
        {
            return AuthToken != null && Part(s, "auth").Elements("token").Any(t => t.Value == AuthToken) ? A(Part(s, "account"), "id") : null;
        }

        string SignedIn(XElement s)
        {
            string caller = Caller(s);
            if (caller == null)
                throw new FlickrException("Insufficient permissions");
            return caller;
        }

        FoundUser FindUser(Func<XElement, bool> match)
        {
            return Use(false, s =>
            {
                XElement p = Part(s, "people").Elements("person").FirstOrDefault(match);
                if (p == null)
                    throw new FlickrException("User not found");
                return new FoundUser { UserId = A(p, "id"), Username = A(p, "name") };
            });
        }

        // ---- photos as the caller sees them ----

        // Everybody sees public photos; the signed-in account sees its own photos too.
        static IEnumerable<XElement> Visible(XElement s, string caller)
        {
            return Part(s, "photos").Elements("photo").Where(p => N(p, "public") == 1 || (caller != null && A(p, "owner") == caller));
        }

        XElement Seen(XElement s, string photoId)
        {
            XElement p = Visible(s, Caller(s)).FirstOrDefault(e => A(e, "id") == photoId);
            if (p == null)
                throw new FlickrException("Photo not found");
            return p;
        }

        XElement Own(XElement s, string photoId)
        {
            XElement p = Find(s, "photos", photoId, "Photo not found");
            if (A(p, "owner") != SignedIn(s))
                throw new FlickrException("Permission denied");
            return p;
        }

        // Interestingness is how often a photo was marked a favourite; relevance is how many searched tags it has.
        static IEnumerable<XElement> Sort(XElement s, IEnumerable<XElement> list, PhotoSearchSortOrder order, string[] tags)
        {
            Func<XElement, int> faves = p => Part(s, "favorites").Elements("fave").Count(f => A(f, "photo") == A(p, "id"));
            switch (order)
            {
                case PhotoSearchSortOrder.DatePostedAscending: return list.OrderBy(p => Date(p, "posted"));
                case PhotoSearchSortOrder.DateTakenAscending: return list.OrderBy(p => Date(p, "taken"));
                case PhotoSearchSortOrder.DateTakenDescending: return list.OrderByDescending(p => Date(p, "taken"));
                case PhotoSearchSortOrder.InterestingnessAscending: return list.OrderBy(faves);
                case PhotoSearchSortOrder.InterestingnessDescending: return list.OrderByDescending(faves);
                case PhotoSearchSortOrder.Relevance: return list.OrderByDescending(p => Tags(p).Select(Clean).Intersect(tags).Count()).ThenByDescending(p => Date(p, "posted"));
                default: return list.OrderByDescending(p => Date(p, "posted"));
            }
        }

        // Pages count from 1; without a page size a page holds 100 photos.
        Photos Page(XElement s, IEnumerable<XElement> list, int page, int perPage, PhotoSearchExtras extras)
        {
            List<XElement> all = list.ToList();
            perPage = perPage <= 0 ? 100 : perPage;
            return new Photos
            {
                TotalPhotos = all.Count, TotalPages = (all.Count + perPage - 1) / perPage,
                PhotoCollection = all.Skip((Math.Max(page, 1) - 1) * perPage).Take(perPage).Select(p => ToPhoto(s, p, extras)).ToArray()
            };
        }

        // The last-update stamp is given only when the LastUpdated extra is asked for.
        Photo ToPhoto(XElement s, XElement p, PhotoSearchExtras extras)
        {
            return new Photo
            {
                PhotoId = A(p, "id"), Secret = A(p, "secret"), OwnerName = UserName(s, A(p, "owner")), Title = A(p, "title"),
                WebUrl = SizeUrl(p, 5), CleanTags = string.Join(" ", Tags(p).Select(Clean)),
                lastupdate_raw = (extras & PhotoSearchExtras.LastUpdated) != 0 ? A(p, "lastupdate") : null,
                SquareThumbnailUrl = SizeUrl(p, 0), ThumbnailUrl = SizeUrl(p, 1), SmallUrl = SizeUrl(p, 2), MediumUrl = SizeUrl(p, 3), LargeUrl = SizeUrl(p, 4), OriginalUrl = SizeUrl(p, 5),
                DateTaken = Date(p, "taken"), DateUploaded = Date(p, "posted"), Latitude = D(p, "lat"), Longitude = D(p, "lon"), Accuracy = N(p, "accuracy"),
                IsPublic = N(p, "public"), IsFriend = N(p, "friend"), IsFamily = N(p, "family")
            };
        }

        // The visible photos that a set's or a group's photo elements name, in their order.
        IEnumerable<XElement> Listed(XElement s, IEnumerable<XElement> members, string caller)
        {
            return members.Select(e => Visible(s, caller).FirstOrDefault(p => A(p, "id") == A(e, "id"))).Where(p => p != null);
        }

        Photoset ToSet(XElement s, XElement set, string caller)
        {
            XElement primary = Part(s, "photos").Elements("photo").FirstOrDefault(p => A(p, "id") == A(set, "primary"));
            return new Photoset
            {
                PhotosetId = A(set, "id"), Title = A(set, "title"), Description = A(set, "description"), 
                NumberOfPhotos = Listed(s, set.Elements("photo"), caller).Count(), PhotosetSquareThumbnailUrl = primary == null ? null : SizeUrl(primary, 0)
            };
        }

        // ---- picture files: <id>_<secret><suffix>.jpg beside store.xml, the original as uploaded ----

        string SizeFile(XElement p, int size)
        {
            return Path.Combine(store, size == 5 ? A(p, "original") : A(p, "id") + "_" + A(p, "secret") + SizeSuffixes[size] + ".jpg");
        }

        /// <summary>
        /// Addresses are file URIs into the store, unlike the service's http addresses on its
        /// static image servers. A size whose file is missing gives null.
        /// </summary>
        string SizeUrl(XElement p, int size)
        {
            string file = SizeFile(p, size);
            return File.Exists(file) ? new Uri(file).AbsoluteUri : null;
        }

        // The square size is the centre square; the others keep the shape. Nothing is enlarged.
        static void SaveSize(Image image, int side, bool square, string file)
        {
            int min = Math.Min(image.Width, image.Height);
            Rectangle from = square ? new Rectangle((image.Width - min) / 2, (image.Height - min) / 2, min, min) : new Rectangle(0, 0, image.Width, image.Height);
            double scale = Math.Min(1.0, (double)side / Math.Max(from.Width, from.Height));
            using (Bitmap bitmap = new Bitmap(Math.Max(1, (int)Math.Round(from.Width * scale)), Math.Max(1, (int)Math.Round(from.Height * scale))))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), from, GraphicsUnit.Pixel);
                }
                bitmap.Save(file, ImageFormat.Jpeg);
            }
        }
    }
}
