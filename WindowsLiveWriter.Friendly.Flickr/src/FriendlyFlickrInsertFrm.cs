/*
 * Builds a Windows Forms dialog that searches Flickr photos through FlickrNet, shows them in one
 * of two photo views, and turns the selected photos into markup for Windows Live Writer or the
 * clipboard. Work is started through CreateBackgroundAction and finishes on BackgroundWorker
 * events: ProgressChanged receives each result, fills the controls and queues follow-up work, and
 * RunWorkerCompleted then starts the next queued item. The queues of contacts, set images,
 * thumbnails and picture downloads are the state these two handlers share. A search is identified
 * by the hash code of its worker, kept in mySearchHashCode, so that results from an older search
 * are dropped. The constructor copies the saved settings into the controls and sets IsReady only
 * at its end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using FlickrNet;
using Microsoft.VisualBasic;
namespace WindowsLiveWriter.Friendly.Flickr
{
    public partial class FriendlyFlickrInsertFrm : System.Windows.Forms.Form
    {
        #region What方法
        
        private Queue<Photo> myFlickrPhotos = new Queue<Photo>();
        /// <summary>
        /// Full-size pictures still waiting to be downloaded. The completion handler takes items
        /// from it, stopping early while a search runs or when more than one worker is alive.
        /// </summary>
        private Queue<DownloadInfo> myDownloadPhotos = new Queue<DownloadInfo>();
        private Queue<FFPhoto> myDeletePhotos = new Queue<FFPhoto>();
        /// <summary>
        /// Workers that are still alive. Each one is removed when it completes, and its Count
        /// limits how many queued downloads are started at once.
        /// </summary>
        private List<BackgroundWorker> myBackgroundActionList = new List<BackgroundWorker>();
        /// <summary>
        /// Contacts whose images have not been fetched yet. GetContactList fills it, and each
        /// finished DownloadContactImage starts the next one, so the images arrive one after
        /// another in a single chain.
        /// </summary>
        private Queue<ContactInfo> myContactImage = new Queue<ContactInfo>();
        /// <summary>
        /// Photo sets whose images are still waiting. The first set's image starts at once, and
        /// each finished DownloadSetImage starts the next one from here.
        /// </summary>
        private Queue<PhotoSetInfo> myPhotoSetImage = new Queue<PhotoSetInfo>();
        /// <summary>
        /// Photos already added to the grid whose thumbnails have not been downloaded yet. Both
        /// search result branches fill it, and the completion handler drains it.
        /// </summary>
        private Queue<FFPhoto> myFlickrPhotoFrms = new Queue<FFPhoto>();

        /// <summary>
        /// Current result page. It is shown as "Page x of y" and decides whether button4 and
        /// button5 are enabled.
        /// </summary>
        private int mySearchPage = 1;
        private string myHTML = "";

        #region BackgroundWorker
        /// <summary>
        /// Runs when a worker ends. For the queued kinds (contact images, set images, thumbnails,
        /// picture downloads) it starts the next item, so each queue is drained a few items at a
        /// time rather than all at once. It also clears the search flag and restores the cursor
        /// when nothing is pending. A worker that failed is shown with its error first and then
        /// handled like one that succeeded.
        /// </summary>
        void backgroundAction_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker is cast before the try block so that the finally block can dispose it on
            // every path.
            BackgroundWorker backgroundAction = (BackgroundWorker)sender;
           
            try
            {
                
                // A failure that the worker stored as an Exception in action.Result is reported
                // just below. If an exception escaped the worker, reading e.Result throws; the
                // empty catch then ends the handler and only the finally block runs.
                BackgroundAction action = (BackgroundAction)e.Result;
                // The update check is optional, so its failure (e.g. when offline) is not shown.
                if (action.Result is Exception && action.BackgroundState != BackgroundState.CheckVersion)
                {
                    MessageBox.Show(this, ((Exception)action.Result).Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // ProgressChanged has already removed the photo from the grid, so only the
                // confirmation message is left to show.
                if (action.BackgroundState == BackgroundState.DeletePicture)
                {
                    MessageBox.Show(this, Resource.GetString("Resource_011"), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (action.BackgroundState == BackgroundState.CheckVersion
                    || action.BackgroundState == BackgroundState.GetUserInfo
                    || action.BackgroundState == BackgroundState.GetContactList)
                {
                }
                else if (action.BackgroundState == BackgroundState.DownloadContactImage)
                {
                    // Only one queued contact is started per completion. This keeps the contact
                    // image downloads to a single chain instead of starting them all at once.
                    if (myContactImage.Count > 0)
                    {
                        ContactInfo info = myContactImage.Dequeue();
                        CreateBackgroundAction(BackgroundState.DownloadContactImage, info);
                    }
                }
                else if (action.BackgroundState == BackgroundState.GetSetList || action.BackgroundState == BackgroundState.GetContactSetList)
                {
                }
                else if (action.BackgroundState == BackgroundState.DownloadSetImage)
                {
                    if (myPhotoSetImage.Count > 0)
                    {
                        PhotoSetInfo info = myPhotoSetImage.Dequeue();
                        CreateBackgroundAction(BackgroundState.DownloadSetImage, info);
                    }
                }
                else if (action.BackgroundState == BackgroundState.SearchPhoto)
                {
                    // Only the worker of the latest search clears the flag. If an older search
                    // finishes after a newer one has started, the hash codes differ and
                    // myIsSearching stays true.
                    if (mySearchHashCode == backgroundAction.GetHashCode())
                    {
                        myIsSearching = false;
                    }
                }
                else if (action.BackgroundState == BackgroundState.SearchContactNewPhoto)
                {
                    if (mySearchHashCode == backgroundAction.GetHashCode())
                    {
                        myIsSearching = false;
                    }
                }
                else if (action.BackgroundState == BackgroundState.SearchFavorites)
                {
                    if (mySearchHashCode == backgroundAction.GetHashCode())
                    {
                        myIsSearching = false;
                    }
                }
                else if (action.BackgroundState == BackgroundState.SerachSet)
                {
                    if (mySearchHashCode == backgroundAction.GetHashCode())
                    {
                        myIsSearching = false;
                    }
                }
                else if (action.BackgroundState == BackgroundState.DownloadImage)
                {
                    // The counter is lowered only while it is above zero, so it cannot go
                    // negative. The decrement is atomic.
                    if (myIsDownloadImageing > 0) System.Threading.Interlocked.Decrement(ref myIsDownloadImageing);

                    // The status label returns to idle only when no thumbnail is waiting and no
                    // search is running.
                    if (myFlickrPhotoFrms.Count == 0 && !myIsSearching)
                    {
                        toolStripStatusLabel1.Text = "Status: Idle";
                    }

                    // The finishing worker is still in myBackgroundActionList at this point,
                    // because it is removed only further down. With that worker plus one newly
                    // started worker, Count is 2 and the loop stops. Otherwise the loop keeps
                    // starting thumbnails until the queue is empty or a search begins.
                    while (myFlickrPhotoFrms.Count > 0)
                    {
                        FFPhoto ff_photo = myFlickrPhotoFrms.Dequeue();
                        CreateBackgroundAction(BackgroundState.DownloadImage, ff_photo);
                        if (myIsSearching)
                            break;
                        if (myBackgroundActionList.Count > 1)
                            break;
                    }
                }
                else if (action.BackgroundState == BackgroundState.DownloadPicture)
                {
                    // Once no picture is waiting and the form has finished loading, the second
                    // progress bar is hidden, the first bar's width is restored, and the user is
                    // told that the downloads are done.
                    if (myDownloadPhotos.Count == 0 && IsReady)
                    {
                        toolStripProgressBar2.Visible = false;
                        toolStripProgressBar1.Width = 100;
                        MessageBox.Show(this, Resource.GetString("Resource_012"), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // This works like the thumbnail loop above: it stops when a search starts or
                    // when more than one worker is alive, counting the one that just finished.
                    while (myDownloadPhotos.Count > 0)
                    {
                        DownloadInfo info = myDownloadPhotos.Dequeue();
                        CreateBackgroundAction(BackgroundState.DownloadPicture, info);
                        if (myIsSearching)
                            break;
                        if (myBackgroundActionList.Count > 1)
                            break;
                    }
                }
                // The default cursor comes back only when no search is running and no thumbnail
                // download is counted.
                if (!myIsSearching&&myIsDownloadImageing==0)
                {
                    this.Cursor = Cursors.Default;
                }
                // The worker leaves the list only after the queue loops above, so those loops
                // still count it.
                myBackgroundActionList.Remove(backgroundAction);

            }
            catch
            {
            }
            finally
            {
                // The worker is disposed on every path, including when the try block threw.
                if (backgroundAction != null)
                    backgroundAction.Dispose();
            }
        }
        /// <summary>
        /// Receives each worker's result through e.UserState and updates the controls with it. An
        /// exception thrown while doing so is shown to the user.
        /// </summary>
        void backgroundAction_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The worker's hash code is compared with mySearchHashCode below, so that photos from
            // a search that has been replaced are not added.
            BackgroundWorker worker = (BackgroundWorker)sender;
            try
            {
                // UserState carries the BackgroundAction. What its Result holds depends on
                // BackgroundState: a file path, a Person, Contacts, Photosets, a Photoset, Photos,
                // an FFPhoto, or the item that just got its image.
                BackgroundAction action = (BackgroundAction)e.UserState;
                if (action.BackgroundState == BackgroundState.CheckVersion)
                {
                    // For the version check, Result is the path of a file whose first line is read
                    // as a dotted version string.
                    string file = ((string)action.Result);
                    StreamReader reader = null;
                    try
                    {
                        if (File.Exists(file))
                        {
                            reader = new StreamReader(file);
                            if (reader != null)
                            {
                                string ver = reader.ReadLine();
                                
                                string[] ownParts = FriendlyFlickrProductVersion.Split('.');
                                string[] newParts = ver.Split('.');
                                for (int j = 0; j < 4; j++)
                                {
                                    if (Convert.ToInt32(ownParts[j]) < Convert.ToInt32(newParts[j]))
                                    {
                                        string msg = string.Format(Resource.GetString("Resource_008"), ver);
                                        // If the user declines, nothing more happens. If the user
                                        // accepts, the system's default handler opens the page.
                                        if (MessageBox.Show(this, msg, Resource.GetString("Resource_009"), MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                                            break;
                                        Process.Start("http://author-blog.example/search/label/Friendly.Flickr");
                                        break;
                                    }
                                    else if (Convert.ToInt32(ownParts[j]) > Convert.ToInt32(newParts[j]))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        
                    }
                    catch { }
                    finally
                    {
                        // The reader is closed whether the comparison succeeded or threw.
                        if (reader != null)
                            reader.Close();
                    }
                }
                else if (action.BackgroundState == BackgroundState.DeletePicture)
                {
                    // The deleted photo is removed from whichever view myPhotoGrid currently
                    // points to.
                    FFPhoto ff_photo = (FFPhoto)action.Result;
                    myPhotoGrid.Delete(ff_photo);
                }
                else if (action.BackgroundState == BackgroundState.GetUserInfo)
                {
                    // The user name becomes the link text, and the photos URL is kept in Tag for
                    // later use.
                    Person person = ((Person)action.Result);
                    linkLabel4.Text = person.UserName;
                    linkLabel4.Tag = person.PhotosUrl;
                }
                else if (action.BackgroundState == BackgroundState.GetContactList)
                {
                    // The signed-in user is added first and its image download starts at once. A
                    // plain string item follows it, and then one ContactInfo per contact. The
                    // contacts' images are queued so the completion handler can chain them.
                    ContactInfo owner = new ContactInfo();
                    owner.Contact = new Contact();
                    owner.Contact.UserId = FriendlyFlickr.FlickrUser.UserId;
                    owner.Contact.UserName = FriendlyFlickr.FlickrUser.Username;
                    owner.Image = null;
                    comboBox5.Items.Add(owner);
                    CreateBackgroundAction(BackgroundState.DownloadContactImage, owner);
                    comboBox5.Items.Add(Resource.GetString("Resource_010"));
                    Contacts contacts = (Contacts)action.Result;
                    if (contacts.ContactCollection != null)
                    {
                        comboBox5.SuspendLayout();
                        foreach (Contact contact in contacts.ContactCollection)
                        {
                            ContactInfo info = new ContactInfo();
                            info.Contact = contact;
                            info.Image = null;
                            comboBox5.Items.Add(info);
                            myContactImage.Enqueue(info);
                        }
                        comboBox5.ResumeLayout();
                        // The first item is selected only when nothing is selected yet. A
                        // selection the user already made is kept.
                        if (comboBox5.Items.Count > 0 && comboBox5.SelectedIndex < 0)
                        {
                            comboBox5.SelectedIndex = 0;
                        }
                    }
                }
                else if (action.BackgroundState == BackgroundState.DownloadContactImage)
                {
                    // The combo box is repainted only when the contact that just received its
                    // image is the selected item.
                    ContactInfo info = (ContactInfo)action.Result;
                    if (comboBox5.SelectedItem == info)
                    {
                        comboBox5.Invalidate();
                    }
                    
                }
                else if (action.BackgroundState == BackgroundState.GetSetList || action.BackgroundState == BackgroundState.GetContactSetList)
                {
                    // In contacts mode, a set list that arrives while the plain string item is
                    // selected is ignored.
                    if ((radioButton7.Checked) && (comboBox5.SelectedIndex >= 0 && comboBox5.Items[comboBox5.SelectedIndex].GetType() != typeof(ContactInfo)))
                    {
                        return;
                    }
                    // The image of the first set is started at once. The rest are queued and
                    // chained by the completion handler.
                    bool isFirst = false;
                    Photosets photosets = (Photosets)action.Result;
                    if (photosets != null)
                    {
                        if (photosets.PhotosetCollection != null)
                        {
                            comboBox1.SuspendLayout();
                            foreach (Photoset set in photosets.PhotosetCollection)
                            {

                                PhotoSetInfo info = new PhotoSetInfo();
                                info.Set = set;
                                info.Image = null;
                                comboBox1.Items.Add(info);

                                if (!isFirst)
                                {
                                    CreateBackgroundAction(BackgroundState.DownloadSetImage, info);
                                    isFirst = true;
                                }
                                else
                                {
                                    myPhotoSetImage.Enqueue(info);
                                }
                            }
                            comboBox1.ResumeLayout();
                            if (comboBox1.Items.Count > 0 && comboBox1.SelectedIndex < 0)
                            {
                                comboBox1.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            // With no sets returned, or no result at all, the set combo box is
                            // disabled.
                            comboBox1.Enabled = false;
                        }
                    }
                    else
                    {
                        comboBox1.Enabled = false;
                    }
                }
                else if (action.BackgroundState == BackgroundState.DownloadSetImage)
                {
                    PhotoSetInfo info = (PhotoSetInfo)action.Result;
                    if (comboBox1.SelectedItem == info)
                    {
                        comboBox1.Invalidate();
                    }
                }
                else if (action.BackgroundState == BackgroundState.SearchPhoto
                    || action.BackgroundState == BackgroundState.SearchContactNewPhoto
                    || action.BackgroundState == BackgroundState.SearchFavorites)
                {
                    // The first photo's thumbnail starts at once, but only if no thumbnail
                    // download is counted. In every other case the photos are queued for the
                    // completion handler.
                    bool isFirst = false;
                    Photos photos = (Photos)action.Result;
                    
                    if (photos.PhotoCollection != null)
                    {
                        if (photos.PhotoCollection.Length > 0)
                        {
                            // The number of photos on this page. In the paged view it becomes the
                            // progress bar's maximum.
                            myCurrentSearchCount = photos.PhotoCollection.Length;
                            myPhotoGrid.DoSuspendLayout();
                            foreach (Photo photo in photos.PhotoCollection)
                            {
                                FFPhoto ff_photo = new FFPhoto(photo);
                                // The check runs for each photo, so if a newer search has started,
                                // the rest of this result is not added to the grid.
                                if (mySearchHashCode != worker.GetHashCode()) break;
                                // Photos are tagged AnyUser only for a plain photo search with
                                // radioButton1 checked. Contact and favorites results are always
                                // ByUser.
                                DisplayType displayType = DisplayType.ByUser;
                                if (action.BackgroundState == BackgroundState.SearchPhoto)
                                {
                                    if (radioButton1.Checked)
                                        displayType = DisplayType.AnyUser;
                                }
                                myPhotoGrid.Add(ff_photo, displayType, new DragDropHandler(photo_DragDropEvent), new DownloadPictureHandler(photo_DownloadPictureEvent), new CopyPictureUrlHandler(photo_CopyPictureUrlEvent), new BrowerPictureHandler(photo_BrowerPictureEvent), new DeletePhotoFromFlickrServerHandler(photo_DeletePhotoFromFlickrServerEvent), null,null);
                                if (!isFirst && myIsDownloadImageing == 0)
                                {
                                    CreateBackgroundAction(BackgroundState.DownloadImage, ff_photo);
                                    isFirst = true;
                                }
                                else
                                {
                                    myFlickrPhotoFrms.Enqueue(ff_photo);
                                }
                            }
                            myPhotoGrid.DoResumeLayout();
                            // In the paged view the progress bar restarts at zero. button4 is
                            // enabled only after page 1, and button5 only before the last page.
                            // Example: page 1 of 3 gives button4 off and button5 on; page 3 of 3
                            // gives the opposite.
                            if (!myIsSearchSummaryList)
                            {
                                toolStripProgressBar1.Maximum = myCurrentSearchCount;
                                toolStripProgressBar1.Minimum = 0;
                                toolStripProgressBar1.Value = 0;

                                toolStripStatusLabel1.Text = "Status: Retrieving images form Flickr ...";
                                
                                toolStripStatusLabel3.Text = string.Format("Count: {0}", mySearchTotalCount);
                                if (action.BackgroundState == BackgroundState.SearchContactNewPhoto)
                                {
                                    toolStripStatusLabel4.Text = "";
                                }
                                else
                                {
                                    toolStripStatusLabel4.Text = string.Format("Page {0} of {1}", mySearchPage, mySearchTotalPage);
                                }
                                if (mySearchPage > 1)
                                {
                                    button4.Enabled = true;
                                }
                                else
                                {
                                    button4.Enabled = false;
                                }
                                if (mySearchPage < mySearchTotalPage)
                                {

                                    button5.Enabled = true;
                                }
                                else
                                {
                                    button5.Enabled = false;
                                }
                            }
                            else
                            {
                                // In the summary list, the progress maximum is the total across
                                // all results and Value is not reset. The Count label shows how
                                // many items the list holds so far.
                                toolStripProgressBar1.Maximum = (int)photos.TotalPhotos;
                                toolStripProgressBar1.Minimum = 0;

                                toolStripStatusLabel1.Text = "Status: Retrieving images form Flickr ...";
                                toolStripStatusLabel3.Text = string.Format("Count: {0}", myPhotoGrid.GetItems().Length);
                                toolStripStatusLabel4.Text = string.Format("Total count: {0}", mySearchTotalCount);
                                button4.Enabled = false;
                                button5.Enabled = false;
                                
                            }
                            // The chained assignment enables all four buttons in one statement.
                            button2.Enabled = button11.Enabled = button7.Enabled = button1.Enabled = true;
                        }
                        else
                        {
                            // An empty page re-enables only button2 and resets the status labels.
                            button2.Enabled = true;
                            toolStripStatusLabel1.Text = "Status: Idle";
                            toolStripStatusLabel3.Text = string.Format("Count: 0");
                            toolStripStatusLabel4.Text = "";
                        }
                    }
                    else
                    {
                        button2.Enabled = true;
                        toolStripStatusLabel1.Text = "Status: Idle";
                        toolStripStatusLabel3.Text = string.Format("Count: 0");
                        toolStripStatusLabel4.Text = "";
                    }
                }
                else if (action.BackgroundState == BackgroundState.SerachSet)
                {
                    // Set results follow the same steps as the photo search above, but photos are
                    // always shown as ByUser.
                    bool isFirst = false;
                    Photoset set = (Photoset)action.Result;

                    if (set.PhotoCollection != null)
                    {
                        if (set.PhotoCollection.Length>0)
                        {
                            myCurrentSearchCount = set.PhotoCollection.Length;
                            myPhotoGrid.DoSuspendLayout();
                            foreach (Photo photo in set.PhotoCollection)
                            {
                                FFPhoto ff_photo = new FFPhoto(photo);
                                if (mySearchHashCode != worker.GetHashCode()) break;
                                myPhotoGrid.Add(ff_photo, DisplayType.ByUser, new DragDropHandler(photo_DragDropEvent), new DownloadPictureHandler(photo_DownloadPictureEvent), new CopyPictureUrlHandler(photo_CopyPictureUrlEvent), new BrowerPictureHandler(photo_BrowerPictureEvent), new DeletePhotoFromFlickrServerHandler(photo_DeletePhotoFromFlickrServerEvent), null, null);
                                if (!isFirst && myIsDownloadImageing == 0)
                                {
                                    CreateBackgroundAction(BackgroundState.DownloadImage, ff_photo);
                                    isFirst = true;
                                }
                                else
                                {
                                    myFlickrPhotoFrms.Enqueue(ff_photo);
                                }
                            }
                            myPhotoGrid.DoResumeLayout();

                            if (!myIsSearchSummaryList)
                            {
                                toolStripProgressBar1.Maximum = myCurrentSearchCount;
                                toolStripProgressBar1.Minimum = 0;
                                toolStripProgressBar1.Value = 0;

                                toolStripStatusLabel1.Text = "Status: Retrieving images form Flickr ...";
                                toolStripStatusLabel3.Text = string.Format("Count: {0}", mySearchTotalCount);
                                toolStripStatusLabel4.Text = string.Format("Page {0} of {1}", mySearchPage, mySearchTotalPage);
                                if (mySearchPage > 1)
                                {
                                    button4.Enabled = true;
                                }
                                else
                                {
                                    button4.Enabled = false;
                                }
                                if (mySearchPage < mySearchTotalPage)
                                {
                                    button5.Enabled = true;
                                }
                                else
                                {
                                    button5.Enabled = false;
                                }
                            }
                            else
                            {
                                // In the summary list, the maximum here comes from
                                // mySearchTotalCount instead of from the result.
                                toolStripProgressBar1.Maximum = mySearchTotalCount;
                                toolStripProgressBar1.Minimum = 0;

                                toolStripStatusLabel1.Text = "Status: Retrieving images form Flickr ...";
                                toolStripStatusLabel3.Text = string.Format("Count: {0}", myPhotoGrid.GetItems().Length);
                                toolStripStatusLabel4.Text = string.Format("Total count: {0}", mySearchTotalCount);
                                button4.Enabled = false;
                                button5.Enabled = false;
                            }
                            button2.Enabled = button11.Enabled = button7.Enabled = button1.Enabled = true;
                        }
                        else
                        {
                            button2.Enabled = true;
                            toolStripStatusLabel1.Text = "Status: Idle";
                            toolStripStatusLabel3.Text = string.Format("Count: 0");
                            toolStripStatusLabel4.Text = "";
                        }
                    }
                    else
                    {
                        button2.Enabled = true;
                        toolStripStatusLabel1.Text = "Status: Idle";
                        toolStripStatusLabel3.Text = string.Format("Count: 0");
                        toolStripStatusLabel4.Text = "";
                    }
                }
                else if (action.BackgroundState == BackgroundState.DownloadImage)
                {
                    // Each finished thumbnail moves the bar forward by one. The value is capped at
                    // Maximum, because setting a larger Value throws. Example: with Maximum 20 and
                    // Value 20, the value stays 20.
                    int value = toolStripProgressBar1.Value + 1;
                    if (value >= toolStripProgressBar1.Maximum)
                    {
                        value = toolStripProgressBar1.Maximum;
                    }
                    toolStripProgressBar1.Value = value;
                }
                else if (action.BackgroundState == BackgroundState.DownloadPicture)
                {
                    // Each finished picture download moves the second bar forward by one, capped
                    // the same way.
                    int value = toolStripProgressBar2.Value + 1;
                    if (value >= toolStripProgressBar2.Maximum)
                    {
                        value = toolStripProgressBar2.Maximum;
                    }
                    toolStripProgressBar2.Value = value;
                }
                
            }
            catch (Exception ex)
            {
                // Any exception while updating the controls is shown to the user, and the
                // remaining updates for this result are skipped.
                MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
        #endregion
        #region What其他
        
        #region UI
        public FriendlyFlickrInsertFrm()
        {
            InitializeComponent();
            // photoFlow1 is the default view. The settings branch below may switch myPhotoGrid to
            // photoList1.
            myPhotoGrid = this.photoFlow1;
            // Double buffering and full user painting reduce flicker while many thumbnails redraw.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
            photoFlow1.SelectedChangeEvent += new SelectedChangeHandler(photoFlow1_SelectedChangeEvent);
            // photoList1's photo handlers are wired here once. For photoFlow1 the same handlers
            // are passed with each photo to myPhotoGrid.Add.
            photoList1.SelectedChangeEvent += new SelectedChangeHandler(photoList1_SelectedChangeEvent);
            photoList1.DragDropEvent += new DragDropHandler(photo_DragDropEvent);
            photoList1.DownloadPictureEvent += new DownloadPictureHandler(photo_DownloadPictureEvent);
            photoList1.BrowerPictureEvent += new BrowerPictureHandler(photo_BrowerPictureEvent);
            photoList1.DeletePhotoFromFlickrServerEvent += new DeletePhotoFromFlickrServerHandler(photo_DeletePhotoFromFlickrServerEvent);
            this.Text = string.Format("Friendly.Flickr V{0}", FriendlyFlickrProductVersion);
            // The token is restored from the saved settings before SetTokenOK runs.
            FriendlyFlickr.Token = FriendlyFlickr.Settings.Token;
            SetTokenOK();
            comboBox3.SelectedIndex = (int)FriendlyFlickr.Settings.PhotoSizeType;
            // The radio buttons follow the saved search scope. The Contacts scope falls back to
            // the any-user choice when FlickrToken is empty.
            if (FriendlyFlickr.Settings.SearchUploadedType == SearchUploadedType.AnyUser)
            {
                radioButton1.Checked = true;
                radioButton2.Checked = false;
                radioButton7.Checked = false;
            }
            else if (FriendlyFlickr.Settings.SearchUploadedType == SearchUploadedType.Username)
            {
                radioButton1.Checked = false;
                radioButton2.Checked = true;
                radioButton7.Checked = false;
            }
            else if (FriendlyFlickr.Settings.SearchUploadedType == SearchUploadedType.Contacts)
            {
                if (FriendlyFlickr.FlickrToken != "")
                {
                    radioButton1.Checked = false;
                    radioButton2.Checked = false;
                    radioButton7.Checked = true;
                }
                else
                {
                    radioButton1.Checked = true;
                    radioButton2.Checked = false;
                    radioButton7.Checked = false;
                }
            }

            textBox1.Text = FriendlyFlickr.Settings.UploadedBy;
            // Recent is applied only when radioButton1 is not checked. Otherwise no branch matches
            // and the radio buttons keep the designer's state.
            if (FriendlyFlickr.Settings.SearchType == SearchType.Recent && !radioButton1.Checked)
            {
                radioButton3.Checked = true;
                radioButton4.Checked = false;
                radioButton5.Checked = false;
                radioButton6.Checked = false;
                comboBox6.Enabled = true;
            }
            else if (FriendlyFlickr.Settings.SearchType == SearchType.Tag)
            {
                radioButton3.Checked = false;
                radioButton4.Checked = false;
                radioButton5.Checked = true;
                radioButton6.Checked = false;
                comboBox6.Enabled = true;
            }
            else if (FriendlyFlickr.Settings.SearchType == SearchType.Photoset)
            {
                // Set and favorites searches need a non-empty FlickrToken; without one, the tag
                // search is selected instead. comboBox6, which receives SortType below, is
                // disabled for these two searches.
                if (FriendlyFlickr.FlickrToken != "")
                {
                    radioButton3.Checked = false;
                    radioButton4.Checked = true;
                    radioButton5.Checked = false;
                    radioButton6.Checked = false;
                    comboBox6.Enabled = false;
                }
                else
                {
                    radioButton3.Checked = false;
                    radioButton4.Checked = false;
                    radioButton5.Checked = true;
                    radioButton6.Checked = false;
                    comboBox6.Enabled = true;
                }
            }
            else if (FriendlyFlickr.Settings.SearchType == SearchType.Favorites)
            {
                if (FriendlyFlickr.FlickrToken != "")
                {
                    radioButton3.Checked = false;
                    radioButton4.Checked = false;
                    radioButton5.Checked = false;
                    radioButton6.Checked = true;
                    comboBox6.Enabled = false;
                }
                else
                {
                    radioButton3.Checked = false;
                    radioButton4.Checked = false;
                    radioButton5.Checked = true;
                    radioButton6.Checked = false;
                    comboBox6.Enabled = true;
                }
            }


            textBox3.Text = FriendlyFlickr.Settings.SearchTag;
            // In summary mode, the last entry of comboBox4 is selected and photoList1 is brought
            // to the front as myPhotoGrid. Otherwise photoFlow1 is used, and comboBox4 selects the
            // entry whose text matches MaxSearchCount, or index 0 if none matches.
            if (FriendlyFlickr.Settings.SearchSummaryList)
            {
                this.myIsSearchSummaryList = true;
                comboBox4.SelectedIndex = comboBox4.Items.Count - 1;
                photoList1.Enabled = true;
                photoList1.Dock = DockStyle.Fill;
                photoList1.BringToFront();
                photoFlow1.Enabled = false;
                myPhotoGrid = photoList1;
            }
            else
            {
                this.myIsSearchSummaryList = false;
                comboBox4.SelectedIndex = 0;
                foreach (string o in comboBox4.Items)
                {
                    // The comparison is on text. Example: MaxSearchCount 50 matches the item "50".
                    if (o == Convert.ToString(FriendlyFlickr.Settings.MaxSearchCount))
                    {
                        comboBox4.SelectedItem = o;
                        break;
                    }
                }
                photoList1.Enabled = false;
                photoFlow1.Enabled = true;
                photoFlow1.Dock = DockStyle.Fill;
                photoFlow1.BringToFront();
                myPhotoGrid = photoFlow1;
            }
            comboBox6.SelectedIndex = (int)FriendlyFlickr.Settings.SortType;
            checkBox2.Checked = FriendlyFlickr.Settings.EnableLayout;
            comboBox2.SelectedIndex = (int)FriendlyFlickr.Settings.Alignment;
            numericUpDown1.Value = FriendlyFlickr.Settings.Border;
            textBox2.Text = FriendlyFlickr.Settings.CssClass;
            numericUpDown2.Value = FriendlyFlickr.Settings.HorizontalSpacing;
            numericUpDown3.Value = FriendlyFlickr.Settings.VerticalSpacing;
            checkBox1.Checked = FriendlyFlickr.Settings.Layout_IncludeLinkToImage;
            checkBox10.Checked = FriendlyFlickr.Settings.Layout_OpenLinkInNewWindow;
            checkBox6.Checked = FriendlyFlickr.Settings.Layout_IncludePhotoIndex;
            checkBox8.Checked = FriendlyFlickr.Settings.Layout_IncludePhotoTitle;
            numericUpDown6.Value = FriendlyFlickr.Settings.Layout_IncludePhotoIndexNum;
            numericUpDown4.Value = FriendlyFlickr.Settings.VerticalWidth;
            numericUpDown5.Value = FriendlyFlickr.Settings.VerticalHeight;
            checkBox3.Checked = FriendlyFlickr.Settings.EnableAdvanceLayout;
            textBox4.Text = FriendlyFlickr.Settings.AdvanceLayout;
            checkBox4.Checked = FriendlyFlickr.Settings.EnableBBCode;
            checkBox5.Checked = FriendlyFlickr.Settings.BBCode_IncludeLinkToImage;
            checkBox7.Checked = FriendlyFlickr.Settings.BBCode_IncludePhotoIndex;
            checkBox9.Checked = FriendlyFlickr.Settings.BBCode_IncludePhotoTitle;
            numericUpDown7.Value = FriendlyFlickr.Settings.BBCode_IncludePhotoIndexNum;

            kmlFileCreator1.KmzCreatorHtmlOnFlickr = FriendlyFlickr.Settings.KmzCreatorHtmlOnFlickr;
            kmlFileCreator1.KmzCreatorHtmlOnHardDisk = FriendlyFlickr.Settings.KmzCreatorHtmlOnHardDisk;

            // IsReady is set last. The completion handler checks it before showing the message
            // that downloads are finished.
            IsReady = true;
        }
        private void photoFlow1_SelectedChangeEvent()
        {
            // The two views report their selection differently: photoFlow1 through the length of
            // GetSelectedItems, photoList1 through SelectedCount.
            toolStripStatusLabel5.Text = string.Format("Selected: {0}", photoFlow1.GetSelectedItems().Length);
        }
        private void photoList1_SelectedChangeEvent()
        {
            toolStripStatusLabel5.Text = string.Format("Selected: {0}", photoList1.SelectedCount);
        }
        #endregion
        #region Button1
        private void button1_Click(object sender, EventArgs e)
        {
            // button1 and button7 share this handler, and both build the markup using the photo
            // size chosen in comboBox3. button1 then closes the dialog with OK. button7 copies the
            // markup to the clipboard as text and reports how many items are selected.
            if (sender == button1)
            {
                PerpareHtmlString((PhotoSizeType)comboBox3.SelectedIndex);
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (sender == button7)
            {
                PerpareHtmlString((PhotoSizeType)comboBox3.SelectedIndex);
                Clipboard.SetData(DataFormats.Text, GetHtmlString());
                string msg = string.Format(Resource.GetString("Resource_013"), myPhotoGrid.GetSelectedItems().Length);
                MessageBox.Show(this, msg, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void button11_Click(object sender, EventArgs e)
        {
            // The preview needs checkBox4 (EnableBBCode in the settings) to be unchecked and at
            // least one photo to be selected; otherwise a warning is shown instead.
            if (!checkBox4.Checked)
            {
                if (myPhotoGrid.GetSelectedItems().Length > 0)
                {
                    PerpareHtmlString((PhotoSizeType)comboBox3.SelectedIndex);
                    PreviewFrm frm = new PreviewFrm(Resource.GetString("Resource_014"), GetHtmlString());
                    frm.ShowDialog();
                    frm.Dispose();
                }
                else
                {
                    MessageBox.Show(this, Resource.GetString("Resource_015"), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show(this, Resource.GetString("Resource_016"), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion
        #region 搜尋頁面
        private void button2_Click(object sender, EventArgs e)
        {
            // Searching is handed to StartSearch. Its results come back through the background
            // handlers above.
            StartSearch();
        }
        #endregion
        #endregion
    }
}
