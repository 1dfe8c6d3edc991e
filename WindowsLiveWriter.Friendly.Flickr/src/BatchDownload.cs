/*
 * Downloads each photo matching the current search into a folder the user picks. SetMode records
 * the criteria in a fresh DownloadMode. The click handler adds the folder and passes that object
 * to a BackgroundWorker. DoWork resolves the owner to a user id, pages through the matching API
 * call and saves each photo at the chosen size. Progress returns to the UI as a (done, total)
 * pair. Completion clears myWorker, which lets the button be enabled again, and Close requests
 * cancellation, which is checked before each photo.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using FlickrNet;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// Downloads every photo of the current search (recorded by SetMode) at its size into a folder.
    /// </summary>
    public class BatchDownload : UserControl
    {
        /// <summary>
        /// Page size for every paged request; photo-set page counts are derived from it.
        /// </summary>
        private const int PerPage = 100;
        /// <summary>
        /// SortIndex is an index into this array; an index outside it leaves the search's default
        /// order.
        /// </summary>
        private static readonly PhotoSearchSortOrder[] SortOrders = { PhotoSearchSortOrder.None, PhotoSearchSortOrder.DatePostedAscending, PhotoSearchSortOrder.DatePostedDescending, PhotoSearchSortOrder.DateTakenAscending, PhotoSearchSortOrder.DateTakenDescending, PhotoSearchSortOrder.InterestingnessAscending, PhotoSearchSortOrder.InterestingnessDescending, PhotoSearchSortOrder.Relevance };
        private Button button1 = new Button();
        private ProgressBar progressBar1 = new ProgressBar();
        private Label label1 = new Label();
        private FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
        /// <summary>
        /// Set only while a download runs. SetMode reads it so the button stays disabled until
        /// completion sets it back to null.
        /// </summary>
        private BackgroundWorker myWorker;
        private DownloadMode myMode = new DownloadMode();

        /// <summary>
        /// The criteria of one search, copied for the worker.
        /// </summary>
        private class DownloadMode
        {
            public DownloadOwnerType OwnerType;
            public object Owner;
            public DownloadPhotoType PhotoType;
            public object Data;
            public int SortIndex;
            public PhotoSizeType Size;
            public string Folder;
        }

        public BatchDownload()
        {
            button1.Text = "Download all photos of this search...";
            button1.AutoSize = true;
            button1.Dock = DockStyle.Top;
            progressBar1.Dock = DockStyle.Top;
            label1.Dock = DockStyle.Top;
            label1.AutoSize = true;
            Controls.Add(label1);
            Controls.Add(progressBar1);
            Controls.Add(button1);
            button1.Click += new EventHandler(button1_Click);
            Height = 80;
        }

        /// <summary>
        /// The button is enabled only when no download is running and the search has an owner.
        /// </summary>
        public void SetMode(DownloadOwnerType ownerType, object owner, DownloadPhotoType photoType, object data, int sortIndex, PhotoSizeType size)
        {
            myMode = new DownloadMode();
            myMode.OwnerType = ownerType;
            myMode.Owner = owner;
            myMode.PhotoType = photoType;
            myMode.Data = data;
            myMode.SortIndex = sortIndex;
            myMode.Size = size;
            button1.Enabled = myWorker == null && ownerType != DownloadOwnerType.None;
        }

        /// <summary>
        /// Stops a running download.
        /// </summary>
        public void Close()
        {
            // Only requests cancellation: the worker stops before its next photo, so a file
            // already being fetched is finished first.
            if (myWorker != null)
                myWorker.CancelAsync();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Does nothing without an owner or when the folder picker is cancelled.
            if (myMode.OwnerType == DownloadOwnerType.None || folderBrowserDialog1.ShowDialog(this) != DialogResult.OK)
                return;
            myMode.Folder = folderBrowserDialog1.SelectedPath;
            button1.Enabled = false;
            progressBar1.Value = 0;
            label1.Text = "Searching...";
            myWorker = new BackgroundWorker();
            myWorker.WorkerReportsProgress = true;
            myWorker.WorkerSupportsCancellation = true;
            myWorker.DoWork += new DoWorkEventHandler(myWorker_DoWork);
            myWorker.ProgressChanged += delegate(object s, ProgressChangedEventArgs pe)
            {
                int[] done = (int[])pe.UserState;
                // Maximum is at least 1, so a total of zero still gives a valid bar. Value is
                // clamped to it; e.g. done 3 of 250 shows the bar at 3/250.
                progressBar1.Maximum = Math.Max(1, done[1]);
                progressBar1.Value = Math.Min(done[0], progressBar1.Maximum);
                label1.Text = string.Format("{0} of {1} downloaded", done[0], done[1]);
            };
            myWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs re)
            {
                // The message is chosen in this order: error, then stopped, then the last done
                // count held by the bar.
                label1.Text = re.Error != null ? re.Error.Message : re.Cancelled ? "Stopped" : string.Format("Done: {0} photos", progressBar1.Value);
                myWorker.Dispose();
                myWorker = null;
                button1.Enabled = myMode.OwnerType != DownloadOwnerType.None;
            };
            myWorker.RunWorkerAsync(myMode);
        }

        /// <summary>
        /// Pages through the search and downloads each photo; reports (done, total).
        /// </summary>
        private void myWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and touches no controls; everything the UI needs goes
            // through ReportProgress.
            BackgroundWorker worker = (BackgroundWorker)sender;
            DownloadMode mode = (DownloadMode)e.Argument;
            FlickrNet.Flickr f = FriendlyFlickr.Flickr();
            string userId = null;
            // A Contact gives its id directly. A string is looked up first as a user name and, if
            // that throws, as an email address; an exception from that second lookup ends the run
            // and shows up as re.Error. Any other owner leaves userId null.
            if (mode.Owner is Contact)
                userId = ((Contact)mode.Owner).UserId;
            else if (mode.Owner is string)
            {
                FoundUser user;
                try
                {
                    user = f.PeopleFindByUsername((string)mode.Owner);
                }
                catch
                {
                    user = f.PeopleFindByEmail((string)mode.Owner);
                }
                userId = user.UserId;
            }
            // pages starts at 1 so the loop runs at least once; the contacts branch never changes
            // it and so fetches a single page.
            int page = 1, pages = 1, done = 0, total = 0;
            do
            {
                Photo[] list;
                if (mode.OwnerType == DownloadOwnerType.ContactNewPhotos)
                {
                    // Contacts' new photos come from one request for 50, and the total is simply
                    // how many came back.
                    Photos photos = f.PhotosGetContactsPhotos(50);
                    list = photos.PhotoCollection;
                    total = list == null ? 0 : list.Length;
                }
                else if (mode.PhotoType == DownloadPhotoType.PhotoSet)
                {
                    Photoset set = ((PhotoSetInfo)mode.Data).Set;
                    list = f.PhotosetsGetPhotos(set.PhotosetId, PhotoSearchExtras.All, PrivacyFilter.None, page, PerPage).PhotoCollection;
                    total = set.NumberOfPhotos;
                    // Rounds up: a set of 250 photos gives (250+99)/100 = 3 pages.
                    pages = (total + PerPage - 1) / PerPage;
                }
                else if (mode.PhotoType == DownloadPhotoType.Favorite)
                {
                    Photos photos = f.FavoritesGetList(userId, PerPage, page);
                    list = photos.PhotoCollection;
                    total = (int)photos.TotalPhotos;
                    pages = (int)photos.TotalPages;
                }
                else
                {
                    PhotoSearchOptions o = new PhotoSearchOptions();
                    o.UserId = userId;
                    // Only the Tags type adds a tag filter; other types search by user id and sort
                    // order alone.
                    if (mode.PhotoType == DownloadPhotoType.Tags)
                        o.Tags = (string)mode.Data;
                    o.Page = page;
                    o.PerPage = PerPage;
                    o.Extras = PhotoSearchExtras.All;
                    o.PrivacyFilter = PrivacyFilter.None;
                    if (mode.SortIndex >= 0 && mode.SortIndex < SortOrders.Length)
                        o.SortOrder = SortOrders[mode.SortIndex];
                    Photos photos = f.PhotosSearch(o);
                    list = photos.PhotoCollection;
                    total = (int)photos.TotalPhotos;
                    pages = (int)photos.TotalPages;
                }
                // A page without a photo list ends the paging early.
                if (list == null)
                    break;
                foreach (Photo photo in list)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    string url = PhotoFrm.GetSizeUrl(new FFPhoto(photo), mode.Size);
                    // Photos with no address for the chosen size are skipped but still counted as
                    // done, so progress still reaches the total.
                    if (url != StaticParameter.ErrorPhotoUrl)
                    {
                        string file = Path.Combine(mode.Folder, FriendlyFlickr.GetUriFullName(url));
                        // With the proxy setting on, the proxy is passed as "host:port"; each
                        // download finishes before the next starts, and an exception from it ends
                        // the run.
                        if (!FriendlyFlickr.Settings.UsesProxy)
                            new FileDownloader(url, file).StartDownload();
                        else
                            new FileDownloader(url, file, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload();
                    }
                    done++;
                    // The reported total is at least done, so the label never shows more done than
                    // total even if the service's count is low.
                    worker.ReportProgress(0, new int[] { done, Math.Max(done, total) });
                }
            } while (++page <= pages);
        }
    }
}
