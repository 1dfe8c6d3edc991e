/*
 * Draws one photo as a 112 by 142 tile: a rounded frame filled when selected, the picture shrunk
 * into a 100-pixel square, a red mark when it has GPS data and a caption under it. The tile and
 * its FFPhoto point at each other from the constructor until Dispose, and the context menu holds
 * only entries whose handlers were given. Presses and releases are forwarded to a parent PhotoFlow
 * for selection, and a move past half the system drag distance hands the tile to the drag handler.
 * The Set* methods re-run themselves on the UI thread through a blocking Invoke.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Telnofen.Tools;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// One thumbnail tile of PhotoFlow. The Set* methods may be called from a worker thread; they
    /// pass themselves to the UI thread.
    /// </summary>
    public class PhotoFrm : Control
    {
        /// <summary>
        /// Menu names of the sizes, in PhotoSizeType order.
        /// </summary>
        internal static readonly string[] SizeNames = { "Square", "Thumbnail", "Small", "Medium", "Large", "Original" };

        /// <summary>
        /// Side of the picture area; the tile adds 12 pixels across and 42 down for the margin and
        /// the 32-pixel caption box.
        /// </summary>
        private const int ImageSize = 100;
        private FFPhoto myFFPhoto;
        private DisplayType myDisplayType;
        private DragDropHandler myDragDrop;
        private BrowerPictureHandler myBrowerPicture;
        private Image myImage;
        private bool myGpx;
        private bool mySelected;
        /// <summary>
        /// Press point in tile coordinates, the origin for the drag threshold.
        /// </summary>
        private Point myMouseDown;
        /// <summary>
        /// Set once a drag starts, so one press starts at most one drag and the release does not
        /// narrow the selection.
        /// </summary>
        private bool myDragged;
        private ToolTip myToolTip = new ToolTip();

        private delegate void SetBitmapCallback(Bitmap image);
        private delegate void SetBoolCallback(bool value);
        private delegate void SetCallback();

        public PhotoFrm(FFPhoto ff_photo, DisplayType type, DragDropHandler dragDrop, DownloadPictureHandler downloadPicture, CopyPictureUrlHandler copyPictureUrl, BrowerPictureHandler browerPicture, DeletePhotoFromFlickrServerHandler deletePhoto, RemovePhotoFromListHandler removePhoto, AddPhotoFileHandler addPhotoFile)
        {
            // Owner-drawn and double buffered; ResizeRedraw repaints the whole tile on size
            // changes.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
            Size = new Size(ImageSize + 12, ImageSize + 42);
            BackColor = Color.White;
            myFFPhoto = ff_photo;
            myDisplayType = type;
            myDragDrop = dragDrop;
            myBrowerPicture = browerPicture;
            ff_photo.PhotoFrm = this;

            // The menu offers only what the handlers given to Add can do.
            ContextMenuStrip menu = new ContextMenuStrip();
            if (downloadPicture != null)
                menu.Items.Add(SizeMenu("Download", delegate(PhotoSizeType s) { downloadPicture(s); }));
            if (copyPictureUrl != null)
                menu.Items.Add(SizeMenu("Copy URL", delegate(PhotoSizeType s) { copyPictureUrl(s); }));
            if (browerPicture != null)
                menu.Items.Add("Open in a tab", null, delegate { browerPicture(myFFPhoto); });
            if (deletePhoto != null)
                menu.Items.Add("Delete from Flickr", null, delegate { deletePhoto(); });
            if (addPhotoFile != null)
                menu.Items.Add("Add image files...", null, delegate { addPhotoFile(); });
            if (removePhoto != null)
                menu.Items.Add("Remove from list", null, delegate { removePhoto(); });
            ContextMenuStrip = menu;
            SetToolTip();
        }

        internal static ToolStripMenuItem SizeMenu(string text, Action<PhotoSizeType> action)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            for (int i = 0; i < SizeNames.Length; i++)
            {
                // A fresh variable per pass: the delegates capture it, whereas capturing i would
                // give every item the loop's final value, 6.
                PhotoSizeType size = (PhotoSizeType)i;
                item.DropDownItems.Add(SizeNames[i], null, delegate { action(size); });
            }
            return item;
        }

        /// <summary>
        /// The photo's URL at a size, ErrorPhotoUrl when it has none.
        /// </summary>
        internal static string GetSizeUrl(FFPhoto ff_photo, PhotoSizeType size)
        {
            // Any exception while reading a URL property, or a size outside the cases, yields
            // ErrorPhotoUrl.
            try
            {
                switch (size)
                {
                    case PhotoSizeType.Square: return ff_photo.SquareThumbnailUrl;
                    case PhotoSizeType.Thumbnail: return ff_photo.ThumbnailUrl;
                    case PhotoSizeType.Small: return ff_photo.SmallUrl;
                    case PhotoSizeType.Medium: return ff_photo.MediumUrl;
                    case PhotoSizeType.Large: return ff_photo.LargeUrl;
                    case PhotoSizeType.Original: return ff_photo.OriginalUrl;
                }
            }
            catch
            {
            }
            return StaticParameter.ErrorPhotoUrl;
        }

        public FFPhoto FFPhoto
        {
            get { return myFFPhoto; }
        }

        public bool Selected
        {
            get { return mySelected; }
            set
            {
                mySelected = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Downloads the picture, keeps it in the cache under its file name and shows it.
        /// </summary>
        public void SetPictureImageUrl(string url)
        {
            // The download runs on the calling thread; only the display step is marshalled. A
            // failed download leaves the tile unchanged, and a failed save to the cache still
            // shows the picture.
            Bitmap bm = new BitmapDownloader(url).StartDownload();
            if (bm != null)
            {
                try
                {
                    bm.Save(FriendlyFlickr.GetTempFilename(FriendlyFlickr.GetUriFullName(url)), ImageFormat.Jpeg);
                }
                catch
                {
                }
                SetPictureImage(bm);
            }
        }

        public void SetPictureImage(Bitmap image)
        {
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has run this same method with the same image.
                Invoke(new SetBitmapCallback(SetPictureImage), new object[] { image });
                return;
            }
            if (image == null)
                return;
            // A copy scaled into the tile, so a large picture is not kept.
            float scale = Math.Min(1f, Math.Min((float)ImageSize / image.Width, (float)ImageSize / image.Height));
            // The scale is never above 1, so small pictures are not enlarged: 500 by 250 gives
            // min(0.2, 0.4) = 0.2 and a 100 by 50 thumbnail; Math.Max keeps at least one pixel, so
            // 1000 by 5 becomes 100 by 1.
            Bitmap thumb = new Bitmap(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, thumb.Width, thumb.Height);
            }
            // The old thumbnail is disposed only after the new one exists; the image passed in is
            // not disposed here.
            if (myImage != null)
                myImage.Dispose();
            myImage = thumb;
            Invalidate();
        }

        public void SetGpxImage(bool hasGps)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolCallback(SetGpxImage), new object[] { hasGps });
                return;
            }
            // Only drives the red mark in OnPaint.
            myGpx = hasGps;
            Invalidate();
        }

        /// <summary>
        /// Rebuilds the tooltip from the photo's current details.
        /// </summary>
        public void SetToolTip()
        {
            if (InvokeRequired)
            {
                Invoke(new SetCallback(SetToolTip));
                return;
            }
            StringBuilder sb = new StringBuilder();
            // Flickr data wins over the file's parameters; tags stored with ;;; separators are
            // shown space-separated.
            if (myFFPhoto.Photo != null)
            {
                sb.AppendLine(myFFPhoto.Photo.Title);
                sb.AppendLine("Owner: " + myFFPhoto.Photo.OwnerName);
                if (myFFPhoto.PhotoInfo != null)
                {
                    if (!string.IsNullOrEmpty(myFFPhoto.PhotoInfo.Description))
                        sb.AppendLine(myFFPhoto.PhotoInfo.Description);
                    if (!string.IsNullOrEmpty(myFFPhoto.PhotoInfo.DateTaken_Date))
                        sb.AppendLine("Taken: " + myFFPhoto.PhotoInfo.DateTaken_Date + " " + myFFPhoto.PhotoInfo.DateTaken_Time);
                }
                if (!string.IsNullOrEmpty(myFFPhoto.Photo.CleanTags))
                    sb.AppendLine("Tags: " + myFFPhoto.Photo.CleanTags);
            }
            else if (myFFPhoto.PhotoParameter != null)
            {
                PhotoParameter p = myFFPhoto.PhotoParameter;
                sb.AppendLine(p.FileName);
                if (!string.IsNullOrEmpty(p.Title))
                    sb.AppendLine(p.Title);
                if (!string.IsNullOrEmpty(p.Descript))
                    sb.AppendLine(p.Descript);
                if (!string.IsNullOrEmpty(p.Tag))
                    sb.AppendLine("Tags: " + p.Tag.Replace(";;;", " "));
            }
            // TrimEnd drops the newline left by the last AppendLine; Invalidate repaints the
            // caption, which reads the same fields.
            myToolTip.SetToolTip(this, sb.ToString().TrimEnd());
            Invalidate();
        }

        private string Caption
        {
            get
            {
                // For DisplayType.AnyUser the owner goes on a second line; the caption box wraps
                // words and ends with an ellipsis when it overflows.
                if (myFFPhoto.Photo != null)
                    return myDisplayType == DisplayType.AnyUser ? myFFPhoto.Photo.Title + "\n" + myFFPhoto.Photo.OwnerName : myFFPhoto.Photo.Title;
                if (myFFPhoto.PhotoParameter != null)
                    return string.IsNullOrEmpty(myFFPhoto.PhotoParameter.Title) ? Path.GetFileName(myFFPhoto.PhotoParameter.FileName) : myFFPhoto.PhotoParameter.Title;
                return string.Empty;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // One pixel less on each side so the right and bottom outline stays inside the client
            // area.
            Rectangle frame = new Rectangle(0, 0, Width - 1, Height - 1);
            if (mySelected)
            {
                using (Brush b = new SolidBrush(Color.LightSteelBlue))
                    TelnofenGraphics.FillRoundRectange(g, b, frame, 5);
            }
            using (Pen pen = new Pen(mySelected ? Color.SteelBlue : Color.LightGray))
                DrawRoundRectange(g, pen, frame, 5);
            // Centred across the tile and within the 100-pixel box that starts 6 pixels down: a
            // 100 by 50 thumbnail on a 112-wide tile lands at 6, 31.
            if (myImage != null)
                g.DrawImage(myImage, (Width - myImage.Width) / 2, 6 + (ImageSize - myImage.Height) / 2, myImage.Width, myImage.Height);
            if (myGpx)
            {
                // The GPS mark: a small red pin in the top right corner.
                g.FillEllipse(Brushes.Red, Width - 16, 4, 10, 10);
                // With the 112-pixel tile the mark spans x 96 to 106.
                g.DrawEllipse(Pens.White, Width - 16, 4, 10, 10);
            }
            TextRenderer.DrawText(g, Caption, Font, new Rectangle(3, ImageSize + 8, Width - 6, 32), ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);
        }

        public static void DrawRoundRectange(Graphics g, Pen pen, Rectangle rect, int radius)
        {
            TelnofenGraphics.DrawRoundRectange(g, pen, rect, radius);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            myMouseDown = e.Location;
            myDragged = false;
            // Selection is left to a PhotoFlow parent; in any other parent the tile only records
            // the press.
            PhotoFlow flow = Parent as PhotoFlow;
            if (flow != null)
                flow.TileMouseDown(this, e.Button);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left || myDragged || myDragDrop == null)
                return;
            Size drag = SystemInformation.DragSize;
            // Half the system drag size in either direction from the press starts the drag.
            if (Math.Abs(e.X - myMouseDown.X) > drag.Width / 2 || Math.Abs(e.Y - myMouseDown.Y) > drag.Height / 2)
            {
                // The form decides what is dragged (HTML or the selected photos).
                myDragged = true;
                myDragDrop(this);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A plain click on a tile of a larger selection keeps only that tile selected.
            PhotoFlow flow = Parent as PhotoFlow;
            // Only a left release with no modifier and no drag; this pairs with TileMouseDown,
            // which kept an existing selection on the press.
            if (flow != null && e.Button == MouseButtons.Left && !myDragged && ModifierKeys == Keys.None)
                flow.SelectOnly(this);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (myBrowerPicture != null)
                myBrowerPicture(myFFPhoto);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unlink only when the photo still points here, so a newer tile for the same photo
                // keeps its link.
                if (myFFPhoto.PhotoFrm == this)
                    myFFPhoto.PhotoFrm = null;
                if (myImage != null)
                    myImage.Dispose();
                myToolTip.Dispose();
                // Each tile builds its own menu in the constructor, so it is released with the
                // tile.
                if (ContextMenuStrip != null)
                    ContextMenuStrip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
