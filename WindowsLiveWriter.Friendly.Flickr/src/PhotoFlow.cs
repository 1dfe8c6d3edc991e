/*
 * Lays out PhotoFrm tiles as a scrolling, wrapping grid and keeps their selection; the child order
 * of Controls is the display order, which Sort rewrites with SetChildIndex and OnLayout turns into
 * positions. Tiles call TileMouseDown on press and SelectOnly on a plain release, while
 * SetSelected serves select-all and clear, each raising SelectedChangeEvent afterwards. Every
 * removal path funnels into RemoveTiles, which disposes the tiles and so unlinks them from their
 * photos.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// The thumbnail grid. Its Controls are the PhotoFrm tiles only, in display order.
    /// </summary>
    public class PhotoFlow : UserControl, IPhotoGrid
    {
        private const int Gap = 6;
        /// <summary>
        /// Anchor for Shift ranges; it can refer to a tile already removed, hence the Contains test
        /// before use.
        /// </summary>
        private PhotoFrm myLastClicked;

        public event SelectedChangeHandler SelectedChangeEvent;

        public PhotoFlow()
        {
            AutoScroll = true;
            BackColor = Color.White;
            DoubleBuffered = true;
        }

        public void Add(FFPhoto ff_photo, DisplayType type, DragDropHandler dragDrop, DownloadPictureHandler downloadPicture, CopyPictureUrlHandler copyPictureUrl, BrowerPictureHandler browerPicture, DeletePhotoFromFlickrServerHandler deletePhoto, RemovePhotoFromListHandler removePhoto, AddPhotoFileHandler addPhotoFile)
        {
            Controls.Add(new PhotoFrm(ff_photo, type, dragDrop, downloadPicture, copyPictureUrl, browerPicture, deletePhoto, removePhoto, addPhotoFile));
        }

        /// <summary>
        /// Adds a tile for a file on disk; it becomes the last of Controls.
        /// </summary>
        public void Add(string file, DisplayType type, RemovePhotoFromListHandler removePhoto, AddPhotoFileHandler addPhotoFile, bool selected)
        {
            FFPhoto ff_photo = new FFPhoto(file);
            // Null handlers leave the tile with only the add and remove menu entries and no
            // dragging; the tile's constructor sets ff_photo.PhotoFrm, which the next line relies
            // on.
            Add(ff_photo, type, null, null, null, null, null, removePhoto, addPhotoFile);
            ff_photo.PhotoFrm.Selected = selected;
        }

        public void Delete(FFPhoto ff_photo)
        {
            foreach (PhotoFrm frm in Controls)
            {
                if (frm.FFPhoto == ff_photo)
                {
                    RemoveTiles(new PhotoFrm[] { frm });
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the selected tiles.
        /// </summary>
        public void Remove()
        {
            // Collected first because removing while enumerating Controls would change the
            // collection.
            List<PhotoFrm> list = new List<PhotoFrm>();
            foreach (PhotoFrm frm in Controls)
                if (frm.Selected)
                    list.Add(frm);
            RemoveTiles(list.ToArray());
        }

        private void RemoveTiles(PhotoFrm[] tiles)
        {
            SuspendLayout();
            foreach (PhotoFrm frm in tiles)
            {
                Controls.Remove(frm);
                frm.Dispose();
            }
            ResumeLayout();
            // Raised even when nothing was removed, such as Remove with no selection.
            OnSelectedChange();
        }

        public void Clear()
        {
            List<PhotoFrm> list = new List<PhotoFrm>();
            foreach (PhotoFrm frm in Controls)
                list.Add(frm);
            // Scroll back to the top so tiles added later start at the first row.
            AutoScrollPosition = Point.Empty;
            RemoveTiles(list.ToArray());
        }

        public int Count
        {
            get { return Controls.Count; }
        }

        public void DoSuspendLayout()
        {
            SuspendLayout();
        }

        public void DoResumeLayout()
        {
            ResumeLayout();
        }

        public FFPhoto[] GetItems()
        {
            List<FFPhoto> list = new List<FFPhoto>();
            foreach (PhotoFrm frm in Controls)
                list.Add(frm.FFPhoto);
            return list.ToArray();
        }

        public FFPhoto[] GetSelectedItems()
        {
            List<FFPhoto> list = new List<FFPhoto>();
            foreach (PhotoFrm frm in Controls)
                if (frm.Selected)
                    list.Add(frm.FFPhoto);
            return list.ToArray();
        }

        public void SelectAll()
        {
            SetSelected(null, true);
        }

        public void UnSelectAll()
        {
            SetSelected(null, false);
        }

        internal void SelectOnly(PhotoFrm tile)
        {
            SetSelected(tile, false);
        }

        /// <summary>
        /// Sets every tile to the given state, except <paramref name="tile"/>, which is selected.
        /// </summary>
        private void SetSelected(PhotoFrm tile, bool selected)
        {
            // SetSelected(t, false) leaves only t selected, SetSelected(null, true) selects all
            // and SetSelected(null, false) clears all.
            foreach (PhotoFrm frm in Controls)
                frm.Selected = frm == tile || selected;
            OnSelectedChange();
        }

        /// <summary>
        /// Orders the photos on disk by their taken time or file name.
        /// </summary>
        public void Sort(PictureSortType type)
        {
            List<PhotoFrm> list = new List<PhotoFrm>();
            foreach (PhotoFrm frm in Controls)
                list.Add(frm);
            Comparison<PhotoFrm> compare;
            if (type == PictureSortType.TakenTimeAsc || type == PictureSortType.TakenTimeDesc)
                compare = delegate(PhotoFrm a, PhotoFrm b) { return a.FFPhoto.PhotoParameter.ExifTime.CompareTo(b.FFPhoto.PhotoParameter.ExifTime); };
            else
                compare = delegate(PhotoFrm a, PhotoFrm b) { return string.Compare(Path.GetFileName(a.FFPhoto.PhotoParameter.FileName), Path.GetFileName(b.FFPhoto.PhotoParameter.FileName), StringComparison.OrdinalIgnoreCase); };
            bool desc = type == PictureSortType.TakenTimeDesc || type == PictureSortType.FileNameDesc;
            // A stable order: equal keys keep their current order.
            List<PhotoFrm> old = new List<PhotoFrm>(list);
            list.Sort(delegate(PhotoFrm a, PhotoFrm b)
            {
                // Descending order swaps the arguments instead of reversing afterwards, so ties
                // still fall back to the old position.
                int c = desc ? compare(b, a) : compare(a, b);
                // List.Sort is not stable, so ties compare by index in the snapshot taken before
                // sorting; IndexOf makes each tie a linear search.
                return c != 0 ? c : old.IndexOf(a).CompareTo(old.IndexOf(b));
            });
            SuspendLayout();
            for (int i = 0; i < list.Count; i++)
                Controls.SetChildIndex(list[i], i);
            ResumeLayout();
        }

        /// <summary>
        /// Selection by mouse: Ctrl toggles a tile, Shift selects the range from the last clicked
        /// tile, and a click on an unselected tile selects only that tile.
        /// </summary>
        internal void TileMouseDown(PhotoFrm tile, MouseButtons button)
        {
            if (button == MouseButtons.Left && (ModifierKeys & Keys.Control) != 0)
            {
                tile.Selected = !tile.Selected;
                OnSelectedChange();
            }
            else if (button == MouseButtons.Left && (ModifierKeys & Keys.Shift) != 0 && myLastClicked != null && Controls.Contains(myLastClicked))
            {
                // Inclusive range between anchor and click in display order: anchor at index 5 and
                // click at 2 select tiles 2 to 5 and clear the rest. The early return keeps the
                // anchor, so further Shift clicks still measure from it.
                int a = Controls.GetChildIndex(myLastClicked), b = Controls.GetChildIndex(tile);
                for (int i = 0; i < Controls.Count; i++)
                    ((PhotoFrm)Controls[i]).Selected = i >= Math.Min(a, b) && i <= Math.Max(a, b);
                OnSelectedChange();
                return;
            }
            else if (!tile.Selected)
            {
                // A click on an already selected tile keeps the selection so a drag can carry all
                // of it; the tile's mouse-up narrows it when no drag happened. Right and other
                // buttons reach this branch too.
                SelectOnly(tile);
            }
            myLastClicked = tile;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Presses on tiles go to the tiles, so this runs for empty space: take focus and clear
            // the selection on a left click.
            Focus();
            if (e.Button == MouseButtons.Left)
                UnSelectAll();
        }

        private void OnSelectedChange()
        {
            if (SelectedChangeEvent != null)
                SelectedChangeEvent();
        }

        /// <summary>
        /// Places the tiles left to right in rows as wide as the control.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int width = ClientSize.Width;
            int x = Gap, y = Gap;
            // AutoScrollPosition is zero or negative when scrolled, so adding it places the tiles
            // relative to the visible area.
            Point offset = AutoScrollPosition;
            SuspendLayout();
            foreach (Control c in Controls)
            {
                // Wrap when the tile would pass the right edge, except for a row's first tile, so
                // a control narrower than one tile still shows one per row. With width 400 and
                // 112-pixel tiles, x runs 6, 124, 242 and then 360 + 112 passes 400, so rows hold
                // three tiles, 148 pixels apart.
                if (x > Gap && x + c.Width > width)
                {
                    x = Gap;
                    y += c.Height + Gap;
                }
                c.Location = new Point(x + offset.X, y + offset.Y);
                x += c.Width + Gap;
            }
            // false: moving the tiles must not request another layout pass, which would run
            // OnLayout again.
            ResumeLayout(false);
        }
    }
}
