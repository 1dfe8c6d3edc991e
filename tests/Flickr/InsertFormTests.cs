/*
 * Runs each job of the Insert form against a fresh test store and data folder built for every
 * test. A test opens the form, sets private controls found by name, presses buttons or calls
 * handlers, and waits for the form's background workers before it checks the grid, status text,
 * store, cache or clipboard. The dialog timer records each modal dialog once in seen and presses
 * the button that answer names, so a test sets answer before an action and compares the whole
 * dialog sequence afterwards. Open installs a Windows Forms synchronization context, and Dispose
 * closes the form and puts back the context that was there before.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FlickrNet;
using WindowsLiveWriter.Friendly.Flickr;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests.Flickr
{
    /// <summary>
    /// The Insert form's jobs, each driven through its controls and handlers against a fresh store, then the
    /// rules they rest on. Dialogs the form opens are answered by a timer, which records their text.
    /// </summary>
    [Collection("FlickrStore")]
    public class InsertFormTests : IDisposable
    {
        /// <summary>
        /// Covers every kind of member, because the form's controls, its handlers, the static
        /// settings field and the BatchDownload fields are all reached by name.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// store is this test's store folder; temp holds the data folder, the version file and any
        /// downloads.
        /// </summary>
        private readonly string store, temp;
        /// <summary>
        /// Saved when the instance is built and put back in Dispose, because Open replaces the
        /// thread's context.
        /// </summary>
        private readonly SynchronizationContext oldContext = SynchronizationContext.Current;
        /// <summary>
        /// A Windows Forms timer, so Answer runs on the UI thread whenever Pump, DoEvents or a
        /// modal loop processes messages; it starts only when Open runs.
        /// </summary>
        private readonly Timer dialogs = new Timer { Interval = 100 };
        /// <summary>
        /// HashSet.Add returns false for a dialog already handled, so a dialog that stays open
        /// across ticks is recorded and answered only once.
        /// </summary>
        private readonly HashSet<Form> handled = new HashSet<Form>();
        /// <summary>
        /// The dialog texts, in the order the dialogs appeared; several tests compare the whole
        /// list.
        /// </summary>
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// Gives the button text to press for a dialog, OK unless a test changes it; null matches
        /// no button, so the dialog is closed instead.
        /// </summary>
        private Func<Form, string> answer = f => "OK";
        private FriendlyFlickrInsertFrm form;

        public InsertFormTests()
        {
            temp = Path.Combine(Path.GetTempPath(), "ins" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            // The cache and the settings live under the local application data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", temp);
            SetVersionFile("0.0.0.0");
            store = TestStore.Create();
            // Clearing the static settings field makes FriendlyFlickr.Settings load again from
            // this test's data folder, instead of reusing an object left by an earlier test.
            typeof(FriendlyFlickr).GetField("mySettings", Any).SetValue(null, null);
            // Answer runs on every tick and looks at every open form each time.
            dialogs.Tick += delegate { Answer(); };
        }

        public void Dispose()
        {
            // A test may already have closed the form, as VersionCheck does, so this is skipped
            // when the form is disposed.
            if (form != null && !form.IsDisposed)
            {
                form.Close();
                form.Dispose();
            }
            dialogs.Dispose();
            SynchronizationContext.SetSynchronizationContext(oldContext);
        }

        private void SetVersionFile(string version)
        {
            string file = Path.Combine(temp, "version.txt");
            // Writes the version followed by a newline, and the environment variable points the
            // form's version check at this file's address.
            File.WriteAllText(file, version + "\n");
            Environment.SetEnvironmentVariable("FRIENDLY_FLICKR_VERSION_URL", new Uri(file).AbsoluteUri);
        }

        private FriendlyFlickrInsertFrm Open(bool signedIn)
        {
            // BackgroundWorker raises its completion events through the context that is current
            // when the work starts; with this context they run on this thread, where the form's
            // controls live.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // An empty token means signed out.
            FriendlyFlickr.Settings.Token = signedIn ? TestStore.Token : "";
            form = new FriendlyFlickrInsertFrm();
            form.Show();
            dialogs.Start();
            // Waits for the workers the form starts as it opens before the test goes on.
            Idle();
            return form;
        }

        // Presses the button that answer() names on each dialog the form opens; null closes it.
        private void Answer()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Skips the form under test, forms that are not modal or not visible, and dialogs
                // answered before.
                if (f is FriendlyFlickrInsertFrm || !f.Modal || !f.Visible || !handled.Add(f))
                    continue;
                // A dialog with a msgbox_text field is recorded by that field's text; any other
                // dialog is recorded by its title.
                FieldInfo text = f.GetType().GetField("msgbox_text", Any);
                seen.Add(text != null ? (string)text.GetValue(f) : f.Text);
                string press = answer(f);
                // Buttons are matched by their text with the & mnemonic marks removed, searched
                // through every nested container of the dialog.
                Button b = All(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == press);
                if (b != null)
                    b.PerformClick();
                else
                    f.Close();
            }
        }

        /// <summary>
        /// Depth first, each control before its children, so buttons inside panels and group boxes
        /// are found too.
        /// </summary>
        private static IEnumerable<Control> All(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (Control y in All(x))
                    yield return y;
            }
        }

        /// <summary>
        /// Processes messages until done is true, so timers, worker completions and posted calls
        /// keep running; it throws TimeoutException after 20 seconds unless ms says otherwise.
        /// </summary>
        private static void Pump(Func<bool> done, int ms = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > ms)
                    throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // Waits until no worker of the form is running (completed handlers may start new ones).
        private void Idle()
        {
            for (int i = 0; i < 3; i++)
            {
                // ToArray copies the list, because completion handlers may add workers to it or
                // remove them while it is being checked.
                Pump(() => F<List<BackgroundWorker>>("myBackgroundActionList").ToArray().All(w => !w.IsBusy));
                Application.DoEvents();
                Thread.Sleep(30);
            }
        }

        private T F<T>(string name)
        {
            // Reads a field of the form by name; for a static field the form argument is ignored.
            return (T)typeof(FriendlyFlickrInsertFrm).GetField(name, Any).GetValue(form);
        }

        /// <summary>
        /// Short helpers for the numbered designer controls; for example, R(1) reads radioButton1
        /// and B(5) reads button5.
        /// </summary>
        private RadioButton R(int n) { return F<RadioButton>("radioButton" + n); }
        private CheckBox Cb(int n) { return F<CheckBox>("checkBox" + n); }
        private ComboBox Co(int n) { return F<ComboBox>("comboBox" + n); }
        private Button B(int n) { return F<Button>("button" + n); }
        private TextBox T(int n) { return F<TextBox>("textBox" + n); }
        private NumericUpDown N(int n) { return F<NumericUpDown>("numericUpDown" + n); }
        private void Tab(int n) { F<TabControl>("tabControl1").SelectedIndex = n; }
        private void SelectAll() { F<PhotoFlow>("photoFlow1").SelectAll(); }
        /// <summary>
        /// The status label that shows either Page n of m or the total count.
        /// </summary>
        private string Page() { return F<ToolStripStatusLabel>("toolStripStatusLabel4").Text; }

        private void Call(string method, params object[] args)
        {
            // Invokes a handler of the form by name; GetMethod throws AmbiguousMatchException if
            // the name has overloads.
            typeof(FriendlyFlickrInsertFrm).GetMethod(method, Any).Invoke(form, args);
        }

        private void Link(string name)
        {
            // Only linkLabel1's handler has an extra _1 in its name; the event arguments are
            // passed as null.
            Call(name + "_LinkClicked" + (name == "linkLabel1" ? "_1" : ""), F<LinkLabel>(name), null);
        }

        private void Click(int button)
        {
            // PerformClick acts only when the button can be selected, that is, when it is visible
            // and enabled, which is why tests select a tab before pressing a button on that tab.
            B(button).PerformClick();
            Idle();
        }

        /// <summary>
        /// The grid that is in use: the photo flow, or the summary list when that is chosen.
        /// </summary>
        private FFPhoto[] Items() { return F<IPhotoGrid>("myPhotoGrid").GetItems(); }

        private string[] Ids() { return Items().Select(p => p.Photo.PhotoId).ToArray(); }

        private void TagSearch(string tags)
        {
            // Chooses the first scope, puts the tags into textBox3 and presses button2; Click then
            // waits for the search's workers.
            R(1).Checked = true;
            T(3).Text = tags;
            Click(2);
        }

        private void Menu(FFPhoto photo, string item, string size = null)
        {
            // Picks an item of the photo's context menu by text, and with size also picks the item
            // of that name in its submenu, then waits for any workers it starts.
            ToolStripMenuItem it = photo.PhotoFrm.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == item);
            if (size != null)
                it = it.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == size);
            it.PerformClick();
            Idle();
        }

        private void Contacts(int index)
        {
            R(7).Checked = true;
            // Choosing radioButton7 fills comboBox5 in the background, so the test waits for its
            // three entries before picking one.
            Pump(() => Co(5).Items.Count == 3);
            Co(5).SelectedIndex = index;
            Idle();
        }

        [Fact]
        public void SignIn_ThenSwitchAccount_ShowsTheUserAndTheContacts()
        {
            Open(false);
            Assert.True(F<LinkLabel>("linkLabel1").Visible);
            // The default answer OK answers the sign-in dialog, which is then recorded.
            Link("linkLabel1");
            Idle();
            string first = FriendlyFlickr.FlickrToken;
            Assert.NotEqual("", first);
            Assert.Equal("Sign in to Flickr", seen.Single());
            Assert.Equal("demo_user", F<LinkLabel>("linkLabel4").Text);
            Assert.True(F<LinkLabel>("linkLabel2").Visible && B(10).Enabled);
            // After sign-in the contacts box holds three entries and the account switch link is
            // shown.
            Assert.Equal(3, Co(5).Items.Count);

            // linkLabel2 switches the account: a second sign-in dialog appears, and a new token
            // comes back for the same user.
            Link("linkLabel2");
            Idle();
            Assert.Equal(2, seen.Count);
            Assert.NotEqual(first, FriendlyFlickr.FlickrToken);
            Assert.Equal("demo_user", F<LinkLabel>("linkLabel4").Text);
        }

        [Fact]
        public void Search_ByEmail_ListsThatOwnersPublicPhotos()
        {
            Open(false);
            // An e-mail address in textBox1 with radioButton3's scope lists the public photos of
            // the account behind that address.
            R(2).Checked = true;
            T(1).Text = "anna@example.org";
            R(3).Checked = true;
            Click(2);
            Assert.Equal(new[] { "1005", "1004" }, Ids());
            Assert.All(Items(), p => Assert.Equal("anna_walks", p.Photo.OwnerName));
        }

        [Fact]
        public void Contacts_HaveIcons_AndTheirSetsThumbnailsAndPhotos()
        {
            Open(true);
            Contacts(2);
            ComboBox contacts = Co(5);
            // The second entry is plain text, not a ContactInfo.
            Assert.IsType<string>(contacts.Items[1]);
            // Contact icons load after the list does, so the test waits until every ContactInfo
            // has an image.
            Pump(() => contacts.Items.OfType<ContactInfo>().All(c => c.Image != null));
            R(4).Checked = true;
            Idle();
            // Single throws unless the chosen contact has exactly one set, and that set's
            // thumbnail must have loaded.
            PhotoSetInfo set = Co(1).Items.Cast<PhotoSetInfo>().Single();
            Assert.Equal("Walks", set.Set.Title);
            Assert.NotNull(set.Image);
            Click(2);
            Assert.Equal(new[] { "1005", "1004" }, Ids());
        }

        [Fact]
        public void SetSearch_ForASetDeletedSinceItWasListed_ShowsTheErrorAndEndsTheSearch()
        {
            Open(true);
            Contacts(0);
            R(4).Checked = true;
            Idle();
            Assert.Equal("5001", Co(1).Items.Cast<PhotoSetInfo>().First().Set.PhotosetId);
            var s = TestStore.Load(store);
            // Set 5001 is removed from the store after the set list was filled, so the list still
            // offers it and the search asks for a set that is no longer there.
            s.Root.Element("sets").Elements("set").First(e => (string)e.Attribute("id") == "5001").Remove();
            s.Save(Path.Combine(store, "store.xml"));
            Click(2);
            // The error appears once, the wait cursor is put back, and no worker is left in the
            // list.
            Assert.Equal("Photoset not found", seen.Single());
            Assert.Equal(Cursors.Default, form.Cursor);
            Assert.Empty(F<List<BackgroundWorker>>("myBackgroundActionList"));
        }

        [Fact]
        public void Favorites_AndContactsNewPhotos()
        {
            Open(true);
            Contacts(0);
            R(6).Checked = true;
            Click(2);
            // Sorted before comparing, because this test does not check the order of results.
            Assert.Equal(new[] { "1004", "1005" }, Ids().OrderBy(i => i));

            // The second contacts entry gives the same two photos.
            Co(5).SelectedIndex = 1;
            Click(2);
            Assert.Equal(new[] { "1004", "1005" }, Ids().OrderBy(i => i));
        }

        [Fact]
        public void TagSearch_PagesThroughTheResults_InTheChosenSortAndPageSize()
        {
            FlickrNet.Flickr f = new FlickrNet.Flickr(FriendlyFlickr.FlickrApiKeys, FriendlyFlickr.FlickrSharedSecret, TestStore.Token);
            string jpg = Directory.GetFiles(store, "1002_*_t.jpg").First();
            // Eleven uploads with the test token; at 10 per page that gives two pages, the second
            // with one photo.
            for (int i = 0; i < 11; i++)
                f.UploadPicture(jpg, "bulk " + i, "", "bulk", true, false, false);
            Open(false);
            Co(4).SelectedItem = "10";
            // The sort box's indexes follow SortType's values, so the enum value picks the item.
            Co(6).SelectedIndex = (int)SortType.DatePostedAsc;
            TagSearch("bulk");
            Assert.Equal(10, Items().Length);
            Assert.Equal("Page 1 of 2", Page());
            // On page 1 button4 is off; on the last page button5 is off.
            Assert.False(B(4).Enabled);
            string firstAsc = Ids()[0];

            Click(5);
            Assert.Single(Items());
            Assert.Equal("Page 2 of 2", Page());
            Assert.True(B(4).Enabled && !B(5).Enabled);
            Click(4);
            // Back on page 1, the ascending order gives the same first photo as before.
            Assert.Equal(firstAsc, Ids()[0]);

            // A new sort order runs the search again.
            TagSearch("sunset");
            Assert.Equal(new[] { "1004", "1001" }, Ids());
            // Changing only the sort runs the search again, and the two results swap places.
            Co(6).SelectedIndex = (int)SortType.DatePostedDesc;
            Idle();
            Assert.Equal(new[] { "1001", "1004" }, Ids());
        }

        [Fact]
        public void PageButtons_GoOff_WhenASearchStopsEarly_OrTheUserSignsIn()
        {
            Open(false);
            FlickrNet.Flickr f = new FlickrNet.Flickr(FriendlyFlickr.FlickrApiKeys, FriendlyFlickr.FlickrSharedSecret, TestStore.Token);
            foreach (string jpg in Enumerable.Repeat(Directory.GetFiles(store, "1002_*_t.jpg").First(), 11))
                f.UploadPicture(jpg, "bulk", "", "bulk", true, false, false);
            Co(4).SelectedItem = "10";
            // Eleven results at 10 per page leave a next page, so button5 is on.
            TagSearch("bulk");
            Assert.True(B(5).Enabled);
            // An empty tag text ends the search before it is sent, and clears the one shown.
            T(3).Text = "";
            Call("textBox3_KeyUp", T(3), new KeyEventArgs(Keys.Return));
            Assert.False(B(4).Enabled || B(5).Enabled);

            TagSearch("bulk");
            // Signing in also turns both page buttons off, even though a search with a next page
            // is shown.
            Link("linkLabel1");
            Idle();
            Assert.False(B(4).Enabled || B(5).Enabled);
        }

        [Fact]
        public void SummaryList_ShowsEveryResultWithItsDetails()
        {
            Open(false);
            // The last entry of the page size box shows the summary list, with every result and a
            // total count instead of pages.
            Co(4).SelectedIndex = Co(4).Items.Count - 1;
            TagSearch("sea");
            Assert.Same(F<PhotoList>("photoList1"), F<IPhotoGrid>("myPhotoGrid"));
            Assert.Equal(2, Items().Length);
            // The items of the summary list carry their cached details, such as the description.
            Assert.Equal("The sun going down behind the harbour.", Items().Single(p => p.Photo.PhotoId == "1001").PhotoInfo.Description);
            Assert.Equal("Total count: 2", Page());
        }

        [Fact]
        public void Search_CachesEachPhotosDetails_WithTagsAndSetsSplit()
        {
            Open(false);
            TagSearch("sunset");
            FFPhoto photo = Items().Single(p => p.Photo.PhotoId == "1001");
            Assert.Equal(3, photo.PhotoInfo.Version);
            PhotoInfoFile cached = new PhotoInfoFile("1001_" + photo.Photo.Secret + "_t.xml");
            // The cache keeps tags joined with ;;; and sets in the same id and title form the core
            // tests check.
            Assert.Equal("sunset;;;sea;;;golden hour", cached.Tag);
            Assert.Equal("5001[:::Parameter:::]Summer 2008[:::SetParameter:::]5002[:::Parameter:::]Hiking", cached.Set);
        }

        [Fact]
        public void Insert_TwoPhotosWithTheLayoutOptions()
        {
            Open(true);
            // As a plug-in, pressing button1 ends the dialog with OK, and GetHtmlString still
            // gives the HTML afterwards.
            form.IsPlugin = true;
            TagSearch("sunset");
            SelectAll();
            // checkBox2 turns the layout on with comboBox2's alignment; checkBox6 numbers the
            // photos from numericUpDown6's value, so the two photos get #5 and #6.
            Cb(2).Checked = true;
            Co(2).SelectedIndex = (int)Alignment.Left;
            Cb(6).Checked = true;
            N(6).Value = 5;
            Click(1);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            string html = form.GetHtmlString();
            Assert.StartsWith("<p>#5<BR><a title='Sunset over the harbour'", html);
            Assert.Contains("<p>#6<BR><a title='Quiet beach'", html);
            // Splitting on the align text gives one more piece than there are matches, so the
            // count minus one is 2, one for each image.
            Assert.Equal(2, html.Split(new[] { "align='left'" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void CopyHtml_AndCopyUrls_GoToTheClipboard()
        {
            Open(false);
            TagSearch("sunset");
            SelectAll();
            Click(7);
            // Pressing button7 records one dialog, and the clipboard then holds the same HTML that
            // GetHtmlString gives.
            Assert.Equal("Resource_013", seen.Single());
            Assert.Equal(form.GetHtmlString(), Clipboard.GetText());
            Assert.Contains("Quiet beach", Clipboard.GetText());

            // Copy URL on one photo's menu copies the Small address of every selected photo, one
            // per line, separated by CRLF.
            Menu(Items()[0], "Copy URL", "Small");
            Assert.Equal(string.Join("\r\n", Items().Select(p => p.SmallUrl)), Clipboard.GetText());
        }

        [Fact]
        public void Preview_ShowsTheHtml_ButNotForBBCodeOrNothingSelected()
        {
            Open(false);
            TagSearch("sunset");
            // Three presses: with nothing selected, with both photos selected, and with BBCode on;
            // each records a different dialog, in the order checked below.
            Click(11);
            SelectAll();
            Click(11);
            Tab(1);
            Cb(4).Checked = true;
            // Tab 0 is selected again so that button11 is visible and PerformClick acts.
            Tab(0);
            Click(11);
            Assert.Equal(new[] { "Resource_015", "Resource_014", "Resource_016" }, seen);
        }

        [Fact]
        public void Download_OnePictureWithItsDetails()
        {
            Open(false);
            TagSearch("sunset");
            FFPhoto photo = Items()[0];
            // Selecting the photo makes the Download item act on it.
            photo.PhotoFrm.Selected = true;
            F<SaveFileDialog>("saveFileDialog1").InitialDirectory = temp;
            // The save dialog is answered with its Save button and every later prompt with Yes.
            answer = f => f.Text == "Save As" ? "Save" : "Yes";
            Menu(photo, "Download", "Small");
            // The download finishes in the background; its last dialog marks the end.
            Pump(() => seen.Contains("Resource_012"));
            // The file is named after the last part of the Small address and sits in the folder
            // the save dialog opened in.
            string jpg = Path.Combine(temp, FriendlyFlickr.GetUriFullName(photo.SmallUrl));
            Assert.Equal(new[] { "Save As", "Resource_004", "Resource_012" }, seen);
            Assert.Equal(new FileInfo(new Uri(photo.SmallUrl).LocalPath).Length, new FileInfo(jpg).Length);
            // The details are saved beside the picture, under the same name with .xml in place of
            // .jpg.
            Assert.Equal("Sunset over the harbour", new PhotoInfoFile(jpg.Substring(0, jpg.Length - 4) + ".xml").Title);
        }

        [Fact]
        public void Delete_RemovesTheSelectedPhotoFromTheServiceAndTheGrid()
        {
            Open(true);
            TagSearch("sunset");
            FFPhoto photo = Items().Single(p => p.Photo.PhotoId == "1001");
            photo.PhotoFrm.Selected = true;
            // Yes confirms the deletion.
            answer = f => "Yes";
            Menu(photo, "Delete from Flickr");
            Pump(() => seen.Contains("Resource_011"));
            Assert.Equal(new[] { "Resource_017", "Resource_011" }, seen);
            // The photo is gone from both the grid and the store.
            Assert.Equal(new[] { "1004" }, Ids());
            Assert.Null(TestStore.Find(store, "/store/photos/photo[@id='1001']"));
        }

        [Fact]
        public void OpenInTab_ShowsThePhotoAtTheChosenSize_UntilTheTabIsClosed()
        {
            Open(false);
            TagSearch("sunset");
            Menu(Items()[0], "Open in a tab");
            TabControl tabs = F<TabControl>("tabControl1");
            // The three tabs that were there plus the new photo tab.
            Assert.Equal(4, tabs.TabPages.Count);
            Assert.Equal("Sunset over the harbour", tabs.SelectedTab.Text);
            // While a photo tab is shown, the copy button and the preview button are both off.
            Assert.False(B(7).Enabled || B(11).Enabled);
            BrowerPhotoFrm view = (BrowerPhotoFrm)tabs.SelectedTab.Controls[0];
            ComboBox sizes = (ComboBox)All(view).First(c => c.Name == "comboBox1");
            Assert.Equal(new[] { "Square", "Thumbnail", "Small", "Medium", "Large", "Original" }, sizes.Items.Cast<string>());
            PictureBox picture = (PictureBox)All(view).First(c => c.Name == "pictureBox1");
            // The picture loads in the background, and the size box turns on once loading has
            // finished.
            Pump(() => picture.Image != null && sizes.Enabled);
            // The first size shown has a longer side of 240 pixels.
            Assert.Equal(240, Math.Max(picture.Image.Width, picture.Image.Height));
            ((Button)All(view).First(c => c.Name == "button2")).PerformClick();
            // The photo view's close button removes its tab.
            Assert.Equal(3, tabs.TabPages.Count);
        }

        [Fact]
        public void BatchDownload_SavesEveryPhotoOfTheSearch()
        {
            Open(false);
            T(3).Text = "sunset";
            // Text in the tag box enables the batch download group.
            Assert.True(F<GroupBox>("groupBox6").Enabled);
            BatchDownload batch = F<BatchDownload>("batchDownload1");
            ((FolderBrowserDialog)typeof(BatchDownload).GetField("folderBrowserDialog1", Any).GetValue(batch)).SelectedPath = temp;
            // The batch control's tab is selected so that its button is visible and PerformClick
            // acts.
            Tab(2);
            ((Button)typeof(BatchDownload).GetField("button1", Any).GetValue(batch)).PerformClick();
            // Done when both photos of the search are saved as JPEG files and the control has
            // cleared its worker field.
            Pump(() => Directory.GetFiles(temp, "*.jpg").Length == 2 && typeof(BatchDownload).GetField("myWorker", Any).GetValue(batch) == null);
        }

        [Fact]
        public void KmlPane_OpensBesideThePhotosAndCloses()
        {
            Open(true);
            Click(8);
            // The side panel opens 365 pixels wide for the KML creator, and the editor's button10
            // is off while it is open.
            Assert.Equal(365, F<Panel>("panel1").Width);
            Assert.True(F<KmlFileCreator>("kmlFileCreator1").Visible);
            Assert.False(B(10).Enabled);
            // A second press closes the pane and turns button10 back on.
            Click(8);
            Assert.Equal(0, F<Panel>("panel1").Width);
            Assert.True(B(10).Enabled);
        }

        [Fact]
        public void EditorPane_OpensForTheSignedInUser_AndItsCloseButtonClosesIt()
        {
            Open(true);
            Click(10);
            Assert.Equal(320, F<Panel>("panel1").Width);
            EditorFrm editor = F<EditorFrm>("editorFrm1");
            // The editor pane is 320 pixels wide, and the KML button is off while it is open.
            Assert.True(editor.Visible && !B(8).Enabled);
            ((Button)typeof(EditorFrm).GetField("button2", Any).GetValue(editor)).PerformClick();
            Assert.Equal(0, F<Panel>("panel1").Width);
            Assert.False(editor.Visible);
            // Closing the pane brings the form back to its minimum width.
            Assert.Equal(form.MinimumSize.Width, form.Width);
        }

        [Fact]
        public void Upload_OpensTheUploadForm_ThenTheOwnSetsAreReloaded()
        {
            Open(true);
            Contacts(0);
            R(4).Checked = true;
            Idle();
            Assert.Equal(2, Co(1).Items.Count);
            // While the upload form is open, a set is created through the service; null then
            // closes the form, after which the form reloads the account's own sets.
            answer = f =>
            {
                Assert.IsType<FriendlyFlickrUploadFrm>(f);
                FriendlyFlickr.Flickr().PhotosetsCreate("New set", "", "1002");
                return null;
            };
            // The upload button is on tab 2, which must be selected for PerformClick to act.
            Tab(2);
            Click(6);
            Assert.Contains("New set", Co(1).Items.Cast<PhotoSetInfo>().Select(s => s.Set.Title));
        }

        [Fact]
        public void ClearCache_RemovesCachedPicturesAndDetails()
        {
            Open(false);
            TagSearch("sunset");
            // The cache folder is the folder GetTempFilename puts files in; the search has filled
            // it with details files.
            string cache = Path.GetDirectoryName(FriendlyFlickr.GetTempFilename("x"));
            Assert.NotEmpty(Directory.GetFiles(cache, "*.xml"));
            answer = f => "Yes";
            Tab(2);
            // The confirmation is answered Yes, and afterwards no cached picture or details file
            // is left.
            Click(9);
            Assert.Equal("Resource_020", seen.Single());
            Assert.Empty(Directory.GetFiles(cache, "*.xml").Concat(Directory.GetFiles(cache, "*.jpg")));
        }

        [Fact]
        public void VersionCheck_AsksOnlyWhenTheVersionFileIsNewer()
        {
            Open(false);
            // The version file written by the constructor raises no prompt.
            Assert.Empty(seen);
            form.Close();
            // A higher version makes the next Open ask, and the prompt is answered No.
            SetVersionFile("99.0.0.0");
            answer = f => "No";
            Open(false);
            Assert.Equal("Resource_008", seen.Single());
        }

        [Fact]
        public void Options_AreRememberedBetweenRuns()
        {
            Open(false);
            R(2).Checked = true;
            T(1).Text = "anna_walks";
            Co(3).SelectedIndex = (int)PhotoSizeType.Large;
            Co(4).SelectedItem = "50";
            Cb(4).Checked = true;
            N(7).Value = 3;
            T(4).Text = "{title}";
            // Closing puts the options into the settings, Save writes them, and clearing
            // mySettings makes the next Open read them back from the file.
            form.Close();
            FriendlyFlickr.Settings.Save();
            typeof(FriendlyFlickr).GetField("mySettings", Any).SetValue(null, null);

            Open(false);
            Assert.True(R(2).Checked);
            Assert.Equal("anna_walks", T(1).Text);
            Assert.Equal((int)PhotoSizeType.Large, Co(3).SelectedIndex);
            Assert.Equal("50", Co(4).SelectedItem);
            Assert.True(Cb(4).Checked && !Cb(2).Checked);
            Assert.Equal(3, N(7).Value);
            Assert.Equal("{title}", T(4).Text);
        }

        /// <summary>
        /// A photo with short, fixed addresses, so the expected HTML can be written out in full;
        /// the &amp; in the title tests escaping, and a null info means there are no cached
        /// details.
        /// </summary>
        private FFPhoto Fixed(PhotoInfoFile info)
        {
            FFPhoto ff = new FFPhoto(new Photo
            {
                PhotoId = "7", Secret = "s", Title = "A & B", OwnerName = "anna", WebUrl = "http://photos.example/7", CleanTags = "x y",
                SquareThumbnailUrl = "u_s", ThumbnailUrl = "u_t", SmallUrl = "u_m", MediumUrl = "u", LargeUrl = "u_b", OriginalUrl = "u_o"
            });
            ff.PhotoInfo = info;
            return ff;
        }

        /// <summary>
        /// Fills the grid with only these photos, selects them all and builds the HTML at Medium
        /// size, so each img src is the Medium address u.
        /// </summary>
        private string Html(params FFPhoto[] photos)
        {
            PhotoFlow flow = F<PhotoFlow>("photoFlow1");
            flow.Clear();
            foreach (FFPhoto p in photos)
                flow.Add(p, DisplayType.AnyUser, null, null, null, null, null, null, null);
            flow.SelectAll();
            form.PerpareHtmlString(PhotoSizeType.Medium);
            return form.GetHtmlString();
        }

        [Fact]
        public void HtmlFormats_DefaultLayoutTemplateAndBBCode()
        {
            Open(false);
            // By default the output is a paragraph with a link opening in a new window around the
            // image, with the title HTML-escaped and a CRLF at the end.
            Assert.Equal("<p><a title='A &amp; B' href='http://photos.example/7'  target='_blank'><img src='u' border='0' alt='A &amp; B' /></a></p>\r\n", Html(Fixed(null)));

            Cb(2).Checked = true;
            Co(2).SelectedIndex = (int)Alignment.Right;
            T(2).Text = "pic";
            N(1).Value = 2;
            N(4).Value = 300;
            // With these settings the output gains the title and a BR before the link, right
            // alignment, class pic, border 2 and width 300, and it loses target='_blank'.
            Cb(1).Checked = Cb(8).Checked = true;
            Cb(10).Checked = false;
            Assert.Equal("<p>A &amp; B<BR><a title='A &amp; B' href='http://photos.example/7' ><img src='u'  align='right'   class='pic'  hspace='0' vspace='0' border='2' alt='A &amp; B'  width='300'  /></a></p>\r\n", Html(Fixed(null)));

            // The template: tags and sets come from the cached details, or the list's tags without them.
            Cb(3).Checked = true;
            T(4).Text = "{title}|{image}|{image_s}|{tags}|{tag2}|{tag3}|{sets}|{set2}|{descript}|{url}|{username}";
            // With no cached details the tags come from the listing's x y, so {tag2} is y, while
            // {tag3}, {sets}, {set2} and {descript} stay empty; {image_s} is the Small address
            // u_m.
            Assert.Equal("A &amp; B|u|u_m|x, y|y|||||http://photos.example/7|anna", Html(Fixed(null)));
            PhotoInfoFile info = new PhotoInfoFile("7_s_t.xml");
            info.Tag = "sea;;;sky";
            info.Set = "1[:::Parameter:::]S1[:::SetParameter:::]2[:::Parameter:::]S2";
            info.Description = "D";
            // Cached tags and sets take their place: {tags} becomes sea, sky, {sets} lists both
            // set titles and {set2} is the second set's title.
            Assert.Equal("A &amp; B|u|u_m|sea, sky|sky||S1, S2|S2|D|http://photos.example/7|anna", Html(Fixed(info)));

            Cb(4).Checked = true;
            Cb(5).Checked = Cb(7).Checked = Cb(9).Checked = true;
            N(7).Value = 4;
            // BBCode numbered from 4: each photo becomes a numbered title line followed by a url
            // and img pair and a blank line, and the title is not escaped.
            Assert.Equal("#4 A & B\r\n[url=http://photos.example/7][img]u[/img][/url]\r\n\r\n#5 A & B\r\n[url=http://photos.example/7][img]u[/img][/url]\r\n\r\n",
                Html(Fixed(null), Fixed(null)));
        }

        [Fact]
        public void ParserStrings_JoinAndPickTheSplitPieces()
        {
            // Empty pieces are dropped and the rest are joined with a comma and a space; null
            // gives an empty string.
            Assert.Equal("a, b, c", FriendlyFlickrInsertFrm.ParserString("a;b;;c", ";"));
            Assert.Equal("", FriendlyFlickrInsertFrm.ParserString(null, ";"));
            // Piece indexes count from 1, so 2 gives b; 0, and 4 for a text with three pieces,
            // give an empty string.
            Assert.Equal("b", FriendlyFlickrInsertFrm.GetParserString("a;b;c", ";", 2));
            Assert.Equal("", FriendlyFlickrInsertFrm.GetParserString("a;b;c", ";", 0));
            Assert.Equal("", FriendlyFlickrInsertFrm.GetParserString("a;b;c", ";", 4));
            // With a second separator each piece is split again and the part at the index kept,
            // counting from 0, so 1 is the value after =; if any piece lacks that part, the whole
            // result is empty.
            Assert.Equal("v1, v2", FriendlyFlickrInsertFrm.ParserString("k1=v1;k2=v2", ";", "=", 1));
            Assert.Equal("", FriendlyFlickrInsertFrm.ParserString("k1=v1;k2", ";", "=", 1));
            // The part index comes first and the piece index second: (1, 2) is the second piece's
            // value, while (2, 1) asks for a third part that the first piece does not have.
            Assert.Equal("v2", FriendlyFlickrInsertFrm.GetParserString("k1=v1;k2=v2", ";", "=", 1, 2));
            Assert.Equal("", FriendlyFlickrInsertFrm.GetParserString("k1=v1;k2=v2", ";", "=", 2, 1));
        }

        [Fact]
        public void Paging_StaysWithinTheFirstAndLastPage()
        {
            Open(false);
            TagSearch("sea");
            Assert.False(B(4).Enabled || B(5).Enabled);
            // With only one page both buttons are off, yet calling their handlers directly must
            // still leave page 1 and the same two results.
            Call("button4_Click", null, null);
            Idle();
            Call("button5_Click", null, null);
            Idle();
            Assert.Equal(1, F<int>("mySearchPage"));
            Assert.Equal("Page 1 of 1", Page());
            Assert.Equal(2, Items().Length);
        }

        [Fact]
        public void SearchSummary_NamesTheChosenScope()
        {
            Open(true);
            // label20's text, followed by + when button2 can run a search and - when it cannot.
            Func<string> summary = () => F<Label>("label20").Text + (B(2).Enabled ? "+" : "-");
            T(3).Text = "";
            // An empty tag text, or a user scope with no user entered yet, leaves the search off.
            Assert.Equal("Resource_023-", summary());
            T(3).Text = "sea";
            Assert.Equal("Resource_024+", summary());
            R(2).Checked = true;
            Assert.Equal("Resource_023-", summary());
            T(1).Text = "anna_walks";
            R(3).Checked = true;
            Assert.Equal("Resource_025+", summary());
            R(5).Checked = true;
            Assert.Equal("Resource_026+", summary());
            R(4).Checked = true;
            Idle();
            Assert.Equal("Resource_027+", summary());
            Contacts(2);
            R(6).Checked = true;
            Assert.Equal("Resource_028+", summary());
            Co(5).SelectedIndex = 1;
            Assert.Equal("Resource_029+", summary());
        }

        [Fact]
        public void OpenInTab_SaveWaitsUntilTheChosenSizeHasLoaded()
        {
            Open(false);
            TagSearch("sunset");
            Menu(Items()[0], "Open in a tab");
            BrowerPhotoFrm view = (BrowerPhotoFrm)F<TabControl>("tabControl1").SelectedTab.Controls[0];
            ComboBox sizes = (ComboBox)All(view).First(c => c.Name == "comboBox1");
            Button save = (Button)All(view).First(c => c.Name == "button1");
            Pump(() => sizes.Enabled);
            // Index 3 is Medium; the save button stays off until that size has loaded, and the
            // picture is then 400 pixels wide.
            sizes.SelectedIndex = 3;
            Assert.False(save.Enabled);
            Pump(() => sizes.Enabled);
            Assert.True(save.Enabled);
            Assert.Equal(400, ((PictureBox)All(view).First(c => c.Name == "pictureBox1")).Image.Width);
        }

        [Fact]
        public void OpenInTab_ThePhotoPageOfAPhotoWithoutItsDetails_OpensItsWebAddress()
        {
            Open(false);
            TagSearch("sunset");
            // The shell opens the address it is given: here the photo's address is a script that
            // notes it was opened.
            string page = Path.Combine(temp, "page"), opened = Path.Combine(temp, "opened");
            File.WriteAllText(page, "#!/bin/sh\ntouch '" + opened + "'\n");
            // chmod marks the script as executable so that the shell can run it.
            Process.Start("chmod", "+x '" + page + "'").WaitForExit();
            Photo listed = Items()[0].Photo;
            // A photo built with only a few fields and no cached details, whose web address is the
            // script.
            FFPhoto photo = new FFPhoto(new Photo { PhotoId = listed.PhotoId, Secret = listed.Secret, Title = listed.Title, WebUrl = page, SmallUrl = listed.SmallUrl });
            // Calls the handler that opens a photo tab directly, passing this photo.
            Call("photo_BrowerPictureEvent", photo);
            BrowerPhotoFrm view = (BrowerPhotoFrm)F<TabControl>("tabControl1").SelectedTab.Controls[0];
            PictureBox picture = (PictureBox)All(view).First(c => c.Name == "pictureBox1");
            picture.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "Open the photo page").PerformClick();
            // The file appearing shows that the photo's address was opened.
            Pump(() => File.Exists(opened));
        }
    }
}
