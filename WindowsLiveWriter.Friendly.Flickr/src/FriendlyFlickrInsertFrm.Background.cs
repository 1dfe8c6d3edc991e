/*
 * Fetches photo details from Flickr through FlickrNet, caches them per photo, and runs the form's
 * network requests on background workers. GetFilckrPhotoInfo opens a cache record named from the
 * photo's id and secret and compares its stored last-update stamp with the one on the listed
 * photo. When they differ it fetches everything anew; otherwise it upgrades an older record step
 * by step up to version 3, then refreshes the photo's thumbnail control. CreateBackgroundAction
 * starts one BackgroundWorker per request, and backgroundAction_DoWork branches on the request's
 * state and hands each result back through ReportProgress. The search branches share the mySearch*
 * fields with the form, and a newer search ends an older one's loop by replacing mySearchHashCode.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using FlickrNet;

namespace WindowsLiveWriter.Friendly.Flickr
{
    public partial class FriendlyFlickrInsertFrm : Form
    {
        /// <summary>
        /// Convenience overload that asks for details, EXIF and set membership together. Only this
        /// combination lets the full-refresh path below stamp the record as version 3 and call
        /// Close.
        /// </summary>
        public static void GetFilckrPhotoInfo(FFPhoto ff_photo)
        {
            GetFilckrPhotoInfo(ff_photo, true, true, true);
        }

        /// <summary>
        /// The three flags matter only when the cache is stale. Permissions are fetched whether or
        /// not any flag is set. Any exception in the main body is swallowed, and the GPX icon step
        /// at the end runs anyway.
        /// </summary>
        public static void GetFilckrPhotoInfo(FFPhoto ff_photo, bool download_information, bool download_exif, bool download_set)
        {
            // With no Flickr photo there is nothing to look up, so the method returns before the
            // GPX icon step.
            if (ff_photo.Photo == null)
                return;

            try
            {
                // The cache name joins photo id, an underscore, the secret and "_t.xml". For
                // example, id 123 with secret abc gives "123_abc_t.xml". A photo whose secret
                // changes therefore gets a fresh record with an empty stamp.
                ff_photo.PhotoInfo = new PhotoInfoFile(ff_photo.Photo.PhotoId + "_" + ff_photo.Photo.Secret + "_t.xml");

                // When the listing carries lastupdate_raw, any difference from the cached stamp
                // forces a full refresh. When it does not, only an empty cached stamp does,
                // meaning a new record or one cleared after a failed fetch.
                bool needsUpdate = false;
                if (ff_photo.Photo.lastupdate_raw != null)
                {
                    if (ff_photo.PhotoInfo.lastupdate_raw != ff_photo.Photo.lastupdate_raw)
                        needsUpdate = true;
                }
                else
                {
                    // Without a stamp from the listing, a record that already holds one is taken
                    // as current, and the upgrade chain below runs instead.
                    if (ff_photo.PhotoInfo.lastupdate_raw == string.Empty)
                        needsUpdate = true;
                }

                if (needsUpdate)
                {
                    // Permissions are read first and apart from the flags. They are stored as 1 or
                    // 0, and the version 0 upgrade reads -1 as "not yet known".
                    FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                    PhotoPermissions perms = f.PhotosGetPerms(ff_photo.Photo.PhotoId);
                    ff_photo.PhotoInfo.Public = perms.IsPublic? 1 : 0;
                    ff_photo.PhotoInfo.Family = perms.IsFamily ? 1 : 0;
                    ff_photo.PhotoInfo.Friend = perms.IsFriend ? 1 : 0;
                    if (download_information)
                    {
                        try
                        {
                            PhotoInfo info = f.PhotosGetInfo(ff_photo.Photo.PhotoId, ff_photo.Photo.Secret);
                            // The listing's own stamp is stored when present, so the comparison at
                            // the top matches it exactly on the next load. Otherwise the raw
                            // last-update value from the info reply is used.
                            if (ff_photo.Photo.lastupdate_raw != null)
                            {
                                ff_photo.PhotoInfo.lastupdate_raw = ff_photo.Photo.lastupdate_raw;
                            }
                            else
                            {
                                ff_photo.PhotoInfo.lastupdate_raw = info.Dates.raw_lastupdate.ToString();
                            }
                            ff_photo.PhotoInfo.Description = info.Description;
                            ff_photo.PhotoInfo.OwnerName = info.Owner.UserName;
                            ff_photo.PhotoInfo.WebUrl = info.WebUrl;
                            ff_photo.PhotoInfo.Title = info.Title;

                            // A coordinate or accuracy of zero counts as absent and leaves the
                            // cached field unchanged. A reply with no location clears all three
                            // fields, which later switches the GPX icon off.
                            if (info.Location != null)
                            {
                                if (info.Location.Accuracy != 0)
                                    ff_photo.PhotoInfo.Accuracy = info.Location.Accuracy.ToString();
                                if (info.Location.Latitude != 0)
                                    ff_photo.PhotoInfo.Latitude = info.Location.Latitude.ToString();
                                if (info.Location.Longitude != 0)
                                    ff_photo.PhotoInfo.Longitude = info.Location.Longitude.ToString();
                            }
                            else
                            {
                                ff_photo.PhotoInfo.Accuracy = string.Empty;
                                ff_photo.PhotoInfo.Latitude = string.Empty;
                                ff_photo.PhotoInfo.Longitude = string.Empty;
                            }

                            // Short date and time strings follow the current culture, so the
                            // cached text depends on the machine that wrote it.
                            ff_photo.PhotoInfo.DateTaken_Date = info.Dates.TakenDate.ToShortDateString();
                            ff_photo.PhotoInfo.DateTaken_Time = info.Dates.TakenDate.ToShortTimeString();
                            ff_photo.PhotoInfo.DateUploaded_Date = info.Dates.PostedDate.ToShortDateString();
                            ff_photo.PhotoInfo.DateUploaded_Time = info.Dates.PostedDate.ToShortTimeString();

                            // Tags are joined with ";;;". For example, tags a, b and c become
                            // "a;;;b;;;c", and a photo with no tags stores an empty string.
                            string tag_string = "";
                            foreach (PhotoInfoTag tag in info.Tags.TagCollection)
                            {
                                if (tag_string == "")
                                    tag_string = tag.TagText;
                                else
                                    tag_string = string.Format("{0};;;{1}", tag_string, tag.TagText);
                            }
                            ff_photo.PhotoInfo.Tag = tag_string;

                            // Every size URL starts at the error placeholder, so any size missing
                            // from the sizes reply keeps it. The loop below overwrites only the
                            // sizes it finds.
                            ff_photo.PhotoInfo.SquareUrl = StaticParameter.ErrorPhotoUrl;
                            ff_photo.PhotoInfo.ThumbnailUrl = StaticParameter.ErrorPhotoUrl;
                            ff_photo.PhotoInfo.SmallUrl = StaticParameter.ErrorPhotoUrl;
                            ff_photo.PhotoInfo.MediumUrl = StaticParameter.ErrorPhotoUrl;
                            ff_photo.PhotoInfo.LargeUrl = StaticParameter.ErrorPhotoUrl;
                            ff_photo.PhotoInfo.OriginalUrl = StaticParameter.ErrorPhotoUrl;

                            Sizes sizes = f.PhotosGetSizes(info.PhotoId);
                            // Labels are compared upper-cased, so "Medium" and "MEDIUM" both
                            // match. The checks are independent ifs, and a label matching none of
                            // them is ignored.
                            foreach (FlickrNet.Size size in sizes.SizeCollection)
                            {
                                if (size.Label.ToUpper() == "SQUARE")
                                    ff_photo.PhotoInfo.SquareUrl = size.Source;
                                if (size.Label.ToUpper() == "THUMBNAIL")
                                    ff_photo.PhotoInfo.ThumbnailUrl = size.Source;
                                if (size.Label.ToUpper() == "SMALL")
                                    ff_photo.PhotoInfo.SmallUrl = size.Source;
                                if (size.Label.ToUpper() == "MEDIUM")
                                    ff_photo.PhotoInfo.MediumUrl = size.Source;
                                if (size.Label.ToUpper() == "LARGE")
                                    ff_photo.PhotoInfo.LargeUrl = size.Source;
                                if (size.Label.ToUpper() == "ORIGINAL")
                                    ff_photo.PhotoInfo.OriginalUrl = size.Source;
                            }
                            // When the sizes reply has no medium entry, the medium URL of the
                            // listed photo is used instead of the placeholder.
                            if (ff_photo.PhotoInfo.MediumUrl == StaticParameter.ErrorPhotoUrl)
                            {
                                ff_photo.PhotoInfo.MediumUrl = ff_photo.Photo.MediumUrl;
                            }
                        }
                        catch
                        {
                            // A failure after the stamp was stored (e.g. of the sizes request)
                            // clears it again, so the next load fetches the details anew.
                            ff_photo.PhotoInfo.lastupdate_raw = string.Empty;
                        }
                    }
                    // EXIF errors are swallowed, so a photo without EXIF keeps whatever values the
                    // record already had. Each field is looked up by its EXIF label text.
                    if (download_exif)
                    {
                        try
                        {
                            ExifPhoto exif = f.PhotosGetExif(ff_photo.Photo.PhotoId);
                            ff_photo.PhotoInfo.Model = FriendlyFlickr.GetExifString(exif, "Model");
                            ff_photo.PhotoInfo.Make = FriendlyFlickr.GetExifString(exif, "Make");
                            ff_photo.PhotoInfo.Software = FriendlyFlickr.GetExifString(exif, "Software");
                            ff_photo.PhotoInfo.DateTime = FriendlyFlickr.GetExifString(exif, "Date and Time");
                            ff_photo.PhotoInfo.ISO_Speed = FriendlyFlickr.GetExifString(exif, "ISO Speed");
                            ff_photo.PhotoInfo.Focal_Length = FriendlyFlickr.GetExifString(exif, "Focal Length");
                            ff_photo.PhotoInfo.Aperture = FriendlyFlickr.GetExifString(exif, "Aperture");
                            ff_photo.PhotoInfo.Exposure_Bias = FriendlyFlickr.GetExifString(exif, "Exposure Bias");
                            ff_photo.PhotoInfo.Exposure = FriendlyFlickr.GetExifString(exif, "Exposure");
                            ff_photo.PhotoInfo.Altitude = FriendlyFlickr.GetExifString(exif, "Altitude");
                        }
                        catch
                        {
                        }
                    }
                    // This block has no try of its own. A failure here jumps to the outer catch,
                    // which skips the version stamp, Close and the thumbnail refresh.
                    if (download_set)
                    {
                        // The first set is written as "id[:::Parameter:::]title", and each later
                        // one is prefixed with "[:::SetParameter:::]". For example, sets (1, A)
                        // and (2, B) give
                        // "1[:::Parameter:::]A[:::SetParameter:::]2[:::Parameter:::]B". No sets
                        // gives an empty string.
                        StringBuilder setString = new StringBuilder();
                        AllContexts sets = f.PhotosGetAllContexts(ff_photo.Photo.PhotoId);
                        foreach (ContextSet set in sets.Sets)
                        {
                            if (setString.Length == 0)
                                setString.Append(String.Format("{0}[:::Parameter:::]{1}", set.PhotosetId, set.Title));
                            else
                                setString.Append(String.Format("[:::SetParameter:::]{0}[:::Parameter:::]{1}", set.PhotosetId, set.Title));
                        }
                        ff_photo.PhotoInfo.Set = setString.ToString();
                    }
                    // Only a refresh with all three flags set marks the record as version 3 and
                    // calls Close. A partial refresh, as the summary-list settings can request,
                    // does neither in this method.
                    if (download_information)
                    {
                        if (download_exif)
                        {
                            if (download_set)
                            {
                                ff_photo.PhotoInfo.Version = 3;
                                ff_photo.PhotoInfo.Close();

                                if (ff_photo.PhotoFrm != null)
                                {
                                    ff_photo.PhotoFrm.SetToolTip();
                                }
                            }
                        }
                    }
                    // The photo changed online, so its cached thumbnail file is deleted before the
                    // control reloads the image. A failed delete is ignored.
                    if (ff_photo.PhotoFrm != null)
                    {
                        String fullname = FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(ff_photo.ThumbnailUrl));
                        if (File.Exists(fullname))
                        {
                            try
                            {
                                File.Delete(fullname);
                            }
                            catch
                            {
                            }
                        }
                        // Without a proxy, the control is given the URL to load itself. With a
                        // proxy, the bitmap is downloaded on this thread through "host:port" and
                        // handed over ready-made.
                        if (!FriendlyFlickr.Settings.UsesProxy)
                        {
                            ff_photo.PhotoFrm.SetPictureImageUrl(ff_photo.ThumbnailUrl);
                        }
                        else
                        {
                            ff_photo.PhotoFrm.SetPictureImage(new BitmapDownloader(ff_photo.ThumbnailUrl, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload());
                        }
                        ff_photo.PhotoFrm.SetToolTip();
                    }
                }
                else
                {
                    // The cache is current here, so older records are upgraded in place. The
                    // version checks are separate ifs, so a version 0 record passes through all
                    // three steps in one call: sizes, title and location (0 to 1), sets (1 to 2),
                    // then permissions (2 to 3).
                    if (ff_photo.PhotoInfo.Version == 0)
                    {
                        // Version 0 records take the web URL and title from the listed photo
                        // rather than from an API call.
                        if (ff_photo.PhotoInfo.WebUrl != ff_photo.Photo.WebUrl)
                        {
                            ff_photo.PhotoInfo.WebUrl = ff_photo.Photo.WebUrl;
                        }
                        if (ff_photo.PhotoInfo.Title != ff_photo.Photo.Title)
                        {
                            ff_photo.PhotoInfo.Title = ff_photo.Photo.Title;
                        }

                        // A value of -1 means permissions were never stored, so the listing's
                        // flags are used for now. The 2-to-3 step below replaces them with values
                        // from the permissions request.
                        if (ff_photo.PhotoInfo.Public == -1)
                        {
                            ff_photo.PhotoInfo.Public = ff_photo.Photo.IsPublic;
                            ff_photo.PhotoInfo.Family = ff_photo.Photo.IsFamily;
                            ff_photo.PhotoInfo.Friend = ff_photo.Photo.IsFriend;

                        }
                        // Location is taken from the listing only when the cached altitude reads
                        // "None". Latitude and longitude must both be nonzero; otherwise all three
                        // fields are cleared.
                        if (ff_photo.PhotoInfo.Altitude == "None")
                        {
                            if (ff_photo.Photo.Latitude != 0 && ff_photo.Photo.Longitude != 0)
                            {
                                ff_photo.PhotoInfo.Accuracy = ff_photo.Photo.Accuracy.ToString();
                                ff_photo.PhotoInfo.Latitude = ff_photo.Photo.Latitude.ToString();
                                ff_photo.PhotoInfo.Longitude = ff_photo.Photo.Longitude.ToString();
                            }
                            else
                            {
                                ff_photo.PhotoInfo.Accuracy = string.Empty;
                                ff_photo.PhotoInfo.Latitude = string.Empty;
                                ff_photo.PhotoInfo.Longitude = string.Empty;
                            }
                        }

                        // The same placeholder-then-overwrite scheme as the full refresh,
                        // including the medium fallback to the listed photo.
                        ff_photo.PhotoInfo.SquareUrl = StaticParameter.ErrorPhotoUrl;
                        ff_photo.PhotoInfo.ThumbnailUrl = StaticParameter.ErrorPhotoUrl;
                        ff_photo.PhotoInfo.SmallUrl = StaticParameter.ErrorPhotoUrl;
                        ff_photo.PhotoInfo.MediumUrl = StaticParameter.ErrorPhotoUrl;
                        ff_photo.PhotoInfo.LargeUrl = StaticParameter.ErrorPhotoUrl;
                        ff_photo.PhotoInfo.OriginalUrl = StaticParameter.ErrorPhotoUrl;
                        
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        Sizes sizes = f.PhotosGetSizes(ff_photo.Photo.PhotoId);
                        foreach (FlickrNet.Size size in sizes.SizeCollection)
                        {
                            if (size.Label.ToUpper() == "SQUARE")
                                ff_photo.PhotoInfo.SquareUrl = size.Source;
                            if (size.Label.ToUpper() == "THUMBNAIL")
                                ff_photo.PhotoInfo.ThumbnailUrl = size.Source;
                            if (size.Label.ToUpper() == "SMALL")
                                ff_photo.PhotoInfo.SmallUrl = size.Source;
                            if (size.Label.ToUpper() == "MEDIUM")
                                ff_photo.PhotoInfo.MediumUrl = size.Source;
                            if (size.Label.ToUpper() == "LARGE")
                                ff_photo.PhotoInfo.LargeUrl = size.Source;
                            if (size.Label.ToUpper() == "ORIGINAL")
                                ff_photo.PhotoInfo.OriginalUrl = size.Source;
                        }
                        if (ff_photo.PhotoInfo.MediumUrl == StaticParameter.ErrorPhotoUrl)
                        {
                            ff_photo.PhotoInfo.MediumUrl = ff_photo.Photo.MediumUrl;
                        }
                        ff_photo.PhotoInfo.Version = 1;
                    }
                    // This check runs right after the step above has set Version to 1, so upgrades
                    // chain within one call.
                    if (ff_photo.PhotoInfo.Version == 1)
                    {
                        StringBuilder setString = new StringBuilder();
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        AllContexts sets = f.PhotosGetAllContexts(ff_photo.Photo.PhotoId);
                        foreach (ContextSet set in sets.Sets)
                        {
                            if (setString.Length == 0)
                                setString.Append(String.Format("{0}[:::Parameter:::]{1}", set.PhotosetId, set.Title));
                            else
                                setString.Append(String.Format("[:::SetParameter:::]{0}[:::Parameter:::]{1}", set.PhotosetId, set.Title));
                        }
                        ff_photo.PhotoInfo.Set = setString.ToString();
                        ff_photo.PhotoInfo.Version = 2;
                    }

                    // Permissions come from the API here, overwriting any values copied from the
                    // listing during the version 0 step.
                    if (ff_photo.PhotoInfo.Version == 2)
                    {
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        PhotoPermissions perms = f.PhotosGetPerms(ff_photo.Photo.PhotoId);
                        ff_photo.PhotoInfo.Public = perms.IsPublic ? 1 : 0;
                        ff_photo.PhotoInfo.Family = perms.IsFamily ? 1 : 0;
                        ff_photo.PhotoInfo.Friend = perms.IsFriend ? 1 : 0;
                        ff_photo.PhotoInfo.Version = 3;
                    }

                    // Close is called on every pass through this branch, including when the record
                    // was already at version 3 and nothing changed.
                    ff_photo.PhotoInfo.Close();

                    if (ff_photo.PhotoFrm != null)
                    {
                        string thumbFile = FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(ff_photo.ThumbnailUrl));

                        // A cached thumbnail file is used when present. ExifThumbReader is tried
                        // first, and when it yields nothing the whole file is decoded as a bitmap.
                        if (!File.Exists(thumbFile))
                        {
                            if (!FriendlyFlickr.Settings.UsesProxy)
                            {
                                ff_photo.PhotoFrm.SetPictureImageUrl(ff_photo.ThumbnailUrl);
                            }
                            else
                            {
                                ff_photo.PhotoFrm.SetPictureImage(new BitmapDownloader(ff_photo.ThumbnailUrl, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload());
                            }
                        }
                        else
                        {
                            Bitmap bm = (Bitmap)ExifThumbReader.ReadThumb(thumbFile);
                            if (bm == null)
                            {
                                bm = new Bitmap(thumbFile);
                            }
                            ff_photo.PhotoFrm.SetPictureImage(bm);
                        }
                        ff_photo.PhotoFrm.SetToolTip();
                    }
                }
            }
            catch
            {
            }
            if (ff_photo.PhotoFrm != null)
            {
                // This runs after the outer catch, so the icon is updated even when fetching
                // failed. It is on only when both latitude and longitude hold non-empty text.
                ff_photo.PhotoFrm.SetGpxImage((ff_photo.PhotoInfo.Latitude != "") && (ff_photo.PhotoInfo.Longitude != ""));
            }
        }

        /// <summary>
        /// Write-only switch: true shows button1 and hides button7, false does the reverse, so
        /// exactly one of the two is visible.
        /// </summary>
        public bool IsPlugin
        {
            set
            {
                if (value)
                {
                    button1.Visible = true;
                    button7.Visible = false;
                }
                else
                {
                    button1.Visible = false;
                    button7.Visible = true;
                }
            }
        }

        /// <summary>
        /// An empty FlickrToken is treated as not signed in. The sign-in link is shown, the
        /// account-only controls are hidden, the table shrinks from 220 to 162, button10 is
        /// disabled and the form is restored to defaults. The method then returns without starting
        /// any background work.
        /// </summary>
        public void SetTokenOK()
        {
            bool tokenOk = FriendlyFlickr.FlickrToken != "";
            if (!tokenOk)
            {
                this.linkLabel1.Visible = true;
                this.label18.Visible = true;

                this.linkLabel4.Visible = false;
                this.label19.Visible = false;
                this.linkLabel2.Visible = false;
                this.tableLayoutPanel1.Height = 162;
                this.radioButton6.Visible = this.radioButton7.Visible = this.comboBox5.Visible = false;
                // Moving the selection from radioButton7 to radioButton1, and from radioButton6 to
                // radioButton5, keeps a hidden option from staying checked.
                if (this.radioButton7.Checked)
                {
                    this.radioButton1.Checked = true;
                }
                if (this.radioButton6.Checked)
                {
                    this.radioButton5.Checked = true;
                }
                this.button10.Enabled = false;
                this.RestoreToDefault();
                return;
            }

            this.linkLabel1.Visible = false;
            this.label18.Visible = false;
            this.linkLabel4.Visible = true;
            this.label19.Visible = true;
            this.linkLabel2.Visible = true;
            this.radioButton6.Visible = true;
            this.radioButton7.Visible = true;
            this.comboBox5.Visible = true;
            this.tableLayoutPanel1.Height = 220;
            this.button10.Enabled = true;

            // Two independent workers are started, so user info and the contact list may arrive in
            // either order.
            CreateBackgroundAction(BackgroundState.GetUserInfo);
            CreateBackgroundAction(BackgroundState.GetContactList);
        }

        /// <summary>
        /// Shorthand for a request with no user data.
        /// </summary>
        private void CreateBackgroundAction(BackgroundState state)
        {
            CreateBackgroundAction(state, null);
        }

        /// <summary>
        /// Each call creates its own worker, all wired to the same three handlers. The worker is
        /// added to myBackgroundActionList after it has started.
        /// </summary>
        private void CreateBackgroundAction(BackgroundState state, Object user_data)
        {
            // Only these five states switch the cursor to the busy-in-background shape. The state
            // names are used exactly as declared.
            if (state == BackgroundState.SearchContactNewPhoto ||
                state== BackgroundState.SearchFavorites ||
                state== BackgroundState.SearchPhoto ||
                state== BackgroundState.SerachSet ||
                state == BackgroundState.DownloadImage)
            {
                this.Cursor = Cursors.AppStarting;
            }

            BackgroundWorker bw = new BackgroundWorker();
            // Progress reporting must be on, because every result comes back through
            // ReportProgress rather than only at completion. Cancellation support lets
            // CancellationPending be set on the worker.
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(backgroundAction_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(backgroundAction_ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundAction_RunWorkerCompleted);
            // The BackgroundAction becomes e.Argument in backgroundAction_DoWork, and its Result
            // field carries each answer back.
            bw.RunWorkerAsync(new BackgroundAction(state, user_data));
            myBackgroundActionList.Add(bw);
        }

        /// <summary>
        /// Runs on a worker thread. Results go back through ReportProgress with percentage 0 and
        /// the action as the state. e.Result is the action when no exception occurred; after an
        /// exception it is a new action of the same state with the exception as its Result, for
        /// the completed handler to show. In single-request branches the result is still reported
        /// after cancellation is flagged.
        /// </summary>
        private void backgroundAction_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            try
            {
                BackgroundAction action = (BackgroundAction)e.Argument;
                if (action.BackgroundState == BackgroundState.CheckVersion)
                {
                    // The version file beside the executable is deleted first, so any file found
                    // there afterwards came from this download. Its path is reported as the
                    // Result.
                    string versionFile = string.Format(@"{0}\Friendly.Flickr.Version.txt", Application.StartupPath);
                    if (File.Exists(versionFile))
                    {
                        File.Delete(versionFile);
                    }
                    // FRIENDLY_FLICKR_VERSION_URL, when set, gives the address of the version file.
                    new FileDownloader(Environment.GetEnvironmentVariable("FRIENDLY_FLICKR_VERSION_URL") ?? "http://downloads.example/Program/Friendly.Flickr.Version.txt", versionFile).StartDownload();

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = versionFile;
                    worker.ReportProgress(0, action);
                }
                else if (action.BackgroundState == BackgroundState.DeletePicture)
                {
                    // Drains myDeletePhotos one photo at a time and reports each successful online
                    // delete separately, so the list can drop photos as they go. The two local
                    // cache files are removed first, and their errors are ignored.
                    while (myDeletePhotos.Count > 0)
                    {
                        FFPhoto ff_photo = myDeletePhotos.Dequeue();
                        try
                        {
                            File.Delete(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriName(ff_photo.ThumbnailUrl + ".xml")));
                        }
                        catch
                        {
                        }
                        try
                        {
                            File.Delete(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(ff_photo.ThumbnailUrl)));
                        }
                        catch
                        {
                        }
                        try
                        {
                            FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                            // When the online delete throws, the loop continues with the next
                            // photo and this one is not reported.
                            f.PhotosDelete(ff_photo.Photo.PhotoId);
                        }
                        catch
                        {
                            // Not deleted online, so the photo is not reported as deleted.
                            continue;
                        }

                        // Cancellation is checked after the online delete, so a photo already
                        // deleted online goes unreported when the loop stops here.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        action.Result = ff_photo;
                        worker.ReportProgress(0, action);
                    }
                }
                else if (action.BackgroundState == BackgroundState.GetUserInfo)
                {
                    FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                    // Asks for the signed-in user's own profile, using the id held in
                    // FriendlyFlickr.FlickrUser.
                    Person person = f.PeopleGetInfo(FriendlyFlickr.FlickrUser.UserId);

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = person;
                    worker.ReportProgress(0, action);
                }
                else if (action.BackgroundState == BackgroundState.GetContactList)
                {
                    FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                    Contacts contacts = f.ContactsGetList();

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = contacts;
                    worker.ReportProgress(0, action);
                }
                else if (action.BackgroundState == BackgroundState.DownloadContactImage)
                {
                    // Looks up the contact's buddy icon URL, then uses the cached temp file when
                    // it exists. Otherwise it downloads the icon and saves it under that name for
                    // later requests. A null download leaves info.Image unchanged, and the
                    // ContactInfo is reported either way.
                    FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                    ContactInfo info = (ContactInfo)action.UserData;
                    Person person = f.PeopleGetInfo(info.Contact.UserId);
                    Bitmap bm = null;
                    if (File.Exists(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(person.BuddyIconUrl.AbsoluteUri))))
                    {
                        // A Bitmap built from a file path keeps the file open until the bitmap is
                        // disposed, which happens after the 48x48 copy is taken.
                        bm = new Bitmap(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(person.BuddyIconUrl.AbsoluteUri)));
                    }
                    if (bm == null)
                    {
                        if (!FriendlyFlickr.Settings.UsesProxy)
                        {
                            bm = new BitmapDownloader(person.BuddyIconUrl.AbsoluteUri).StartDownload();
                        }
                        else
                        {
                            bm = new BitmapDownloader(person.BuddyIconUrl.AbsoluteUri, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload();
                        }

                        if (bm != null)
                        {
                            bm.Save(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(person.BuddyIconUrl.AbsoluteUri)));
                        }
                    }
                    if (bm != null)
                    {
                        // GetThumbnailImage makes a separate 48x48 image, so the full-size bitmap
                        // can be disposed right after.
                        info.Image = bm.GetThumbnailImage(48, 48, null, IntPtr.Zero);
                        bm.Dispose();
                    }
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = info;
                    worker.ReportProgress(0, action);

                }
                else if (action.BackgroundState == BackgroundState.GetSetList)
                {
                    // GetUser resolves the string in UserData. When no user is found, Result is
                    // not set in this branch, and the action is still reported.
                    FoundUser user = GetUser((string)action.UserData);
                    if (user != null)
                    {
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        Photosets photostes = f.PhotosetsGetList(user.UserId);
                        action.Result = photostes;                        
                    }
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    worker.ReportProgress(0, action);
                }
                else if (action.BackgroundState == BackgroundState.GetContactSetList)
                {
                    string userId = (string)action.UserData;
                    FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                    Photosets photostes = f.PhotosetsGetList(userId);

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = photostes;
                    worker.ReportProgress(0, action);
                }
                else if (action.BackgroundState == BackgroundState.DownloadSetImage)
                {
                    FriendlyFlickr.Flickr();
                    // Same cache-or-download scheme as the contact icon, keyed by the set's square
                    // thumbnail URL and also scaled to 48x48.
                    PhotoSetInfo info = (PhotoSetInfo)action.UserData;
                    Bitmap bm = null;
                    if (File.Exists(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(info.Set.PhotosetSquareThumbnailUrl))))
                    {
                        bm = new Bitmap(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(info.Set.PhotosetSquareThumbnailUrl)));
                    }
                    if (bm == null)
                    {
                        if (!FriendlyFlickr.Settings.UsesProxy)
                        {
                            bm = new BitmapDownloader(info.Set.PhotosetSquareThumbnailUrl).StartDownload();
                        }
                        else
                        {
                            bm = new BitmapDownloader(info.Set.PhotosetSquareThumbnailUrl, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload();
                        }

                        if (bm != null)
                        {
                            bm.Save(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(info.Set.PhotosetSquareThumbnailUrl)));
                        }
                    }
                    if (bm != null)
                    {
                        info.Image = bm.GetThumbnailImage(48, 48, null, IntPtr.Zero);
                        bm.Dispose();
                    }
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = info;
                    worker.ReportProgress(0, action);
                }
                else if (action.BackgroundState == BackgroundState.SearchPhoto)
                {
                    // Marks a search as running and records this worker's hash code as the current
                    // search. A newer search overwrites mySearchHashCode, and the check after each
                    // request then ends this loop without reporting, so older pages never reach
                    // the list.
                    this.myIsSearching = true;
                    this.mySearchUserData = action;
                    this.mySearchHashCode = worker.GetHashCode();

                    // In summary-list mode, pages are fetched and reported one after another until
                    // mySearchPage reaches mySearchTotalPage. For example, with 3 pages starting
                    // at page 1, pages 1, 2 and 3 are reported. In other modes, each worker
                    // fetches a single page.
                    do
                    {
                        PhotoSearchOptions o = (PhotoSearchOptions)action.UserData;
                        // mySearchPage is read again on each pass from the shared field, so the
                        // page requested follows the form's current value.
                        o.Page = mySearchPage;
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        Photos photos = f.PhotosSearch(o);
                        if (mySearchHashCode != worker.GetHashCode())
                        {
                            break;
                        }

                        // The totals are stored before the cancellation check, so they update even
                        // when the page itself is not reported.
                        this.mySearchTotalCount = (int)photos.TotalPhotos;
                        this.mySearchTotalPage = (int)photos.TotalPages;

                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        action.Result = photos;
                        worker.ReportProgress(0, action);

                        if (myIsSearchSummaryList)
                        {
                            if (mySearchPage < mySearchTotalPage)
                            {
                                mySearchPage += 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (!myIsSearchSummaryList)
                        {
                            break;
                        }

                    } while (mySearchHashCode==worker.GetHashCode());

                }
                else if (action.BackgroundState == BackgroundState.SearchContactNewPhoto)
                {
                    this.myIsSearching = true;
                    this.mySearchUserData = action;
                    this.mySearchHashCode = worker.GetHashCode();

                    do
                    {
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        // Asks for at most 50 contact photos. For example, mySerachCount 100
                        // requests 50, and 20 requests 20. No page number is passed to this
                        // request.
                        Photos photos = f.PhotosGetContactsPhotos((this.mySerachCount > 50) ? 50 : this.mySerachCount);
                        if (mySearchHashCode != worker.GetHashCode())
                        {
                            break;
                        }

                        this.mySearchTotalCount = (int)photos.TotalPhotos;
                        this.mySearchTotalPage = (int)photos.TotalPages;

                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        action.Result = photos;
                        worker.ReportProgress(0, action);

                        if (myIsSearchSummaryList)
                        {
                            if (mySearchPage < mySearchTotalPage)
                            {
                                mySearchPage += 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (!myIsSearchSummaryList)
                        {
                            break;
                        }

                    } while (mySearchHashCode == worker.GetHashCode());

                }
                else if (action.BackgroundState == BackgroundState.SearchFavorites)
                {
                    this.myIsSearching = true;
                    this.mySearchUserData = action;
                    this.mySearchHashCode = worker.GetHashCode();

                    do
                    {
                        Favorites fa = (Favorites)action.UserData;
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        // The favorites owner and page size come from the Favorites user data, and
                        // the page number from mySearchPage.
                        Photos photos = f.FavoritesGetList(fa.UserId, fa.PerPage, mySearchPage);
                        if (mySearchHashCode != worker.GetHashCode())
                        {
                            break;
                        }

                        this.mySearchTotalCount = (int)photos.TotalPhotos;
                        this.mySearchTotalPage = (int)photos.TotalPages;

                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        action.Result = photos;
                        worker.ReportProgress(0, action);

                        if (myIsSearchSummaryList)
                        {
                            if (mySearchPage < mySearchTotalPage)
                            {
                                mySearchPage += 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (!myIsSearchSummaryList)
                        {
                            break;
                        }

                    } while (mySearchHashCode == worker.GetHashCode());

                }
                else if (action.BackgroundState == BackgroundState.SerachSet)
                {
                    this.myIsSearching = true;
                    this.mySearchUserData = action;
                    this.mySearchHashCode = worker.GetHashCode();

                    do
                    {
                        Photoset set = (Photoset)action.UserData;
                        FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                        // The page size is the smaller of mySerachCount and the set's photo count.
                        // For example, a 30-photo set with a count of 50 asks for 30 per page.
                        Photoset photoset = f.PhotosetsGetPhotos(set.PhotosetId, PhotoSearchExtras.All, PrivacyFilter.None, mySearchPage, (this.mySerachCount >= set.NumberOfPhotos) ? set.NumberOfPhotos : this.mySerachCount);
                        if (mySearchHashCode != worker.GetHashCode())
                        {
                            break;
                        }

                        // The page count is a ceiling division. For example, 45 photos at 20 per
                        // page gives 2 with remainder 5, so 3 pages, while 40 photos gives exactly
                        // 2.
                        int pageCount = set.NumberOfPhotos / this.mySerachCount;
                        if ((set.NumberOfPhotos % this.mySerachCount) != 0)
                        {
                            pageCount += 1;
                        }

                        // The total comes from the set passed in, not from the reply.
                        this.mySearchTotalCount = set.NumberOfPhotos;
                        this.mySearchTotalPage = pageCount;

                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        action.Result = photoset;
                        worker.ReportProgress(0, action);

                        if (myIsSearchSummaryList)
                        {
                            if (mySearchPage < mySearchTotalPage)
                            {
                                mySearchPage += 1;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (!myIsSearchSummaryList)
                        {
                            break;
                        }

                    } while (mySearchHashCode == worker.GetHashCode());

                }
                else if (action.BackgroundState == BackgroundState.DownloadImage)
                {
                    // The counter is raised atomically because several download workers can run at
                    // once. This method does not lower it again.
                    System.Threading.Interlocked.Increment(ref this.myIsDownloadImageing);
                    FFPhoto ff_photo = (FFPhoto)action.UserData;

                    if (ff_photo != null)
                    {
                        // In summary-list mode, the settings choose which parts to fetch, and the
                        // row's description and set text are updated only for the parts that were
                        // fetched.
                        if (myIsSearchSummaryList)
                        {
                            bool SummaryListGetPhotoInfo = FriendlyFlickr.Settings.SummaryListGetPhotoInfo;
                            bool SummaryListGetExif = FriendlyFlickr.Settings.SummaryListGetExif;
                            bool SummaryListGetSet = FriendlyFlickr.Settings.SummaryListGetSet;
                            GetFilckrPhotoInfo(ff_photo, SummaryListGetPhotoInfo,SummaryListGetExif,SummaryListGetSet);

                            if (ff_photo.PhotoListItem != null && ff_photo.PhotoInfo != null)
                            {
                                if (SummaryListGetPhotoInfo)
                                {
                                    photoList1.SetDescript(ff_photo);
                                }
                                if (SummaryListGetSet)
                                {
                                    photoList1.SetPhotoSet(ff_photo);
                                }
                            }
                        }
                        else
                        {
                            // Outside summary-list mode, everything is fetched, so a stale record
                            // can be refreshed fully and saved as version 3.
                            GetFilckrPhotoInfo(ff_photo, true,true,true);
                        }
                    }

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = ff_photo;
                    worker.ReportProgress(0, action);

                }
                else if (action.BackgroundState == BackgroundState.DownloadPicture)
                {
                    // Downloads the URL straight to the given file, through "host:port" when a
                    // proxy is configured. The DownloadInfo itself is reported back.
                    DownloadInfo info = (DownloadInfo)action.UserData;
                    if (!FriendlyFlickr.Settings.UsesProxy)
                    {
                        new FileDownloader(info.Url, info.Filename).StartDownload();
                    }
                    else
                    {
                        new FileDownloader(info.Url, info.Filename, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload();
                    }

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    action.Result = info;
                    worker.ReportProgress(0, action);

                }
                // Every branch that ends without an exception, including searches that stopped
                // early, leaves the original action as the worker's result.
                e.Result = action;
            }
            catch (Exception ex)
            {
                // The replacement keeps only the state. UserData is null and Result holds the
                // exception, so the completed handler can tell a failure from a normal result.
                e.Result = new BackgroundAction(((BackgroundAction)e.Argument).BackgroundState, null) { Result = ex };
            }
        }
    }
}
