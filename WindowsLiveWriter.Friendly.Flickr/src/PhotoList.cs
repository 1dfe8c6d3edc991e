/*
 * Shows photos as a details list with one row per FFPhoto and a fixed set of metadata columns. Add
 * fills the title, owner, dates and tags at once and links row and photo both ways, through the
 * item's Tag and the photo's PhotoListItem. SetDescript and SetPhotoSet later find the row through
 * that link and fill the remaining columns from the loaded PhotoInfo, moving to the UI thread
 * first if needed. List events and context-menu picks are re-raised as this control's events, and
 * GetItems and GetSelectedItems read the photos back from the rows' Tags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// The summary list: one row per photo with its details, EXIF and sets. SetDescript and
    /// SetPhotoSet may be called from a worker thread.
    /// </summary>
    public class PhotoList : UserControl, IPhotoGrid
    {
        /// <summary>
        /// Sub-items are indexed by position, so this order must match DescriptionColumn (4),
        /// SetsColumn (6) and the 11 values SetDescript writes into indices 4 to 14, the last
        /// column.
        /// </summary>
        private static readonly string[] Columns = { "Title", "Owner", "Taken", "Posted", "Description", "Tags", "Sets", "Latitude", "Longitude", "Make", "Model", "Exposure", "Aperture", "Focal Length", "ISO Speed" };
        private const int DescriptionColumn = 4, SetsColumn = 6;
        private ListView listView1 = new ListView();
        /// <summary>
        /// Null until the first Add, so until then "Copy URL" does nothing.
        /// </summary>
        private CopyPictureUrlHandler myCopyPictureUrl;

        /// <summary>
        /// Matches SetDescript and SetPhotoSet so each can re-invoke itself on the UI thread.
        /// </summary>
        private delegate void SetPhotoCallback(FFPhoto ff_photo);

        public event SelectedChangeHandler SelectedChangeEvent;
        public event DragDropHandler DragDropEvent;
        public event DownloadPictureHandler DownloadPictureEvent;
        public event BrowerPictureHandler BrowerPictureEvent;
        public event DeletePhotoFromFlickrServerHandler DeletePhotoFromFlickrServerEvent;

        public PhotoList()
        {
            listView1.Dock = DockStyle.Fill;
            listView1.View = View.Details;
            listView1.FullRowSelect = true;
            listView1.HideSelection = false;
            foreach (string c in Columns)
                listView1.Columns.Add(c, c == "Title" || c == "Description" ? 160 : 90);
            listView1.SelectedIndexChanged += delegate { if (SelectedChangeEvent != null) SelectedChangeEvent(); };
            listView1.ItemDrag += delegate { if (DragDropEvent != null) DragDropEvent(this); };
            listView1.DoubleClick += delegate { Brower(); };

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(PhotoFrm.SizeMenu("Download", delegate(PhotoSizeType s) { if (DownloadPictureEvent != null) DownloadPictureEvent(s); }));
            menu.Items.Add(PhotoFrm.SizeMenu("Copy URL", delegate(PhotoSizeType s) { if (myCopyPictureUrl != null) myCopyPictureUrl(s); }));
            menu.Items.Add("Open in a tab", null, delegate { Brower(); });
            menu.Items.Add("Delete from Flickr", null, delegate { if (DeletePhotoFromFlickrServerEvent != null) DeletePhotoFromFlickrServerEvent(); });
            listView1.ContextMenuStrip = menu;
            Controls.Add(listView1);
        }

        /// <summary>
        /// Opens only the first selected row, and does nothing when nothing is selected or nobody
        /// subscribes.
        /// </summary>
        private void Brower()
        {
            if (listView1.SelectedItems.Count > 0 && BrowerPictureEvent != null)
                BrowerPictureEvent((FFPhoto)listView1.SelectedItems[0].Tag);
        }

        /// <summary>
        /// Adds a row. The menu raises this control's events, which the form subscribes once; only
        /// the copy handler, which has no event, is taken from here.
        /// </summary>
        public void Add(FFPhoto ff_photo, DisplayType type, DragDropHandler dragDrop, DownloadPictureHandler downloadPicture, CopyPictureUrlHandler copyPictureUrl, BrowerPictureHandler browerPicture, DeletePhotoFromFlickrServerHandler deletePhoto, RemovePhotoFromListHandler removePhoto, AddPhotoFileHandler addPhotoFile)
        {
            // Each call replaces the stored handler, so the most recent Add's handler serves every
            // row.
            myCopyPictureUrl = copyPictureUrl;
            // Sized to Columns so SubItems[0..14] exist for the index-based writes below and in
            // SetDescript.
            ListViewItem item = new ListViewItem(new string[Columns.Length]);
            item.Text = ff_photo.Photo.Title;
            item.SubItems[1].Text = ff_photo.Photo.OwnerName;
            // Zero ticks (DateTime.MinValue) is treated as unknown and leaves the cell blank, and
            // "g" gives the culture's short date and short time.
            item.SubItems[2].Text = ff_photo.Photo.DateTaken.Ticks != 0 ? ff_photo.Photo.DateTaken.ToString("g") : "";
            item.SubItems[3].Text = ff_photo.Photo.DateUploaded.Ticks != 0 ? ff_photo.Photo.DateUploaded.ToString("g") : "";
            item.SubItems[5].Text = ff_photo.Photo.CleanTags;
            item.Tag = ff_photo;
            // This back-reference is how SetDescript, SetPhotoSet and Delete find the row.
            ff_photo.PhotoListItem = item;
            listView1.Items.Add(item);
        }

        /// <summary>
        /// Fills the row's description, tags, location and EXIF from the loaded details.
        /// </summary>
        public void SetDescript(FFPhoto ff_photo)
        {
            // Invoke blocks the worker until the UI thread has run the update.
            if (InvokeRequired)
            {
                Invoke(new SetPhotoCallback(SetDescript), new object[] { ff_photo });
                return;
            }
            ListViewItem item = ff_photo.PhotoListItem as ListViewItem;
            PhotoInfoFile info = ff_photo.PhotoInfo;
            // A row whose ListView is null has been removed by Delete or Clear, so late results
            // for it are dropped.
            if (item == null || info == null || item.ListView == null)
                return;
            // If the details carry no tags, the tags from Add stay, and otherwise ";;;" becomes a
            // space ("a;;;b" becomes "a b"). The Sets cell is written back unchanged, so
            // SetPhotoSet's text survives whichever of the two runs first.
            string[] values = { info.Description, string.IsNullOrEmpty(info.Tag) ? item.SubItems[5].Text : info.Tag.Replace(";;;", " "), item.SubItems[SetsColumn].Text,
                info.Latitude, info.Longitude, info.Make, info.Model, info.Exposure, info.Aperture, info.Focal_Length, info.ISO_Speed };
            // i = 0 writes column 4 (Description) and i = 10 writes column 14 (ISO Speed).
            for (int i = 0; i < values.Length; i++)
                item.SubItems[DescriptionColumn + i].Text = values[i];
        }

        /// <summary>
        /// Fills the row's sets (their titles) from the loaded details.
        /// </summary>
        public void SetPhotoSet(FFPhoto ff_photo)
        {
            if (InvokeRequired)
            {
                Invoke(new SetPhotoCallback(SetPhotoSet), new object[] { ff_photo });
                return;
            }
            ListViewItem item = ff_photo.PhotoListItem as ListViewItem;
            // An empty Set leaves the cell as it was rather than clearing it.
            if (item == null || ff_photo.PhotoInfo == null || item.ListView == null || string.IsNullOrEmpty(ff_photo.PhotoInfo.Set))
                return;
            // Each set is "id[:::Parameter:::]title"; the titles are shown.
            List<string> titles = new List<string>();
            // For example, "1[:::Parameter:::]Trip[:::SetParameter:::]2[:::Parameter:::]Home"
            // shows as "Trip, Home". An entry without the inner separator is shown whole, and
            // empty pieces from stray outer separators are skipped.
            foreach (string set in ff_photo.PhotoInfo.Set.Split(new string[] { "[:::SetParameter:::]" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = set.Split(new string[] { "[:::Parameter:::]" }, StringSplitOptions.None);
                titles.Add(parts[parts.Length - 1]);
            }
            item.SubItems[SetsColumn].Text = string.Join(", ", titles.ToArray());
        }

        public int SelectedCount
        {
            get { return listView1.SelectedItems.Count; }
        }

        public void Delete(FFPhoto ff_photo)
        {
            ListViewItem item = ff_photo.PhotoListItem as ListViewItem;
            // Rows already removed or belonging to another list are ignored.
            if (item != null && item.ListView == listView1)
                listView1.Items.Remove(item);
        }

        public void Clear()
        {
            listView1.Items.Clear();
        }

        public void DoSuspendLayout()
        {
            // Redrawing stays suspended until the matching DoResumeLayout, so calls must be
            // paired.
            listView1.BeginUpdate();
        }

        public void DoResumeLayout()
        {
            listView1.EndUpdate();
        }

        public FFPhoto[] GetItems()
        {
            List<FFPhoto> list = new List<FFPhoto>();
            // Rows come out in display order, and each row made by Add carries its FFPhoto in Tag.
            foreach (ListViewItem item in listView1.Items)
                list.Add((FFPhoto)item.Tag);
            return list.ToArray();
        }

        public FFPhoto[] GetSelectedItems()
        {
            List<FFPhoto> list = new List<FFPhoto>();
            foreach (ListViewItem item in listView1.SelectedItems)
                list.Add((FFPhoto)item.Tag);
            return list.ToArray();
        }
    }
}
