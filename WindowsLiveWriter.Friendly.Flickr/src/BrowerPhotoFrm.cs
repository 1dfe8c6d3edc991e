/*
 * Shows one photo inside a tab page, with its details in a grid and a preview whose size is chosen
 * in a combo box. The constructor fills the grid rows and sets the combo box, which starts the
 * first image load. Each selected size either reuses a cached image or loads its URL in the
 * picture box, and pictureBox1_LoadCompleted caches the result per size index. After any image or
 * size change, SetLocation positions the picture, PrePaint renders the background into an
 * offscreen bitmap and panel1_Paint draws that bitmap. Dragging the picture asks CreateHtmlEvent
 * subscribers for HTML, and the close button removes the tab and frees the cached images.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using FlickrNet;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace WindowsLiveWriter.Friendly.Flickr
{
    public partial class BrowerPhotoFrm : UserControl
    {
        /// <summary>
        /// Backing delegate for CreateHtmlEvent, invoked on drag with the currently selected size.
        /// </summary>
        private CreateHtmlHandler myCreateHtml;
        /// <summary>
        /// The photo being shown; every URL and grid row is read from it.
        /// </summary>
        private FFPhoto myFFPhoto;

        /// <summary>
        /// The tab hosting this control; button2_Click removes it from myTabControl and disposes
        /// it.
        /// </summary>
        private TabPage myTabPage;
        private TabControl myTabControl;

        /// <summary>
        /// One slot per combo box entry, indexed by comboBox1.SelectedIndex (0 to 5). A slot stays
        /// null until that size loads successfully, and Close disposes the filled ones.
        /// </summary>
        private Image[] myImage = new Image[6];

        /// <summary>
        /// Offscreen background at panel1's size, rebuilt by PrePaint and drawn by panel1_Paint;
        /// null until PrePaint first runs with a non-zero panel size.
        /// </summary>
        private Bitmap myGraphicsBitmap = null;

        /// <summary>
        /// Draws an offset shadow behind the picture, but only when the picture fits inside the
        /// panel.
        /// </summary>
        private bool myShadow = true;
        /// <summary>
        /// Starts false, so PrePaint skips the rounded panel border unless this is set.
        /// </summary>
        private bool myFrame = false;

        /// <summary>
        /// Draws a white and a gray one-pixel outline around the picture, and widens the shadow by
        /// 2 pixels on each side.
        /// </summary>
        private bool myPictureFrame = true;


        /// <summary>
        /// Set by a left-button press and cleared on release or once a drag starts; MouseMove
        /// starts a drag only while it is true.
        /// </summary>
        private bool myCanDragDrop;

        /// <summary>
        /// Read-only name and value pair that forms one grid row; the grid shows its Name and Value
        /// properties.
        /// </summary>
        private class PhotoInfoBindingSource
        {
            private string myName;
            private string myValue;

            public PhotoInfoBindingSource()
            {
            }

            public PhotoInfoBindingSource(string name, string value)
            {
                myName = name;
                myValue = value;
            }

            public string Name
            {
                get
                {
                    return myName;
                }
            }

            public string Value
            {
                get
                {
                    return myValue;
                }
            }
        }

        /// <summary>
        /// Rows shown in the grid; the order of the Add calls in the constructor is the display
        /// order.
        /// </summary>
        BindingList<PhotoInfoBindingSource> myDataBindingList =
                new BindingList<PhotoInfoBindingSource>();

        /// <summary>
        /// Rows for title, owner name, tags and web URL are always added; every other row appears
        /// only when its value is present.
        /// </summary>
        public BrowerPhotoFrm(FFPhoto ff_photo, TabPage tab, TabControl tabControl)
        {
            InitializeComponent();

            myFFPhoto = ff_photo;

            myTabPage = tab;
            myTabControl = tabControl;

            // Setting the index raises comboBox1_SelectedIndexChanged, which starts loading that
            // size before the grid is filled. PhotoSizeType values must follow the combo item
            // order, because the same index picks the URL and the myImage slot and is cast back to
            // PhotoSizeType on drag.
            comboBox1.SelectedIndex = (int)PhotoSizeType.Small;

            // The grid builds its columns from the bound type's public properties, so the lookups
            // by "Name" and "Value" depend on PhotoInfoBindingSource keeping those property names.
            dataGridView1.DataSource = myDataBindingList;
            dataGridView1.Columns["Name"].DataPropertyName = "Name";
            dataGridView1.Columns["Value"].DataPropertyName = "Value";
            // The value column grows to fit its longest cell, so long URLs are shown whole.
            dataGridView1.Columns["Value"].AutoSizeMode =
                DataGridViewAutoSizeColumnMode.AllCells;

            myDataBindingList.Add(new PhotoInfoBindingSource("Title", ff_photo.Photo.Title));

            if(ff_photo.PhotoInfo != null && !string.IsNullOrEmpty(ff_photo.PhotoInfo.Description))
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Description", ff_photo.PhotoInfo.Description));
            }

            myDataBindingList.Add(new PhotoInfoBindingSource("Owner Name", ff_photo.Photo.OwnerName));
            myDataBindingList.Add(new PhotoInfoBindingSource("Tags", ff_photo.Photo.CleanTags));


            // Set holds entries split by the outer separator, each with fields split by the inner
            // one, and field 1 is the set title. For example
            // "a[:::Parameter:::]Trip[:::SetParameter:::]b[:::Parameter:::]Home" gives "Trip,
            // Home". Each entry must contain the inner separator for index 1 to exist.
            if (ff_photo.PhotoInfo != null && ff_photo.PhotoInfo.Set != null)
            {
                StringBuilder sb = new StringBuilder();

                foreach (string keyvalue in ff_photo.PhotoInfo.Set.Split(new string[] { "[:::SetParameter:::]" },
                    StringSplitOptions.RemoveEmptyEntries))
                {
                    string setTitle = keyvalue.Split(new string[] { "[:::Parameter:::]" },
                        StringSplitOptions.None)[1];

                    // The first title goes in bare and later ones get a leading comma, so the list
                    // has no leading separator.
                    if (sb.Length == 0)
                    {
                        sb.Append(string.Format("{0}", setTitle));
                    }
                    else
                    {
                        sb.Append(string.Format(", {0}", setTitle));
                    }
                }

                // The row is skipped when nothing was joined, for example when Set holds only
                // separators.
                if (sb.ToString() != string.Empty)
                {
                    myDataBindingList.Add(new PhotoInfoBindingSource("Sets", sb.ToString()));
                }
            }

            myDataBindingList.Add(new PhotoInfoBindingSource("Web URL", ff_photo.Photo.WebUrl));

            // Size URLs equal to StaticParameter.ErrorPhotoUrl count as unavailable;
            // comboBox1_SelectedIndexChanged uses the same test to disable a size.
            if (ff_photo.SquareThumbnailUrl != StaticParameter.ErrorPhotoUrl)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Square URL", ff_photo.SquareThumbnailUrl));
            }

            if (ff_photo.ThumbnailUrl != StaticParameter.ErrorPhotoUrl)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Thumbnail URL", ff_photo.ThumbnailUrl));
            }

            if (ff_photo.SmallUrl != StaticParameter.ErrorPhotoUrl)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Small URL", ff_photo.SmallUrl));
            }

            if (ff_photo.MediumUrl != StaticParameter.ErrorPhotoUrl)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Medium URL", ff_photo.MediumUrl));
            }

            if (ff_photo.LargeUrl != StaticParameter.ErrorPhotoUrl)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Large URL", ff_photo.LargeUrl));
            }

            if (ff_photo.OriginalUrl != StaticParameter.ErrorPhotoUrl)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Original URL", ff_photo.OriginalUrl));
            }

            // Zero ticks is the default DateTime, so an unset date is left out; set dates show as
            // short date and short time in the current culture.
            if (ff_photo.Photo.DateTaken.Ticks != 0)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Taken Date", string.Format("{0} {1}",
                    ff_photo.Photo.DateTaken.ToShortDateString(),
                    ff_photo.Photo.DateTaken.ToShortTimeString())));
            }

            if (ff_photo.Photo.DateUploaded.Ticks != 0)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Post Date", string.Format("{0} {1}",
                    ff_photo.Photo.DateUploaded.ToShortDateString(),
                    ff_photo.Photo.DateUploaded.ToShortTimeString())));
            }

            // A coordinate of exactly 0 is treated as missing, so a photo on the equator or prime
            // meridian gets no row for that axis.
            if (ff_photo.Photo.Latitude != 0)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Latitude", ff_photo.Photo.Latitude.ToString()));
            }

            if (ff_photo.Photo.Longitude != 0)
            {
                myDataBindingList.Add(new PhotoInfoBindingSource("Longitude", ff_photo.Photo.Longitude.ToString()));
            }

            // Camera details are added one by one, each only when its text is non-empty.
            if (ff_photo.PhotoInfo != null)
            {
                if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Model))
                {
                    myDataBindingList.Add(new PhotoInfoBindingSource("Model", ff_photo.PhotoInfo.Model));
                }

                if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.ISO_Speed))
                {
                    myDataBindingList.Add(new PhotoInfoBindingSource("ISO Speed", ff_photo.PhotoInfo.ISO_Speed));
                }

                if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Focal_Length))
                {
                    myDataBindingList.Add(new PhotoInfoBindingSource("Focal Length", ff_photo.PhotoInfo.Focal_Length));
                }

                if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Aperture))
                {
                    myDataBindingList.Add(new PhotoInfoBindingSource("Aperture", ff_photo.PhotoInfo.Aperture));
                }

                if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Exposure_Bias))
                {
                    myDataBindingList.Add(new PhotoInfoBindingSource("Exposure Bias", ff_photo.PhotoInfo.Exposure_Bias));
                }

                if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Exposure))
                {
                    myDataBindingList.Add(new PhotoInfoBindingSource("Exposure", ff_photo.PhotoInfo.Exposure));
                }
            }
        }

        /// <summary>
        /// Explicit accessors guard changes to myCreateHtml with a lock on this instance.
        /// </summary>
        public event CreateHtmlHandler CreateHtmlEvent
        {
            add
            {
                lock (this)
                {
                    myCreateHtml += value;
                }
            }

            remove
            {
                lock (this)
                {
                    myCreateHtml -= value;
                }
            }
        }

        public FFPhoto FFPhoto
        {
            get
            {
                return myFFPhoto;
            }
        }

        /// <summary>
        /// Disposes the cached size images and the panel background.
        /// </summary>
        private void Close()
        {
            // Slots for sizes that never loaded are null and skipped.
            foreach (Image image in myImage)
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }

            if (myGraphicsBitmap != null)
            {
                myGraphicsBitmap.Dispose();
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Empties the tab before removing it from the tab control, then frees the cached
            // images, the tab and this control.
            myTabPage.Controls.Clear();
            myTabControl.Controls.Remove(myTabPage);
            Close();
            // Clearing the tab's controls first detaches this control, so disposing the tab would
            // not reach it; that is why Dispose is called separately afterwards.
            myTabPage.Dispose();
            Dispose();
        }

        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs when the picture box finishes loading the URL set in
        /// comboBox1_SelectedIndexChanged, and turns back on the controls that handler turned off.
        /// </summary>
        private void pictureBox1_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // A copy of the loaded picture, which Mono's PictureBox paints (it leaves a loaded
                // JPEG blank).
                pictureBox1.Image = new Bitmap(pictureBox1.Image);
                // The combo box stays disabled during a load, so SelectedIndex still names the
                // size that was requested.
                myImage[comboBox1.SelectedIndex] = pictureBox1.Image;            
            }
            else
            {
                try
                {
                    // On a failed load, the same location is fetched again through
                    // BitmapDownloader. This result is not cached, so choosing the size again
                    // reloads it; if the retry fails or returns null, the picture box keeps what
                    // it shows.
                    Bitmap b = new BitmapDownloader(pictureBox1.ImageLocation).StartDownload();
                    if (b != null)
                    {
                        pictureBox1.Image = b;
                    }
                }
                catch
                {
                }
            }

            // Positioning comes first because PrePaint reads pictureBox1.Bounds to place the
            // shadow and outline.
            SetLocation();
            PrePaint();
            panel1.Invalidate();

            comboBox1.Enabled = true;
            button1.Enabled = true;
            panel1.Enabled = true;
        }

        /// <summary>
        /// Centers the picture on each axis where it fits in the panel, and otherwise pins it to
        /// that edge. For example, with a 400-pixel panel and a 240-pixel image, Left = (400 - 240)
        /// / 2 = 80.
        /// </summary>
        private void SetLocation()
        {
            if (pictureBox1.Image.Width > panel1.Width)
            {
                pictureBox1.Left = 0;  
            }
            else 
            {
                pictureBox1.Left = (panel1.Width - pictureBox1.Image.Width) / 2;
            }

            if (pictureBox1.Image.Height > panel1.Height)
            {
                pictureBox1.Top = 0;
            }
            else
            {
                pictureBox1.Top = (panel1.Height - pictureBox1.Image.Height) / 2;
            }
        }

        /// <summary>
        /// Rebuilds the background bitmap at the panel's current size and paints the shadow and
        /// outline around where the picture box sits. The zero check avoids creating a bitmap with
        /// an empty size, as happens when the panel is collapsed.
        /// </summary>
        private void PrePaint()
        {
            if (panel1.Width != 0 && panel1.Height != 0)
            {
                Graphics g = null;
                try
                {
                    if(myGraphicsBitmap != null)
                    {
                        myGraphicsBitmap.Dispose();
                    }

                    myGraphicsBitmap = new Bitmap(panel1.Width, panel1.Height);

                    g = Graphics.FromImage(myGraphicsBitmap);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.Clear(Color.White);

                    // Shadow and outline are drawn only when the image is strictly smaller than
                    // the panel in both directions; larger images are pinned to the corner and get
                    // a plain white background.
                    if (pictureBox1.Image != null &&
                        pictureBox1.Image.Width < panel1.Width && pictureBox1.Image.Height < panel1.Height)
                    {
                        if (myShadow)
                        {
                            Rectangle r = pictureBox1.Bounds;
                            // Trimming a pixel makes the rectangle cover exactly the picture's
                            // pixels. For bounds (80,50,240,180) this gives (80,50,239,179); with
                            // the outline it inflates to (78,48,243,183), and the offset moves it
                            // to (81,51,243,183).
                            r = new Rectangle(r.X, pictureBox1.Bounds.Y, pictureBox1.Bounds.Width - 1, pictureBox1.Bounds.Height - 1);
                            if(myPictureFrame)
                            {
                                r.Inflate(2, 2);
                            }
                            r.Offset(3, 3);
                            // Each channel is the back color minus 25, so a white back color gives
                            // 230 gray. A channel below 25 would make Color.FromArgb throw, and
                            // the catch then keeps whatever was already drawn.
                            using (SolidBrush brush = new SolidBrush(Color.FromArgb(
                                this.BackColor.R - 25,
                                this.BackColor.G - 25,
                                this.BackColor.B - 25)))
                            {
                                g.FillRectangle(brush, r);
                            }
                        }

                        if (myPictureFrame)
                        {
                            // Two nested outlines: white at one pixel outside the picture, then
                            // gray at two pixels; for (80,50,239,179) they are (79,49,241,181) and
                            // (78,48,243,183).
                            Rectangle r = pictureBox1.Bounds;
                            r = new Rectangle(r.X, pictureBox1.Bounds.Y, pictureBox1.Bounds.Width - 1, pictureBox1.Bounds.Height - 1);
                            r.Inflate(1, 1);
                            using (Pen white = new Pen(Color.White, 1))
                            {
                                g.DrawRectangle(white, r);
                            }
                            r.Inflate(1, 1);
                            using (Pen gray = new Pen(Color.Gray, 1))
                            {
                                g.DrawRectangle(gray, r);
                            }
                        }
                    }

                    if (myFrame)
                    {
                        using (Pen lightGray = new Pen(Color.LightGray, 1))
                        {
                            // The rectangle is one pixel smaller than the panel in each direction,
                            // and 5 is passed along with it.
                            PhotoFrm.DrawRoundRectange(g, lightGray,
                                new Rectangle(panel1.Left, panel1.Top, panel1.Width - 1, panel1.Height - 1), 5);
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if (g != null)
                    {
                        g.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Paints only the bitmap that PrePaint last built; nothing is drawn before the first
        /// PrePaint. The picture box, a child of the panel, paints the photo on top.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {
                if (myGraphicsBitmap != null)
                {
                    e.Graphics.DrawImageUnscaled(myGraphicsBitmap, new Rectangle(0, 0, panel1.Width, panel1.Height));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Index 0 to 5 maps to square, thumbnail, small, medium, large and original, and any other
        /// index keeps the unavailable marker. An uncached size disables input and hands the URL to
        /// the picture box, which reports through LoadProgressChanged and LoadCompleted; a cached
        /// size is shown at once.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string url = StaticParameter.ErrorPhotoUrl;

                if (comboBox1.SelectedIndex == 0)
                {
                    url = this.FFPhoto.SquareThumbnailUrl;
                }

                if (comboBox1.SelectedIndex == 1)
                {
                    url = this.FFPhoto.ThumbnailUrl;
                }

                if (comboBox1.SelectedIndex == 2)
                {
                    url = this.FFPhoto.SmallUrl;
                }

                if (comboBox1.SelectedIndex == 3)
                {
                    url = this.FFPhoto.MediumUrl;
                }

                if (comboBox1.SelectedIndex == 4)
                {
                    url = this.FFPhoto.LargeUrl;
                }

                if (comboBox1.SelectedIndex == 5)
                {
                    url = this.FFPhoto.OriginalUrl;
                }

                if (url != StaticParameter.ErrorPhotoUrl)
                {
                    if (myImage[comboBox1.SelectedIndex] == null)
                    {
                        comboBox1.Enabled = false;
                        button1.Enabled = false;
                        panel1.Enabled = false;

                        pictureBox1.ImageLocation = url;
                    }
                    else
                    {
                        pictureBox1.Image = myImage[comboBox1.SelectedIndex];

                        SetLocation();
                        PrePaint();
                        panel1.Invalidate();
                        button1.Enabled = true;
                    }

                    saveAsToolStripMenuItem.Enabled = true;
                    copyImageURLToClipboardToolStripMenuItem.Enabled = true;
                }
                else
                {
                    // An unavailable size shows the picture box's error image and turns off saving
                    // and copying for it.
                    pictureBox1.Image = pictureBox1.ErrorImage;
                    SetLocation();
                    PrePaint();
                    panel1.Invalidate();

                    button1.Enabled = false;
                    saveAsToolStripMenuItem.Enabled = false;
                    copyImageURLToClipboardToolStripMenuItem.Enabled = false;
                }
            }
            catch
            {
                // On any failure, input is turned back on and the previous size is selected, which
                // runs this handler again. From index 0 this sets -1, which clears the selection
                // and takes the unavailable branch.
                comboBox1.Enabled = true;
                button1.Enabled = true;
                panel1.Enabled = true;

                comboBox1.SelectedIndex -= 1;
            }
        }

        /// <summary>
        /// Saves the image already on screen rather than downloading it again. The file name is
        /// proposed from the URL by FriendlyFlickr.GetUriFullName, and the file is always written
        /// as JPEG.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string url = StaticParameter.ErrorPhotoUrl;

            if (comboBox1.SelectedIndex == 0)
            {
                url = this.FFPhoto.SquareThumbnailUrl;
            }

            if (comboBox1.SelectedIndex == 1)
            {
                url = this.FFPhoto.ThumbnailUrl;
            }

            if (comboBox1.SelectedIndex == 2)
            {
                url = this.FFPhoto.SmallUrl;
            }

            if (comboBox1.SelectedIndex == 3)
            {
                url = this.FFPhoto.MediumUrl;
            }

            if (comboBox1.SelectedIndex == 4)
            {
                url = this.FFPhoto.LargeUrl;
            }

            if (comboBox1.SelectedIndex == 5)
            {
                url = this.FFPhoto.OriginalUrl;
            }

            if (url != StaticParameter.ErrorPhotoUrl)
            {
                saveFileDialog1.FileName = FriendlyFlickr.GetUriFullName(url);
                saveFileDialog1.DefaultExt = "jpg";
                saveFileDialog1.Filter = "Image files|*.jpg";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // The yes or no question (text from Resource_004) is asked only when detailed
                    // info exists. If the user answers yes, the details are written next to the
                    // image as XML.
                    if(myFFPhoto.PhotoInfo != null &&
                        MessageBox.Show(this, Resource.GetString("Resource_004"), 
                            string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Removes the last four characters, taken to be ".jpg"; for example
                        // "C:\pics\cat.jpg" gives "C:\pics\cat.xml". The cut is four characters
                        // whatever extension the user typed.
                        string photoname = saveFileDialog1.FileName.Substring(0, saveFileDialog1.FileName.Length - 4);

                        myFFPhoto.PhotoInfo.Write(photoname + ".xml");
                    }

                    pictureBox1.Image.Save(saveFileDialog1.FileName, ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>
        /// The progress bar's Value throws when set outside its range, and the catch ignores such
        /// values.
        /// </summary>
        private void pictureBox1_LoadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                progressBar1.Value = e.ProgressPercentage;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The first move after a left press starts the drag. The payload is the HTML returned for
        /// the current size; with several subscribers, the delegate returns the last one's result.
        /// Without subscribers the flag stays set until MouseUp.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (myCanDragDrop)
            {
                if (myCreateHtml != null)
                {
                    string html = myCreateHtml.Invoke(this, (PhotoSizeType)comboBox1.SelectedIndex);

                    pictureBox1.DoDragDrop(html, DragDropEffects.Copy | DragDropEffects.Move);
                    // The drag loop takes the button's release, so MouseUp does not clear the flag.
                    myCanDragDrop = false;
                }
            }
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                myCanDragDrop = true;
            }
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            myCanDragDrop = false;
        }

        /// <summary>
        /// Puts the selected size's URL on the clipboard as text, and does nothing when that size
        /// is unavailable.
        /// </summary>
        private void copyImageURLToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string url = StaticParameter.ErrorPhotoUrl;

            if (comboBox1.SelectedIndex == 0)
            {
                url = this.FFPhoto.SquareThumbnailUrl;
            }

            if (comboBox1.SelectedIndex == 1)
            {
                url = this.FFPhoto.ThumbnailUrl;
            }

            if (comboBox1.SelectedIndex == 2)
            {
                url = this.FFPhoto.SmallUrl;
            }

            if (comboBox1.SelectedIndex == 3)
            {
                url = this.FFPhoto.MediumUrl;
            }

            if (comboBox1.SelectedIndex == 4)
            {
                url = this.FFPhoto.LargeUrl;
            }

            if (comboBox1.SelectedIndex == 5)
            {
                url = this.FFPhoto.OriginalUrl;
            }

            if (url != StaticParameter.ErrorPhotoUrl)
            {
                Clipboard.SetData(DataFormats.Text, url);
            }
        }

        /// <summary>
        /// Same steps as button1_Click: a name from the URL, optional XML details, then the
        /// on-screen image saved as JPEG.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string url = StaticParameter.ErrorPhotoUrl;

            if (comboBox1.SelectedIndex == 0)
            {
                url = this.FFPhoto.SquareThumbnailUrl;
            }

            if (comboBox1.SelectedIndex == 1)
            {
                url = this.FFPhoto.ThumbnailUrl;
            }

            if (comboBox1.SelectedIndex == 2)
            {
                url = this.FFPhoto.SmallUrl;
            }

            if (comboBox1.SelectedIndex == 3)
            {
                url = this.FFPhoto.MediumUrl;
            }

            if (comboBox1.SelectedIndex == 4)
            {
                url = this.FFPhoto.LargeUrl;
            }

            if (comboBox1.SelectedIndex == 5)
            {
                url = this.FFPhoto.OriginalUrl;
            }

            if (url != StaticParameter.ErrorPhotoUrl)
            {
                saveFileDialog1.FileName = FriendlyFlickr.GetUriFullName(url);
                saveFileDialog1.DefaultExt = "jpg";
                saveFileDialog1.Filter = "Image files|*.jpg";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    if (myFFPhoto.PhotoInfo != null &&
                    MessageBox.Show(this, Resource.GetString("Resource_004"),
                        string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        string photoname = saveFileDialog1.FileName.Substring(0, saveFileDialog1.FileName.Length - 4);

                        myFFPhoto.PhotoInfo.Write(photoname + ".xml");
                    }

                    pictureBox1.Image.Save(saveFileDialog1.FileName, ImageFormat.Jpeg);
                }
            }
        }

        private void browerThisPhotoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the photo's web page through the shell's default handler; without the details,
            // the list's address.
            Process.Start(myFFPhoto.PhotoInfo != null ? myFFPhoto.PhotoInfo.WebUrl : myFFPhoto.Photo.WebUrl);
        }

        /// <summary>
        /// Positions the picture and rebuilds the background at the new panel size; before any
        /// image has been set there is nothing to position.
        /// </summary>
        private void BrowerPhotoFrm_Resize(object sender, EventArgs e)
        {
            if (pictureBox1.Image != null)
            {
                SetLocation();
                PrePaint();
                panel1.Invalidate();
            }
        }
    }
}
