/*
 * Restores a saved upload session when the form loads and copies edits from the option controls
 * onto every photo selected in photoFlow1. On load, saved sets become SetsFrm controls, a saved
 * GPX path is reprocessed, and saved per-photo parameters are copied onto newly added PhotoFrm
 * items before a background disk load starts. Each CheckedChanged handler enables its paired combo
 * box and, unless myIsSelecting is set, writes the combo's index onto the selected photos. Each
 * SelectedIndexChanged handler does the same while its check box stays checked. The two paint
 * handlers draw centred placeholder text on empty panels, and a few handlers write straight to
 * FriendlyFlickr.Settings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Design;

using System.IO;
using System.Resources;
using System.Text;

using FlickrNet;

namespace WindowsLiveWriter.Friendly.Flickr
{
	public partial class FriendlyFlickrUploadFrm : Form
	{
        #region control event handles ***************************************************
        /// <summary>
        /// Select all, unselect all and sort are enabled only when photoFlow1 has at least one
        /// child control, so the menu never offers them on an empty list.
        /// </summary>
        private void contextMenuStrip4_Opening(object sender, CancelEventArgs e)
        {
            if (this.photoFlow1.Controls.Count > 0)
            {
                this.selectAllToolStripMenuItem.Enabled = true;
                this.unSelectAllToolStripMenuItem.Enabled = true;
                this.sortToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.selectAllToolStripMenuItem.Enabled = false;
                this.unSelectAllToolStripMenuItem.Enabled = false;
                this.sortToolStripMenuItem.Enabled = false;
            }
        }

        private void FriendlyFlickrUploadFrm_Load(object sender, EventArgs e)
        {
            if (FriendlyFlickr.Settings.UploadPhotoTempSet != string.Empty)
            {
                try
                {
                    // Records are split on "[:::SetParameter:::]", with empty records dropped, and
                    // each record holds id, title and description split on "[:::Parameter:::]". A
                    // record with fewer than three fields throws on the index, the empty catch
                    // swallows it and the loop stops, while sets added before it stay.
                    string[] sets = FriendlyFlickr.Settings.UploadPhotoTempSet.Split(new string[] { "[:::SetParameter:::]" }, System.StringSplitOptions.RemoveEmptyEntries);
                    foreach (string album in sets)      
                    {
                        Photoset tmpPS = new Photoset();
                        tmpPS.PhotosetId = album.Split(new string[] { "[:::Parameter:::]" }, System.StringSplitOptions.None)[0];
                        tmpPS.Title = album.Split(new string[] { "[:::Parameter:::]" }, System.StringSplitOptions.None)[1];
                        tmpPS.Description = album.Split(new string[] { "[:::Parameter:::]" }, System.StringSplitOptions.None)[2];
                        SetsFrm sf = new SetsFrm(tmpPS);
                        sf.TabStop = true;
                        sf.CheckChangeEvent += new SetsCheckChangeHandler(sf_CheckChangeEvent);
                        this.相片集FLP.Controls.Add(sf);
                        // Moving each new control to child index 0 puts it first, so the sets show
                        // in the reverse of their stored order.
                        this.相片集FLP.Controls.SetChildIndex(sf, 0);
                        this.相片集FLP.Invalidate();
                    }
                }
                catch { }
            }

            if (FriendlyFlickr.Settings.UploadPhotoTempGPX != string.Empty)
            {
                // The GPX path is restored only if the file still exists; the check box and
                // textBox11 are set before ProcessGpxFile runs.
                if (File.Exists(FriendlyFlickr.Settings.UploadPhotoTempGPX))
                {
                   this.checkBox13.Checked = true;
                   this.textBox11.Text = FriendlyFlickr.Settings.UploadPhotoTempGPX;
                    if (this.textBox11.Text.Length > 0)
                        this.ProcessGpxFile();
                }
            }

            PhotoParameter[] photoParameters = FriendlyFlickr.Settings.UploadPhotoTemp;
            if (photoParameters.Length > 0)
            {
                this.Cursor = Cursors.WaitCursor;
                foreach (PhotoParameter p in photoParameters)
                {
                    // Photos whose file no longer exists are skipped without notice, so they are
                    // neither queued nor counted in the progress bar.
                    if (System.IO.File.Exists(p.FileName))
                    {
                        photoFlow1.Add(p.FileName, DisplayType.FileOnDisk, new WindowsLiveWriter.Friendly.Flickr.RemovePhotoFromListHandler(this.photo_RemovePhotoFromListEvent), new WindowsLiveWriter.Friendly.Flickr.AddPhotoFileHandler(this.photo_AddPhotoFileEvent), false);
                        // The photo just added is taken to be the last child control of
                        // photoFlow1.
                        PhotoFrm pf = (PhotoFrm)this.photoFlow1.Controls[this.photoFlow1.Controls.Count - 1];
                        GetImageFileInfo(pf);
                        // Each queued item is later read by the LoadImageFromDisk background
                        // action started after the loop.
                        myHardDiskPhotos.Enqueue(pf);
                        if (FriendlyFlickr.FlickrToken != "")
                            button1.BringToFront();

                        try
                        {

                            // Saved values are copied one field at a time. If one assignment
                            // throws, the fields before it keep their new values, the rest keep
                            // their defaults, and the error is swallowed. Groups and Sets are
                            // appended to, not replaced.
                            pf.FFPhoto.PhotoParameter.FileName = p.FileName;
                            pf.FFPhoto.PhotoParameter.Title = p.Title;
                            pf.FFPhoto.PhotoParameter.Descript = p.Descript;
                            pf.FFPhoto.PhotoParameter.Tag = p.Tag;
                            pf.FFPhoto.PhotoParameter.Private = p.Private;
                            pf.FFPhoto.PhotoParameter.Friend = p.Friend;
                            pf.FFPhoto.PhotoParameter.Family = p.Family;
                            pf.FFPhoto.PhotoParameter.Latitude = p.Latitude;
                            pf.FFPhoto.PhotoParameter.Longitude = p.Longitude;
                            pf.FFPhoto.PhotoParameter.Altitude = p.Altitude;
                            pf.FFPhoto.PhotoParameter.Speed = p.Speed;
                            pf.FFPhoto.PhotoParameter.ContentType = p.ContentType;
                            pf.FFPhoto.PhotoParameter.SafetyLevel = p.SafetyLevel;
                            pf.FFPhoto.PhotoParameter.HiddenFromSearch = p.HiddenFromSearch;
                            foreach (string groupId in p.Groups)
                            {
                                pf.FFPhoto.PhotoParameter.Groups.Add(groupId);
                            }
                            foreach (string s in p.Sets)
                            {
                                pf.FFPhoto.PhotoParameter.Sets.Add(s);
                            }
                            pf.FFPhoto.PhotoParameter.RotateFlipType = p.RotateFlipType;
                        }
                        catch { }
                    }
                }

                this.Cursor = Cursors.Default;
                // The cursor ends as AppStarting, not Default, because image reading goes on in
                // the background.
                this.Cursor = Cursors.AppStarting;
                // The maximum is the queue's whole count. For example, with an empty queue and
                // five saved photos of which two are missing, Maximum is 3.
                toolStripProgressBar1.Maximum = myHardDiskPhotos.Count;
                toolStripProgressBar1.Minimum = 0;
                toolStripProgressBar1.Value = 0;
                toolStripStatusLabel1.Text = "Status: Reading Image";
                CreateBackgroundAction(BackgroundState.LoadImageFromDisk);
            }
            // Upload is enabled only when there is at least one photo and a non-empty Flickr
            // token.
            if (this.photoFlow1.Count > 0 && FriendlyFlickr.FlickrToken.Length!= 0)
                this.button1.Enabled = true;
            else
                this.button1.Enabled = false;
        }

		private void button9_Click_1(object sender, System.EventArgs e)
		{
			// The GPS dialog opens only while both coordinate boxes are enabled, and it is seeded
			// with their current text. On OK the values are written back and applied to every
			// selected photo.
			if (textBox4.Enabled == true && textBox5.Enabled == true)
			{
				GpsLocation gps = new GpsLocation(textBox4.Text, textBox5.Text);
				if (gps.ShowDialog() == DialogResult.OK)
				{
					textBox4.Text = gps.Lat;
					textBox5.Text = gps.Lon;
					foreach (FFPhoto p in photoFlow1.GetSelectedItems())
					{
						PhotoParameter pp = p.PhotoParameter;
						// An empty box stores 0; any other text goes through Convert.ToSingle with
						// the current culture.
						if (textBox4.Text.Length == 0)
							pp.Latitude = 0;
						else
							pp.Latitude = Convert.ToSingle(textBox4.Text);
						if (textBox5.Text.Length == 0)
							p.PhotoParameter.Longitude = 0;
						else
							pp.Longitude = Convert.ToSingle(textBox5.Text);
						// The GPS marker shows only when both values are non-zero, so a point at
						// latitude 0 or longitude 0 gets no marker.
						p.PhotoFrm.SetGpxImage(pp.Latitude != 0 && pp.Longitude != 0);
						p.PhotoFrm.SetToolTip();
					}
				}
			}
		}

		/// <summary>
		/// Digits and control keys pass. A '.' is accepted only when the box is non-empty and has
		/// no '.' yet, so "12.5" can be typed but ".5" and "1.2.3" cannot. Every other character,
		/// '-' included, is rejected.
		/// </summary>
		private void textBox4_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Char key = e.KeyChar;
			if (!char.IsDigit(key) && !char.IsControl(key))
			{
				if (key != '.')
					e.Handled = true;
				else if ((sender as TextBox).Text.IndexOf('.') >= 0)
					e.Handled = true;
				else if ((sender as TextBox).Text.Length == 0)
					e.Handled = true;
			}
		}

		/// <summary>
		/// Only digits and control keys such as Backspace are accepted.
		/// </summary>
		private void textBox3_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
				e.Handled = true;
		}

        private void checkBox15_CheckedChanged(object sender, EventArgs e)
        {
            // Saved to settings on every toggle, with no separate apply step.
            FriendlyFlickr.Settings.AddExtToUploadTitle = this.checkBox15.Checked;
        }

		private void 相片集CB_CheckedChanged(object sender, EventArgs e)
		{
			// The new-set button and the set panel are both enabled only while the check box is
			// checked.
			this.建立新相片集BTN.Enabled = this.相片集FLP.Enabled = this.相片集CB.Checked;
			if (!myIsSelecting)
			{
				FFPhoto[] ffPhotos = this.photoFlow1.GetSelectedItems();
				// With more than one photo selected, checking the box clears each photo's sets so
				// the group starts with none. A single selected photo keeps its sets.
				if (this.相片集CB.Checked && ffPhotos.Length > 1)
				{
					foreach (FFPhoto p in ffPhotos)
					{
						p.PhotoParameter.Sets.Clear();
					}
				}
			}
		}

		private void 建立新相片集BTN_Click(object sender, EventArgs e)
		{
			// The suggested name includes the current tick count, so each suggestion differs.
			CreateNewAlbum ca = new CreateNewAlbum("NewAlbum_"+DateTime.Now.Ticks.ToString(),string.Empty,string.Empty);
			if (ca.ShowDialog(this) == DialogResult.OK)
			{
				// An empty name adds nothing. Otherwise the new id is added to the selected photos
				// and a matching SetsFrm is created.
				if (ca.AlbumName != string.Empty)
				{
					foreach (FFPhoto p in this.photoFlow1.GetSelectedItems())
					{
						p.PhotoParameter.Sets.Add(ca.AlbumId);
					}
					Photoset tmpPS = new Photoset();
					tmpPS.PhotosetId = ca.AlbumId;
					tmpPS.Title = ca.AlbumName;
					tmpPS.Description = ca.AlbumDescript;
					SetsFrm sf = new SetsFrm(tmpPS);
					sf.TabStop = true;
					sf.CheckChangeEvent += new SetsCheckChangeHandler(sf_CheckChangeEvent);
					// Marked selected to match the id just added to the selected photos, and
					// placed first in the panel.
					sf.Selected = true;
					this.相片集FLP.Controls.Add(sf);
					this.相片集FLP.Controls.SetChildIndex(sf, 0);
					this.相片集FLP.Invalidate();
				}
			}
		}

		private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Both panels are redrawn so their layout and placeholder text follow the new splitter
			// position.
			this.photoFlow1.Invalidate();
			this.tabControl1.Invalidate();
		}

		private void 相片型態CB_CheckedChanged(object sender, EventArgs e)
		{
			this.相片型態CBB.Enabled = this.相片型態CB.Checked;
			// Unchecking resets the combo to index 0 but does not write to the photos. Any
			// SelectedIndexChanged this raises does nothing, because the check box is already
			// unchecked.
			if (!相片型態CB.Checked)
				this.相片型態CBB.SelectedIndex = 0;
			else
			{
				if (!myIsSelecting)
				{
					foreach (FFPhoto p in photoFlow1.GetSelectedItems())
					{
						// The combo index itself is stored as the value, so the item order in the
						// combo sets the stored number.
						p.PhotoParameter.ContentType = this.相片型態CBB.SelectedIndex;
					}
				}
			}
		}

		private void 安全等級CB_CheckedChanged(object sender, EventArgs e)
		{
			this.安全等級CBB.Enabled = this.安全等級CB.Checked;
			if (!安全等級CB.Checked)
				this.安全等級CBB.SelectedIndex = 0;
			else
			{
				if (!myIsSelecting)
				{
					foreach (FFPhoto p in photoFlow1.GetSelectedItems())
					{
						p.PhotoParameter.SafetyLevel = this.安全等級CBB.SelectedIndex;
					}
				}
			}
		}

		private void 在公開網站區域隱藏CB_CheckedChanged(object sender, EventArgs e)
		{
			this.在公開網站區域隱藏CBB.Enabled = this.在公開網站區域隱藏CB.Checked;
			if (!在公開網站區域隱藏CB.Checked)
				this.在公開網站區域隱藏CBB.SelectedIndex = 0;
			else
			{
				if (!myIsSelecting)
				{
					foreach (FFPhoto p in photoFlow1.GetSelectedItems())
					{
						p.PhotoParameter.HiddenFromSearch = this.在公開網站區域隱藏CBB.SelectedIndex;
					}
				}
			}
		}

		private void 相片型態CBB_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The SelectedIndex >= 0 test skips the -1 that means no item is chosen. Unlike the
			// check box handlers, this one does not test myIsSelecting.
			if (this.相片型態CB.Checked && 相片型態CBB.SelectedIndex >= 0)
			{
				foreach (FFPhoto p in photoFlow1.GetSelectedItems())
				{
					p.PhotoParameter.ContentType = this.相片型態CBB.SelectedIndex;
				}
			}
		}

		private void 安全等級CBB_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.安全等級CB.Checked && 安全等級CBB.SelectedIndex >= 0)
			{
				foreach (FFPhoto p in photoFlow1.GetSelectedItems())
				{
					p.PhotoParameter.SafetyLevel = this.安全等級CBB.SelectedIndex;
				}
			}
		}

		private void 在公開網站區域隱藏CBB_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.在公開網站區域隱藏CB.Checked && 在公開網站區域隱藏CBB.SelectedIndex >= 0)
			{
				foreach (FFPhoto p in photoFlow1.GetSelectedItems())
				{
					p.PhotoParameter.HiddenFromSearch = this.在公開網站區域隱藏CBB.SelectedIndex;
				}
			}
		}

		private void 相片集FLP_Paint(object sender, PaintEventArgs e)
		{
			// Placeholder text is drawn only while no set controls exist.
			if (this.相片集FLP.Controls.Count == 0)
			{
				string strText = Resource.GetString("Resource_006");
				Font f = new Font(this.Font.FontFamily, 20, FontStyle.Bold);
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias; //文字更清晰
				SizeF size = e.Graphics.MeasureString(strText, f);
				// For example, a panel 200 high with text 30 high gives y = 85.
				float y = (this.相片集FLP.Height - size.Height) / 2;
				float x = (this.相片集FLP.Width - size.Width) / 2;

				using (SolidBrush brush = new SolidBrush(Color.LightGray))
				{
					e.Graphics.DrawString(strText, f, brush, new PointF(x, y));
				}
				// The font is disposed by hand, while the brush is released by its using block.
				f.Dispose();
			}
		}

		private void 群組FLP_Paint(object sender, PaintEventArgs e)
		{
			if (this.群組FLP.Controls.Count == 0)
			{
				string strText = Resource.GetString("Resource_007");
				Font f = new Font(this.Font.FontFamily, 20, FontStyle.Bold);
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias; //文字更清晰
				SizeF size = e.Graphics.MeasureString(strText, f);
				// Same centring as the sets panel: half the leftover height and width.
				float y = (this.群組FLP.Height - size.Height) / 2;
				float x = (this.群組FLP.Width - size.Width) / 2;

				using (SolidBrush brush = new SolidBrush(Color.LightGray))
				{
					e.Graphics.DrawString(strText, f, brush, new PointF(x, y));
				}
				f.Dispose();
			}
		}

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The retry count is stored in settings as soon as the value changes.
            FriendlyFlickr.Settings.ErrorRetryCount = Convert.ToInt32(this.numericUpDown1.Value);
        }
        #endregion ***************************************************

		protected override void Dispose(bool disposing)
		{
			// Child components are released only on an explicit Dispose, when disposing is true,
			// and not from the finaliser.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
    }
}
