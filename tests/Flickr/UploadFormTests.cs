/*
 * Drives the Flickr upload form the way the Insert form opens it, reaching its private controls
 * and handlers by reflection, against a fresh copy of the test store and JPEGs built here with
 * EXIF data. xUnit builds a new instance for each test, so the constructor resets the static
 * settings and token, `Open` shows a new form, `Drop` feeds files through the drag-drop handler,
 * and `Select` marks tiles and fires the selection handler. A dialog is answered by a timer
 * registered with `WhenShown` before the call that opens it modally. Results are read from
 * controls, each photo's `PhotoParameter`, the settings, or the store XML reloaded from disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using FlickrNet;
using Telnofen.Tools;
using WindowsLiveWriter.Friendly.Flickr;
using Xunit;

namespace Tests.Flickr
{
    /// <summary>The upload form as the Insert form opens it, against a test store and pictures made here.</summary>
    [Collection("FlickrStore")]
    public class UploadFormTests : IDisposable
    {
        /// <summary>
        /// `store` is the copied store folder from `TestStore.Create`; `dir` is a separate
        /// temporary folder for the pictures and GPX files the tests write.
        /// </summary>
        readonly string store, dir;
        /// <summary>
        /// Set by `Open`; a test that opens a second form disposes the first itself before
        /// reassigning.
        /// </summary>
        FriendlyFlickrUploadFrm form;

        /// <summary>
        /// `FriendlyFlickr.Settings` and the token are static, so every value a test may change is
        /// reset here; otherwise one test's leftovers would leak into the next.
        /// </summary>
        public UploadFormTests()
        {
            store = TestStore.Create();
            dir = Path.Combine(Path.GetTempPath(), "upl" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            FriendlyFlickrSettings s = FriendlyFlickr.Settings;
            // An empty pending list and empty pending set keep the form from restoring photos
            // saved by an earlier test's close.
            s.UploadPhotoTemp = new PhotoParameter[0];
            s.UploadPhotoTempSet = s.UploadPhotoTempGPX = s.TagCommonWords = "";
            // One retry keeps the failed-upload test short, while still letting it pass through
            // the retry path.
            s.ErrorRetryCount = 1;
            s.AddExtToUploadTitle = s.ImportExifCameraDataToTag = s.ImportExifCameraDataToDescript = false;
            s.ImportExifGpsData = s.ImportVistaMetaDataToTag = true;
            // Setting the issued token makes each new form open already signed in; the sign-in
            // test clears it again.
            FriendlyFlickr.Token = TestStore.Token;
        }

        public void Dispose()
        {
            if (form != null)
                form.Dispose();
        }

        // ---- the jobs ----

        [Fact]
        public void SignIn_ShowsTheAccountWithItsAlbumsAndGroupsAndLimits()
        {
            // An empty token makes the form open signed out, so the sign-in link is shown and the
            // group panel is empty.
            FriendlyFlickr.Token = "";
            XDocument doc = TestStore.Load(store);
            // Marks one more group in the store as joined, so that three group tiles are expected
            // after sign-in.
            doc.Root.Element("groups").Elements("group").Single(g => (string)g.Attribute("id") == "31003@N31").SetAttributeValue("member", 1);
            doc.Save(Path.Combine(store, "store.xml"));
            Open();
            Assert.True(Get<LinkLabel>("linkLabel1").Visible);
            Assert.Empty(Get<FlowLayoutPanel>("群組FLP").Controls);
            // Registered before the click, because the click shows the `AuthWeb` dialog modally
            // and returns only after the timer has answered it with OK.
            WhenShown<AuthWeb>(a => a.DialogResult = DialogResult.OK);
            Call("linkLabel1_LinkClicked", null, null);
            Assert.NotEqual("", FriendlyFlickr.FlickrToken);
            Assert.True(Get<LinkLabel>("linkLabel4").Visible);
            Assert.Equal(FriendlyFlickr.FlickrUser.Username, Get<LinkLabel>("linkLabel4").Text);
            XElement s = Store();
            string me = FriendlyFlickr.FlickrUser.UserId;
            // Only sets whose owner is the signed-in user should appear as tiles. Both sides are
            // sorted by title, so tile order does not matter.
            Assert.Equal(s.Element("sets").Elements("set").Where(e => (string)e.Attribute("owner") == me).Select(e => (string)e.Attribute("title")).OrderBy(t => t),
                Tiles<SetsFrm>("相片集FLP").Select(t => t.Set.Title).OrderBy(t => t));
            GroupsFrm[] groups = Tiles<GroupsFrm>("群組FLP");
            // The tile count must match the groups marked as joined in the store, including the
            // one added above.
            Assert.Equal(s.Element("groups").Elements("group").Count(g => (string)g.Attribute("member") == "1"), groups.Length);
            Assert.NotEmpty(groups);
            // Each group tile's `label3` shows either "No Limit" or "Limit: " followed by the
            // limit text.
            Assert.All(groups, g => Assert.Matches("^(No Limit|Limit: .+)$", Field<Label>(g, "label3").Text));
            // Each group's picture is its latest photo; the group without photos shows none.
            Get<TabControl>("tabControl1").SelectedTab = Get<TabPage>("tabPage3");
            // Pictures load in the background once the groups tab is shown. The loop pumps
            // messages for up to 500 × 10 ms, about 5 s, while any visible picture is still empty.
            GraphicsCom[] pictures = groups.Select(g => Field<GraphicsCom>(g, "graphicsCom1")).ToArray();
            for (int i = 0; i < 500 && pictures.Any(p => p.Image == null && p.Visible); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            // The first two tiles show a picture; the third is hidden.
            Assert.Equal(new[] { true, true, false }, pictures.Select(p => p.Visible));
            // Shown group pictures are scaled to 75 × 75 pixels.
            Assert.All(pictures.Take(2), p => Assert.Equal(new System.Drawing.Size(75, 75), p.Image.Size));
        }

        [Fact]
        public void Upload_PutsThePhotosWithTheirDetailsSetsGroupsAndLocationInTheStore()
        {
            Open();
            // Only c.jpg carries a position, written into its EXIF GPS block.
            Drop(Jpeg("a.jpg", new DateTime(2020, 1, 1, 10, 0, 0)), Jpeg("b.jpg", new DateTime(2020, 1, 1, 11, 0, 0)),
                Jpeg("c.jpg", new DateTime(2020, 1, 1, 12, 0, 0), 35.5, -139.25));
            Select(0);
            Get<TextBox>("標題TB").Text = "Harbour";
            // Tags are joined by ";;;". Inserting this common-word entry gives the first photo the
            // two tags "sea" and "blue sky", as asserted below.
            Call("subInsertMenu_Click", new ToolStripMenuItem { Tag = "sea;;;blue sky" }, EventArgs.Empty);
            // These two choices are what the stored public, friend and family attributes of the
            // first photo reflect below.
            Get<RadioButton>("radioButton4").Checked = true;
            Get<CheckBox>("checkBox6").Checked = true;
            SetsFrm oldSet = Tiles<SetsFrm>("相片集FLP")[0];
            // Clicking an existing set tile's label adds the selected photo to that set.
            Invoke(oldSet, "label1_Click", null, EventArgs.Empty);
            // Picks the group tile whose label reads "No Limit".
            GroupsFrm group = Tiles<GroupsFrm>("群組FLP").First(g => Field<Label>(g, "label3").Text == "No Limit");
            Invoke(group, "graphicsCom1_Click", null, EventArgs.Empty);
            // With two photos selected, the ticked set box applies the new album "Trip" to both of
            // them.
            Select(1, 2);
            Get<CheckBox>("相片集CB").Checked = true;
            WhenShown<CreateNewAlbum>(n => { Field<TextBox>(n, "textBox1").Text = "Trip"; n.DialogResult = DialogResult.OK; });
            Call("建立新相片集BTN_Click", null, EventArgs.Empty);
            // Choosing index 1 in each of these boxes is stored as "2" for safety and hidden, as
            // checked on b below.
            Get<ComboBox>("安全等級CBB").SelectedIndex = 1;
            Get<ComboBox>("在公開網站區域隱藏CBB").SelectedIndex = 1;
            Get<CheckBox>("checkBox15").Checked = true;

            // The upload runs to the end within this call, since the store and list are checked
            // straight after it.
            Call("button1_Click", null, EventArgs.Empty);

            // Every uploaded photo leaves the list.
            Assert.Equal(0, Flow().Count);
            Assert.Equal("Status: Idle", Get<StatusStrip>("statusStrip1").Items[0].Text);
            XElement s = Store();
            // The first photo is looked up by the stored title "Harbour.jpg", the others by their
            // file names.
            XElement a = Photo(s, "Harbour.jpg"), b = Photo(s, "b.jpg"), c = Photo(s, "c.jpg");
            Assert.Equal(new[] { "sea", "blue sky" }, a.Elements("tag").Select(t => t.Value));
            Assert.Equal(new[] { "0", "1", "0", "1" }, new[] { "public", "friend", "family", "contenttype" }.Select(n => (string)a.Attribute(n)));
            Assert.Equal("2 2", (string)b.Attribute("safety") + " " + (string)b.Attribute("hidden"));
            // Compared to 3 decimal places. `Dms` stores whole degrees and minutes, so 35.5 is
            // written as 35° 30' 0" and -139.25 as W 139° 15' 0".
            Assert.Equal(35.5, (double)c.Attribute("lat"), 3);
            Assert.Equal(-139.25, (double)c.Attribute("lon"), 3);
            // a.jpg was written with latitude 0, which leaves out its GPS block, so no position
            // reaches the store.
            Assert.Null(a.Attribute("lat"));
            Assert.Contains((string)a.Attribute("id"), Members(s, "sets", (string)oldSet.Set.PhotosetId));
            Assert.Contains((string)a.Attribute("id"), Members(s, "groups", group.GroupInfo.GroupId));
            XElement trip = s.Element("sets").Elements("set").Single(e => (string)e.Attribute("title") == "Trip");
            Assert.Equal(new[] { b, c }.Select(p => (string)p.Attribute("id")).OrderBy(i => i), Members(s, "sets", (string)trip.Attribute("id")).OrderBy(i => i));
        }

        [Fact]
        public void FailedUpload_RetriesThenKeepsThePhotoInTheList()
        {
            Open();
            // The file is deleted after the drop, so the thumbnail exists but reading the file for
            // upload fails.
            string file = Jpeg("gone.jpg", DateTime.Now);
            Drop(file);
            File.Delete(file);
            int before = Store().Element("photos").Elements("photo").Count();
            Call("button1_Click", null, EventArgs.Empty);
            // The failed photo stays in the list, the status counts it, and the store gains no
            // photo.
            Assert.Equal(1, Flow().Count);
            Assert.Equal("Status: 1 photo(s) not uploaded", Get<StatusStrip>("statusStrip1").Items[0].Text);
            Assert.Equal(before, Store().Element("photos").Elements("photo").Count());
        }

        [Fact]
        public void Closing_SavesUnfinishedWorkAndTheNextFormRestoresIt()
        {
            Open();
            string file = Jpeg("k.jpg", DateTime.Now);
            Drop(file);
            Select(0);
            Get<TextBox>("標題TB").Text = "Kept";
            WhenShown<CreateNewAlbum>(c => { Field<TextBox>(c, "textBox1").Text = "Later"; Field<TextBox>(c, "textBox2").Text = "soon"; c.DialogResult = DialogResult.OK; });
            Call("建立新相片集BTN_Click", null, EventArgs.Empty);
            // Closing saves the unfinished work into the settings. The unsaved album is stored as
            // its id, name and description joined by "[:::Parameter:::]".
            form.Close();
            FriendlyFlickrSettings st = FriendlyFlickr.Settings;
            Assert.Matches(@"^NewAlbum_\d+\[:::Parameter:::\]Later\[:::Parameter:::\]soon$", st.UploadPhotoTempSet);
            Assert.Equal(new[] { file }, st.UploadPhotoTemp.Select(p => p.FileName));
            // The id is the part before the first '['; the photo's `Sets` refers to the album by
            // that id.
            string id = st.UploadPhotoTempSet.Split('[')[0];
            Assert.Equal(new[] { id }, st.UploadPhotoTemp[0].Sets);

            // The form is disposed before `Open` replaces it, as `Dispose` only sees the newest
            // form.
            form.Dispose();
            Open();
            // The new form restores the pending photo, its title, its set reference and the
            // album's tile.
            PhotoParameter restored = Flow().GetItems().Single().PhotoParameter;
            Assert.Equal("Kept", restored.Title);
            Assert.Equal(new[] { id }, restored.Sets);
            Assert.Equal("Later", Tiles<SetsFrm>("相片集FLP")[0].Set.Title);
        }

        [Fact]
        public void RemoveSelectAndSort()
        {
            Open();
            Drop(Jpeg("b.jpg", new DateTime(2020, 1, 3)), Jpeg("c.jpg", new DateTime(2020, 1, 1)), Jpeg("a.jpg", new DateTime(2020, 1, 2)));
            // By name, the order is a, b, c. By taken time, newest first (Jan 3, Jan 2, Jan 1), it
            // becomes b, a, c.
            Call("fileNameAscToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("a.jpg b.jpg c.jpg", Names());
            Call("takenTimeDescToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("b.jpg a.jpg c.jpg", Names());
            Call("selectAllToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(3, Flow().GetSelectedItems().Length);
            // This selects only the second tile, a.jpg, so the remove button leaves b and c.
            Select(1);
            Call("button5_Click", null, EventArgs.Empty);
            Assert.Equal("b.jpg c.jpg", Names());
        }

        [Fact]
        public void EditingManyPhotos_AppliesOnlyTheTickedFieldsToAll()
        {
            Open();
            Drop(Jpeg("a.jpg", DateTime.Now), Jpeg("b.jpg", DateTime.Now));
            Select(0);
            Get<TextBox>("說明TB").Text = "first";
            // With two photos selected, the title box is shown ticked, while the description box
            // is left unticked because the two descriptions differ.
            Select(0, 1);
            CheckBox titleBox = Get<CheckBox>("標題CB");
            Assert.True(titleBox.Visible && titleBox.Checked);
            Assert.False(Get<CheckBox>("說明CB").Checked);
            Get<TextBox>("標題TB").Text = "Both";
            Get<ComboBox>("相片型態CBB").SelectedIndex = 2;
            Get<RadioButton>("radioButton4").Checked = true;
            FFPhoto[] ps = Flow().GetItems();
            // Only the ticked fields reach every photo, so both get the new title, content type 2
            // and the private flag, and each keeps its own description.
            Assert.All(ps, p => Assert.Equal("Both|2|True", p.PhotoParameter.Title + "|" + p.PhotoParameter.ContentType + "|" + p.PhotoParameter.Private));
            Assert.Equal(new[] { "first", "" }, ps.Select(p => p.PhotoParameter.Descript));
        }

        [Fact]
        public void ExifOptions_FillTagsAndDescriptionAndTheExifView()
        {
            Open();
            // These two boxes switch on importing camera data into tags and description, which the
            // constructor turned off.
            Get<CheckBox>("checkBox11").Checked = Get<CheckBox>("checkBox12").Checked = true;
            FriendlyFlickrSettings s = FriendlyFlickr.Settings;
            s.ImportExifMakeToTag = true;
            s.ImportExifModelToTag = s.ImportExifDateTimeToDescript = s.ImportExifShutterSpeedToDescript = s.ImportExifIsoToDescript = s.ImportExifFocalLengthToDescript = false;
            s.ImportExifMakeToDescript = s.ImportExifModelToDescript = s.ImportExifFNumberToDescript = true;
            // The keywords "sea; sky" are split into two tags. With only Make sent to tags, the
            // tag becomes "sea;;;sky;;;Canon".
            Drop(Jpeg("a.jpg", DateTime.Now, 0, 0, "sea; sky"));
            PhotoParameter p = Flow().GetItems()[0].PhotoParameter;
            Assert.Equal("sea;;;sky;;;Canon", p.Tag);
            // The description lists the chosen fields one per line, each ending in CRLF. The
            // F-number comes from the rational 28/10 and reads f/2.8.
            Assert.Equal("Make: Canon\r\nModel: EOS 5D\r\nF-Number: f/2.8", p.Descript);
            Select(0);
            // The EXIF view lists each field by name, with its value in the second column.
            ListViewItem make = Get<ListView>("listView2").Items.Cast<ListViewItem>().First(i => i.Text == "Make");
            Assert.Equal("Canon", make.SubItems[1].Text);
        }

        [Fact]
        public void GeotagByHand_DecimalDegreesAndTheLocationDialog()
        {
            Open();
            Drop(Jpeg("a.jpg", DateTime.Now));
            Select(0);
            PhotoParameter p = Flow().GetItems()[0].PhotoParameter;
            // `Type` gives the box focus first, so its change handler updates the photo. For
            // example, 12.5125 becomes 12° 30' 45": 0.5125 × 60 = 30.75 minutes, and 0.75 × 60 =
            // 45 seconds.
            Type(Get<TextBox>("textBox4"), "12.5125");
            Assert.Equal(12.5125f, p.Latitude);
            Assert.Equal("12 30 45", string.Join(" ", new[] { "textBox3", "textBox6", "textBox7" }.Select(n => Math.Round(double.Parse(Get<TextBox>(n).Text), 2))));
            // The location dialog's two boxes give latitude and longitude, which replace the
            // photo's position on OK.
            WhenShown<GpsLocation>(g => { Field<TextBox>(g, "textBox1").Text = "48.85"; Field<TextBox>(g, "textBox2").Text = "2.35"; g.DialogResult = DialogResult.OK; });
            Call("button9_Click_1", null, EventArgs.Empty);
            Assert.Equal(new[] { 48.85f, 2.35f }, new[] { p.Latitude, p.Longitude });
        }

        [Fact]
        public void ManyPhotosAtOnePlace_OfferOnlyThePositionSourcesTheyHave()
        {
            Open();
            // Only c.jpg has an EXIF position. a.jpg and b.jpg are given the same position by hand
            // below.
            Drop(Jpeg("a.jpg", DateTime.Now), Jpeg("b.jpg", DateTime.Now), Jpeg("c.jpg", DateTime.Now, 10, 20));
            PhotoParameter[] ps = Flow().GetItems().Select(f => f.PhotoParameter).ToArray();
            ps[0].Latitude = ps[1].Latitude = 10f;
            ps[0].Longitude = ps[1].Longitude = 20f;
            RadioButton exif = Get<RadioButton>("radioButton5"), gpx = Get<RadioButton>("radioButton6");
            // Two photos at one position tick `checkBox4`. Neither has an EXIF position or a GPX
            // track, so both source buttons are disabled.
            Select(0, 1);
            Assert.True(Get<CheckBox>("checkBox4").Checked);
            Assert.False(exif.Enabled || gpx.Enabled);
            // Adding c.jpg, which has an EXIF position, enables the EXIF source but not GPX.
            Select(0, 2);
            Assert.True(exif.Enabled && !gpx.Enabled);
        }

        // ---- the rules the jobs rest on ----

        [Fact]
        public void Tags_JoinWithThreeSemicolonsAndSurviveAnEdit()
        {
            Open();
            Drop(Jpeg("a.jpg", DateTime.Now));
            PhotoParameter p = Flow().GetItems()[0].PhotoParameter;
            // Empty pieces between separators are dropped, so the list shows just "sea" and "sky".
            p.Tag = "sea;;;;;;sky;;;";
            Select(0);
            ListView tags = Get<ListView>("標籤LV");
            Assert.Equal(new[] { "sea", "sky" }, tags.Items.Cast<ListViewItem>().Select(i => i.Text));
            // Calling the handler directly sets the photo's tag to "sea;;;blue sky" but does not
            // change the list item's text.
            Call("listView1_AfterLabelEdit", tags, new LabelEditEventArgs(1, "blue sky"));
            Assert.Equal("sea;;;blue sky", p.Tag);
            tags.Items[0].Selected = true;
            // Deleting rebuilds the tag from the remaining list items. Item 1 still reads "sky",
            // so the tag becomes "sky".
            Call("listView1_KeyUp", tags, new KeyEventArgs(Keys.Delete));
            Assert.Equal("sky", p.Tag);
            // Editing a label to an empty string removes that tag, leaving the tag empty.
            Call("listView1_AfterLabelEdit", tags, new LabelEditEventArgs(0, ""));
            Assert.Equal("", p.Tag);
        }

        [Fact]
        public void CommonWords_AreSavedJoinedAndDeletedBySet()
        {
            Open();
            ListView tags = Get<ListView>("標籤LV");
            tags.Items.Add("a"); tags.Items.Add("b");
            // Each save stores the whole list as one group joined by ";;;". Groups are joined by
            // "[:::TagCommonWords:::]".
            Call("saveAsCommonWordToolStripMenuItem_Click", null, EventArgs.Empty);
            tags.Items.Clear(); tags.Items.Add("c");
            Call("saveAsCommonWordToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("a;;;b[:::TagCommonWords:::]c", FriendlyFlickr.Settings.TagCommonWords);
            ToolStripMenuItem menu = Get<ToolStripMenuItem>("insertCommonWordsToTagToolStripMenuItem");
            Call("insertCommonWordsToTagToolStripMenuItem_DropDownOpening", menu, EventArgs.Empty);
            // The menu shows each saved group as one item, with its words joined by ", ".
            Assert.Equal(new[] { "a, b", "c" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            // Deleting by an item's tag removes the whole group "a;;;b", leaving only "c".
            Call("subDeleteMenu_Click", new ToolStripMenuItem { Tag = "a;;;b" }, EventArgs.Empty);
            Assert.Equal("c", FriendlyFlickr.Settings.TagCommonWords);
        }

        [Fact]
        public void DegreesMinutesSeconds_ConvertBothWaysThroughTheTextBoxes()
        {
            Open();
            Drop(Jpeg("a.jpg", DateTime.Now));
            PhotoParameter p = Flow().GetItems()[0].PhotoParameter;
            // A negative latitude shows as positive degrees, minutes and seconds with the south
            // entry (index 1) chosen in `comboBox2`.
            p.Latitude = -12.5125f;
            p.Longitude = 8f;
            Select(0);
            Assert.Equal("12 30 45 1", string.Join(" ", new[] { "textBox3", "textBox6", "textBox7" }.Select(n => Math.Round(double.Parse(Get<TextBox>(n).Text), 2))) + " " + Get<ComboBox>("comboBox2").SelectedIndex);
            Type(Get<TextBox>("textBox8"), "121");
            Type(Get<TextBox>("textBox9"), "15");
            Type(Get<TextBox>("textBox10"), "36");
            // 121° 15' 36" is 121 + 15/60 + 36/3600 = 121 + 0.25 + 0.01 = 121.26.
            Assert.Equal(121.26f, p.Longitude, 4);
            // Choosing index 1 in the longitude hemisphere box negates the longitude. The latitude
            // is left as it was.
            Get<ComboBox>("comboBox3").SelectedIndex = 1;
            Assert.Equal(-121.26f, p.Longitude, 4);
            Assert.Equal(-12.5125f, p.Latitude, 4);
        }

        [Fact]
        public void GpxTrack_GivesThePositionNearestToTheExifTime()
        {
            Open();
            DateTime t = new DateTime(2020, 6, 1, 9, 0, 0);
            // With track points at t (10, 20) and t+10 min (11, 21), in.jpg at t+4 is nearest to
            // the first point, and exif.jpg at t+9 is nearest to the second. out.jpg, a day later,
            // gets no position.
            Drop(Jpeg("in.jpg", t.AddMinutes(4)), Jpeg("out.jpg", t.AddDays(1)), Jpeg("exif.jpg", t.AddMinutes(9), 1, 1));
            // EXIF times are local clock times, while GPX times are UTC with a trailing Z. The
            // track is written in UTC so that both refer to the same instants.
            Func<DateTime, string> utc = d => DateTime.SpecifyKind(d, DateTimeKind.Local).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
            string gpx = Path.Combine(dir, "t.gpx");
            File.WriteAllText(gpx, "<gpx xmlns=\"http://www.topografix.com/GPX/1/1\"><trk><trkseg><trkpt lat=\"10\" lon=\"20\"><time>" + utc(t)
                + "</time></trkpt><trkpt lat=\"11\" lon=\"21\"><time>" + utc(t.AddMinutes(10)) + "</time></trkpt></trkseg></trk></gpx>");
            Get<TextBox>("textBox11").Text = gpx;
            // Ticking this box, with a GPX path entered, applies the track to the photos already
            // in the list.
            Get<CheckBox>("checkBox13").Checked = true;
            PhotoParameter[] ps = Flow().GetItems().Select(f => f.PhotoParameter).ToArray();
            Assert.Equal(new[] { 10f, 20f }, new[] { ps[0].Latitude, ps[0].Longitude });
            // A photo outside the track's time range gets nothing: both the track position and the
            // used position stay 0.
            Assert.Equal(new[] { 0f, 0f }, new[] { ps[1].GpxGps.Latitude, ps[1].Latitude });
            // A photo with its own EXIF position keeps it; the track position waits in GpxGps.
            Assert.Equal(new[] { 1f, 11f }, new[] { ps[2].Latitude, ps[2].GpxGps.Latitude });
        }

        [Fact]
        public void DroppedFilesOver10000000Bytes_AreRefused()
        {
            Open();
            string big = Path.Combine(dir, "big.jpg"), limit = Path.Combine(dir, "limit.jpg");
            // Only the file length matters here. 10,000,001 bytes is refused, while exactly
            // 10,000,000 is still accepted.
            using (FileStream f = File.Create(big)) f.SetLength(10000001);
            using (FileStream f = File.Create(limit)) f.SetLength(10000000);
            bool told = false;
            // Any other visible form, such as the refusal message, is closed, and recorded as
            // having been shown.
            WhenShown<Form>(m => { told = true; m.Close(); });
            Drop(big, limit);
            Assert.Equal(new[] { limit }, Flow().GetItems().Select(p => p.PhotoParameter.FileName));
            Assert.True(told);
        }

        // ---- helpers ----

        void Open()
        {
            // Showing the form and pumping messages lets its load code run before the test touches
            // it.
            form = new FriendlyFlickrUploadFrm();
            form.Show();
            Application.DoEvents();
        }

        XElement Store()
        {
            // Reloads the store from disk each time, so it reflects what the form has written so
            // far.
            return TestStore.Load(store).Root;
        }

        static XElement Photo(XElement s, string title)
        {
            return s.Element("photos").Elements("photo").Single(p => (string)p.Attribute("title") == title);
        }

        static IEnumerable<string> Members(XElement s, string part, string id)
        {
            // Finds the set or group with the given id under `part` and returns the ids of its
            // photo children. `Single` throws unless exactly one element has that id.
            return s.Element(part).Elements().Single(e => (string)e.Attribute("id") == id).Elements("photo").Select(p => (string)p.Attribute("id"));
        }

        T Get<T>(string name)
        {
            return Field<T>(form, name);
        }

        static T Field<T>(object o, string name)
        {
            // Reads a private instance field of the object's runtime type; this is how the
            // designer-made controls of the forms are reached.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        void Call(string name, params object[] args)
        {
            Invoke(form, name, args);
        }

        static void Invoke(object o, string name, params object[] args)
        {
            // The handler is picked by name and argument count. `Single` throws if none or several
            // overloads match.
            o.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        PhotoFlow Flow()
        {
            return Get<PhotoFlow>("photoFlow1");
        }

        T[] Tiles<T>(string panel)
        {
            // Every control in the panel must be a `T` tile, or the cast throws.
            return Get<FlowLayoutPanel>(panel).Controls.Cast<T>().ToArray();
        }

        string Names()
        {
            return string.Join(" ", Flow().GetItems().Select(p => Path.GetFileName(p.PhotoParameter.FileName)));
        }

        void Drop(params string[] files)
        {
            // Hands the file list to the drop handler as file-drop data, the same form a drag from
            // Explorer brings.
            Call("photoFlow1_DragDrop", Flow(), new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            // until the background worker has read every thumbnail
            ToolStripItem status = Get<StatusStrip>("statusStrip1").Items[0];
            // At least five rounds are pumped so the background work can start and move the status
            // off Idle. After that, it waits until the status is Idle again, for at most 500 × 10
            // ms.
            for (int i = 0; i < 500 && (i < 5 || status.Text != "Status: Idle"); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        void Select(params int[] tiles)
        {
            // Tile positions follow the list's current order, which the sort test changes.
            Control.ControlCollection all = Flow().Controls;
            for (int i = 0; i < all.Count; i++)
                ((PhotoFrm)all[i]).Selected = tiles.Contains(i);
            // Setting `Selected` alone does not refresh the detail fields, so the selection
            // handler is called afterwards.
            Call("photoFlow1_SelectedChangeEvent");
        }

        /// <summary>Types into a box the way a user does: it has the focus while its text changes.</summary>
        void Type(TextBox box, string text)
        {
            TabControl tabs = Get<TabControl>("tabControl1");
            // The box must sit directly on a tab page. Its tab is brought forward, because a box
            // on a hidden page cannot take focus.
            tabs.SelectedTab = (TabPage)box.Parent;
            Application.DoEvents();
            box.Focus();
            Application.DoEvents();
            Assert.True(box.Focused);
            box.Text = text;
        }

        /// <summary>Acts on the next dialog of type T once its modal loop runs.</summary>
        void WhenShown<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps running inside the modal
            // loop of the dialog that the next call opens.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Looks for a visible form of type `T` other than the upload form. Until one
                // appears, the tick does nothing and the timer keeps polling.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f != form && f.Visible);
                if (dialog == null)
                    return;
                // The timer stops before acting, so the action runs once, on the first dialog
                // found.
                timer.Stop();
                act(dialog);
            };
            timer.Start();
        }

        string Jpeg(string name, DateTime taken, double lat = 0, double lon = 0, string keywords = null)
        {
            // Latitude 0 means no GPS block is written, whatever the longitude; keywords are
            // written only when given.
            return ExifJpeg.Write(Path.Combine(dir, name), taken, lat, lon, keywords);
        }
    }

    /// <summary>Writes a small JPEG with an EXIF block: Make, Model, F-number, taken time, Windows keywords and GPS.</summary>
    static class ExifJpeg
    {
        public static string Write(string path, DateTime taken, double lat, double lon, string keywords)
        {
            // IFD0 holds Make, Model and the pointer to the EXIF IFD. The pointer is first written
            // as 0 and filled in once the offsets are known.
            var ifd0 = new List<object[]> { A(0x010F, "Canon"), A(0x0110, "EOS 5D"), L(0x8769, 0) };
            // The Windows keywords tag is of type BYTE and holds UTF-16 text ending in a NUL
            // character.
            if (keywords != null) ifd0.Add(new object[] { (ushort)0x9C9E, (ushort)1, Encoding.Unicode.GetBytes(keywords + "\0") });
            if (lat != 0) ifd0.Add(L(0x8825, 0));
            // The EXIF IFD holds the F-number as the rational 28/10 and the taken time in EXIF's
            // "yyyy:MM:dd HH:mm:ss" form.
            var exif = new List<object[]> { R(0x829D, 28, 10), A(0x9003, taken.ToString("yyyy:MM:dd HH:mm:ss")) };
            // The GPS entries give the hemisphere letters and the absolute values as degrees,
            // minutes and seconds.
            var gps = new List<object[]> { A(1, lat < 0 ? "S" : "N"), Dms(2, lat), A(3, lon < 0 ? "W" : "E"), Dms(4, lon) };
            // Offsets count from the TIFF header: IFD0 starts at 8, the EXIF IFD right after it,
            // and the GPS IFD after that. Replacing a pointer later does not change any size, as
            // each is a 4-byte LONG.
            int o1 = 8 + Ifd(ifd0, 8).Length, o2 = o1 + Ifd(exif, o1).Length;
            ifd0[ifd0.FindIndex(e => (ushort)e[0] == 0x8769)] = L(0x8769, o1);
            if (lat != 0) ifd0[ifd0.FindIndex(e => (ushort)e[0] == 0x8825)] = L(0x8825, o2);
            var app1 = new MemoryStream();
            // Writes the 6-byte "Exif\0\0" marker, then a little-endian TIFF header whose first
            // IFD is at offset 8, giving 14 bytes in total.
            app1.Write(Encoding.ASCII.GetBytes("Exif\0\0II*\0\x08\0\0\0"), 0, 14);
            foreach (byte[] b in lat != 0 ? new[] { Ifd(ifd0, 8), Ifd(exif, o1), Ifd(gps, o2) } : new[] { Ifd(ifd0, 8), Ifd(exif, o1) })
                app1.Write(b, 0, b.Length);
            var jpg = new MemoryStream();
            using (var bm = new Bitmap(64, 48))
            {
                using (var g = Graphics.FromImage(bm)) g.Clear(Color.SteelBlue);
                bm.Save(jpg, ImageFormat.Jpeg);
            }
            byte[] j = jpg.ToArray();
            // The APP1 length counts its own two bytes but not the marker, and is written
            // big-endian. It must fit in 16 bits.
            int len = (int)app1.Length + 2;
            using (var f = File.Create(path))
            {
                f.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, (byte)(len >> 8), (byte)len }, 0, 6);
                app1.WriteTo(f);
                // The encoded picture's own start marker (its first 2 bytes) is skipped, since one
                // was written above.
                f.Write(j, 2, j.Length - 2);
            }
            return path;
        }

        /// <summary>
        /// An ASCII entry (type 2) ends in a NUL, and its count is the byte length.
        /// </summary>
        static object[] A(int tag, string s) { return new object[] { (ushort)tag, (ushort)2, Encoding.ASCII.GetBytes(s + "\0") }; }
        /// <summary>
        /// A LONG entry (type 4) holds a single 32-bit value.
        /// </summary>
        static object[] L(int tag, int v) { return new object[] { (ushort)tag, (ushort)4, BitConverter.GetBytes(v) }; }

        static object[] R(int tag, params int[] nd)
        {
            // A RATIONAL entry (type 5) is a list of numerator/denominator pairs, each 8 bytes
            // long.
            return new object[] { (ushort)tag, (ushort)5, nd.SelectMany(BitConverter.GetBytes).ToArray() };
        }

        static object[] Dms(int tag, double v)
        {
            v = Math.Abs(v);
            // Seconds are kept in hundredths. For example, 12.5125 gives d = 12, m = 30 and s =
            // round(0.75 × 6000) = 4500, which is written as 4500/100.
            int d = (int)v, m = (int)((v - d) * 60), s = (int)Math.Round(((v - d) * 60 - m) * 6000);
            return R(tag, d, 1, m, 1, s, 100);
        }

        // One IFD placed at 'start': the entries, no next IFD, then the values longer than 4 bytes.
        static byte[] Ifd(List<object[]> entries, int start)
        {
            // Entries are sorted by tag, as TIFF requires. The sort works in place, which is why
            // `Write` looks up pointer entries by tag rather than by position.
            entries.Sort((a, b) => ((ushort)a[0]).CompareTo((ushort)b[0]));
            var head = new MemoryStream();
            var data = new MemoryStream();
            // Layout: a 2-byte count, 12 bytes per entry, and a 4-byte next-IFD offset, followed
            // by the data area.
            int dataStart = start + 2 + 12 * entries.Count + 4;
            head.Write(BitConverter.GetBytes((ushort)entries.Count), 0, 2);
            foreach (object[] e in entries)
            {
                ushort type = (ushort)e[1];
                byte[] v = (byte[])e[2];
                head.Write(BitConverter.GetBytes((ushort)e[0]), 0, 2);
                head.Write(BitConverter.GetBytes(type), 0, 2);
                // The count is the number of rationals for type 5, one for a LONG, and the byte
                // length otherwise.
                head.Write(BitConverter.GetBytes(type == 5 ? v.Length / 8 : type == 4 ? 1 : v.Length), 0, 4);
                // Values of up to 4 bytes sit in the entry itself, padded with zeros. Longer
                // values go to the data area, and the entry holds their offset.
                if (v.Length <= 4)
                    head.Write(v.Concat(new byte[4 - v.Length]).ToArray(), 0, 4);
                else
                {
                    head.Write(BitConverter.GetBytes(dataStart + (int)data.Length), 0, 4);
                    data.Write(v, 0, v.Length);
                    // Values in the data area start on even offsets, so an odd length is padded
                    // with one zero byte.
                    if (data.Length % 2 == 1) data.WriteByte(0);
                }
            }
            // A zero next-IFD offset ends the chain.
            head.Write(new byte[4], 0, 4);
            data.WriteTo(head);
            return head.ToArray();
        }
    }
}
