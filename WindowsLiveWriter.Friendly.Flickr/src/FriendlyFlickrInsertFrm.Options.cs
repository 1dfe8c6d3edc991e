/*
 * Event handlers of the photo-picker form that sign the user into Flickr, draw the owner-drawn
 * photo-set and contact lists, and keep the search controls in line with the chosen search mode.
 * Most option changes end in CheckButton, which reads the mode radio buttons, text boxes and combo
 * boxes, then sets the search button, the summary text in label20, groupBox6 and the batch
 * downloader's mode in one pass. The sign-in handlers share a frob-then-token flow through a modal
 * AuthWeb dialog and store the result in FriendlyFlickr's static token. The KML and editor side
 * panels share panel1 and the myIsChangeWidth flag, so only one can be open at a time and the form
 * grows or shrinks by that panel's width. A cache-clearing handler removes cached images and XML
 * from the user's local application-data folder.
 */
namespace WindowsLiveWriter.Friendly.Flickr
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using FlickrNet;

    /// <summary>
    /// Form that provides UI to choose a photo from Flickr to insert into the post.
    /// </summary>
    public partial class FriendlyFlickrInsertFrm : Form
    {
        #region Mode 1

        /// <summary>
        /// Handles the LinkClicked event of the linkLabel1 control. Logs into the user's account with
        /// all relevant permissions.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.
        /// </param>
        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The form is reset through RestoreToDefault before the sign-in flow starts, the same
            // first step the account-switch handler below takes.
            this.RestoreToDefault();

            // Both start empty so the finally block still has values if the frob request throws:
            // the dialog then opens with an empty url, and the token exchange is tried with an
            // empty frob, where any exception leaves the token empty.
            var frob = string.Empty;
            var url = string.Empty;
            // One client instance requests the frob and later exchanges it, since in this auth
            // flow the frob is what ties the browser approval to the token request.
            var flickr = FriendlyFlickr.Flickr(FriendlyFlickr.FlickrApiKeys, FriendlyFlickr.FlickrSharedSecret);
            try
            {
                // The frob is a one-time value from Flickr; AuthCalcUrl turns it into the approval
                // page URL, asking for Delete, the broadest of Flickr's read, write and delete
                // levels.
                frob = flickr.AuthGetFrob();
                url = flickr.AuthCalcUrl(frob, AuthLevel.Delete);
            }
            catch
            {
            }
            finally
            {
                // Runs whether or not the frob request succeeded. The modal dialog blocks until
                // the user closes it, so AuthGetToken below runs only after the user has had the
                // chance to approve access. ShowDialog does not dispose the form on close, so it
                // is disposed explicitly.
                var authWeb = new AuthWeb(url);
                authWeb.ShowDialog(this);
                authWeb.Dispose();

                try
                {
                    // Exchanges the frob for a token and stores it in FriendlyFlickr's static
                    // Token; if the exchange throws, for example because access was not approved,
                    // the token is set to empty instead.
                    var auth = flickr.AuthGetToken(frob);
                    FriendlyFlickr.Token = auth.Token;
                }
                catch
                {
                    FriendlyFlickr.Token = string.Empty;
                }

                // SetTokenOK refreshes the form for the new sign-in state first; the warning then
                // depends on FlickrToken being empty, so a failed exchange both updates the form
                // and tells the user.
                this.SetTokenOK();
                if (FriendlyFlickr.FlickrToken == string.Empty)
                {
                    MessageBox.Show(this, "There was an error logging into the service", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Handles the LinkClicked event of the linkLabel2 control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.
        /// </param>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same flow as the sign-in handler above; the difference is the two fields cleared
            // next.
            this.RestoreToDefault();

            // Clearing the token and the user before the new sign-in means nothing of the previous
            // account, including FlickrUser, carries over into the new one, even if this sign-in
            // fails.
            FriendlyFlickr.FlickrToken = string.Empty;
            FriendlyFlickr.FlickrUser = null;

            var frob = string.Empty;
            var url = string.Empty;
            var flickr = FriendlyFlickr.Flickr(FriendlyFlickr.FlickrApiKeys, FriendlyFlickr.FlickrSharedSecret);
            try
            {
                frob = flickr.AuthGetFrob();
                url = flickr.AuthCalcUrl(frob, AuthLevel.Delete);
            }
            catch
            {
            }
            finally
            {
                // As above, the dialog opens even when the frob request failed, and the token
                // exchange waits until it is closed.
                var authWeb = new AuthWeb(url);
                authWeb.ShowDialog(this);
                authWeb.Dispose();

                try
                {
                    var auth = flickr.AuthGetToken(frob);
                    FriendlyFlickr.Token = auth.Token;
                }
                catch
                {
                    FriendlyFlickr.Token = string.Empty;
                }

                this.SetTokenOK();
                if (FriendlyFlickr.FlickrToken == string.Empty)
                {
                    MessageBox.Show(this, "There was an error logging into the service", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Handles the DrawItem event of the comboBox1 control. Used to draw a PhotoSet.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DrawItemEventArgs"/> 
        /// instance containing the event data.</param>
        private void comboBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when the combo box draws with no item, such as an empty list or nothing
            // selected; there is nothing to draw then.
            if (e.Index < 0)
            {
                return;
            }

            // Background and focus rectangle come first so the thumbnail and text paint over them
            // and the selection highlight shows behind the row.
            e.DrawBackground();
            e.DrawFocusRectangle();

            // Every item in comboBox1 must be a PhotoSetInfo; the cast throws on anything else.
            var info = (PhotoSetInfo)this.comboBox1.Items[e.Index];
            // When a set has no image, only the frame is drawn, so the row keeps its 48x48
            // thumbnail slot and the text stays aligned.
            if (info.Image != null)
            {
                // DrawImageUnscaledAndClipped draws the image at its own size, cut off at 48x48,
                // so a larger thumbnail is cropped rather than shrunk.
                e.Graphics.DrawImageUnscaledAndClipped(info.Image, new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 3, 48, 48));
            }

            Telnofen.Tools.TelnofenGraphics.DrawFrame(e.Graphics, new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 3, 48, 48));

            // Only the height of this sample string is used, as one line height for placing both
            // text lines; its width is ignored.
            var size = e.Graphics.MeasureString("ABCDEF", e.Font);

            // Text starts at X+54: a 3-pixel margin, the 48-pixel thumbnail and a 3-pixel gap. The
            // title is centered in the top half of the row and nudged 5 pixels down: with a row
            // height of 54 and a line height of 13, (27 - 13) / 2 = 7, so it is drawn at Y+12.
            e.Graphics.DrawString(
                info.Set.Title,
                e.Font,
                new SolidBrush(e.ForeColor),
                new PointF(e.Bounds.X + 3 + 48 + 3, e.Bounds.Y + 5 + ((e.Bounds.Height / 2) - (int)size.Height) / 2));

            // The photo count goes in the bottom half, nudged 5 pixels up: with the same numbers,
            // -5 + 7 + 27 places it at Y+29. The count fills the first placeholder of the
            // Resource_019 format.
            e.Graphics.DrawString(
                string.Format(Resource.GetString("Resource_019"), info.Set.NumberOfPhotos),
                e.Font,
                new SolidBrush(e.ForeColor),
                new PointF(e.Bounds.X + 3 + 48 + 3, e.Bounds.Y - 5 + ((e.Bounds.Height / 2) - (int)size.Height) / 2 + (e.Bounds.Height / 2)));
        }
        #endregion

        /// <summary>
        /// Handles the CheckedChanged event of the radioButton7 control. Used to change the
        /// mode of how photos are picked to be displayed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void radioButton7_CheckedChanged(object sender, EventArgs e)
        {
            // All logic runs only when this button becomes checked; on unchecking, only the final
            // line runs and disables the contact list.
            if (this.radioButton7.Checked)
            {
                // With no contacts loaded, every sub-option and the sort box are disabled, and the
                // photo-set list and its set images are cleared so no earlier sets stay
                // selectable.
                if (this.comboBox5.Items.Count == 0)
                {
                    this.radioButton3.Enabled = false;
                    this.radioButton5.Enabled = false;
                    this.textBox3.Enabled = false;
                    this.radioButton4.Enabled = false;
                    this.comboBox1.Enabled = false;

                    this.comboBox1.Items.Clear();
                    this.myPhotoSetImage.Clear();

                    this.radioButton6.Enabled = false;
                    this.comboBox6.Enabled = false;
                }
                else
                {
                    // A ContactInfo selection enables the per-contact options; any other item (the
                    // list also holds plain strings, as its draw handler shows) disables them all,
                    // and CheckButton then treats it as the contacts' new-photos search.
                    if (this.comboBox5.SelectedItem != null)
                    {
                        if (this.comboBox5.SelectedItem.GetType() == typeof(ContactInfo))
                        {
                            this.radioButton3.Enabled = true;
                            this.radioButton5.Enabled = true;
                            // Each dependent control follows its own radio button: the tag box is
                            // enabled only with radioButton5 checked, the set list only with
                            // radioButton4 checked, and in that case the sets are loaded through
                            // ChoosePhotoSet.
                            this.textBox3.Enabled = this.radioButton5.Checked;
                            this.radioButton4.Enabled = true;
                            this.comboBox1.Enabled = this.radioButton4.Checked;
                            if (this.comboBox1.Enabled)
                            {
                                this.ChoosePhotoSet();
                            }

                            this.radioButton6.Enabled = true;
                            // Sorting is off when radioButton4 or radioButton6 is checked;
                            // CheckButton turns radioButton4 into a photo-set download, whose
                            // summary has no sort text, and the case where none of radioButton3, 5
                            // or 4 is checked into a favorites download.
                            if (this.radioButton4.Checked || this.radioButton6.Checked)
                            {
                                this.comboBox6.Enabled = false;
                            }
                            else
                            {
                                this.comboBox6.Enabled = true;
                            }
                        }
                        else
                        {
                            this.radioButton3.Enabled = false;
                            this.radioButton5.Enabled = false;
                            this.textBox3.Enabled = false;
                            this.radioButton4.Enabled = false;
                            this.comboBox1.Enabled = false;

                            this.radioButton6.Enabled = false;
                            this.comboBox6.Enabled = false;
                        }
                    }

                    // Recomputes the search button, summary text and download mode for the new
                    // state.
                    this.CheckButton();
                }
            }

            // Runs whether the button was checked or unchecked, so the contact list is usable only
            // in this mode.
            this.comboBox5.Enabled = this.radioButton7.Checked;
        }

        /// <summary>
        /// Handles the DrawItem event of the comboBox5 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DrawItemEventArgs"/> instance containing the event data.</param>
        private void comboBox5_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw; nothing is painted then.
            if (e.Index < 0)
            {
                return;
            }

            e.DrawBackground();
            e.DrawFocusRectangle();

            // Items are either ContactInfo, drawn as a thumbnail with two lines like the photo-set
            // list, or a plain string, drawn as one vertically centered line; any other type gets
            // only the background and focus rectangle.
            if (this.comboBox5.Items[e.Index].GetType() == typeof(ContactInfo))
            {
                var info = (ContactInfo)this.comboBox5.Items[e.Index];
                if (info.Image != null)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(info.Image, new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 3, 48, 48));
                }

                Telnofen.Tools.TelnofenGraphics.DrawFrame(e.Graphics, new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 3, 48, 48));

                var size = e.Graphics.MeasureString("ABCDEF", e.Font);

                e.Graphics.DrawString(
                    info.Contact.UserName,
                    e.Font,
                    new SolidBrush(e.ForeColor),
                    new PointF(e.Bounds.X + 3 + 48 + 3, e.Bounds.Y + 5 + ((e.Bounds.Height / 2) - (int)size.Height) / 2));

                // The second line comes from the contact's flags, where 1 means set: both flags
                // give "Friend Family", one flag gives that word alone, and neither leaves the
                // line empty.
                var status = string.Empty;
                if (info.Contact.IsFriend == 1)
                {
                    status = "Friend";
                }

                if (info.Contact.IsFamily == 1)
                {
                    if (status.Length == 0)
                    {
                        status = "Family";
                    }
                    else
                    {
                        status += " Family";
                    }
                }

                e.Graphics.DrawString(
                    status,
                    e.Font,
                    new SolidBrush(e.ForeColor),
                    new PointF(e.Bounds.X + 3 + 48 + 3, e.Bounds.Y - 5 + ((e.Bounds.Height / 2) - (int)size.Height) / 2 + (e.Bounds.Height / 2)));
            }
            else if (this.comboBox5.Items[e.Index].GetType() == typeof(string))
            {
                // A string item has no thumbnail, so it starts at the 3-pixel margin and is
                // centered over the full row height: a 54-pixel row and a 13-pixel line give Y+20.
                var line = (string)this.comboBox5.Items[e.Index];

                var size = e.Graphics.MeasureString(line, e.Font);

                e.Graphics.DrawString(
                    line,
                    e.Font,
                    new SolidBrush(e.ForeColor),
                    new PointF(e.Bounds.X + 3, e.Bounds.Y + (e.Bounds.Height - (int)size.Height) / 2));
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBox5 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboBox5_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirrors the contact branch of radioButton7_CheckedChanged, so choosing another entry
            // updates the sub-options the same way; outside contacts mode the selection changes
            // nothing here.
            if (this.radioButton7.Checked)
            {
                if (this.comboBox5.SelectedItem.GetType() == typeof(ContactInfo))
                {
                    this.radioButton3.Enabled = true;
                    this.radioButton5.Enabled = true;
                    this.textBox3.Enabled = this.radioButton5.Checked;
                    this.radioButton4.Enabled = true;
                    this.comboBox1.Enabled = this.radioButton4.Checked;
                    if (this.comboBox1.Enabled)
                    {
                        // ChoosePhotoSet runs again on each new selection while the photo-set
                        // option is active.
                        this.ChoosePhotoSet();
                    }

                    this.radioButton6.Enabled = true;
                    if (this.radioButton4.Checked || this.radioButton6.Checked)
                    {
                        this.comboBox6.Enabled = false;
                    }
                    else
                    {
                        this.comboBox6.Enabled = true;
                    }
                }
                else
                {
                    this.radioButton3.Enabled = false;
                    this.radioButton5.Enabled = false;
                    this.textBox3.Enabled = false;
                    this.radioButton4.Enabled = false;
                    this.comboBox1.Enabled = false;

                    this.radioButton6.Enabled = false;
                    this.comboBox6.Enabled = false;
                }

                this.CheckButton();
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the tabControl1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The three action buttons are usable only on the first three tabs; any other tab
            // disables all of them together through the chained assignment.
            if ((this.tabControl1.SelectedTab != this.tabPage1) &&
                (this.tabControl1.SelectedTab != this.tabPage2) &&
                (this.tabControl1.SelectedTab != this.tabPage3))
            {
                this.button11.Enabled = this.button7.Enabled = this.button1.Enabled = false;
            }
            else
            {
                this.button11.Enabled = this.button7.Enabled = this.button1.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBox6 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboBox6_SelectedIndexChanged(object sender, EventArgs e)
        {
            // CheckButton runs first so button2 reflects the new sort; then, if the grid already
            // holds results and a search is possible, the search is rerun so the results follow
            // the new sort without another click.
            this.CheckButton();
            if ((this.myPhotoGrid.GetItems().Length > 0) && this.button2.Enabled)
            {
                this.StartSearch();
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the radioButton3 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            // Only the checking side acts: the sort box follows whether this button is enabled, so
            // a checked but disabled option leaves sorting off.
            if (this.radioButton3.Checked)
            {
                if (this.radioButton3.Enabled)
                {
                    this.comboBox6.Enabled = true;
                }
                else
                {
                    this.comboBox6.Enabled = false;
                }

                this.CheckButton();
            }
        }

        /// <summary>
        /// Handles the Load event of the FriendlyFlickrInsertFrm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FriendlyFlickrInsertFrm_Load(object sender, EventArgs e)
        {
            // Both side panels and their container start collapsed; button8 and button10 test
            // panel1.Width against 0 to decide whether to open or close, so zero width is the
            // closed state.
            this.editorFrm1.Width = 0;
            this.kmlFileCreator1.Width = 0;
            this.panel1.Width = 0;
            // Loads the three summary-list options from the settings; assigning Checked raises the
            // handlers near the end of this file when the value changes, and they write the same
            // value back.
            this.checkBox11.Checked = FriendlyFlickr.Settings.SummaryListGetPhotoInfo;
            this.checkBox12.Checked = FriendlyFlickr.Settings.SummaryListGetExif;
            this.checkBox13.Checked = FriendlyFlickr.Settings.SummaryListGetSet;

            // Starts a background action of kind CheckVersion once the form has loaded.
            this.CreateBackgroundAction(BackgroundState.CheckVersion);
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBox4 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void checkBox4_CheckedChanged(object sender, EventArgs e)
        {
            // Checking this box clears checkBox2 and checkBox3, so neither stays set alongside it,
            // and enables its four dependent options; unchecking disables them.
            if (this.checkBox4.Checked)
            {
                this.checkBox2.Checked = false;
                this.checkBox3.Checked = false;

                this.numericUpDown7.Enabled = this.checkBox7.Enabled = this.checkBox9.Enabled = this.checkBox5.Enabled = true;
            }
            else
            {
                this.numericUpDown7.Enabled = this.checkBox7.Enabled = this.checkBox9.Enabled = this.checkBox5.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the button8 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void button8_Click(object sender, EventArgs e)
        {
            // panel1's width is the open or closed state of the side area: non-zero means the KML
            // creator is open and this click closes it.
            if (this.panel1.Width != 0)
            {
                // Layout is suspended while several sizes change, so the form lays out once at
                // ResumeLayout.
                this.SuspendLayout();
                this.panel1.Width = 0;
                this.kmlFileCreator1.Visible = false;
                // The editor button comes back only when signed in; it was disabled while the KML
                // panel was open so the two panels never share panel1.
                if (FriendlyFlickr.FlickrToken != string.Empty)
                {
                    this.button10.Enabled = true;
                }

                // Shrinks only if opening widened the form; myIsChangeWidth records that, and
                // since button10 stays disabled while this panel is open, the flag refers to this
                // panel's 365 pixels.
                if (this.myIsChangeWidth)
                {
                    this.Width -= 365;
                    this.myIsChangeWidth = false;
                    var workingArea = System.Windows.Forms.Screen.GetWorkingArea(this);
                    // Recenters horizontally in the working area: a 1920-pixel area and a
                    // 1000-pixel form give Left = 460.
                    this.Left = (workingArea.Width - this.Width) / 2;
                }

                this.ResumeLayout();
            }
            else
            {
                // Opening: the panel takes 365 pixels, the KML creator shows and the editor button
                // is disabled.
                this.SuspendLayout();
                this.panel1.Width = 365;
                this.kmlFileCreator1.Visible = true;
                this.button10.Enabled = false;

                // If the form is not already wider than its minimum plus the panel, it is set to
                // exactly that width, e.g. a 700-pixel minimum gives 1065, and the flag is set so
                // closing gives the pixels back; a form already made wider keeps its size and the
                // flag stays false.
                if (this.Width <= this.MinimumSize.Width + 365)
                {
                    this.Width = this.MinimumSize.Width + 365;
                    this.myIsChangeWidth = true;
                    var workingArea = System.Windows.Forms.Screen.GetWorkingArea(this);
                    this.Left = (workingArea.Width - this.Width) / 2;
                }

                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Handles the Click event of the button9 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void button9_Click(object sender, EventArgs e)
        {
            // The cache folder is Friendly.Flickr under the user's local application-data folder.
            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var path = string.Format("{0}\\{1}", local, "Friendly.Flickr");

            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show(this, Resource.GetString("Resource_020"), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                var folder = new DirectoryInfo(path);
                // Only .jpg and .xml files directly in the folder are removed; subfolders and
                // other files stay.
                var filearry = folder.GetFiles("*.jpg");
                foreach (var f in filearry)
                {
                    // Each delete has its own try, so a file that cannot be deleted, such as one
                    // in use, is skipped and the rest are still removed.
                    try
                    {
                        File.Delete(f.FullName);
                    }
                    catch
                    {
                    }
                }

                filearry = folder.GetFiles("*.xml");
                foreach (var f in filearry)
                {
                    try
                    {
                        File.Delete(f.FullName);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBox3 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textBox3_TextChanged(object sender, EventArgs e)
        {
            // The sort box is usable only while radioButton5 is enabled and a tag has been typed;
            // clearing the text disables it.
            if (this.radioButton5.Enabled && this.textBox3.Text != string.Empty)
            {
                this.comboBox6.Enabled = true;
            }
            else
            {
                this.comboBox6.Enabled = false;
            }

            // Re-evaluates the search button and summary, since the tag text is part of several
            // search modes.
            this.CheckButton();
        }

        /// <summary>
        /// Determines whether or not to enable the search button.
        /// </summary>
        private void CheckButton()
        {
            // size is the summary fragment for the photo size, built from comboBox3's current
            // item.
            var size = string.Format(Resource.GetString("Resource_021"), this.comboBox3.SelectedItem);

            // Maps comboBox6's index to a sort fragment that starts with a full-width comma and is
            // appended to the summary: 0 gives None, 1 to 6 date posted, date taken and
            // interestingness, each ascending then descending, and 7 relevance; any other index,
            // such as -1 with nothing selected, leaves sort empty. Index 4, for example, gives the
            // Resource_022 label followed by Date Taken Desc.
            var sort = string.Empty;
            if (this.comboBox6.SelectedIndex == 0)
            {
                sort = string.Format("，{0} None", Resource.GetString("Resource_022"));
            }
            else if (this.comboBox6.SelectedIndex == 1)
            {
                sort = string.Format("，{0} Date Posted Asc", Resource.GetString("Resource_022"));
            }
            else if (this.comboBox6.SelectedIndex == 2)
            {
                sort = string.Format("，{0} Date Posted Desc", Resource.GetString("Resource_022"));
            }
            else if (this.comboBox6.SelectedIndex == 3)
            {
                sort = string.Format("，{0} Date Taken Asc", Resource.GetString("Resource_022"));
            }
            else if (this.comboBox6.SelectedIndex == 4)
            {
                sort = string.Format("，{0} Date Taken Desc", Resource.GetString("Resource_022"));
            }
            else if (this.comboBox6.SelectedIndex == 5)
            {
                sort = string.Format("，{0} Interestingness Asc", Resource.GetString("Resource_022"));
            }
            else if (this.comboBox6.SelectedIndex == 6)
            {
                sort = string.Format("，{0} Interestingness Desc", Resource.GetString("Resource_022"));
            }
            else if (this.comboBox6.SelectedIndex == 7)
            {
                sort = string.Format("，{0} Relevance", Resource.GetString("Resource_022"));
            }

            // Modes are tested in the order radioButton1, radioButton2, radioButton7. Each branch
            // sets button2, label20, groupBox6 and the downloader's mode together, and missing
            // input sets the downloader to None with everything disabled. Every SetMode call casts
            // comboBox3.SelectedIndex to PhotoSizeType, so item i of that list must line up with
            // enum value i.
            if (this.radioButton1.Checked)
            {
                // Tag search across all users: needs text in textBox3, which becomes the tag
                // argument.
                if (this.textBox3.Text == string.Empty)
                {
                    this.button2.Enabled = false;
                    this.label20.Text = Resource.GetString("Resource_023");

                    this.groupBox6.Enabled = false;
                    this.batchDownload1.SetMode(DownloadOwnerType.None, null, DownloadPhotoType.None, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                }
                else
                {
                    this.button2.Enabled = true;
                    this.label20.Text = string.Format(Resource.GetString("Resource_024"), this.textBox3.Text, size, sort);

                    this.groupBox6.Enabled = true;
                    this.batchDownload1.SetMode(DownloadOwnerType.AllUser, null, DownloadPhotoType.Tags, this.textBox3.Text, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                }
            }
            else if (this.radioButton2.Checked)
            {
                // Search by the user name typed in textBox1, refined by radioButton3 (all photos),
                // radioButton5 (tags from textBox3) or radioButton4 (the selected photo set); if
                // none of these is checked, nothing in this branch changes.
                if (this.textBox1.Text == string.Empty)
                {
                    this.button2.Enabled = false;
                    this.label20.Text = Resource.GetString("Resource_023");

                    this.groupBox6.Enabled = false;
                    this.batchDownload1.SetMode(DownloadOwnerType.None, null, DownloadPhotoType.None, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                }
                else
                {
                    if (this.radioButton3.Checked)
                    {
                        this.button2.Enabled = true;
                        this.label20.Text = string.Format(Resource.GetString("Resource_025"), this.textBox1.Text, size, sort);

                        this.groupBox6.Enabled = true;
                        this.batchDownload1.SetMode(DownloadOwnerType.UserName, this.textBox1.Text, DownloadPhotoType.AllPhotos, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                    }
                    else if (this.radioButton5.Checked)
                    {
                        if (this.textBox3.Text == string.Empty)
                        {
                            this.button2.Enabled = false;
                            this.label20.Text = Resource.GetString("Resource_023");

                            this.groupBox6.Enabled = false;
                            this.batchDownload1.SetMode(DownloadOwnerType.None, null, DownloadPhotoType.None, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                        }
                        else
                        {
                            this.button2.Enabled = true;
                            this.label20.Text = string.Format(Resource.GetString("Resource_026"), this.textBox1.Text, this.textBox3.Text, size, sort);

                            this.groupBox6.Enabled = true;
                            this.batchDownload1.SetMode(DownloadOwnerType.UserName, this.textBox1.Text, DownloadPhotoType.Tags, this.textBox3.Text, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                        }
                    }
                    else if (this.radioButton4.Checked)
                    {
                        // A photo-set search needs at least one set in comboBox1; the selected
                        // item is cast to PhotoSetInfo and passed whole to the downloader, and its
                        // summary has no sort fragment.
                        if (this.comboBox1.Items.Count > 0)
                        {
                            this.button2.Enabled = true;
                            var info = (PhotoSetInfo)this.comboBox1.SelectedItem;
                            this.label20.Text = string.Format(Resource.GetString("Resource_027"), this.textBox1.Text, info.Set.Title, size);

                            this.groupBox6.Enabled = true;
                            this.batchDownload1.SetMode(DownloadOwnerType.UserName, this.textBox1.Text, DownloadPhotoType.PhotoSet, info, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                        }
                        else
                        {
                            this.button2.Enabled = false;
                            this.label20.Text = Resource.GetString("Resource_023");

                            this.groupBox6.Enabled = false;
                            this.batchDownload1.SetMode(DownloadOwnerType.None, null, DownloadPhotoType.None, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                        }
                    }
                }
            }
            else if (this.radioButton7.Checked)
            {
                // Contacts mode: an empty contact list leaves nothing to search.
                if (this.comboBox5.Items.Count == 0)
                {
                    this.button2.Enabled = false;
                    this.label20.Text = Resource.GetString("Resource_023");

                    this.groupBox6.Enabled = false;
                    this.batchDownload1.SetMode(DownloadOwnerType.None, null, DownloadPhotoType.None, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                }
                else
                {
                    // A ContactInfo entry searches that contact with the same three sub-options,
                    // plus a favorites download when none of them is checked; the contact object
                    // itself, not a typed name, goes to the downloader.
                    if (this.comboBox5.SelectedItem.GetType() == typeof(ContactInfo))
                    {
                        this.button2.Enabled = true;
                        var info = (ContactInfo)this.comboBox5.SelectedItem;
                        if (this.radioButton3.Checked)
                        {
                            this.label20.Text = string.Format(Resource.GetString("Resource_025"), info.Contact.UserName, size, sort);
                            this.groupBox6.Enabled = true;
                            this.batchDownload1.SetMode(DownloadOwnerType.Contact, info.Contact, DownloadPhotoType.AllPhotos, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                        }
                        else if (this.radioButton5.Checked)
                        {
                            // button2 was enabled above, so this branch turns it off again when
                            // the tag box is empty.
                            if (this.textBox3.Text == string.Empty)
                            {
                                this.button2.Enabled = false;
                                this.label20.Text = Resource.GetString("Resource_023");

                                this.groupBox6.Enabled = false;
                                this.batchDownload1.SetMode(DownloadOwnerType.None, null, DownloadPhotoType.None, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                            }
                            else
                            {
                                this.button2.Enabled = true;
                                this.label20.Text = string.Format(Resource.GetString("Resource_026"), info.Contact.UserName, this.textBox3.Text, size, sort);

                                this.groupBox6.Enabled = true;
                                this.batchDownload1.SetMode(DownloadOwnerType.Contact, info.Contact, DownloadPhotoType.Tags, this.textBox3.Text, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                            }
                        }
                        else if (this.radioButton4.Checked)
                        {
                            if (this.comboBox1.Items.Count > 0)
                            {
                                this.button2.Enabled = true;
                                var set = (PhotoSetInfo)this.comboBox1.SelectedItem;
                                this.label20.Text = string.Format(Resource.GetString("Resource_027"), info.Contact.UserName, set.Set.Title, size);

                                this.groupBox6.Enabled = true;
                                this.batchDownload1.SetMode(DownloadOwnerType.Contact, info.Contact, DownloadPhotoType.PhotoSet, set, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                            }
                            else
                            {
                                this.button2.Enabled = false;
                                this.label20.Text = Resource.GetString("Resource_023");

                                this.groupBox6.Enabled = false;
                                this.batchDownload1.SetMode(DownloadOwnerType.None, null, DownloadPhotoType.None, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                            }
                        }
                        else
                        {
                            // Reached when none of radioButton3, 5 or 4 is checked; button2 stays
                            // enabled from above and the contact's favorites are the download
                            // target.
                            this.label20.Text = string.Format(Resource.GetString("Resource_028"), info.Contact.UserName, size);

                            this.groupBox6.Enabled = true;
                            this.batchDownload1.SetMode(DownloadOwnerType.Contact, info.Contact, DownloadPhotoType.Favorite, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                        }
                    }
                    else
                    {
                        // Any entry that is not a ContactInfo, such as a string item, means a
                        // search over contacts' new photos with no single owner, so null is passed
                        // as the owner.
                        this.button2.Enabled = true;

                        this.label20.Text = string.Format(Resource.GetString("Resource_029"), size);

                        this.groupBox6.Enabled = true;
                        this.batchDownload1.SetMode(DownloadOwnerType.ContactNewPhotos, null, DownloadPhotoType.AllPhotos, null, this.comboBox6.SelectedIndex, (PhotoSizeType)this.comboBox3.SelectedIndex);
                    }
                }
            }
        }
        #region Mode 2

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBox1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sorting is not used for a photo set, so the sort box is turned off before the
            // summary and download mode are recomputed for the new set.
            this.comboBox6.Enabled = false;
            this.CheckButton();
        }
        #endregion

        #region Mode 3

        /// <summary>
        /// Handles the CheckedChanged event of the radioButton6 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void radioButton6_CheckedChanged(object sender, EventArgs e)
        {
            // Checking this option turns sorting off and refreshes the summary; unchecking does
            // nothing here.
            if (this.radioButton6.Checked)
            {
                this.comboBox6.Enabled = false;
                this.CheckButton();
            }
        }
        #endregion

        #region Tab Control 1

        /// <summary>
        /// A new photo size changes both the summary text and the size passed to the downloader, so
        /// both are recomputed.
        /// </summary>
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CheckButton();
        }
        #endregion

        #region Other Settings

        /// <summary>
        /// Handles the Click event of the button10 control.
        /// </summary>
        /// <param name="sender">Indicates the event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void button10_Click(object sender, EventArgs e)
        {
            // Same toggle as button8, for the editor panel at 320 pixels; each button disables the
            // other while its panel is open, so myIsChangeWidth refers to whichever panel is open.
            if (this.panel1.Width != 0)
            {
                this.SuspendLayout();
                this.panel1.Width = 0;
                this.editorFrm1.Visible = false;
                this.button8.Enabled = true;

                if (this.myIsChangeWidth)
                {
                    // Gives back the 320 pixels added when the panel opened, then recenters.
                    this.Width -= 320;
                    this.myIsChangeWidth = false;
                    var workingArea = System.Windows.Forms.Screen.GetWorkingArea(this);
                    this.Left = (workingArea.Width - this.Width) / 2;
                }

                this.ResumeLayout();
            }
            else
            {
                this.SuspendLayout();
                this.panel1.Width = 320;
                this.editorFrm1.Visible = true;
                this.button8.Enabled = false;

                // If needed the form is widened to MinimumSize.Width + 320, e.g. 700 becomes 1020,
                // and the flag records it for the close path.
                if (this.Width <= this.MinimumSize.Width + 320)
                {
                    this.Width = this.MinimumSize.Width + 320;
                    this.myIsChangeWidth = true;
                    var workingArea = System.Windows.Forms.Screen.GetWorkingArea(this);
                    this.Left = (workingArea.Width - this.Width) / 2;
                }

                this.ResumeLayout();
                // DoRun is called only after ResumeLayout, once the panel is open, visible and
                // laid out.
                this.editorFrm1.DoRun();
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBox6 control.
        /// </summary>
        /// <param name="sender">Indicates the event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void checkBox6_CheckedChanged(object sender, EventArgs e)
        {
            // The number box is usable only while its check box is ticked.
            this.numericUpDown6.Enabled = this.checkBox6.Checked;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBox7 control.
        /// </summary>
        /// <param name="sender">Indicates the event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void checkBox7_CheckedChanged(object sender, EventArgs e)
        {
            // Same pairing for numericUpDown7, which checkBox4's handler also enables or disables.
            this.numericUpDown7.Enabled = this.checkBox7.Checked;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBox11 control.
        /// </summary>
        /// <param name="sender">Indicates the event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void checkBox11_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight to the shared settings, so the choice takes effect at once and is
            // what the Load handler reads the next time the form opens.
            FriendlyFlickr.Settings.SummaryListGetPhotoInfo = this.checkBox11.Checked;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBox12 control.
        /// </summary>
        /// <param name="sender">Indicates the event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void checkBox12_CheckedChanged(object sender, EventArgs e)
        {
            // Same write-through for the EXIF option.
            FriendlyFlickr.Settings.SummaryListGetExif = this.checkBox12.Checked;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBox13 control.
        /// </summary>
        /// <param name="sender">Indicates the event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void checkBox13_CheckedChanged(object sender, EventArgs e)
        {
            // Same write-through for the photo-set option.
            FriendlyFlickr.Settings.SummaryListGetSet = this.checkBox13.Checked;
        }

        /// <summary>
        /// Ctrl+A selects all text in textBox4, handled explicitly here.
        /// </summary>
        private void textBox4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                this.textBox4.SelectAll();
            }
        }

        /// <summary>
        /// Raised by the editor panel to close itself; repeats button10's closing path so panel1,
        /// button8 and the form width end in the same state as after a close click.
        /// </summary>
        private void editorFrm1_CloseEditorFrmEvent()
        {
            this.SuspendLayout();
            this.panel1.Width = 0;
            this.editorFrm1.Visible = false;
            this.button8.Enabled = true;

            if (this.myIsChangeWidth)
            {
                this.Width -= 320;
                this.myIsChangeWidth = false;
                var workingArea = System.Windows.Forms.Screen.GetWorkingArea(this);
                this.Left = (workingArea.Width - this.Width) / 2;
            }

            this.ResumeLayout();
        }
        #endregion

        /// <summary>
        /// Saves information about a photo that is downloaded to the cache.
        /// </summary>
        public struct DownloadInfo
        {
            /// <summary>
            /// The filename of the cached photo.
            /// </summary>
            public string Filename;

            /// <summary>
            /// The URL used to download the photo.
            /// </summary>
            public string Url;
        }
    }
}
