/*
 * Loads the signed-in account's albums and groups into tile panels, fills photo thumbnails and
 * metadata, copies side-panel edits into the selected photos' parameters, and uploads the list.
 * SetTokenOK rebuilds the tiles, then a BackgroundWorker downloads group icons and hands each
 * bitmap back to the UI thread by tile index. Thumbnails come from the shared queue
 * myHardDiskPhotos, which the worker started by CreateBackgroundAction drains under a lock. The
 * edit handlers write nothing while myIsSelecting is set or their "apply" box is unchecked.
 * button1_Click runs UploadPhoto for each tile, and an album whose id holds "NewAlbum_" is created
 * on the service on first use and renamed in every waiting photo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FlickrNet;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace WindowsLiveWriter.Friendly.Flickr
{
    public partial class FriendlyFlickrUploadFrm : Form
    {
        /// <summary>
        /// Shows the signed-in or signed-out links and loads the account's albums and groups, with
        /// each group's posting limit. Albums made in this dialog (NewAlbum_) stay.
        /// </summary>
        private void SetTokenOK()
        {
            // Any token other than the empty string counts as signed in; the links and the upload
            // button follow this flag.
            bool tokenOk = FriendlyFlickr.FlickrToken != "";
            linkLabel1.Visible = !tokenOk;
            linkLabel2.Visible = linkLabel4.Visible = tokenOk;
            // The loop walks backwards because RemoveAt shifts the later controls down, and a
            // forward index would skip the tile after each removed one.
            for (int i = 相片集FLP.Controls.Count - 1; i >= 0; i--)
            {
                // Albums made locally have no service copy yet, so they are kept; fetched albums
                // are dropped and fetched again below, so repeated calls add no duplicates.
                if (((SetsFrm)相片集FLP.Controls[i]).Set.PhotosetId.IndexOf("NewAlbum_") < 0)
                    相片集FLP.Controls.RemoveAt(i);
            }
            群組FLP.Controls.Clear();
            button1.Enabled = tokenOk && photoFlow1.Count > 0;
            if (tokenOk)
            {
                // The service calls below run on the UI thread and block it. Any failure jumps to
                // the outer catch, which leaves whatever tiles were added so far.
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                    linkLabel4.Text = FriendlyFlickr.FlickrUser.Username;
                    // The link's Tag keeps the account's photo page address returned by
                    // PeopleGetInfo.
                    linkLabel4.Tag = f.PeopleGetInfo(FriendlyFlickr.FlickrUser.UserId).PhotosUrl;
                    Photosets sets = f.PhotosetsGetList(FriendlyFlickr.FlickrUser.UserId);
                    // With a null collection no albums are added, and only the locally made ones
                    // remain.
                    if (sets.PhotosetCollection != null)
                    {
                        foreach (Photoset set in sets.PhotosetCollection)
                        {
                            SetsFrm sf = new SetsFrm(set);
                            sf.TabStop = true;
                            sf.CheckChangeEvent += new SetsCheckChangeHandler(sf_CheckChangeEvent);
                            相片集FLP.Controls.Add(sf);
                        }
                    }
                    // Holds one entry per group, in the order the tiles are added, with null where
                    // GroupsGetInfo failed. LoadGroupIcons matches entry i to tile i.
                    List<Uri> icons = new List<Uri>();
                    foreach (MemberGroupInfo group in f.GroupsPoolsGetGroups())
                    {
                        GroupsFrm gf = new GroupsFrm(group);
                        gf.TabStop = true;
                        gf.CheckChangeEvent += new GroupsCheckChangeHandler(gf_CheckChangeEvent);
                        群組FLP.Controls.Add(gf);
                        Uri icon = null;
                        // Each group has its own try, so one failed lookup leaves that tile
                        // without full info and a null icon, and the loop goes on.
                        try
                        {
                            GroupFullInfo info = f.GroupsGetInfo(group.GroupId);
                            gf.SetGroupFullInfo(info);
                            icon = info.GroupIconUrl;
                        }
                        catch { }
                        icons.Add(icon);
                    }
                    // Called after every group tile is in the panel, because LoadGroupIcons takes
                    // its snapshot of the panel's controls.
                    LoadGroupIcons(icons);
                }
                catch { }
                this.Cursor = Cursors.Default;
            }
            相片集FLP.Invalidate();
            群組FLP.Invalidate();
            // Called once the tiles are rebuilt, so the handler sees the new album and group
            // tiles.
            photoFlow1_SelectedChangeEvent();
        }

        /// <summary>
        /// Gives each group tile the picture at its icon address (in the tiles' order), downloaded
        /// off the UI thread; a group without one shows no picture.
        /// </summary>
        private void LoadGroupIcons(List<Uri> icons)
        {
            // The array is taken on the UI thread. The worker indexes into this snapshot, not the
            // live panel, and the count matches the icon list because the panel was cleared before
            // the tiles were added.
            GroupsFrm[] tiles = 群組FLP.Controls.Cast<GroupsFrm>().ToArray();
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            // DoWork runs off the UI thread. ProgressPercentage is used here as the tile index,
            // not as a percentage, and the bitmap travels in UserState.
            bw.DoWork += delegate
            {
                // Stops when the dialog has been closed.
                for (int i = 0; i < tiles.Length && !IsDisposed; i++)
                {
                    Bitmap bm = null;
                    if (icons[i] != null)
                        bm = FriendlyFlickr.Settings.UsesProxy ? new BitmapDownloader(icons[i].AbsoluteUri, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload() : new BitmapDownloader(icons[i].AbsoluteUri).StartDownload();
                    // A null bitmap is reported too, so a tile without an icon gets a null
                    // picture.
                    bw.ReportProgress(i, bm);
                }
            };
            bw.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e)
            {
                // ProgressChanged may still arrive after the dialog closes, so the handler checks
                // IsDisposed before touching a tile.
                if (!IsDisposed)
                    tiles[e.ProgressPercentage].SetPictureImage((Image)e.UserState);
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Each call makes a new worker, and the state travels in the BackgroundAction argument
        /// with a null second value. Two workers would drain the same queue together, and the lock
        /// in DoWork keeps them from taking the same tile.
        /// </summary>
        private void CreateBackgroundAction(BackgroundState state)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.DoWork += new DoWorkEventHandler(backgroundAction_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(backgroundAction_ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundAction_RunWorkerCompleted);
            bw.RunWorkerAsync(new BackgroundAction(state, null));
        }

        /// <summary>
        /// LoadImageFromDisk: takes the queued tiles one by one and gives each the thumbnail of its
        /// file (the EXIF thumbnail when there is one). A file that can't be read keeps an empty tile.
        /// </summary>
        private void backgroundAction_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            BackgroundAction action = (BackgroundAction)e.Argument;
            // No other state does any work here.
            if (action.BackgroundState == BackgroundState.LoadImageFromDisk)
            {
                // Stops when the queue is empty or the dialog has been closed.
                while (!IsDisposed)
                {
                    PhotoFrm pf;
                    // Only the check-and-dequeue step is locked. The slow decoding runs outside
                    // the lock.
                    lock (myHardDiskPhotos)
                    {
                        if (myHardDiskPhotos.Count == 0)
                            break;
                        pf = myHardDiskPhotos.Dequeue();
                    }
                    try
                    {
                        string file = pf.FFPhoto.PhotoParameter.FileName;
                        // When ReadThumb gives null, the whole file is decoded and scaled instead.
                        Bitmap bm = (Bitmap)ExifThumbReader.ReadThumb(file);
                        if (bm == null)
                        {
                            using (Bitmap full = new Bitmap(file))
                                bm = (Bitmap)full.GetThumbnailImage(Math.Max(1, full.Width * 160 / Math.Max(full.Width, full.Height)), Math.Max(1, full.Height * 160 / Math.Max(full.Width, full.Height)), null, IntPtr.Zero);
                        }
                        pf.SetPictureImage(bm);
                    }
                    catch { }
                    // A report is sent whether or not the file loaded, so the progress bar
                    // advances once for each dequeued tile.
                    worker.ReportProgress(0, pf);
                }
            }
        }

        private void backgroundAction_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The value is capped at Maximum because setting a ProgressBar Value above Maximum
            // throws.
            if (!IsDisposed && toolStripProgressBar1.Value < toolStripProgressBar1.Maximum)
                toolStripProgressBar1.Value++;
        }

        private void backgroundAction_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cursor and status reset only when nothing is left in the queue.
            if (!IsDisposed && myHardDiskPhotos.Count == 0)
            {
                this.Cursor = Cursors.Default;
                toolStripStatusLabel1.Text = "Status: Idle";
            }
        }

        /// <summary>
        /// Reads the file's metadata: the EXIF list, the taken time, the EXIF position (used as the
        /// photo's position when the EXIF GPS option is on), the Windows keywords as tags, and the
        /// chosen camera fields into the tags and the description.
        /// </summary>
        private void GetImageFileInfo(PhotoFrm pf)
        {
            PhotoParameter p = pf.FFPhoto.PhotoParameter;
            try
            {
                // An unreadable file throws here. The catch skips the rest of the reading, but the
                // location mark and tooltip below are still refreshed.
                IReadOnlyList<MetadataExtractor.Directory> dirs = ImageMetadataReader.ReadMetadata(p.FileName);
                ExifIfd0Directory ifd0 = dirs.OfType<ExifIfd0Directory>().FirstOrDefault();
                ExifSubIfdDirectory sub = dirs.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                DateTime taken;
                // Only DateTimeOriginal from the sub-IFD sets the taken time.
                if (sub != null && sub.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out taken))
                    p.ExifTime = taken;
                GpsDirectory gps = dirs.OfType<GpsDirectory>().FirstOrDefault();
                GeoLocation location = gps != null ? gps.GetGeoLocation() : null;
                // Altitude and speed are read only when a position was found, and each stays
                // unchanged when its tag is missing.
                if (location != null)
                {
                    p.ExifGps.Latitude = (float)location.Latitude;
                    p.ExifGps.Longitude = (float)location.Longitude;
                    double value;
                    if (gps.TryGetDouble(GpsDirectory.TagAltitude, out value))
                        p.ExifGps.Altitude = (float)value;
                    if (gps.TryGetDouble(GpsDirectory.TagSpeed, out value))
                        p.ExifGps.Speed = (float)value;
                    // ExifGps is always filled. The photo's own position is overwritten only with
                    // this setting on.
                    if (FriendlyFlickr.Settings.ImportExifGpsData)
                    {
                        p.Latitude = p.ExifGps.Latitude;
                        p.Longitude = p.ExifGps.Longitude;
                        p.Altitude = p.ExifGps.Altitude;
                        p.Speed = p.ExifGps.Speed;
                    }
                }
                // Tags are stored as one string joined by ";;;", so "sea;;;sky" becomes two tags.
                // The existing tags are kept in front.
                List<string> tags = new List<string>(p.Tag.Split(new string[] { ";;;" }, StringSplitOptions.RemoveEmptyEntries));
                if (FriendlyFlickr.Settings.ImportVistaMetaDataToTag && ifd0 != null && ifd0.ContainsTag(ExifDirectoryBase.TagWinKeywords))
                    tags.AddRange(ifd0.GetDescription(ExifDirectoryBase.TagWinKeywords).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()));
                StringBuilder descript = new StringBuilder(p.Descript);
                FriendlyFlickrSettings s = FriendlyFlickr.Settings;
                // name, setting for the tags, setting for the description, directory, tag id
                object[][] fields = new object[][]
                {
                    new object[] { "Make", s.ImportExifMakeToTag, s.ImportExifMakeToDescript, ifd0, ExifDirectoryBase.TagMake },
                    new object[] { "Model", s.ImportExifModelToTag, s.ImportExifModelToDescript, ifd0, ExifDirectoryBase.TagModel },
                    new object[] { "Focal Length", s.ImportExifFocalLengthToTag, s.ImportExifFocalLengthToDescript, sub, ExifDirectoryBase.TagFocalLength },
                    new object[] { "Taken Date", s.ImportExifDateTimeToTag, s.ImportExifDateTimeToDescript, sub, ExifDirectoryBase.TagDateTimeOriginal },
                    new object[] { "F-Number", s.ImportExifFNumberToTag, s.ImportExifFNumberToDescript, sub, ExifDirectoryBase.TagFNumber },
                    new object[] { "Shutter Speed", s.ImportExifShutterSpeedToTag, s.ImportExifShutterSpeedToDescript, sub, ExifDirectoryBase.TagExposureTime },
                    new object[] { "ISO", s.ImportExifIsoToTag, s.ImportExifIsoToDescript, sub, ExifDirectoryBase.TagIsoEquivalent },
                };
                foreach (object[] field in fields)
                {
                    MetadataExtractor.Directory dir = (MetadataExtractor.Directory)field[3];
                    string value = dir != null ? dir.GetDescription((int)field[4]) : null;
                    // A missing directory or tag skips the field.
                    if (string.IsNullOrEmpty(value))
                        continue;
                    // A value goes into the tags only when both the camera-data switch and the
                    // field's own switch are on.
                    if (s.ImportExifCameraDataToTag && (bool)field[1] && !tags.Contains(value))
                        tags.Add(value);
                    if (s.ImportExifCameraDataToDescript && (bool)field[2])
                        descript.AppendFormat("{0}{1}: {2}", descript.Length > 0 ? "\r\n" : "", field[0], value);
                }
                // Distinct also removes duplicates among the keywords, which the Contains check
                // above does not cover.
                p.Tag = string.Join(";;;", tags.Distinct().ToArray());
                p.Descript = descript.ToString();
            }
            catch { }
            // A photo counts as located only when both latitude and longitude are non-zero.
            pf.SetGpxImage(p.Latitude != 0 && p.Longitude != 0);
            pf.SetToolTip();
        }

        private void photo_AddPhotoFileEvent()
        {
            AddPhoto();
        }

        /// <summary>An album tile was ticked or unticked: the selected photos join or leave it.</summary>
        private void sf_CheckChangeEvent(SetsFrm sender, bool selected)
        {
            if (相片集CB.Checked)
            {
                foreach (FFPhoto p in photoFlow1.GetSelectedItems())
                {
                    // Removing before adding keeps at most one copy of the id, so ticking twice
                    // adds nothing extra, and unticking just removes it.
                    p.PhotoParameter.Sets.Remove(sender.Set.PhotosetId);
                    if (selected)
                        p.PhotoParameter.Sets.Add(sender.Set.PhotosetId);
                }
            }
        }

        /// <summary>A group tile was ticked or unticked: the selected photos join or leave it.</summary>
        private void gf_CheckChangeEvent(GroupsFrm sender, bool selected)
        {
            if (群組CB.Checked)
            {
                foreach (FFPhoto p in photoFlow1.GetSelectedItems())
                {
                    // Removing first, as for albums, keeps a group id from being listed twice.
                    p.PhotoParameter.Groups.Remove(sender.GroupInfo.GroupId);
                    if (selected)
                        p.PhotoParameter.Groups.Add(sender.GroupInfo.GroupId);
                }
            }
        }

        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            // Like the other "apply to all" boxes: unchecked, the location fields are disabled and
            // emptied, so no location is applied to the selected photos.
            textBox3.Enabled = textBox4.Enabled = textBox5.Enabled = textBox6.Enabled = textBox7.Enabled =
                textBox8.Enabled = textBox9.Enabled = textBox10.Enabled = comboBox2.Enabled = comboBox3.Enabled =
                button9.Enabled = checkBox4.Checked;
            if (!checkBox4.Checked)
            {
                textBox3.Text = textBox4.Text = textBox5.Text = textBox6.Text = textBox7.Text =
                    textBox8.Text = textBox9.Text = textBox10.Text = "";
            }
        }

        private void 標題TB_TextChanged(object sender, EventArgs e)
        {
            // Both guards keep changes made to the box while myIsSelecting is set, or with 標題CB
            // unchecked, out of the photos. The tooltip is refreshed so it shows the new title.
            if (!myIsSelecting && 標題CB.Checked)
            {
                foreach (FFPhoto p in photoFlow1.GetSelectedItems())
                {
                    p.PhotoParameter.Title = 標題TB.Text;
                    p.PhotoFrm.SetToolTip();
                }
            }
        }

        private void 說明TB_TextChanged(object sender, EventArgs e)
        {
            if (!myIsSelecting && 說明CB.Checked)
            {
                foreach (FFPhoto p in photoFlow1.GetSelectedItems())
                {
                    p.PhotoParameter.Descript = 說明TB.Text;
                    p.PhotoFrm.SetToolTip();
                }
            }
        }

        /// <summary>Public or private (both radio buttons come here).</summary>
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so either change stores Private from
            // radioButton4's current state.
            if (!myIsSelecting && 是否公開CB.Checked)
            {
                foreach (FFPhoto p in photoFlow1.GetSelectedItems())
                    p.PhotoParameter.Private = radioButton4.Checked;
            }
        }

        /// <summary>Friends and family (both check boxes come here).</summary>
        private void checkBox6_CheckedChanged(object sender, EventArgs e)
        {
            if (!myIsSelecting && 是否公開CB.Checked)
            {
                foreach (FFPhoto p in photoFlow1.GetSelectedItems())
                {
                    // Both flags are read fresh from the two boxes, whichever one changed.
                    p.PhotoParameter.Friend = checkBox6.Checked;
                    p.PhotoParameter.Family = checkBox7.Checked;
                }
            }
        }

        /// <summary>
        /// A decimal latitude (textBox4) or longitude (textBox5) typed by the user. The box takes
        /// no minus sign, so N/S and E/W come from the combo box; the degree boxes follow.
        /// </summary>
        private void textBox4_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            try
            {
                // Only text typed into the focused box is applied. Text set from code, such as the
                // degree boxes filled below, does not write back.
                if (checkBox4.Checked && tb.Focused)
                {
                    bool isLat = tb == textBox4;
                    ComboBox hemisphere = isLat ? comboBox2 : comboBox3;
                    // An empty box gives 0, which counts as no location. Partial input such as "."
                    // makes Convert.ToSingle throw, and the catch leaves the photos unchanged.
                    float dd = tb.Text.Length == 0 ? 0f : Math.Abs(Convert.ToSingle(tb.Text));
                    // Index 1 means south or west, so "25.5" with index 1 becomes -25.5.
                    if (hemisphere.SelectedIndex == 1)
                        dd = -dd;
                    float du = 0f, min = 0f, sec = 0f;
                    int sel = 0;
                    GpsConverter.DecimalDegreesToDegreesMinutesSeconds(dd, ref du, ref min, ref sec, ref sel);
                    (isLat ? textBox3 : textBox8).Text = tb.Text.Length == 0 ? "" : du.ToString();
                    (isLat ? textBox6 : textBox9).Text = tb.Text.Length == 0 ? "" : min.ToString();
                    (isLat ? textBox7 : textBox10).Text = tb.Text.Length == 0 ? "" : sec.ToString();
                    foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                    {
                        PhotoParameter p = ffp.PhotoParameter;
                        if (isLat)
                            p.Latitude = dd;
                        else
                            p.Longitude = dd;
                        ffp.PhotoFrm.SetGpxImage(p.Latitude != 0 && p.Longitude != 0);
                        ffp.PhotoFrm.SetToolTip();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Uploads every photo in the list. A photo whose file upload still fails after the retries
        /// stays in the list; the others leave it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            button1.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            FlickrNet.Flickr f = FriendlyFlickr.Flickr();
            // The tiles are copied into an array first, because Delete removes them from
            // photoFlow1.Controls during the loop.
            PhotoFrm[] frms = photoFlow1.Controls.Cast<PhotoFrm>().ToArray();
            toolStripProgressBar1.Minimum = 0;
            toolStripProgressBar1.Maximum = frms.Length;
            toolStripProgressBar1.Value = 0;
            int failed = 0;
            foreach (PhotoFrm pf in frms)
            {
                toolStripStatusLabel1.Text = string.Format("Status: Uploading {0}", Path.GetFileName(pf.FFPhoto.PhotoParameter.FileName));
                // Refresh repaints the status text, because the loop blocks the UI thread.
                statusStrip1.Refresh();
                if (UploadPhoto(f, pf.FFPhoto.PhotoParameter) != null)
                    photoFlow1.Delete(pf.FFPhoto);
                else
                    failed++;
                toolStripProgressBar1.Value++;
            }
            toolStripStatusLabel1.Text = failed == 0 ? "Status: Idle" : string.Format("Status: {0} photo(s) not uploaded", failed);
            this.Cursor = Cursors.Default;
            // Stays enabled only when photos are left over and the account is still signed in.
            button1.Enabled = photoFlow1.Count > 0 && FriendlyFlickr.FlickrToken.Length != 0;
        }

        /// <summary>
        /// Uploads one photo, then sets its type, safety, search visibility and location, creates
        /// its new albums and adds it to its albums and groups. Returns the new photo id, or null.
        /// </summary>
        private string UploadPhoto(FlickrNet.Flickr f, PhotoParameter p)
        {
            // An empty title falls back to the file name: "C:\pics\beach.jpg" gives "beach", and
            // "beach.jpg" when AddExtToUploadTitle is on.
            string title = p.Title.Length > 0 ? p.Title : Path.GetFileNameWithoutExtension(p.FileName);
            if (FriendlyFlickr.Settings.AddExtToUploadTitle)
                title += Path.GetExtension(p.FileName);
            // ";;;"-joined tags become the service's space-separated list; a tag with spaces is quoted.
            string tags = string.Join(" ", p.Tag.Split(new string[] { ";;;" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.IndexOf(' ') >= 0 ? "\"" + t + "\"" : t).ToArray());
            string photoId = null;
            // i counts the failed attempts. With ErrorRetryCount 2, the attempts i=0, 1 and 2 give
            // three tries before null is returned.
            for (int i = 0; photoId == null; i++)
            {
                try
                {
                    photoId = f.UploadPicture(p.FileName, title, p.Descript, tags, !p.Private, p.Family, p.Friend);
                }
                catch
                {
                    if (i >= FriendlyFlickr.Settings.ErrorRetryCount)
                        return null;
                }
            }
            // One try covers all three calls, so a failure in the content type skips safety and
            // location, yet the photo still counts as uploaded.
            try
            {
                // The combo indexes start at 0, the service's values at 1.
                f.PhotosSetContentType(photoId, (FlickrNet.ContentType)(p.ContentType + 1));
                f.PhotosSetSafetyLevel(photoId, (SafetyLevel)(p.SafetyLevel + 1), (HiddenFromSearch)(p.HiddenFromSearch + 1));
                if (p.Latitude != 0 && p.Longitude != 0)
                    f.PhotosGeoSetLocation(photoId, (double)(decimal)p.Latitude, (double)(decimal)p.Longitude);
            }
            catch { }
            // The list is copied because the loop below may replace entries in p.Sets itself. p's
            // tile is still in photoFlow1, and setting a List item during foreach over it throws.
            foreach (string setId in p.Sets.ToArray())
            {
                try
                {
                    if (setId.IndexOf("NewAlbum_") >= 0)
                    {
                        // The album is made with this photo as its first; from then on its tile and
                        // the photos still waiting use the service's id.
                        SetsFrm sf = 相片集FLP.Controls.Cast<SetsFrm>().First(s => s.Set.PhotosetId == setId);
                        Photoset created = f.PhotosetsCreate(sf.Set.Title, sf.Set.Description, photoId);
                        // This also rewrites the current photo and every later one, so later
                        // uploads add themselves to the created album with PhotosetsAddPhoto.
                        foreach (PhotoFrm other in photoFlow1.Controls)
                        {
                            List<string> sets = other.FFPhoto.PhotoParameter.Sets;
                            if (sets.IndexOf(setId) >= 0)
                                sets[sets.IndexOf(setId)] = created.PhotosetId;
                        }
                        // With the service's id, the tile no longer contains "NewAlbum_", so
                        // SetTokenOK no longer keeps it as a local album.
                        sf.Set.PhotosetId = created.PhotosetId;
                    }
                    else
                    {
                        f.PhotosetsAddPhoto(setId, photoId);
                    }
                }
                catch { }
            }
            // Each group has its own try, so one refused pool does not stop the rest.
            foreach (string groupId in p.Groups)
            {
                try
                {
                    f.GroupsPoolsAdd(photoId, groupId);
                }
                catch { }
            }
            // The id is returned even when the follow-up calls failed, so button1_Click removes
            // the photo from the list.
            return photoId;
        }
    }
}
