/*
 * Event handlers of the upload form. They copy the photos selected in photoFlow1 into a shared
 * metadata editor, run FlickrNet's frob login, create local albums, remove photos, and save
 * pending upload state to FriendlyFlickr.Settings when the form closes.
 * photoFlow1_SelectedChangeEvent drives the editor: one selected photo is shown field by field,
 * several photos show per-field checkboxes that stay checked only where every photo agrees, and no
 * selection disables the editor. Albums created in button2_Click get a "NewAlbum_" id prefix, and
 * FriendlyFlickrUploadFrm_FormClosing uses that prefix to pick them out for saving. Both login
 * links run the same sequence: get a frob, show the authorization dialog, then exchange the frob
 * for a token.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Security.Cryptography;

using FlickrNet;


namespace WindowsLiveWriter.Friendly.Flickr
{
    public partial class FriendlyFlickrUploadFrm : Form
    {
        /// <summary>
        /// Refills the editor from the current selection in one of three modes chosen by the count
        /// of selected items. It reads PhotoParameter values and writes only to controls.
        /// </summary>
        private void photoFlow1_SelectedChangeEvent()
        {
            // Set to true for the whole refill and back to false on the last line, which marks
            // control changes made here as coming from the selection.
            myIsSelecting = true;
            FFPhoto[] ps = photoFlow1.GetSelectedItems();
            // With exactly one photo, the per-field checkboxes are hidden but set to checked, so
            // every field is shown and editable for that photo alone.
            if (ps.Length == 1)
            {
                listView2.Items.Clear();
                button5.Enabled = true;
                標題CB.Visible =
                    說明CB.Visible =
                    標籤CB.Visible = checkBox4.Visible =
                    是否公開CB.Visible = false;
                標題CB.Checked = 說明CB.Checked =
                    標籤CB.Checked = checkBox4.Checked =
                    是否公開CB.Checked = true;
                label2.Enabled = label3.Enabled = label4.Enabled =
                    label6.Enabled = label24.Enabled = label25.Enabled =
                    label7.Enabled = label11.Enabled = label18.Enabled =
                    label19.Enabled = label20.Enabled = label6.Enabled =
                    label21.Enabled = label22.Enabled = true;
                相片集CB.Visible = 群組CB.Visible = false;
                相片集CB.Checked = 群組CB.Checked = true;
                相片集FLP.Enabled = 群組FLP.Enabled =
                    建立新相片集BTN.Enabled = true;
                相片型態CB.Visible = 安全等級CB.Visible =
                    在公開網站區域隱藏CB.Visible = false;
                相片型態CB.Checked = 安全等級CB.Checked =
                    在公開網站區域隱藏CB.Checked = true;
                相片型態LBL.Enabled = 安全等級LBL.Enabled =
                    在公開網站區域隱藏LBL.Enabled = true;
                PhotoParameter Parameter = ps[0].PhotoParameter;
                // A zero latitude or longitude counts as no position. radioButton5 is enabled only
                // when Exif supplied a position, and it is checked when that position is the one
                // currently assigned. For example, Exif 25.03,121.56 with Latitude/Longitude
                // 25.03,121.56 checks it, while a coordinate edited by hand leaves it unchecked.
                if (Parameter.ExifGps.Latitude != 0f && Parameter.ExifGps.Longitude != 0f)
                {
                    radioButton5.Enabled = true;
                    radioButton5.Checked = Parameter.ExifGps.Latitude == Parameter.Latitude &&
                        Parameter.ExifGps.Longitude == Parameter.Longitude;
                }
                else
                {
                    radioButton5.Enabled = radioButton5.Checked = false;
                }
                // Same test for the position from the GPX data, shown by radioButton6.
                if (Parameter.GpxGps.Latitude != 0f && Parameter.GpxGps.Longitude != 0f)
                {
                    radioButton6.Enabled = true;
                    radioButton6.Checked = Parameter.GpxGps.Latitude == Parameter.Latitude &&
                        Parameter.GpxGps.Longitude == Parameter.Longitude;
                }
                else
                {
                    radioButton6.Enabled = radioButton6.Checked = false;
                }
                標題TB.Text = Parameter.Title;
                // Line breaks are normalised to CRLF for the multiline box. "a\nb" becomes
                // "a\r\nb", and "a\r\nb" first becomes "a\r\r\nb" and is then folded back to
                // "a\r\nb".
                說明TB.Text = Parameter.Descript.Replace("\n", "\r\n").Replace("\r\r\n", "\r\n");
                標籤LV.Items.Clear();
                // Tags are stored as one string joined by ";;;". "x;;;;;;y" splits into "x", ""
                // and "y", and the empty piece is dropped. Because of the 100 limit, anything past
                // the 99th separator stays in the last item unsplit.
                foreach (string tag in Parameter.Tag.Split(new string[] { ";;;" }, 100, StringSplitOptions.RemoveEmptyEntries))
                {
                    標籤LV.Items.Add(tag);
                }
                // The stored integers are used directly as combo box indexes, so an index at or
                // past a combo box's item count throws ArgumentOutOfRangeException.
                相片型態CBB.SelectedIndex = Parameter.ContentType;
                安全等級CBB.SelectedIndex = Parameter.SafetyLevel;
                在公開網站區域隱藏CBB.SelectedIndex = Parameter.HiddenFromSearch;
                // Latitude is shown as decimal degrees in textBox4 and, split by GpsConverter, as
                // degrees, minutes and seconds in textBox3, textBox6 and textBox7. sel is used
                // as-is for comboBox2's index. A zero latitude blanks the four boxes but leaves
                // comboBox2 as it was.
                if (Parameter.Latitude != 0f)
                {
                    float du = 0f, min = 0f, sec = 0f;
                    int sel = 0;
                    GpsConverter.DecimalDegreesToDegreesMinutesSeconds(Parameter.Latitude, ref du, ref min, ref sec, ref sel);
                    textBox4.Text = Parameter.Latitude.ToString();
                    textBox3.Text = du.ToString();
                    textBox6.Text = min.ToString();
                    textBox7.Text = sec.ToString();
                    comboBox2.SelectedIndex = sel;                    
                }
                else
                {
                    textBox4.Text = textBox3.Text = textBox6.Text = textBox7.Text = "";
                }
                // Same handling for longitude, with textBox5, textBox8, textBox9, textBox10 and
                // comboBox3.
                if (Parameter.Longitude != 0)
                {
                    float du = 0f, min = 0f, sec = 0f;
                    int sel = 0;
                    GpsConverter.DecimalDegreesToDegreesMinutesSeconds(Parameter.Longitude, ref du, ref min, ref sec, ref sel);
                    textBox5.Text = Parameter.Longitude.ToString();
                    textBox8.Text = du.ToString();
                    textBox9.Text = min.ToString();
                    textBox10.Text = sec.ToString();
                    comboBox3.SelectedIndex = sel;              
                }
                else
                {
                    textBox5.Text = textBox8.Text = textBox9.Text = textBox10.Text = "";
                }
                // Private sets which of the two radio buttons is on. Friend and Family are loaded
                // whether or not Private is set.
                radioButton3.Checked = !Parameter.Private;
                radioButton4.Checked = Parameter.Private;
                checkBox6.Checked = Parameter.Friend;
                checkBox7.Checked = Parameter.Family;
                // Each group control is selected exactly when its GroupId is in the photo's
                // Groups. Find yields null when no id matches.
                foreach (GroupsFrm group in 群組FLP.Controls)
                {
                    if (Parameter.Groups.Find(g => { return g == group.GroupInfo.GroupId; }) != null)
                    {
                        group.Selected = true;
                    }
                    else
                    {
                        group.Selected = false;
                    }
                }
                // Same membership test for photosets, using PhotosetId against the photo's Sets.
                foreach (SetsFrm setFrm in 相片集FLP.Controls)
                {
                    if (Parameter.Sets.Find(s => { return s == setFrm.Set.PhotosetId; }) != null)
                    {
                        setFrm.Selected = true;
                    }
                    else
                    {
                        setFrm.Selected = false;
                    }
                }
                // Exif tags are listed as name/value rows in listView2, which was cleared above so
                // rows don't pile up across selections. An entry that throws while being read or
                // added is skipped, and the remaining entries are still listed.
                if (Parameter.Exif != null)
                {
                    foreach (Exifdata ed in Parameter.Exif.GetAllExifData())
                    {
                        ListViewItem item = new ListViewItem();
                        try
                        {
                            item.Text = ed.Name;
                            item.SubItems.Add(ed.Value);
                            listView2.Items.Add(item);
                        }
                        catch { }
                    }
                }
            }
            else if (ps.Length > 1)
            {
                // With several photos, the per-field checkboxes become visible and start checked.
                // The loop below unchecks each field on which the photos differ, and afterwards
                // only checked fields are written into the editor.
                listView2.Items.Clear();
                button5.Enabled = true;
                標題CB.Visible = 說明CB.Visible =
                checkBox4.Visible =
                    標籤CB.Visible =
                    是否公開CB.Visible = true;
                標題CB.Checked = 說明CB.Checked =
                    標籤CB.Checked = checkBox4.Checked =
                    是否公開CB.Checked = true;
                label2.Enabled = label3.Enabled = label4.Enabled =
                    label6.Enabled = label24.Enabled = label25.Enabled =
                    label7.Enabled = label11.Enabled = label18.Enabled =
                    label19.Enabled = label20.Enabled = label6.Enabled =
                    label21.Enabled = label22.Enabled = true;
                相片集CB.Visible = 群組CB.Visible = true;
                相片集CB.Checked = 群組CB.Checked = true;
                相片集FLP.Enabled = 群組FLP.Enabled =
                    建立新相片集BTN.Enabled = true;
                // The isSame flags start true and turn false at the first photo whose position
                // doesn't match that source. isExif and isGpx start false and turn true when any
                // photo has that source.
                bool isSame_Coord_Exif = true, isSame_Coord_Gpx = true, isExif = false, isGpx = false;
                相片型態CB.Visible = 安全等級CB.Visible =
                    在公開網站區域隱藏CB.Visible = true;
                相片型態CB.Checked = 安全等級CB.Checked =
                    在公開網站區域隱藏CB.Checked = true;
                相片型態LBL.Enabled = 安全等級LBL.Enabled =
                    在公開網站區域隱藏LBL.Enabled = true;
                // pm holds the reference values, taken from the first selected photo. Its group
                // and set ids are added one by one.
                PhotoParameter pm = new PhotoParameter();
                for (int i = 0; i < ps.Length; i++)
                {
                    PhotoParameter np = ps[i].PhotoParameter;
                    if (i == 0)
                    {
                        pm.Title = np.Title;
                        pm.Descript = np.Descript;
                        pm.Tag = np.Tag;
                        pm.ContentType = np.ContentType;
                        pm.SafetyLevel = np.SafetyLevel;
                        pm.HiddenFromSearch = np.HiddenFromSearch;
                        pm.Latitude = np.Latitude;
                        pm.Longitude = np.Longitude;
                        pm.Private = np.Private;
                        pm.Family = np.Family;
                        pm.Friend = np.Friend;
                        foreach (string gId in np.Groups)
                        {
                            pm.Groups.Add(gId);
                        }
                        foreach (string sId in np.Sets)
                        {
                            pm.Sets.Add(sId);
                        }
                    }
                    // Each photo, the first included, is compared only with the first. Since
                    // equality chains, a field stays checked only when every photo has the same
                    // value.
                    if (pm.Title != np.Title && 標題CB.Checked)
                    {
                        標題CB.Checked = false;
                    }
                    if (pm.Descript != np.Descript && 說明CB.Checked)
                    {
                        說明CB.Checked = false;
                    }
                    if (pm.Tag != np.Tag && 標籤CB.Checked)
                    {
                        標籤CB.Checked = false;
                    }
                    if (pm.ContentType != np.ContentType && 相片型態CB.Checked)
                    {
                        相片型態CB.Checked = false;
                    }
                    if (pm.SafetyLevel != np.SafetyLevel && 安全等級CB.Checked)
                    {
                        安全等級CB.Checked = false;
                    }
                    if (pm.HiddenFromSearch != np.HiddenFromSearch && 在公開網站區域隱藏CB.Checked)
                    {
                        在公開網站區域隱藏CB.Checked = false;
                    }
                    // Any difference in position unchecks checkBox4. For example, photos at
                    // 25.0,121.5 and 25.0,121.6 differ in longitude.
                    if (pm.Latitude != np.Latitude || pm.Longitude != np.Longitude)
                    {
                        if (checkBox4.Checked)
                        {
                            checkBox4.Checked = false;
                        }
                    }
                    // A zero coordinate on either photo, the first included, also unchecks
                    // checkBox4. The position is therefore offered only when all photos share one
                    // non-zero pair.
                    if (pm.Latitude == 0f || pm.Longitude == 0f ||
                        np.Latitude == 0f || np.Longitude == 0f)
                    {
                        checkBox4.Checked = false;
                    }
                    // Each photo is compared with its own Exif position, not with the first photo.
                    // The flag survives only if every photo's assigned position equals its Exif
                    // position and its latitude is non-zero.
                    if (np.ExifGps.Latitude != np.Latitude ||
                        np.ExifGps.Longitude != np.Longitude ||
                        np.Latitude == 0f)
                    {
                        isSame_Coord_Exif = false;
                    }
                    // Same per-photo comparison against the GPX position, but here it is the
                    // longitude that must be non-zero.
                    if (np.GpxGps.Latitude != np.Latitude ||
                        np.GpxGps.Longitude != np.Longitude ||
                        np.Longitude == 0f)
                    {
                        isSame_Coord_Gpx = false;
                    }
                    // Visibility counts as shared only when Private, Family and Friend all match
                    // the first photo.
                    if (pm.Private != np.Private || pm.Family != np.Family || pm.Friend != np.Friend)
                    {
                        if (是否公開CB.Checked)
                        {
                            是否公開CB.Checked = false;
                        }
                    }
                    // A source counts as available if any one selected photo has non-zero Exif or
                    // GPX coordinates.
                    if (np.ExifGps.Latitude != 0f && np.ExifGps.Longitude != 0f) isExif = true;
                    if (np.GpxGps.Latitude != 0f && np.GpxGps.Longitude != 0f) isGpx = true;
                    // Group membership counts as shared only when both lists are non-empty, the
                    // same size, and every id of the first photo is found in this one. For
                    // example, {A,B} against {B,A} keeps 群組CB checked, while {A,B} against {A,C}
                    // or against an empty list unchecks it.
                    if (群組CB.Checked)
                    {
                        if (pm.Groups.Count == 0 || np.Groups.Count == 0 || pm.Groups.Count != np.Groups.Count)
                        {
                            群組CB.Checked = false;
                        }
                        else
                        {
                            foreach (string groupId in pm.Groups)
                            {
                                if (np.Groups.Find(g => { return g == groupId; }) == null)
                                {
                                    群組CB.Checked = false;
                                    break;
                                }
                            }
                        }
                    }
                    // Same rule for photosets. Once a checkbox is unchecked, later photos skip
                    // this test.
                    if (相片集CB.Checked)
                    {
                        if (pm.Sets.Count == 0 || np.Sets.Count == 0 || pm.Sets.Count != np.Sets.Count)
                        {
                            相片集CB.Checked = false;
                        }
                        else
                        {
                            foreach (string setId in pm.Sets)
                            {
                                if (np.Sets.Find(s => { return s == setId; }) == null)
                                {
                                    相片集CB.Checked = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                // The Enabled values set here are assigned again below, depending on whether
                // checkBox4 stayed checked.
                radioButton5.Checked = isSame_Coord_Exif;
                radioButton6.Checked = isSame_Coord_Gpx;
                radioButton5.Enabled = isExif;
                radioButton6.Enabled = isGpx;
                // A checked field takes the first photo's value, which all photos share. An
                // unchecked field is blanked.
                if (標題CB.Checked)
                {
                    標題TB.Text = pm.Title;
                }
                else
                {
                    標題TB.Text = "";
                }
                if (說明CB.Checked)
                {
                    說明TB.Text = pm.Descript.Replace("\n", "\r\n").Replace("\r\r\n", "\r\n");
                }
                else
                {
                    說明TB.Text  = "";
                }
                if (標籤CB.Checked)
                {
                    標籤LV.Items.Clear();
                    foreach (string tag in pm.Tag.Split(new string[] { ";;;" }, 100, StringSplitOptions.RemoveEmptyEntries))
                    {
                        標籤LV.Items.Add(tag);
                    }
                }
                else
                {
                    標籤LV.Items.Clear();
                }
                // When one of the three combo fields is unchecked, its combo box keeps whatever
                // index it showed before.
                if (相片型態CB.Checked)
                {
                    相片型態CBB.SelectedIndex = pm.ContentType;
                }
                if (安全等級CB.Checked)
                {
                    安全等級CBB.SelectedIndex = pm.SafetyLevel;
                }
                if (在公開網站區域隱藏CB.Checked)
                {
                    在公開網站區域隱藏CBB.SelectedIndex = pm.HiddenFromSearch;
                }
                // In this mode only decimal degrees are written, and the degree/minute/second
                // boxes are left as they were. Without a shared position, both source radio
                // buttons are disabled.
                if (checkBox4.Checked)
                {
                    textBox4.Text = pm.Latitude != 0f ? pm.Latitude.ToString() : "";
                    textBox5.Text = pm.Longitude != 0f ? pm.Longitude.ToString() : "";
                    radioButton5.Enabled = isExif;
                    radioButton6.Enabled = isGpx;
                }
                else
                {
                    textBox4.Text = "";
                    textBox5.Text = "";
                    radioButton5.Enabled = radioButton6.Enabled = false;
                }
                // When the photos disagree on visibility, the editor falls back to radioButton3
                // with Friend and Family cleared.
                if (是否公開CB.Checked)
                {
                    radioButton3.Checked = !pm.Private;
                    radioButton4.Checked = pm.Private;
                    checkBox6.Checked = pm.Friend;
                    checkBox7.Checked = pm.Family;
                }
                else
                {
                    radioButton3.Checked = true;
                    radioButton4.Checked = false;
                    checkBox6.Checked = false;
                    checkBox7.Checked = false;
                }
                // Shared groups are marked by the same membership test as in the single-photo
                // case. Otherwise every group control is deselected.
                if (群組CB.Checked)
                {
                    foreach (GroupsFrm group in 群組FLP.Controls)
                    {
                        if (pm.Groups.Find(g => { return g == group.GroupInfo.GroupId; }) != null)
                        {
                            group.Selected = true;
                        }
                        else
                        {
                            group.Selected = false;
                        }
                    }
                }
                else
                {
                    foreach (GroupsFrm group in 群組FLP.Controls)
                    {
                        group.Selected = false;
                    }
                }
                if (相片集CB.Checked)
                {
                    foreach (SetsFrm setFrm in 相片集FLP.Controls)
                    {
                        if (pm.Sets.Find(s => { return s == setFrm.Set.PhotosetId; }) != null)
                        {
                            setFrm.Selected = true;
                        }
                        else
                        {
                            setFrm.Selected = false;
                        }
                    }
                }
                else
                {
                    foreach (SetsFrm setFrm in 相片集FLP.Controls)
                    {
                        setFrm.Selected = false;
                    }
                }
            }
            else
            {
                // With nothing selected, every field checkbox is hidden and unchecked, and the
                // labels, group/set panels and album button are disabled, so nothing can be
                // edited.
                listView2.Items.Clear();
                radioButton5.Enabled = radioButton6.Enabled = false;
                button5.Enabled = 標題CB.Visible =
                    說明CB.Visible =
                    標籤CB.Visible = checkBox4.Visible =
                    是否公開CB.Visible = false;
                標題CB.Checked = 說明CB.Checked =
                    標籤CB.Checked = checkBox4.Checked =
                    是否公開CB.Checked = false;
                label2.Enabled = label3.Enabled = label4.Enabled =
                    label6.Enabled = label24.Enabled = label25.Enabled =
                    label7.Enabled = label11.Enabled = label18.Enabled =
                    label19.Enabled = label20.Enabled = label6.Enabled =
                    label21.Enabled = label22.Enabled = false;
                相片集CB.Visible = 群組CB.Visible = false;
                相片集CB.Checked = 群組CB.Checked = false;
                相片集FLP.Enabled = 群組FLP.Enabled =
                    建立新相片集BTN.Enabled = false;
                相片型態CB.Visible = 安全等級CB.Visible =
                    在公開網站區域隱藏CB.Visible = false;
                相片型態CB.Checked = 安全等級CB.Checked =
                    在公開網站區域隱藏CB.Checked = false;
                相片型態LBL.Enabled = 安全等級LBL.Enabled =
                    在公開網站區域隱藏LBL.Enabled = false;
            }
            myIsSelecting = false;
        }
        /// <summary>
        /// Opens the service's home page with the system's default handler.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.flickr.com/");
        }
        /// <summary>
        /// Opens a fixed web page with the system's default handler.
        /// </summary>
        private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://blog.example/");
        }
        /// <summary>
        /// Runs FlickrNet's frob login. AuthGetFrob is called, an authorization URL asking for
        /// AuthLevel.Delete is shown in the modal AuthWeb dialog, and AuthGetToken is called with
        /// the same frob after the dialog closes. The exchange has to come after the dialog because
        /// the frob only yields a token once the user has approved it.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                FlickrNet.Flickr fr = FriendlyFlickr.Flickr(FriendlyFlickr.FlickrApiKeys, FriendlyFlickr.FlickrSharedSecret);
                string frob = fr.AuthGetFrob();
                string url = fr.AuthCalcUrl(frob, AuthLevel.Delete);
                AuthWeb aw = new AuthWeb(url);
                aw.ShowDialog(this);
                aw.Dispose();
                // A failed token exchange, such as closing the dialog without approving, stores an
                // empty token rather than reaching the outer catch.
                try
                {
                    FlickrNet.Auth auth = fr.AuthGetToken(frob);
                    FriendlyFlickr.Token = auth.Token;
                }
                catch
                {
                    FriendlyFlickr.Token = "";
                }
                // A blank FlickrToken after SetTokenOK is reported as a failed login. The outer
                // catch shows the same message for errors in the earlier steps.
                SetTokenOK();
                if (FriendlyFlickr.FlickrToken == "")
                {
                    System.Windows.Forms.MessageBox.Show(this, "There was an error logging into the service", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(this, "There was an error logging into the service", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Every exception is caught above, so the cursor is restored on both the success and
            // failure paths.
            this.Cursor = Cursors.Default;
        }
        private void button3_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close tells the caller the upload was cancelled. The
            // closing handler below still saves the pending state.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Runs on every close, whatever the DialogResult. With photos in photoFlow1 it writes
        /// three settings: the GPX path, the locally created albums, and each photo's parameters.
        /// With no photos it resets all three.
        /// </summary>
        private void FriendlyFlickrUploadFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (photoFlow1.Controls.Count > 0)
            {
                // GPS
                if (checkBox13.Checked &&
                    textBox11.Text.Length > 0)
                {
                    // The GPX path is kept only when checkBox13 is checked and textBox11 is not
                    // empty. Otherwise it is cleared.
                    FriendlyFlickr.Settings.UploadPhotoTempGPX = textBox11.Text;
                }
                else
                {
                    FriendlyFlickr.Settings.UploadPhotoTempGPX = string.Empty;
                }
                // 相片集
                StringBuilder sb = new StringBuilder();
                // Only albums whose id contains "NewAlbum_" are saved, since only those were made
                // here. Fields are joined by [:::Parameter:::] and albums by [:::SetParameter:::].
                // For example, two albums give
                // "NewAlbum_1[:::Parameter:::]T1[:::Parameter:::]D1[:::SetParameter:::]NewAlbum_2[:::Parameter:::]T2[:::Parameter:::]D2".
                foreach (SetsFrm sf in 相片集FLP.Controls)
                {
                    if (sf.Set.PhotosetId.IndexOf("NewAlbum_") >= 0)
                    {
                        if (sb.Length == 0)
                        {
                            sb.AppendFormat("{0}[:::Parameter:::]{1}[:::Parameter:::]{2}", sf.Set.PhotosetId,
                                sf.Set.Title, sf.Set.Description);
                        }
                        else
                        {
                            sb.AppendFormat("[:::SetParameter:::]{0}[:::Parameter:::]{1}[:::Parameter:::]{2}", sf.Set.PhotosetId,
                                    sf.Set.Title, sf.Set.Description);
                        }
                    }
                }
                FriendlyFlickr.Settings.UploadPhotoTempSet = sb.ToString();
                // PhotoParameter
                List<PhotoParameter> pmList = new List<PhotoParameter>();
                // Parameters are collected in the order of photoFlow1's controls, one entry per
                // PhotoFrm.
                foreach (PhotoFrm pf in photoFlow1.Controls)
                {
                    pmList.Add(pf.FFPhoto.PhotoParameter);
                }
                FriendlyFlickr.Settings.UploadPhotoTemp = pmList.ToArray();
            }
            else
            {
                FriendlyFlickr.Settings.UploadPhotoTempGPX = string.Empty;
                FriendlyFlickr.Settings.UploadPhotoTempSet = string.Empty;
                FriendlyFlickr.Settings.UploadPhotoTemp = new PhotoParameter[] { };
            }
        }
        private void button2_Click(object sender, EventArgs e)
        {
            // The proposed id is "NewAlbum_" plus the current tick count. That prefix is what
            // FriendlyFlickrUploadFrm_FormClosing uses to find local albums. From here on, the
            // code uses whatever AlbumId the dialog returns.
            CreateNewAlbum cna = new CreateNewAlbum("NewAlbum_" + DateTime.Now.Ticks.ToString(), string.Empty, string.Empty);
            if (cna.ShowDialog(this) == DialogResult.OK)
            {
                // An empty album name creates nothing, even when the dialog returns OK.
                if (cna.AlbumName != string.Empty)
                {
                    // The new id is added to each selected photo's Sets before the album control
                    // exists, so those photos already belong to it.
                    foreach (FFPhoto ff in photoFlow1.GetSelectedItems())
                    {
                        ff.PhotoParameter.Sets.Add(cna.AlbumId);
                    }
                    SetsFrm sf = new SetsFrm(
                        new Photoset
                        {
                            PhotosetId = cna.AlbumId,
                            Title = cna.AlbumName,
                            Description = cna.AlbumDescript
                        });
                    sf.TabStop = true;
                    // The new control gets the same check-change handler, sf_CheckChangeEvent, and
                    // starts selected to match the photos just assigned.
                    sf.CheckChangeEvent += new SetsCheckChangeHandler(sf_CheckChangeEvent);
                    sf.Selected = true;
                    相片集FLP.Controls.Add(sf);
                    // Moving it to child index 0 puts the new album first in the panel. Invalidate
                    // redraws the panel with the new order.
                    相片集FLP.Controls.SetChildIndex(sf, 0);
                    相片集FLP.Invalidate();
                }
            }
        }
        /// <summary>
        /// Clears the current token and user, then runs the same frob login as
        /// linkLabel1_LinkClicked. If that login fails, the form stays signed out.
        /// </summary>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FriendlyFlickr.FlickrToken = "";
            FriendlyFlickr.FlickrUser = null;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                FlickrNet.Flickr fr = FriendlyFlickr.Flickr(FriendlyFlickr.FlickrApiKeys, FriendlyFlickr.FlickrSharedSecret);
                string frob = fr.AuthGetFrob();
                string url = fr.AuthCalcUrl(frob, AuthLevel.Delete);
                AuthWeb aw = new AuthWeb(url);
                aw.ShowDialog(this);
                aw.Dispose();
                try
                {
                    FlickrNet.Auth auth = fr.AuthGetToken(frob);
                    FriendlyFlickr.Token = auth.Token;
                }
                catch
                {
                    FriendlyFlickr.Token = "";
                }
                SetTokenOK();
                if (FriendlyFlickr.FlickrToken == "")
                {
                    System.Windows.Forms.MessageBox.Show(this, "There was an error logging into the service", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(this, "There was an error logging into the service", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            this.Cursor = Cursors.Default;
        }
        private void linkLabel4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link's Tag holds the string to open. A null Tag does nothing.
            if (linkLabel4.Tag != null)
            {
                Process.Start((string)linkLabel4.Tag);
            }
        }
        private void button5_Click(object sender, EventArgs e)
        {
            // After the removal, button1 is enabled only while photos remain and a token is
            // present. Otherwise the progress bar and status text are reset to idle.
            photoFlow1.Remove();
            if (photoFlow1.Count == 0 || FriendlyFlickr.FlickrToken.Length == 0)
            {
                button1.Enabled = false;
                toolStripProgressBar1.Value = 0;
                toolStripStatusLabel1.Text = "Status: Idle";
            }
            else
            {
                button1.Enabled = true;
            }
        }
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The title box is editable only while 標題CB is checked. Unchecking it blanks the box.
            標題TB.Enabled = 標題CB.Checked;
            if (!標題CB.Checked)
            {
                標題TB.Text = "";
            }
        }
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Same rule for the description box and 說明CB.
            說明TB.Enabled = 說明CB.Checked;
            if (!說明CB.Checked)
            {
                說明TB.Text = "";
            }
        }
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            // Same rule for the tag list and 標籤CB. Unchecking clears every tag item.
            標籤LV.Enabled = 標籤CB.Checked;
            if (!標籤CB.Checked)
            {
                標籤LV.Items.Clear();
            }
        }
        private void checkBox5_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons follow 是否公開CB. Unchecking it falls back to radioButton3, the
            // button the loading code checks when Private is false.
            radioButton3.Enabled = radioButton4.Enabled = 是否公開CB.Checked;
            if (!是否公開CB.Checked)
            {
                radioButton3.Checked = true;
                radioButton4.Checked = false;
            }
        }
    }
}
