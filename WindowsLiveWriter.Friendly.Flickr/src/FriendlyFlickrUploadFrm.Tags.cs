/*
 * Handles the form's photo intake, the 標籤LV tag list, GPS entry, GPX matching and the menus that
 * toggle EXIF import settings. Photos come in from a file dialog or a drag-drop and are added to
 * photoFlow1. They are then queued in myHardDiskPhotos and read by a LoadImageFromDisk background
 * action. Tag edits in 標籤LV are flattened by ToTag into one string joined with ";;;", and that
 * string is written to the selected photos' PhotoParameter.Tag only while 標籤CB is checked.
 * Coordinates come from typed degrees, minutes and seconds, from EXIF, or from a GPX file, and the
 * chosen source is copied into each PhotoParameter's active Latitude, Longitude, Altitude and
 * Speed. Saved tag sets live in FriendlyFlickr.Settings.TagCommonWords, joined by a
 * "[:::TagCommonWords:::]" marker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using FlickrNet;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;

namespace WindowsLiveWriter.Friendly.Flickr
{
    public partial class FriendlyFlickrUploadFrm : Form
    {
        /// <summary>
        /// Lets the user pick image files, adds each existing one to photoFlow1, and starts the
        /// background load of their image data. button1 is left enabled only when at least one
        /// photo is listed and a Flickr token exists.
        /// </summary>
        private void AddPhoto()
        {
            // Clearing FileName keeps the dialog from opening with the previous selection filled
            // in.
            openFileDialog1.FileName = "";
            if (FriendlyFlickr.Settings.ImportPictureDirectory != "") openFileDialog1.InitialDirectory = FriendlyFlickr.Settings.ImportPictureDirectory;
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                // The remembered directory is taken from FileName, which is the first selected
                // file, so the next dialog opens there.
                FriendlyFlickr.Settings.ImportPictureDirectory = new System.IO.FileInfo(openFileDialog1.FileName).Directory.FullName;

                this.Cursor = Cursors.WaitCursor;

                // FileNames is iterated, so a single pick and a multi-pick take the same path.
                // Only existence is checked; files are otherwise taken as listed.
                foreach (string fileName in openFileDialog1.FileNames)
                {
                    if (File.Exists(fileName))
                    {
                        // Each photo gets two callbacks. photo_RemovePhotoFromListEvent keeps
                        // button1's state in step when a photo is removed, and
                        // photo_AddPhotoFileEvent is passed alongside it.
                        photoFlow1.Add(fileName, DisplayType.FileOnDisk, new RemovePhotoFromListHandler(photo_RemovePhotoFromListEvent), new AddPhotoFileHandler(photo_AddPhotoFileEvent), false);

                        // The code takes the last control in photoFlow1 to be the PhotoFrm that
                        // Add just created. This relies on Add appending the new frame at the end
                        // of Controls.
                        PhotoFrm photoFrm = (PhotoFrm)photoFlow1.Controls[photoFlow1.Controls.Count - 1];
                        GetImageFileInfo(photoFrm);
                        // Queued frames are read later by the LoadImageFromDisk background action
                        // started below, not here on the UI thread.
                        myHardDiskPhotos.Enqueue(photoFrm);

                        if (FriendlyFlickr.FlickrToken != "") button1.BringToFront();

                    }
                }

                this.Cursor = Cursors.Default;
                // The cursor ends as AppStarting, which shows that the form is usable while the
                // background read continues.
                this.Cursor = Cursors.AppStarting;
                // The progress range is the number of frames waiting in myHardDiskPhotos when the
                // background action starts. For example, three picked files on an empty queue give
                // Maximum = 3.
                toolStripProgressBar1.Maximum = myHardDiskPhotos.Count;
                toolStripProgressBar1.Minimum = 0;
                toolStripProgressBar1.Value = 0;
                toolStripStatusLabel1.Text = "Status: Reading Image";
                CreateBackgroundAction(BackgroundState.LoadImageFromDisk);
            }
            if (photoFlow1.Count > 0 && FriendlyFlickr.FlickrToken.Length != 0)
                button1.Enabled = true;
            else
                button1.Enabled = false;
        }

        /// <summary>
        /// Callback handed to every photo frame. It removes the photo from photoFlow1 and then
        /// re-evaluates the same button1 rule as AddPhoto.
        /// </summary>
        private void photo_RemovePhotoFromListEvent()
        {
            photoFlow1.Remove();

            if (photoFlow1.Count > 0 && FriendlyFlickr.FlickrToken.Length != 0)
                button1.Enabled = true;
            else
                button1.Enabled = false;
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            if (標籤LV.SelectedItems.Count > 0)
                標籤LV.SelectedItems[0].BeginEdit();
        }

        /// <summary>
        /// Delete removes the selected tags, F2 edits the first selected tag, and N adds a "New
        /// Tag" placeholder and opens it for editing. After a deletion, the list is pushed to the
        /// selected photos only while 標籤CB is checked; otherwise only the list changes.
        /// </summary>
        private void listView1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                foreach (ListViewItem item in 標籤LV.SelectedItems)
                {
                    標籤LV.Items.Remove(item);
                }
                if (標籤CB.Checked)
                {
                    foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                    {
                        // The whole list is re-flattened rather than patched, so each selected
                        // photo ends up with exactly the tags left in 標籤LV.
                        ffp.PhotoParameter.Tag = ToTag();
                        ffp.PhotoFrm.SetToolTip();
                    }
                }
            }
            else if (e.KeyCode == Keys.F2)
            {
                if (標籤LV.SelectedItems.Count > 0)
                    標籤LV.SelectedItems[0].BeginEdit();
            }
            else if (e.KeyCode == Keys.N)
            {
                ListViewItem newItem = 標籤LV.Items.Add("New Tag");
                newItem.BeginEdit();
            }
        }

        /// <summary>
        /// Runs when an in-place edit of a 標籤LV item ends. e.Label is the new text, or null when
        /// the edit was cancelled or left unchanged. Three outcomes follow: a cancelled new
        /// placeholder is dropped, an emptied label removes the item, and any other text is pushed
        /// to the selected photos.
        /// </summary>
        private void listView1_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            if (e.Label == null)
            {
                // A placeholder that the user cancelled without typing is removed, so "New Tag"
                // never becomes a real tag by accident.
                if (標籤LV.Items[e.Item].Text == "New Tag")
                    標籤LV.Items.RemoveAt(e.Item);
                // CancelEdit keeps WinForms from writing the null label back onto the item.
                e.CancelEdit = true;
            }
            else if (e.Label.Length == 0)
            {
                // Clearing a tag's text deletes the item. CancelEdit then stops the empty label
                // from being applied.
                標籤LV.Items.RemoveAt(e.Item);
                e.CancelEdit = true;
                if (標籤CB.Checked)
                {
                    foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                    {
                        ffp.PhotoParameter.Tag = ToTag();
                        ffp.PhotoFrm.SetToolTip();
                    }
                }
            }
            else
            {
                if (標籤CB.Checked)
                {
                    foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                    {
                        // The label has not yet been written to the item when this event runs, so
                        // ToTag(e.Item, e.Label) puts the new text in place of the item's old
                        // text.
                        ffp.PhotoParameter.Tag = ToTag(e.Item, e.Label);
                        ffp.PhotoFrm.SetToolTip();
                    }
                }
            }
        }

        /// <summary>
        /// Joins the text of every non-empty 標籤LV item with ";;;", with no leading or trailing
        /// separator. For example, items "sea", "", "sky" give "sea;;;sky", and an empty list gives
        /// "".
        /// </summary>
        private string ToTag()
        {
            string txt = "";
            int count = 0;
            foreach (ListViewItem item in 標籤LV.Items)
            {
                if (item.Text.Length > 0)
                {
                    // count tracks how many tags have been written, so the separator goes only
                    // between tags and not before the first.
                    if (count == 0)
                        txt = string.Format("{0}", item.Text);
                    else
                        txt += string.Format(";;;{0}", item.Text);
                    count++;
                }
            }
            return txt;
        }

        /// <summary>
        /// Works like ToTag(), but the item at index contributes label instead of its current text.
        /// The swap happens only when that item's current text is non-empty and label is not null.
        /// For example, items "a", "b" with index 1 and label "c" give "a;;;c". Passing -1 and null
        /// matches no item, so the result equals ToTag().
        /// </summary>
        private string ToTag(int index, string label)
        {
            string txt = "";
            int count = 0;
            for (int i = 0; i < 標籤LV.Items.Count; i++)
            {
                ListViewItem item = 標籤LV.Items[i];
                if (item.Text.Length > 0)
                {
                    if (count == 0)
                    {
                        if (i == index && label != null)
                            txt = string.Format("{0}", label);
                        else
                            txt = string.Format("{0}", item.Text);
                    }
                    else
                    {
                        if (i == index && label != null)
                            txt += string.Format(";;;{0}", label);
                        else
                            txt += string.Format(";;;{0}", item.Text);
                    }
                    count++;
                }
            }
            return txt;
        }

        /// <summary>
        /// Context-menu version of the N key: adds a placeholder and starts editing it.
        /// listView1_AfterLabelEdit then keeps, removes or applies it.
        /// </summary>
        private void addTagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListViewItem newItem = 標籤LV.Items.Add("New Tag");
            newItem.BeginEdit();
        }

        /// <summary>
        /// Context-menu version of the Delete key. It removes the selected tags and, when 標籤CB is
        /// checked, writes the rebuilt tag string to the selected photos.
        /// </summary>
        private void reToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in 標籤LV.SelectedItems)
            {
                標籤LV.Items.Remove(item);
            }
            if (標籤CB.Checked)
            {
                foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                {
                    ffp.PhotoParameter.Tag = ToTag(-1, null);
                    ffp.PhotoFrm.SetToolTip();
                }
            }
        }

        private void editTagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (標籤LV.SelectedItems.Count > 0)
                標籤LV.SelectedItems[0].BeginEdit();
        }

        /// <summary>
        /// Enables 群組FLP to match 群組CB. This step is skipped while myIsSelecting is set. When 群組CB
        /// is checked with more than one photo selected, every selected photo's Groups list is
        /// cleared, so the group choice starts empty for the whole selection.
        /// </summary>
        private void checkBox8_CheckedChanged(object sender, EventArgs e)
        {
            群組FLP.Enabled = 群組CB.Checked;
            if (!myIsSelecting)
            {
                FFPhoto[] ffps = photoFlow1.GetSelectedItems();
                if (群組CB.Checked && ffps.Length > 1)
                    foreach (FFPhoto ffp in ffps)
                    {
                        ffp.PhotoParameter.Groups.Clear();
                    }
            }
        }

        /// <summary>
        /// Remove and Edit are enabled only when a tag is selected. "Save as common word" shows
        /// only when the list has items, and "insert common words" shows only when saved sets
        /// exist. The separator is reset to hidden and shown only if one of those two items is
        /// visible.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (標籤LV.SelectedItems.Count > 0)
            {
                reToolStripMenuItem.Enabled = true;
                editTagToolStripMenuItem.Enabled = true;
            }
            else
            {
                reToolStripMenuItem.Enabled = false;
                editTagToolStripMenuItem.Enabled = false;
            }

            toolStripSeparator1.Visible = false;
            if (標籤LV.Items.Count > 0)
            {
                saveAsCommonWordToolStripMenuItem.Visible = true;
                toolStripSeparator1.Visible = true;
            }
            else saveAsCommonWordToolStripMenuItem.Visible = false;

            if (FriendlyFlickr.Settings.TagCommonWords.Length > 0)
            {
                insertCommonWordsToTagToolStripMenuItem.Visible = true;
                toolStripSeparator1.Visible = true;
            }
            else insertCommonWordsToTagToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Accepts the drag when the data is a file drop and at least one path has a .jpg, .jpeg,
        /// .bmp, .gif or .png extension. The extension test is case-insensitive because of ToUpper.
        /// A drop mixing one image with other files is still allowed; DragDrop filters each path
        /// again.
        /// </summary>
        private void photoFlow1_DragOver(object sender, DragEventArgs e)
        {
            // Make sure we're at least not just trying to copy text or other data that we don't support
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            String[] pathList = (String[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string path in pathList)
            {
                if (new FileInfo(path).Extension.ToUpper() == ".JPG" ||
                    new FileInfo(path).Extension.ToUpper() == ".JPEG" ||
                    new FileInfo(path).Extension.ToUpper() == ".BMP" ||
                    new FileInfo(path).Extension.ToUpper() == ".GIF" ||
                    new FileInfo(path).Extension.ToUpper() == ".PNG")
                {
                    e.Effect = e.AllowedEffect;
                    return;
                }
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Adds each dropped image file, checking extension, existence and size, then starts the
        /// same background read and button1 update as AddPhoto.
        /// </summary>
        private void photoFlow1_DragDrop(object sender, DragEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
         
            String[] pathList = (String[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string path in pathList)
            {
                if (new FileInfo(path).Extension.ToUpper() == ".JPG" ||
                    new FileInfo(path).Extension.ToUpper() == ".JPEG" ||
                    new FileInfo(path).Extension.ToUpper() == ".BMP" ||
                    new FileInfo(path).Extension.ToUpper() == ".GIF" ||
                    new FileInfo(path).Extension.ToUpper() == ".PNG")
                {
                    if (System.IO.File.Exists(path))
                    {
                        // Files larger than 10,000,000 bytes are reported in a message box and
                        // skipped. The loop then continues with the remaining paths.
                        if (new FileInfo(path).Length > 10 * 1000 * 1000)
                        {
                            MessageBox.Show(this, string.Format(Resource.GetString("Resource_036"), path), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                        photoFlow1.Add(path, DisplayType.FileOnDisk, new RemovePhotoFromListHandler(photo_RemovePhotoFromListEvent), new AddPhotoFileHandler(photo_AddPhotoFileEvent), false);
                        PhotoFrm photoFrm = (PhotoFrm)photoFlow1.Controls[photoFlow1.Controls.Count - 1];
                        GetImageFileInfo(photoFrm);
                        myHardDiskPhotos.Enqueue(photoFrm);

                        if (FriendlyFlickr.FlickrToken != "") button1.BringToFront();
                    }
                }
            }

            this.Cursor = Cursors.Default;
            this.Cursor = Cursors.AppStarting;
            toolStripProgressBar1.Maximum = myHardDiskPhotos.Count;
            toolStripProgressBar1.Minimum = 0;
            toolStripProgressBar1.Value = 0;
            toolStripStatusLabel1.Text = "Status: Reading Image";
            // The background action is started even when no dropped file was accepted. The
            // progress maximum is then whatever count myHardDiskPhotos holds.
            CreateBackgroundAction(BackgroundState.LoadImageFromDisk);

            if (photoFlow1.Count > 0 && FriendlyFlickr.FlickrToken.Length != 0)
                button1.Enabled = true;
            else
                button1.Enabled = false;
        }

        /// <summary>
        /// These four checkboxes write their state straight into FriendlyFlickr.Settings, with no
        /// other effect here.
        /// </summary>
        private void checkBox9_CheckedChanged(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportVistaMetaDataToTag = checkBox9.Checked;
        }

        private void checkBox10_CheckedChanged(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifGpsData = checkBox10.Checked;
        }

        private void checkBox11_CheckedChanged(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifCameraDataToTag = checkBox11.Checked;
        }

        private void checkBox12_CheckedChanged(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifCameraDataToDescript = checkBox12.Checked;
        }

        /// <summary>
        /// Rebuilds decimal latitude in textBox4 from degrees (textBox3), minutes (textBox6),
        /// seconds (textBox7) and the comboBox2 index, then writes it to every selected photo. It
        /// only acts while checkBox4 is checked and one of the three boxes has focus. Text set from
        /// code while none of them is focused therefore does not push values to the photos.
        /// </summary>
        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkBox4.Checked)
                {
                    if (textBox3.Focused || textBox6.Focused || textBox7.Focused)
                    {
                        // With an empty field, textBox4 is blanked and the Convert.ToSingle below
                        // throws on the empty text. The empty catch absorbs that, and the photos
                        // keep their previous latitude. Non-numeric input ends the same way.
                        if (textBox3.Text.Length == 0 || textBox6.Text.Length == 0 || textBox7.Text.Length == 0) textBox4.Text = "";
                        else
                        {
                            // Convert.ToSingle parses with the current culture, so the decimal
                            // separator follows the user's locale.
                            float degrees = Convert.ToSingle(textBox3.Text);
                            float minutes = Convert.ToSingle(textBox6.Text);
                            float seconds = Convert.ToSingle(textBox7.Text);
                            int hemisphere = comboBox2.SelectedIndex;
                            float dec = 0;
                            // The selected hemisphere index goes in, and the result is
                            // written into dec by reference.
                            GpsConverter.DegreesMinutesSecondsToDecimalDegrees(degrees, minutes, seconds, hemisphere, ref dec);
                            textBox4.Text = dec.ToString();
                        }
                        foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                        {
                            ffp.PhotoParameter.Latitude = Convert.ToSingle(textBox4.Text);
                            ffp.PhotoFrm.SetToolTip();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Longitude counterpart of textBox3_TextChanged. It uses textBox8, textBox9 and textBox10
        /// with the comboBox3 index, shows the result in textBox5 and writes it to each selected
        /// photo's Longitude. The checkBox4 and focus conditions and the swallowed parse failures
        /// are the same.
        /// </summary>
        private void textBox8_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkBox4.Checked)
                {
                    if (textBox8.Focused || textBox9.Focused || textBox10.Focused)
                    {
                        if (textBox8.Text.Length == 0 || textBox9.Text.Length == 0 || textBox10.Text.Length == 0) textBox5.Text = "";
                        else
                        {
                            float degrees = Convert.ToSingle(textBox8.Text);
                            float minutes = Convert.ToSingle(textBox9.Text);
                            float seconds = Convert.ToSingle(textBox10.Text);
                            int hemisphere = comboBox3.SelectedIndex;
                            float dec = 0;
                            GpsConverter.DegreesMinutesSecondsToDecimalDegrees(degrees, minutes, seconds, hemisphere, ref dec);
                            textBox5.Text = dec.ToString();
                        }
                        foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                        {
                            ffp.PhotoParameter.Longitude = Convert.ToSingle(textBox5.Text);
                            ffp.PhotoFrm.SetToolTip();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// A left click on an empty area of 標籤LV, where GetItemAt finds no item under the pointer,
        /// adds a "New Tag" placeholder and opens it for editing.
        /// </summary>
        private void listView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (標籤LV.GetItemAt(e.X, e.Y) == null && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ListViewItem newItem = 標籤LV.Items.Add("New Tag");
                newItem.BeginEdit();
            }
        }

        /// <summary>
        /// Each of these link handlers hands a fixed map address to Process.Start, which opens it
        /// with the system's default handler.
        /// </summary>
        private void linkLabel5_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://maps.google.com/");
        }

        private void linkLabel6_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://maps.yahoo.com/");
        }

        private void linkLabel7_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://maps.live.com/");
        }

        /// <summary>
        /// Re-derives latitude when the comboBox2 index changes. It repeats the
        /// textBox3_TextChanged calculation but without the focus check, because changing the combo
        /// does not move focus into the text boxes. Empty or unparsable fields leave the photos
        /// unchanged through the empty catch.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkBox4.Checked)
                {
                    if (textBox3.Text.Length == 0 || textBox6.Text.Length == 0 || textBox7.Text.Length == 0) textBox4.Text = "";
                    else
                    {
                        float degrees = Convert.ToSingle(textBox3.Text);
                        float minutes = Convert.ToSingle(textBox6.Text);
                        float seconds = Convert.ToSingle(textBox7.Text);
                        int hemisphere = comboBox2.SelectedIndex;
                        float dec = 0;
                        GpsConverter.DegreesMinutesSecondsToDecimalDegrees(degrees, minutes, seconds, hemisphere, ref dec);
                        textBox4.Text = dec.ToString();
                    }
                    foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                    {
                        ffp.PhotoParameter.Latitude = Convert.ToSingle(textBox4.Text);
                        ffp.PhotoFrm.SetToolTip();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Longitude counterpart of comboBox2_SelectedIndexChanged. It reads textBox8, textBox9 and
        /// textBox10 with the comboBox3 index, writes textBox5, and applies the value to the
        /// selected photos.
        /// </summary>
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkBox4.Checked)
                {
                    if (textBox8.Text.Length == 0 || textBox9.Text.Length == 0 || textBox10.Text.Length == 0) textBox5.Text = "";
                    else
                    {
                        float degrees = Convert.ToSingle(textBox8.Text);
                        float minutes = Convert.ToSingle(textBox9.Text);
                        float seconds = Convert.ToSingle(textBox10.Text);
                        int hemisphere = comboBox3.SelectedIndex;
                        float dec = 0;
                        GpsConverter.DegreesMinutesSecondsToDecimalDegrees(degrees, minutes, seconds, hemisphere, ref dec);
                        textBox5.Text = dec.ToString();
                    }
                    foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                    {
                        ffp.PhotoParameter.Longitude = Convert.ToSingle(textBox5.Text);
                        ffp.PhotoFrm.SetToolTip();
                    }
                }
            }
            catch { }
        }

        private void linkLabel8_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.urmap.com/");
        }

        /// <summary>
        /// checkBox13 turns GPX matching on or off. Checking it with a path already in textBox11
        /// matches photos at once. Any other case, including unchecking, drops myGpxAdapters,
        /// clears the path and refreshes the selection panel. Each photo's stored GpxGps values are
        /// not reset here.
        /// </summary>
        private void checkBox13_CheckedChanged(object sender, EventArgs e)
        {
            textBox11.Enabled = button6.Enabled = checkBox13.Checked;
            if (checkBox13.Checked && textBox11.Text.Length > 0) ProcessGpxFile();
            else
            {
                myGpxAdapters = null;
                textBox11.Text = String.Empty;
                photoFlow1_SelectedChangeEvent();
            }
        }

        /// <summary>
        /// Lets the user choose a GPX file. A non-empty choice is matched against the photos right
        /// away.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            if (openFileDialog2.ShowDialog() == DialogResult.OK)
            {
                textBox11.Text = openFileDialog2.FileName;
                if (textBox11.Text.Length > 0) ProcessGpxFile();
            }
        }

        /// <summary>
        /// Loads the GPX file named in textBox11 and looks up a track point for each photo by its
        /// EXIF taken time. Photos whose ExifTime has zero ticks have no taken time and are
        /// skipped, so their values stay untouched. The foreach casts every control in photoFlow1
        /// to PhotoFrm, so photoFlow1 must hold only photo frames.
        /// </summary>
        private void ProcessGpxFile()
        {
            myGpxAdapters = new GpxAdapters(textBox11.Text);

            foreach (PhotoFrm photoFrm in photoFlow1.Controls)
            {
                PhotoParameter p = photoFrm.FFPhoto.PhotoParameter;
                if (p.ExifTime.Ticks != 0)
                {
                    GpsData gps = new GpsData();
                    // A match is always stored in GpxGps. It replaces the active coordinates only
                    // when the photo has no EXIF position (both values 0) or radioButton6 is
                    // checked. For example, EXIF (10, 20) with a match at (11, 21) and
                    // radioButton6 unchecked keeps Latitude 10. With EXIF (0, 0) the active
                    // Latitude becomes 11.
                    if (myGpxAdapters.FindGpsData(p.ExifTime, ref gps))
                    {
                        p.GpxGps.Latitude = gps.Latitude;
                        p.GpxGps.Longitude = gps.Longitude;
                        p.GpxGps.Altitude = gps.Altitude;
                        p.GpxGps.Speed = gps.Speed;

                        if (p.ExifGps.Latitude == 0 && p.ExifGps.Longitude == 0)
                        {
                            p.Latitude = gps.Latitude;
                            p.Longitude = gps.Longitude;
                            p.Altitude = gps.Altitude;
                            p.Speed = gps.Speed;
                        }
                        else if (radioButton6.Checked)
                        {
                            p.Latitude = gps.Latitude;
                            p.Longitude = gps.Longitude;
                            p.Altitude = gps.Altitude;
                            p.Speed = gps.Speed;
                        }        

                        // The GPX marker on the frame reflects whether the active coordinates,
                        // from either source, are both non-zero.
                        photoFrm.SetGpxImage(p.Latitude != 0 && p.Longitude != 0);
                    }
                    else
                    {
                        // With no match, only GpxGps is zeroed. The active coordinates, which may
                        // have come from EXIF or an earlier GPX run, are kept.
                        p.GpxGps.Latitude = 0;
                        p.GpxGps.Longitude = 0;
                        p.GpxGps.Altitude = 0;
                        p.GpxGps.Speed = 0;

                        photoFrm.SetGpxImage(p.Latitude != 0 && p.Longitude != 0);
                    }
                }
            }
            // Refreshes the panels for the current selection, so the edited coordinates show up at
            // once.
            photoFlow1_SelectedChangeEvent();
        }

        private void button9_Click(object sender, EventArgs e)
        {

        }

        private void button10_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Syncs each menu item's check mark with its settings flag as the menu opens. The click
        /// handlers below only flip the stored flag, so the marks are correct the next time this
        /// menu is shown.
        /// </summary>
        private void contextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            makeToolStripMenuItem.Checked = FriendlyFlickr.Settings.ImportExifMakeToTag;
            modelToolStripMenuItem.Checked = FriendlyFlickr.Settings.ImportExifModelToTag;
            focalLengthToolStripMenuItem.Checked = FriendlyFlickr.Settings.ImportExifFocalLengthToTag;
            takenDateToolStripMenuItem.Checked = FriendlyFlickr.Settings.ImportExifDateTimeToTag;
            fNumberToolStripMenuItem.Checked = FriendlyFlickr.Settings.ImportExifFNumberToTag;
            shutterSpeedToolStripMenuItem.Checked = FriendlyFlickr.Settings.ImportExifShutterSpeedToTag;
            iSOToolStripMenuItem.Checked = FriendlyFlickr.Settings.ImportExifIsoToTag;
        }

        private void makeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifMakeToTag = !FriendlyFlickr.Settings.ImportExifMakeToTag;
        }

        private void modelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifModelToTag = !FriendlyFlickr.Settings.ImportExifModelToTag;
        }

        private void focalLengthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifFocalLengthToTag = !FriendlyFlickr.Settings.ImportExifFocalLengthToTag;
        }

        private void takenDateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifDateTimeToTag = !FriendlyFlickr.Settings.ImportExifDateTimeToTag;
        }

        private void fNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifFNumberToTag = !FriendlyFlickr.Settings.ImportExifFNumberToTag;
        }

        private void shutterSpeedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifShutterSpeedToTag = !FriendlyFlickr.Settings.ImportExifShutterSpeedToTag;
        }

        private void iSOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifIsoToTag = !FriendlyFlickr.Settings.ImportExifIsoToTag;
        }

        /// <summary>
        /// Description-side counterpart of contextMenuStrip2_Opening. It reads the
        /// ImportExif...ToDescript flags that the *1 menu items toggle.
        /// </summary>
        private void contextMenuStrip3_Opening(object sender, CancelEventArgs e)
        {
            makeToolStripMenuItem1.Checked = FriendlyFlickr.Settings.ImportExifMakeToDescript;
            modelToolStripMenuItem1.Checked = FriendlyFlickr.Settings.ImportExifModelToDescript;
            focalLengthToolStripMenuItem1.Checked = FriendlyFlickr.Settings.ImportExifFocalLengthToDescript;
            takenDateToolStripMenuItem1.Checked = FriendlyFlickr.Settings.ImportExifDateTimeToDescript;
            fNumberToolStripMenuItem1.Checked = FriendlyFlickr.Settings.ImportExifFNumberToDescript;
            shutterSpeedToolStripMenuItem1.Checked = FriendlyFlickr.Settings.ImportExifShutterSpeedToDescript;
            iSOToolStripMenuItem1.Checked = FriendlyFlickr.Settings.ImportExifIsoToDescript;
        }

        private void makeToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifMakeToDescript = !FriendlyFlickr.Settings.ImportExifMakeToDescript;
        }

        private void modelToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifModelToDescript = !FriendlyFlickr.Settings.ImportExifModelToDescript;
        }

        private void focalLengthToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifFocalLengthToDescript = !FriendlyFlickr.Settings.ImportExifFocalLengthToDescript;
        }

        private void takenDateToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifDateTimeToDescript = !FriendlyFlickr.Settings.ImportExifDateTimeToDescript;
        }

        private void fNumberToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifFNumberToDescript = !FriendlyFlickr.Settings.ImportExifFNumberToDescript;
        }

        private void shutterSpeedToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifShutterSpeedToDescript = !FriendlyFlickr.Settings.ImportExifShutterSpeedToDescript;
        }

        private void iSOToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FriendlyFlickr.Settings.ImportExifIsoToDescript = !FriendlyFlickr.Settings.ImportExifIsoToDescript;
        }

        /// <summary>
        /// Appends the current tag string to the saved common-word sets. The first set is stored
        /// alone and later ones follow a "[:::TagCommonWords:::]" marker. For example, a saved
        /// "a;;;b" plus a list of "c", "d" gives "a;;;b[:::TagCommonWords:::]c;;;d".
        /// </summary>
        private void saveAsCommonWordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string tag = ToTag();
            if (FriendlyFlickr.Settings.TagCommonWords.Length == 0)
                FriendlyFlickr.Settings.TagCommonWords = tag;
            else FriendlyFlickr.Settings.TagCommonWords += string.Format("[:::TagCommonWords:::]{0}", tag);
        }

        /// <summary>
        /// Rebuilds the submenu each time it opens, so it always mirrors TagCommonWords. Each saved
        /// set becomes an entry captioned with its tags separated by ", ". The raw ";;;" string is
        /// kept in Tag on the entry and on its Insert and Delete children. Clicking the entry
        /// itself also inserts it.
        /// </summary>
        private void insertCommonWordsToTagToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            insertCommonWordsToTagToolStripMenuItem.DropDownItems.Clear();
            if (FriendlyFlickr.Settings.TagCommonWords.Length > 0)
            {
                // RemoveEmptyEntries drops empty pieces, such as the one left after saving an
                // empty tag string.
                string[] tags = FriendlyFlickr.Settings.TagCommonWords.Split(new string[] { "[:::TagCommonWords:::]" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string tag in tags)
                {
                    string text = tag.Replace(";;;", ", ");
                    ToolStripMenuItem subMenu = new ToolStripMenuItem(text);
                    subMenu.Tag = tag;

                    ToolStripMenuItem deleteMenu = new ToolStripMenuItem("&Delete");
                    deleteMenu.Tag = tag;
                    deleteMenu.Click += new EventHandler(subDeleteMenu_Click);

                    ToolStripMenuItem insertMenu = new ToolStripMenuItem("&Insert");
                    insertMenu.Tag = tag;
                    insertMenu.Click += new EventHandler(subInsertMenu_Click);

                    subMenu.DropDownItems.Add(insertMenu);
                    subMenu.DropDownItems.Add(deleteMenu);
                    subMenu.Click += new EventHandler(subMenu_Click);

                    insertCommonWordsToTagToolStripMenuItem.DropDownItems.Add(subMenu);
                }
            }
        }

        /// <summary>
        /// Splits the saved set on ";;;" into at most 100 pieces and appends each as a new 標籤LV
        /// item. Nothing checks for duplicates, so inserting a set twice lists its tags twice. The
        /// list is then pushed to the selected photos when 標籤CB is checked.
        /// </summary>
        private void subInsertMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
            string text = (string)toolStripMenuItem.Tag;

            string[] tags = text.Split(new string[] { ";;;" }, 100, StringSplitOptions.RemoveEmptyEntries);
            foreach (string tag in tags)
            {
                標籤LV.Items.Add(tag);
            }
            if (標籤CB.Checked)
            {
                foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                {
                    ffp.PhotoParameter.Tag = ToTag();
                    ffp.PhotoFrm.SetToolTip();
                }
            }
        }

        /// <summary>
        /// Same insertion as subInsertMenu_Click, used when the set's own entry is clicked. It also
        /// closes contextMenuStrip1 before updating the photos.
        /// </summary>
        private void subMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
            string text = (string)toolStripMenuItem.Tag;

            string[] tags = text.Split(new string[] { ";;;" }, 100, StringSplitOptions.RemoveEmptyEntries);
            foreach (string tag in tags)
            {
                標籤LV.Items.Add(tag);
            }
            contextMenuStrip1.Close();
            if (標籤CB.Checked)
            {
                foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                {
                    ffp.PhotoParameter.Tag = ToTag();
                    ffp.PhotoFrm.SetToolTip();
                }
            }
        }

        /// <summary>
        /// Rebuilds TagCommonWords without every set equal to the clicked one, so duplicates of
        /// that set go too. For example, "a;;;b", "c", "a;;;b" with "a;;;b" deleted leaves "c".
        /// </summary>
        private void subDeleteMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
            string text = (string)toolStripMenuItem.Tag;
            string txt = "";
            string[] tags = FriendlyFlickr.Settings.TagCommonWords.Split(new string[] { "[:::TagCommonWords:::]" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string tag in tags)
            {
                if (tag != text)
                {
                    if (txt.Length == 0)
                        txt = tag;
                    else
                        txt += string.Format("[:::TagCommonWords:::]{0}", tag);
                }
            }
            FriendlyFlickr.Settings.TagCommonWords = txt;
        }

        /// <summary>
        /// Empties 標籤LV and, when 標籤CB is checked, sets each selected photo's Tag to "" directly
        /// instead of calling ToTag.
        /// </summary>
        private void removeAllTagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            標籤LV.Items.Clear();
            if (標籤CB.Checked)
            {
                foreach (FFPhoto ffp in photoFlow1.GetSelectedItems())
                {
                    ffp.PhotoParameter.Tag = "";
                    ffp.PhotoFrm.SetToolTip();
                }
            }
        }

        /// <summary>
        /// When radioButton5 becomes checked, copies EXIF coordinates into the active ones for each
        /// selected photo whose EXIF latitude and longitude are both non-zero. Other photos keep
        /// their current values. The selection panel is refreshed afterwards.
        /// </summary>
        private void radioButton5_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton5.Checked)
            {
                for (int i = 0; i < photoFlow1.GetSelectedItems().Length; i++)
                {
                    PhotoParameter p = photoFlow1.GetSelectedItems()[i].PhotoParameter;
                    if (p.ExifGps.Latitude != 0 && p.ExifGps.Longitude != 0)
                    {
                        p.Latitude = p.ExifGps.Latitude;
                        p.Longitude = p.ExifGps.Longitude;
                        p.Altitude = p.ExifGps.Altitude;
                        p.Speed = p.ExifGps.Speed;
                        photoFlow1.GetSelectedItems()[i].PhotoFrm.SetToolTip();
                    }
                }
                photoFlow1_SelectedChangeEvent();
            }
        }

        /// <summary>
        /// GPX counterpart of radioButton5_CheckedChanged. Only selected photos with a non-zero
        /// GpxGps latitude and longitude, set by ProcessGpxFile, switch to the track position.
        /// </summary>
        private void radioButton6_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton6.Checked)
            {
                for (int i = 0; i < photoFlow1.GetSelectedItems().Length; i++)
                {
                    PhotoParameter p = photoFlow1.GetSelectedItems()[i].PhotoParameter;
                    if (p.GpxGps.Latitude != 0 && p.GpxGps.Longitude != 0)
                    {
                        p.Latitude = p.GpxGps.Latitude;
                        p.Longitude = p.GpxGps.Longitude;
                        p.Altitude = p.GpxGps.Altitude;
                        p.Speed = p.GpxGps.Speed;
                        photoFlow1.GetSelectedItems()[i].PhotoFrm.SetToolTip();
                    }
                }
                photoFlow1_SelectedChangeEvent();
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            photoFlow1.SelectAll();
        }

        private void unSelectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            photoFlow1.UnSelectAll();
        }

        /// <summary>
        /// Each sort entry passes one PictureSortType to photoFlow1.Sort.
        /// </summary>
        private void takenTimeAscToolStripMenuItem_Click(object sender, EventArgs e)
        {
            photoFlow1.Sort(PictureSortType.TakenTimeAsc);
        }

        private void takenTimeDescToolStripMenuItem_Click(object sender, EventArgs e)
        {
            photoFlow1.Sort(PictureSortType.TakenTimeDesc);
        }

        private void fileNameAscToolStripMenuItem_Click(object sender, EventArgs e)
        {
            photoFlow1.Sort(PictureSortType.FileNameAsc);
        }

        private void fileNameDescToolStripMenuItem_Click(object sender, EventArgs e)
        {
            photoFlow1.Sort(PictureSortType.FileNameDesc);
        }

        /// <summary>
        /// The menu entry runs the same dialog-based path as AddPhoto.
        /// </summary>
        private void addImageFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPhoto();
        }
    }
}
