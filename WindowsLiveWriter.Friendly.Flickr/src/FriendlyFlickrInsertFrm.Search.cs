/*
 * Searches Flickr from the dialog's controls and acts on the photos the search returns.
 * StartSearch reads the radio buttons and combo boxes, resets the paging fields and picks which of
 * the two photo grids to show. It then queues one background action with the search arguments. The
 * previous and next buttons replay the saved search from mySearchUserData with a changed
 * mySearchPage. The photo handlers for delete, copy URL, download, drag and browse act on the
 * selection in myPhotoGrid, which StartSearch points at one of the two grids. PerpareHtmlString
 * builds image HTML into myHTML for GetHtmlString, and static helpers split and rejoin delimited
 * strings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace WindowsLiveWriter.Friendly.Flickr
{
    public partial class FriendlyFlickrInsertFrm : Form
    {
        /// <summary>
        /// Builds and queues a new search from the current control state, always starting at page
        /// 1. Some invalid states return quietly and others show a message.
        /// </summary>
        private void StartSearch()
        {
            if (!IsReady)
            {
                return;
            }

            // The last entry of comboBox4 selects the summary list view. Every other entry is read
            // as a page size.
            if (comboBox4.SelectedIndex == (comboBox4.Items.Count - 1))
            {
                myIsSearchSummaryList = true;
            }
            else
            {
                myIsSearchSummaryList = false;
            }

            // Paging state is reset before any validation, so the previous/next buttons always
            // start from page 1 of the new search. They go off with it, as they need the saved
            // search, even when a check below returns early.
            mySearchHashCode = 0;
            mySearchUserData = null;
            mySearchPage = 1;
            mySearchTotalCount = 0;
            mySearchTotalPage = 0;
            button4.Enabled = button5.Enabled = false;
            
            // The collected photos and progress bar are emptied together with the grids, so
            // results from the earlier search cannot mix with the new ones.
            myFlickrPhotos.Clear();
            myFlickrPhotoFrms.Clear();
            toolStripProgressBar1.Maximum = 0;
            toolStripProgressBar1.Minimum = 0;
            toolStripProgressBar1.Value = 0;

            this.photoFlow1.Clear();
            this.photoList1.Clear();

            // Only one grid is enabled, docked and brought to front at a time. myPhotoGrid records
            // which one, and the selection handlers below read from it.
            if (myIsSearchSummaryList)
            {
                // Summary mode uses a fixed page size from SearchSummaryListCount, not the combo's
                // text.
                mySerachCount = SearchSummaryListCount;
                this.photoList1.Enabled = true;
                this.photoList1.Dock = DockStyle.Fill;
                this.photoList1.BringToFront();
                this.photoFlow1.Enabled = false;
                myPhotoGrid = this.photoList1;
            }
            else
            {
                // The selected item's text is converted to a number: an entry "20" gives 20 photos
                // per page.
                mySerachCount = Convert.ToInt32(comboBox4.SelectedItem);
                this.photoList1.Enabled = false;
                this.photoFlow1.Enabled = true;
                this.photoFlow1.Dock = DockStyle.Fill;
                this.photoFlow1.BringToFront();
                myPhotoGrid = this.photoFlow1;
            }

            // The results tab is selected before the checks below, so it is shown even when the
            // search is not started.
            tabControl1.SelectedTab = tabPage1;

            // In the radioButton1 mode an empty tag box ends the search quietly, with no message.
            if (radioButton1.Checked && textBox3.Text.Length == 0)
            {
                return;
            }

            if (radioButton2.Checked && textBox1.Text.Length == 0)
            {
                MessageBox.Show(this, "Please enter a Flickr login (email address or user name)", String.Empty);
                return;
            }

            // With all four sub-option buttons disabled, the search falls back to new photos from
            // contacts, with no arguments.
            if (!radioButton3.Enabled && !radioButton4.Enabled && !radioButton5.Enabled && !radioButton6.Enabled)
            {
                CreateBackgroundAction(BackgroundState.SearchContactNewPhoto);
            }
            else
            {
                // Set mode needs a chosen set in comboBox1; without one nothing is queued.
                if (radioButton4.Checked && comboBox1.SelectedIndex < 0)
                {
                    return;
                }

                if (radioButton6.Checked)
                {
                    // Favorites are fetched for the contact selected in comboBox5, using the page
                    // size chosen above.
                    Favorites s = new Favorites();
                    s.PerPage = mySerachCount;
                    s.UserId = ((ContactInfo)comboBox5.Items[comboBox5.SelectedIndex]).Contact.UserId;
                    CreateBackgroundAction(BackgroundState.SearchFavorites, s);
                }
                else if (radioButton4.Checked)
                {
                    // Set mode passes only the set itself, so the sort order in comboBox6 plays no
                    // part there.
                    PhotoSetInfo psi = (PhotoSetInfo)comboBox1.Items[comboBox1.SelectedIndex];
                    CreateBackgroundAction(BackgroundState.SerachSet, psi.Set);

                }
                else
                {
                    FlickrNet.PhotoSearchOptions FlickrSearchOptions = new FlickrNet.PhotoSearchOptions();
                    // mySearchPage is 1 here because of the reset above. The previous and next
                    // buttons later change Page on this same options object.
                    FlickrSearchOptions.Page = mySearchPage;

                    if (radioButton2.Checked)
                    {
                        // The login may be a user name or an email address. GetUser tries both and
                        // returns null if neither lookup succeeds.
                        FlickrNet.FoundUser user = GetUser(textBox1.Text);
                        if (user == null)
                        {
                            MessageBox.Show(this, "Flickr user not found. Please ensure it is either the Flickr email address or correct Flickr user name.", String.Empty);
                            return;
                        }
                        FlickrSearchOptions.UserId = user.UserId;
                    }
                    else if (radioButton7.Checked)
                    {
                        FlickrSearchOptions.UserId = ((ContactInfo)comboBox5.SelectedItem).Contact.UserId;
                    }
                    // Tags apply together with any user filter set just above, so a user plus tags
                    // narrows the search to that user's tagged photos.
                    if (radioButton5.Checked)
                    {
                        FlickrSearchOptions.Tags = textBox3.Text;
                    }

                    FlickrSearchOptions.PerPage = mySerachCount;
                    // Extra fields are requested with the search so each result carries license,
                    // dates, owner, geo and tag data without further calls.
                    FlickrSearchOptions.Extras = FlickrNet.PhotoSearchExtras.License | FlickrNet.PhotoSearchExtras.DateUploaded | FlickrNet.PhotoSearchExtras.DateTaken | FlickrNet.PhotoSearchExtras.OwnerName | FlickrNet.PhotoSearchExtras.IconServer | FlickrNet.PhotoSearchExtras.OriginalFormat | FlickrNet.PhotoSearchExtras.LastUpdated | FlickrNet.PhotoSearchExtras.Geo | FlickrNet.PhotoSearchExtras.Tags | FlickrNet.PhotoSearchExtras.MachineTags;
                    FlickrSearchOptions.PrivacyFilter = FlickrNet.PrivacyFilter.None;
                    // The combo index maps directly to a sort order. Any other index, including -1
                    // for no selection, leaves the options' default sort.
                    switch (comboBox6.SelectedIndex)
                    {
                        case 0:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.None;
                            break;
                        case 1:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.DatePostedAscending;
                            break;
                        case 2:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.DatePostedDescending;
                            break;
                        case 3:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.DateTakenAscending;
                            break;
                        case 4:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.DateTakenDescending;
                            break;
                        case 5:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.InterestingnessAscending;
                            break;
                        case 6:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.InterestingnessDescending;
                            break;
                        case 7:
                            FlickrSearchOptions.SortOrder = FlickrNet.PhotoSearchSortOrder.Relevance;
                            break;
                    }


                    CreateBackgroundAction(BackgroundState.SearchPhoto, FlickrSearchOptions);
                }
            }
            // The search button is disabled only after a search is queued. The early returns above
            // leave it in its previous state.
            button2.Enabled = false;
            button4.Enabled = false;
            button5.Enabled = false;
        }

        /// <summary>
        /// Asks once for confirmation, then queues every selected photo on myDeletePhotos and
        /// starts a single DeletePicture action. The photos reach that action only through the
        /// queue, not as an argument.
        /// </summary>
        private void photo_DeletePhotoFromFlickrServerEvent()
        {
            if (myPhotoGrid.GetSelectedItems().Length == 0)
            {
                return;
            }
            if (MessageBox.Show(this, Resource.GetString("Resource_017"), String.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            foreach (FFPhoto ffp in myPhotoGrid.GetSelectedItems())
            {
                myDeletePhotos.Enqueue(ffp);
            }

            CreateBackgroundAction(BackgroundState.DeletePicture);     
        }

        /// <summary>
        /// Opens the photo in a new tab. The BrowerPhotoFrm receives its own tab and the tab
        /// control so it can work with them, and the new tab is selected at once.
        /// </summary>
        private void photo_BrowerPictureEvent(FFPhoto ff_photo)
        {
            TabPage tabPage1 = new TabPage();
            BrowerPhotoFrm bpf = new BrowerPhotoFrm(ff_photo, tabPage1, this.tabControl1);
            // HTML requests from the browse view are routed back to this form's CreateHtml, so
            // they use the same layout settings as the grid.
            bpf.CreateHtmlEvent += new CreateHtmlHandler(bpf_CreateHtmlEvent);
            bpf.Dock = DockStyle.Fill;
            tabPage1.Controls.Add(bpf);
            tabPage1.Text = ff_photo.Photo.Title;
            tabPage1.UseVisualStyleBackColor = true;
            this.tabControl1.Controls.Add(tabPage1);
            this.tabControl1.SelectedTab = tabPage1;
        }

        private string bpf_CreateHtmlEvent(BrowerPhotoFrm browerPhotoFrm, PhotoSizeType size)
        {
            return CreateHtml(browerPhotoFrm, size);
        }

        /// <summary>
        /// Copies the URLs of the chosen size for all selected photos, one per line. ErrorPhotoUrl
        /// marks a size that matched none of the six cases, and such photos are skipped. Two photos
        /// at Medium give "url1\r\nurl2". The clipboard is left untouched when no URL was
        /// collected.
        /// </summary>
        private void photo_CopyPictureUrlEvent(PhotoSizeType type)
        {
            StringBuilder urlString = new StringBuilder();
            String url;
            foreach (FFPhoto ffp in myPhotoGrid.GetSelectedItems())
            {
                url = StaticParameter.ErrorPhotoUrl;
                if (type == PhotoSizeType.Square)
                {
                    url = ffp.SquareThumbnailUrl;
                }
                else if (type == PhotoSizeType.Thumbnail)
                {
                    url = ffp.ThumbnailUrl;
                }
                else if (type == PhotoSizeType.Small)
                {
                    url = ffp.SmallUrl;
                }
                else if (type == PhotoSizeType.Medium)
                {
                    url = ffp.MediumUrl;
                }
                else if (type == PhotoSizeType.Large)
                {
                    url = ffp.LargeUrl;
                }
                else if (type == PhotoSizeType.Original)
                {
                    url = ffp.OriginalUrl;
                }
                if (url != StaticParameter.ErrorPhotoUrl)
                {
                    if (urlString.Length == 0)
                    {
                        urlString.Append(url);
                    }
                    else
                    {
                        urlString.Append("\r\n" + url);
                    }
                }
            }
            if (urlString.Length > 0)
            {
                Clipboard.SetData(DataFormats.Text, urlString.ToString());
            }
        }

        /// <summary>
        /// Queues downloads of the selected photos at the chosen size. One photo is saved through a
        /// file dialog and several go to a chosen folder. Only the first queued download is started
        /// here.
        /// </summary>
        private void photo_DownloadPictureEvent(PhotoSizeType type)
        {
            if (myPhotoGrid.GetSelectedItems().Length == 0)
            {
                return;
            }

            String url;
            DownloadInfo downloadInfo;
            // A single selection gets a save dialog with a suggested file name. Cancelling returns
            // before the progress bar is touched.
            if (myPhotoGrid.GetSelectedItems().Length == 1)
            {
                foreach (FFPhoto ffp in myPhotoGrid.GetSelectedItems())
                {
                    url = StaticParameter.ErrorPhotoUrl;
                    if (type == PhotoSizeType.Square)
                    {
                        url = ffp.SquareThumbnailUrl;
                    }
                    else if (type == PhotoSizeType.Thumbnail)
                    {
                        url = ffp.ThumbnailUrl;
                    }
                    else if (type == PhotoSizeType.Small)
                    {
                        url = ffp.SmallUrl;
                    }
                    else if (type == PhotoSizeType.Medium)
                    {
                        url = ffp.MediumUrl;
                    }
                    else if (type == PhotoSizeType.Large)
                    {
                        url = ffp.LargeUrl;
                    }
                    else if (type == PhotoSizeType.Original)
                    {
                        url = ffp.OriginalUrl;
                    }
                    if (url != StaticParameter.ErrorPhotoUrl)
                    {
                        // The suggested name comes from the URL through GetUriFullName. The filter
                        // and default extension offer only .jpg.
                        saveFileDialog1.FileName = FriendlyFlickr.GetUriFullName(url);
                        saveFileDialog1.DefaultExt = "jpg";
                        saveFileDialog1.Filter = "Image files|*.jpg";

                        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                        {
                            if (ffp.PhotoInfo != null)
                            {
                                if (MessageBox.Show(this, Resource.GetString("Resource_004"), String.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // The last four characters of the chosen path are cut off
                                    // before ".xml" is added, so "C:\p\a.jpg" gives "C:\p\a.xml".
                                    // The info XML is written right away, before the image itself
                                    // is downloaded.
                                    String name = saveFileDialog1.FileName.Substring(0, saveFileDialog1.FileName.Length - 4);
                                    ffp.PhotoInfo.Write(name + ".xml");
                                }
                            }

                            downloadInfo = new DownloadInfo();
                            downloadInfo.Filename = saveFileDialog1.FileName;
                            downloadInfo.Url = url;
                            myDownloadPhotos.Enqueue(downloadInfo);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            else
            {

                // Several photos share one folder dialog and one yes/no question about saving info
                // files, which then applies to all of them.
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    Boolean isSaveInfo = false;
                    if (MessageBox.Show(this, Resource.GetString("Resource_004"), String.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                        isSaveInfo = true;
                    }

                    foreach (FFPhoto ffp in myPhotoGrid.GetSelectedItems())
                {
                    url = StaticParameter.ErrorPhotoUrl;
                    if (type == PhotoSizeType.Square)
                    {
                        url = ffp.SquareThumbnailUrl;
                    }
                    else if (type == PhotoSizeType.Thumbnail)
                    {
                        url = ffp.ThumbnailUrl;
                    }
                    else if (type == PhotoSizeType.Small)
                    {
                        url = ffp.SmallUrl;
                    }
                    else if (type == PhotoSizeType.Medium)
                    {
                        url = ffp.MediumUrl;
                    }
                    else if (type == PhotoSizeType.Large)
                    {
                        url = ffp.LargeUrl;
                    }
                    else if (type == PhotoSizeType.Original)
                    {
                        url = ffp.OriginalUrl;
                    }
                    if (url != StaticParameter.ErrorPhotoUrl)
                    {
                        downloadInfo = new DownloadInfo();
                            // Each file is named from its URL and placed in the chosen folder. Two
                            // URLs ending in the same name map to the same path.
                            downloadInfo.Filename = String.Format("{0}\\{1}", folderBrowserDialog1.SelectedPath, FriendlyFlickr.GetUriFullName(url));
                        downloadInfo.Url = url;
                        myDownloadPhotos.Enqueue(downloadInfo);
                        if (isSaveInfo && ffp.PhotoInfo != null)
                        {
                                // As with a single photo, the last four characters are replaced
                                // with ".xml", and the XML is written while the image is only
                                // queued.
                                String name = downloadInfo.Filename.Substring(0, downloadInfo.Filename.Length - 4);
                                ffp.PhotoInfo.Write(name + ".xml");
                        }
                    }
                }
            }
                else
                {
                    return;
                }
            }


            // The bar's maximum is the queue length before the first entry is taken off. With
            // three photos queued it is 3: one download starts and two stay in myDownloadPhotos.
            toolStripProgressBar2.Maximum = myDownloadPhotos.Count;
            toolStripProgressBar2.Minimum = 0;
            toolStripProgressBar2.Value = 0;
            toolStripProgressBar2.Visible = true;
            toolStripProgressBar1.Width = 50;
            toolStripProgressBar2.Width = 50;

            // If no URL matched, nothing is dequeued or started, but the second bar is still shown
            // with a maximum of 0.
            if (myDownloadPhotos.Count > 0)
            {
                downloadInfo = myDownloadPhotos.Dequeue();
                CreateBackgroundAction(BackgroundState.DownloadPicture, downloadInfo);
            }
        }

        /// <summary>
        /// Starts a drag of the selection. When the KML creator or the editor is visible, the
        /// FFPhoto array itself is dragged. Otherwise the HTML for the photos is dragged.
        /// </summary>
        private void photo_DragDropEvent(Object sender)
        {
            if (myPhotoGrid.GetSelectedItems().Length > 0)
            {
                if (kmlFileCreator1.Visible)
                {                  
                    myPhotoGrid.DoDragDrop(myPhotoGrid.GetSelectedItems(), DragDropEffects.Copy | DragDropEffects.Move);
                    return;
                }
                if (editorFrm1.Visible)
                {
                    myPhotoGrid.DoDragDrop(myPhotoGrid.GetSelectedItems(), DragDropEffects.Copy | DragDropEffects.Move);
                    return;
                }
                // The comboBox3 index is cast straight to PhotoSizeType, so the combo's item order
                // must follow the enum. Passing false skips the single-argument overload's default
                // of true.
                this.PerpareHtmlString((PhotoSizeType)this.comboBox3.SelectedIndex, false);
                String html = this.GetHtmlString();
                myPhotoGrid.DoDragDrop(html, DragDropEffects.Copy | DragDropEffects.Move);        
            }
        }

        /// <summary>
        /// In the radioButton1 mode only tag search is allowed. The tag button is forced on and the
        /// user, set and favorites options are disabled.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton1.Checked == true)
            {
                radioButton3.Enabled = false;
                radioButton4.Enabled = false;
                radioButton5.Enabled = true;
                radioButton5.Checked = true;
                textBox3.Enabled = radioButton5.Checked;
                radioButton6.Enabled = false;
                this.comboBox6.Enabled = true;
                CheckButton();

            }
        }

        /// <summary>
        /// Choosing the login mode clears the set list and set images, because they belong to the
        /// earlier source.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton2.Checked == true)
            {
                comboBox1.Items.Clear();
                myPhotoSetImage.Clear();

                // With no login entered, every sub-option and the sort combo are disabled.
                // StartSearch will then ask for a login.
                if (textBox1.Text == String.Empty)
                {
                    radioButton3.Enabled = false;
                    radioButton5.Enabled = false;
                    textBox3.Enabled = false;
                    radioButton4.Enabled = false;
                    comboBox6.Enabled = false;
                }
                else
                {
                    radioButton3.Enabled = true;
                    radioButton5.Enabled = true;
                    textBox3.Enabled = radioButton5.Checked;
                    radioButton4.Enabled = true;

                    // Sort stays disabled while set mode is checked, because set listing ignores
                    // the sort order.
                    if (radioButton4.Checked)
                    {
                        comboBox6.Enabled = false;
                    }
                    else
                    {
                        comboBox6.Enabled = true;
                    }
                }
                // Favorites are never offered in login mode. A checked favorites or set option
                // falls back to radioButton3.
                radioButton6.Enabled = false;
                if (radioButton6.Checked)
                {
                    radioButton3.Checked = true;
                }
                if (radioButton4.Checked)
                {
                    radioButton3.Checked = true;
                }
                CheckButton();
            }

            // This runs on both check and uncheck, so the login box is enabled only while
            // radioButton2 is checked.
            textBox1.Enabled = radioButton2.Checked;
        }

        /// <summary>
        /// The set combo is enabled only while set mode is checked. Checking it starts loading the
        /// set list and turns off sorting, which set searches do not use.
        /// </summary>
        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            comboBox1.Enabled = radioButton4.Checked;

            if (radioButton4.Checked)
            {
                ChoosePhotoSet();
                this.comboBox6.Enabled = false;
                CheckButton();
            }
        }

        /// <summary>
        /// Refills comboBox1 from the active source. Login mode passes the typed login text as it
        /// is, and contact mode passes the selected contact's user id. Any other state disables the
        /// set combo.
        /// </summary>
        private void ChoosePhotoSet()
        {
            comboBox1.Items.Clear();
            myPhotoSetImage.Clear();

            if (radioButton2.Checked)
            {
                if (textBox1.Text.Length > 0)
                {
                    CreateBackgroundAction(BackgroundState.GetSetList, textBox1.Text);
                }
                else
                {
                    comboBox1.Enabled = false;
                }
            }
            else if (radioButton7.Checked)
            {
                if (comboBox5.SelectedIndex >= 0)
                {
                    // The exact runtime type must be ContactInfo. Items of any other type,
                    // subclasses included, disable the set combo instead of loading sets.
                    if (comboBox5.Items[comboBox5.SelectedIndex].GetType() == typeof(ContactInfo))
                    {
                        String userId = ((ContactInfo)comboBox5.Items[comboBox5.SelectedIndex]).Contact.UserId;
                        CreateBackgroundAction(BackgroundState.GetContactSetList, userId);
                    }
                    else
                    {
                        comboBox1.Enabled = false;
                    }
                }
                else
                {
                    comboBox1.Enabled = false;
                }
            }
            else
            {
                comboBox1.Enabled = false;
            }
        }

        /// <summary>
        /// The tag box follows the tag button. Sorting is enabled only when the tag button is
        /// enabled and some tag text has been entered.
        /// </summary>
        private void radioButton5_CheckedChanged(object sender, EventArgs e)
        {
            textBox3.Enabled = radioButton5.Checked;
            if (radioButton5.Checked)
            {
                if (radioButton5.Enabled && textBox3.Text != String.Empty)
                {
                    this.comboBox6.Enabled = true;
                }
                else
                {
                    this.comboBox6.Enabled = false;
                }
                CheckButton();
            }

        }

        /// <summary>
        /// Resolves a login to a Flickr user. It tries the user name first, then the email address
        /// when that lookup throws. An empty login returns null without any request, and a second
        /// failure also returns null.
        /// </summary>
        private FlickrNet.FoundUser GetUser(String login)
        {
            if (login.Length == 0)
            {
                return null;
            }
            FlickrNet.Flickr client;
            try
            {
                // A fresh client is obtained for each attempt, so the email lookup does not reuse
                // the client whose call just failed.
                client = FriendlyFlickr.Flickr();
                return client.PeopleFindByUsername(login);
            }
            catch
            {
                try
                {
                    client = FriendlyFlickr.Flickr();
                    return client.PeopleFindByEmail(login);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Shows the previous page of the last search. The saved action is taken from
        /// mySearchUserData and then cleared. The page number is lowered but never below 1, so on
        /// page 1 the same page is asked for again.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            BackgroundAction lastSearch = (BackgroundAction)mySearchUserData;
            mySearchUserData = null;
            mySearchHashCode = 0;
            toolStripProgressBar1.Maximum = 0;
            toolStripProgressBar1.Minimum = 0;
            toolStripProgressBar1.Value = 0;
            this.photoFlow1.Clear();
            this.photoList1.Clear();
            if (mySearchPage > 1)
            {
                mySearchPage--;
            }
            if( lastSearch.BackgroundState == BackgroundState.SearchPhoto)
            {
                // The saved options object is changed in place, so its Page stays in step with
                // mySearchPage for the next button press.
                FlickrNet.PhotoSearchOptions FlickrSearchOptions = (FlickrNet.PhotoSearchOptions)lastSearch.UserData;
                FlickrSearchOptions.Page = mySearchPage;
                CreateBackgroundAction(BackgroundState.SearchPhoto, FlickrSearchOptions);
            }
            else if (lastSearch.BackgroundState == BackgroundState.SearchContactNewPhoto)
            {
                // The other search kinds are queued again with their saved argument unchanged. No
                // page number is passed to them here; only mySearchPage has changed.
                CreateBackgroundAction(BackgroundState.SearchContactNewPhoto);
            }
            else if (lastSearch.BackgroundState == BackgroundState.SearchFavorites)
            {
                Favorites s = (Favorites)lastSearch.UserData;
                CreateBackgroundAction(BackgroundState.SearchFavorites, s);
            }
            else if (lastSearch.BackgroundState == BackgroundState.SerachSet)
            {
                FlickrNet.Photoset ps = (FlickrNet.Photoset)lastSearch.UserData;
                CreateBackgroundAction(BackgroundState.SerachSet, ps);
            }
        }

        /// <summary>
        /// Shows the next page of the last search. It mirrors button4_Click, except the page only
        /// goes up while it is below mySearchTotalPage. On page 3 of 3 the same page 3 is asked for
        /// again.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            BackgroundAction lastSearch = (BackgroundAction)mySearchUserData;
            mySearchUserData = null;
            mySearchHashCode = 0;
            toolStripProgressBar1.Maximum = 0;
            toolStripProgressBar1.Minimum = 0;
            toolStripProgressBar1.Value = 0;
            this.photoFlow1.Clear();
            this.photoList1.Clear();
            if (mySearchPage < mySearchTotalPage)
            {
                mySearchPage++;
            }
            if( lastSearch.BackgroundState == BackgroundState.SearchPhoto)
            {
                FlickrNet.PhotoSearchOptions FlickrSearchOptions = (FlickrNet.PhotoSearchOptions)lastSearch.UserData;
                FlickrSearchOptions.Page = mySearchPage;
                CreateBackgroundAction(BackgroundState.SearchPhoto, FlickrSearchOptions);
            }
            else if (lastSearch.BackgroundState == BackgroundState.SearchContactNewPhoto)
            {
                CreateBackgroundAction(BackgroundState.SearchContactNewPhoto);
            }
            else if (lastSearch.BackgroundState == BackgroundState.SearchFavorites)
            {
                Favorites s = (Favorites)lastSearch.UserData;
                CreateBackgroundAction(BackgroundState.SearchFavorites, s);
            }
            else if (lastSearch.BackgroundState == BackgroundState.SerachSet)
            {
                FlickrNet.Photoset ps = (FlickrNet.Photoset)lastSearch.UserData;
                CreateBackgroundAction(BackgroundState.SerachSet, ps);
            }
        }

        /// <summary>
        /// Pressing Enter in the tag box starts a search, with the same checks as the search
        /// button.
        /// </summary>
        private void textBox3_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                StartSearch();
            }
        }

        /// <summary>
        /// Returns the HTML from the most recent PerpareHtmlString call. It does not rebuild it
        /// from the current selection.
        /// </summary>
        public String GetHtmlString()
        {
            return myHTML;
        }
        public void PerpareHtmlString(PhotoSizeType size)
        {
            this.PerpareHtmlString(size, true);
        }
        /// <summary>
        /// Builds the HTML for all selected photos in selection order and stores it in myHTML. It
        /// shows at most one warning, after the loop, when some requested data may be missing.
        /// </summary>
        public void PerpareHtmlString(PhotoSizeType size, Boolean warning)
        {
            StringBuilder html = new StringBuilder();
            Boolean shwoParserInfo = false;

            int index = 1;

            // Photo numbering starts at numericUpDown6 when checkBox2 is checked, else at
            // numericUpDown7 when checkBox4 is checked, else at 1. Starting at 5 with three photos
            // gives #5, #6 and #7.
            if (checkBox2.Checked)
            {
                index = Convert.ToInt32(this.numericUpDown6.Value);
            }
            else if (checkBox4.Checked)
            {
                index = Convert.ToInt32(this.numericUpDown7.Value);
            }

            foreach (FFPhoto ffp in myPhotoGrid.GetSelectedItems())
            {
                // If the template in textBox4 uses any photo-info placeholder while a photo has no
                // PhotoInfo, the warning is flagged, as those fields cannot be filled.
                if (checkBox3.Checked && ffp.PhotoInfo == null)
                {
                    if (textBox4.Text.Contains("{descript}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{make}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{model}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{software}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{date_time}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{iso_speed}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{focal_length}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{aperture}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{exposure_bias}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{exposure}"))
                    {
                        shwoParserInfo = true;
                    }
                    if (textBox4.Text.Contains("{altitude}"))
                    {
                        shwoParserInfo = true;
                    }
                }

                // An Original request for a photo without PhotoInfo is flagged when OriginalUrl is
                // null or reading it throws.
                if (size == PhotoSizeType.Original && ffp.PhotoInfo == null)
                {
                    try
                    {
                        if (ffp.Photo.OriginalUrl == null)
                        {
                            shwoParserInfo = true;
                        }
                    }
                    catch
                    {
                        shwoParserInfo = true;
                    }
                }
                html.Append(CreateHtml(ffp, size, index));
                index++;
            }


            if (shwoParserInfo)
            {
                MessageBox.Show(this, Resource.GetString("Resource_018"), String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            myHTML = html.ToString();
        }

        /// <summary>
        /// Builds one photo's img tag from the layout controls. It then wraps the tag in an
        /// optional link and a paragraph with an optional number and title.
        /// </summary>
        private String GetLayoutHtml(FFPhoto ff_photo, PhotoSizeType size, int index)
        {
            String html = "";
            // The title is HTML-encoded once and reused for the alt text, the link title and the
            // caption.
            String title = WebUtility.HtmlEncode(ff_photo.Photo.Title);
            String url = StaticParameter.ErrorPhotoUrl;
            if (size == PhotoSizeType.Square)
            {
                url = ff_photo.SquareThumbnailUrl;
            }
            else if (size == PhotoSizeType.Thumbnail)
            {
                url = ff_photo.ThumbnailUrl;
            }
            else if (size == PhotoSizeType.Small)
            {
                url = ff_photo.SmallUrl;
            }
            else if (size == PhotoSizeType.Medium)
            {
                url = ff_photo.MediumUrl;
            }
            else if (size == PhotoSizeType.Large)
            {
                url = ff_photo.LargeUrl;
            }
            else if (size == PhotoSizeType.Original)
            {
                url = ff_photo.OriginalUrl;
            }
            // A size that matched none of the six cases falls back to the Medium URL, so the tag
            // always has a source.
            if (url == StaticParameter.ErrorPhotoUrl)
            {
                url = ff_photo.MediumUrl;
            }
              
                String photoAlign = "";
                // Index 0 and any unlisted index add no align attribute.
                switch (comboBox2.SelectedIndex)
                {
                    case 1:
                        photoAlign = @" align='left' ";
                        break;
                    case 2:
                        photoAlign = @" align='right' ";
                        break;
                    case 3:
                        photoAlign = @" align='texttop' ";
                        break;
                    case 4:
                        photoAlign = @" align='middle' ";
                        break;
                    case 5:
                        photoAlign = @" align='bottom' ";
                        break;
                    case 6:
                        photoAlign = @" align='baseline' ";
                        break;
                }

            String cssStyle = "";
                if (textBox2.Text.Length != 0)
                {
                    // The class name from textBox2 is inserted as typed, without encoding.
                    cssStyle = String.Format(@" class='{0}' ", textBox2.Text);
                }

            String imgWidth = "";
                // A width or height of 0 leaves that attribute out, so the browser uses the
                // image's own size for that side.
                if (numericUpDown4.Value != 0)
                {
                    String widthFormat = " width='{0}' ";
                    imgWidth = String.Format(widthFormat, numericUpDown4.Value.ToString());
                }

            String imgHeight = "";
                if (numericUpDown5.Value != 0)
                {
                    String heightFormat = " height='{0}' ";
                    imgHeight = String.Format(heightFormat, numericUpDown5.Value.ToString());
                }

                   // hspace, vspace and border come from numericUpDown2, numericUpDown3 and
                   // numericUpDown1, and are always written.
                   html = String.Format(
                    @"<img src='{0}' {1} {2} hspace='{3}' vspace='{4}' border='{5}' alt='{6}' {7} {8}/>",
                    url,
                    photoAlign,
                    cssStyle,
                    numericUpDown2.Value.ToString(),
                    numericUpDown3.Value.ToString(),
                    numericUpDown1.Value.ToString(),
                    title,
                    imgWidth,
                    imgHeight);

                // checkBox1 links the image to the photo's web page, and checkBox10 makes that
                // link open in a new window.
                if (checkBox1.Checked)
                {
                    if (checkBox10.Checked)
                    {
                        html = String.Format("<a title='{0}' href='{1}' target='_blank'>{2}</a>", title, ff_photo.Photo.WebUrl, html);
                    }
                    else
                    {
                        html = String.Format("<a title='{0}' href='{1}' >{2}</a>", title, ff_photo.Photo.WebUrl, html);
                    }
                }

                // checkBox6 adds the number and checkBox8 adds the title. With index 2 and title
                // "Sea" and both checked, the result is "<p>#2 Sea<BR><img .../></p>" followed by
                // CRLF.
                if (checkBox6.Checked && checkBox8.Checked)
                {
                    html = String.Format("<p>#{0} {1}<BR>{2}</p>\r\n", index, title, html);
                }
                else if (checkBox6.Checked)
                {
                    html = String.Format("<p>#{0}<BR>{1}</p>\r\n", index, html);
                }
                else if (checkBox8.Checked)
                {
                    html = String.Format("<p>{0}<BR>{1}</p>\r\n", title, html);
                }
                else
                {
                    html = String.Format("<p>{0}</p>\r\n", html);
                }
            return html;
        }

        /// <summary>
        /// Splits on the separator, drops empty pieces and joins the rest with ", ". For example
        /// "a;;b" with ";" gives "a, b". Any exception, such as a null input, gives an empty
        /// string.
        /// </summary>
        public static string ParserString(string originalStr, string separator)
        {
            try
            {
                StringBuilder parserstring = new StringBuilder();
                String[] pieces = originalStr.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String piece in pieces)
                {
                    if (parserstring.Length == 0)
                    {
                        parserstring.Append(String.Format("{0}", piece));
                    }
                    else
                    {
                        parserstring.Append(String.Format(", {0}", piece));
                    }
                }
                return parserstring.ToString();
            }
            catch
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// Returns the getIndex-th non-empty piece, counting from 1. "a;b;c" with ";" and 2 gives
        /// "b". An index outside 1 to the piece count gives an empty string.
        /// </summary>
        public static string GetParserString(string originalStr, string separator, int getIndex)
        {
            try
            {
                String[] pieces = originalStr.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                if (getIndex < 1 || getIndex > pieces.Length)
                {
                    return String.Empty;
                }
                return pieces[getIndex - 1];
            }
            catch
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// Takes field splitIndex, counting from 0, from each non-empty piece and joins those
        /// fields with ", ". "x=1;y=2" with ";", "=" and 1 gives "1, 2".
        /// </summary>
        public static string ParserString(string originalStr, string separator, string fieldSeparator, int splitIndex)
        {
            try
            {
                StringBuilder parserstring = new StringBuilder();
                String[] pieces = originalStr.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String piece in pieces)
                {
                    // Empty fields are kept so that field positions stay fixed. A piece with too
                    // few fields throws, and then the whole result becomes empty.
                    String[] fields = piece.Split(new string[] { fieldSeparator }, StringSplitOptions.None);

                    if (parserstring.Length == 0)
                    {
                        parserstring.Append(String.Format("{0}", fields[splitIndex]));
                    }
                    else
                    {
                        parserstring.Append(String.Format(", {0}", fields[splitIndex]));
                    }
                }
                return parserstring.ToString();
            }
            catch
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// Combines both lookups: it picks piece getIndex, counting from 1, then field splitIndex,
        /// counting from 0. "x=1;y=2" with ";", "=", 0 and 2 gives "y". A missing piece or field
        /// gives an empty string.
        /// </summary>
        public static string GetParserString(string originalStr, string separator, string fieldSeparator, int splitIndex, int getIndex)
        {
            try
            {
                String[] pieces = originalStr.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                if (getIndex < 1 || getIndex > pieces.Length)
                {
                    return String.Empty;
                }
                String[] fields = pieces[getIndex - 1].Split(new string[] { fieldSeparator }, StringSplitOptions.None);
                return fields[splitIndex];
            }
            catch
            {
                return String.Empty;
            }
        }
    }
}
