using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml;
using Priridor.LiveWriter.Picasa.ImageHandler;
using StandInWeb;
using WindowsLive.Writer.Api;
using WriterHost;
using Xunit;

namespace Tests.Picasa
{
    public class PicasaTests : IDisposable
    {
        /// <summary>
        /// A fresh Guid in "N" form gives each test instance its own folder, so tests never share
        /// files or see another test's uploads.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "picasa-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        private readonly string _album;
        /// <summary>
        /// Collects every status-bar text from Insert onward, so tests can assert on messages that
        /// were later overwritten.
        /// </summary>
        private readonly List<string> _status = new List<string>();
        private HostForm _host;
        private Control _editor;

        public PicasaTests()
        {
            // The server serves this tree: "ann" is the account and "Trip" the single album the
            // tests expect to see listed.
            _album = Path.Combine(_root, "picasa", "ann", "Trip");
            Directory.CreateDirectory(_album);
            // The tests expect "secret" to log in and "wrong" to be refused, so the trailing
            // newline here does not affect the password check.
            File.WriteAllText(Path.Combine(_root, "picasa", "ann", "password"), "secret\n");
            // One landscape and one portrait picture, so the thumbnail tests can check that the
            // long side is scaled in both directions.
            Picture(Path.Combine(_album, "a.jpg"), 400, 200);
            Picture(Path.Combine(_album, "b.jpg"), 200, 400);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new StandInServer(port, _root).Start();
            Environment.SetEnvironmentVariable("PICASA_SERVICE_URL", _server.BaseUrl);
        }

        public void Dispose()
        {
            // _host stays null in tests that never call Insert.
            if (_host != null) _host.Dispose();
            Environment.SetEnvironmentVariable("PICASA_SERVICE_URL", null);
            _server.Dispose();
            // The server is disposed before this recursive delete, which also removes albums and
            // files created by uploads.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Writes a solid teal JPEG of the given size; it is used for fixtures and for files added
        /// during a test.
        /// </summary>
        private static void Picture(string path, int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.Teal);
                bitmap.Save(path, ImageFormat.Jpeg);
            }
        }

        private static object Field(object o, string name)
        {
            // The loop climbs the base types because GetField with NonPublic does not return
            // private fields declared on a base class.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        private static void Call(object o, string method, params object[] args)
        {
            // Only non-public instance methods are looked up; an exception thrown by the handler
            // arrives wrapped in TargetInvocationException.
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants, and Single makes the test fail when the name matches no
            // control or more than one.
            return (T)parent.Controls.Find(name, true).Single();
        }

        // Runs open, which shows a modal form; drive works that form, which is then closed if still open.
        private static void Modal<T>(Action open, Action<T> drive, Func<T, bool> which = null) where T : Form
        {
            Exception failure = null;
            bool seen = false;
            // A WinForms timer ticks on the UI thread. ShowDialog in open runs a nested message
            // loop, so ticks keep firing while open is blocked.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // When which is not given, any open form of type T is accepted.
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(which ?? (f => true));
                    if (dialog == null) return;
                    // Stopping first keeps a later tick from driving the same dialog again while
                    // drive is still running.
                    timer.Stop();
                    seen = true;
                    // The exception is stored rather than thrown, because a throw inside the Tick
                    // handler would reach the message loop instead of the test.
                    try { drive(dialog); }
                    catch (Exception ex) { failure = ex; }
                    // Closing ends ShowDialog so open can return; it is skipped when drive has
                    // already closed the dialog.
                    if (dialog.Visible) dialog.Close();
                };
                timer.Start();
                open();
            }
            // Rethrows the stored exception with its original stack trace.
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
            // Fails when open returned before any tick found a matching form.
            Assert.True(seen, typeof(T).Name + " was not shown");
        }

        // Inserts "Picasa Link" through the host as a user would and keeps its side editor.
        private void Insert()
        {
            // The host is given the plugin assembly's path to load.
            _host = new HostForm(new[] { typeof(PicasaImagePlugin).Assembly.Location });
            _host.Show();
            ((ToolStripStatusLabel)Field(_host, "_status")).TextChanged += delegate(object s, EventArgs e) { _status.Add(((ToolStripItem)s).Text); };
            ToolStripMenuItem insert = (ToolStripMenuItem)Field(_host, "_insert");
            insert.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Picasa Link").PerformClick();
            // The side panel must hold exactly one control, the plugin's editor, which later
            // helpers search by control name.
            _editor = ((Control)Field(_host, "_side")).Controls.Cast<Control>().Single();
        }

        private string Post { get { return ((TextBox)Field(_host, "_post")).Text; } }

        private ComboBox Albums { get { return Find<ComboBox>(_editor, "comboBoxAlbum"); } }

        private Panel Images { get { return Find<Panel>(_editor, "panelImages"); } }

        private void Login(string user, string password)
        {
            Find<TextBox>(_editor, "textBoxAccount").Text = user;
            Find<TextBox>(_editor, "textBoxPassword").Text = password;
            Find<Button>(_editor, "buttonConnect").PerformClick();
        }

        private void ChooseAlbum(string name)
        {
            // Setting SelectedItem is what loads the album's photos into panelImages, which the
            // tests then inspect.
            Albums.SelectedItem = Albums.Items.Cast<PicasaAlbum>().Single(a => a.AlbumName == name);
        }

        private void InsertImage(string name, Action<ImageDialog> drive)
        {
            // Each photo has a Button whose Tag is its PicasaImage; the button is matched on
            // Title.
            Button insert = Images.Controls.OfType<Button>().Single(b => ((PicasaImage)b.Tag).Title == name);
            // Calls the editor's private click handler with that button as sender; the handler
            // opens ImageDialog modally.
            Modal(() => Call(_editor, "button_Click", insert, EventArgs.Empty), drive);
        }

        private static void Done(ImageDialog dialog)
        {
            // Invokes the dialog's private Done handler directly instead of clicking the button.
            Call(dialog, "buttonDone_Click", dialog, EventArgs.Empty);
        }

        private ISmartContent Content { get { return ((SmartContentEditor)_editor).SelectedContent; } }

        [Fact]
        public void LogsInRefusesAWrongPasswordAndLogsOut()
        {
            Insert();
            Assert.IsType<ImageControlEditor>(_editor);
            Assert.Contains("Picasa Content", Post);
            Assert.NotNull(Find<Button>(_editor, "buttonHelp").Image);

            string refusal = null;
            // The refusal appears in a message box whose type name contains "MessageBox". Its text
            // is read from the first private string field that mentions "wrong".
            Modal<Form>(() => Login("ann", "wrong"), box =>
                refusal = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).FirstOrDefault(t => t != null && t.Contains("wrong")),
                box => box.GetType().Name.Contains("MessageBox"));
            Assert.Equal("Username and password wrong", refusal);
            Assert.Contains("An error occurred", _status);
            Assert.False(Albums.Enabled);

            Login("ann", "secret");
            Assert.Equal("&Logout", Find<Button>(_editor, "buttonConnect").Text);
            Assert.True(Albums.Enabled);
            Assert.Equal(new[] { "Trip" }, Albums.Items.Cast<PicasaAlbum>().Select(a => a.AlbumName));

            // A second click on the connect button logs out, which empties the album list and
            // restores the button label.
            Find<Button>(_editor, "buttonConnect").PerformClick();
            Assert.Empty(Albums.Items);
            Assert.Equal("&Log in", Find<Button>(_editor, "buttonConnect").Text);

            Login("ann", "secret");
            ChooseAlbum("Trip");
            InsertImage("a.jpg", Done);
            // Inserting without changing any settings uses the 72-pixel size in the image path.
            Assert.Contains("Trip/s72/a.jpg", Post);
        }

        [Fact]
        public void ChoosingAnAlbumShowsItsPhotosAndRefreshReloadsThem()
        {
            Insert();
            Login("ann", "secret");
            ChooseAlbum("Trip");
            PictureBox[] boxes = Images.Controls.OfType<PictureBox>().ToArray();
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, boxes.Select(b => ((PicasaImage)b.Tag).Title));
            // The long side becomes 72 and the short side keeps the ratio: 400x200 gives 72x36
            // because 200*72/400 = 36, and 200x400 gives 36x72.
            Assert.Equal(new[] { new Size(72, 36), new Size(36, 72) }, boxes.Select(b => b.Size));
            Assert.Equal(2, Images.Controls.OfType<Button>().Count(b => b.Image != null));
            // The progress message counts loaded images as current/total.
            Assert.Contains("Getting images (2/2)...Please wait", _status);

            // c.jpg is added after the album has loaded, so only a refetch by Refresh can show a
            // third picture.
            Picture(Path.Combine(_album, "c.jpg"), 50, 50);
            Find<Button>(_editor, "buttonRefresh").PerformClick();
            Assert.Equal(3, Images.Controls.OfType<PictureBox>().Count());
        }

        [Fact]
        public void InsertsAPhotoWithALinkAndPublishesItsLayout()
        {
            Insert();
            Login("ann", "secret");
            ChooseAlbum("Trip");
            InsertImage("a.jpg", dialog =>
            {
                // A preview of 144 with a link to 400: a.jpg is 400x200, so the img gets width 144
                // and height 144*200/400 = 72.
                Find<ComboBox>(dialog, "comboBoxPreviewResolution").SelectedItem = 144;
                Find<ComboBox>(dialog, "comboBoxLinkResolution").SelectedItem = 400;
                Find<RadioButton>(dialog, "radioButtonLinkPicture").Checked = true;
                Find<ComboBox>(dialog, "comboBoxWrapping").SelectedItem = "left";
                // Margin index 1 selects custom margins; top 5 and right 10 show up in the CSS
                // margin order top, right, bottom, left.
                Find<ComboBox>(dialog, "comboBoxMargins").SelectedIndex = 1;
                Find<NumericUpDown>(dialog, "numericTop").Value = 5;
                Find<NumericUpDown>(dialog, "numericRight").Value = 10;
                Done(dialog);
            });
            string trip = _server.BaseUrl + "picasa/ann/Trip/";
            string html = "<a href=\"" + trip + "s400/a.jpg\" atomicselection=\"true\"><img style=\"border-right: 2px; border-top: 2px; border-left: 2px; border-bottom: 2px\" height=\"72\" src=\"" + trip + "s144/a.jpg\" width=\"144\" align=\"left\"></a>";
            Assert.Contains("<div style=\"float: left; margin: 5px 10px 0px 0px\"><p>" + html, Post);
            Assert.DoesNotContain("Picasa Content", Post);
            // The photo shown in the panel keeps inline wrapping and zero margins. The dialog's
            // layout goes into Content.Layout, checked next, and not back into the listed image.
            PicasaImage shown = (PicasaImage)Images.Controls.OfType<Button>().First().Tag;
            Assert.Equal(PicasaImage.TextWrapping.CONST_INLINE, shown.Wrapping.Setting);
            Assert.Equal(0, shown.Margin.Top);
            Assert.Equal(Alignment.Left, Content.Layout.Alignment);
            Assert.Equal(new[] { 5, 10, 0, 0 }, new[] { Content.Layout.TopMargin, Content.Layout.RightMargin, Content.Layout.BottomMargin, Content.Layout.LeftMargin });
            // Proxy is set to null so that the loopback request skips the system proxy; the server
            // returns a real 144x72 resize.
            using (Image served = Image.FromStream(new WebClient { Proxy = null }.OpenRead(trip + "s144/a.jpg")))
                Assert.Equal(new Size(144, 72), served.Size);
        }

        [Fact]
        public void InsertsTheAlbumSlideshowAndEditsItAgain()
        {
            Insert();
            Login("ann", "secret");
            ChooseAlbum("Trip");
            PicasaAlbum album = (PicasaAlbum)Albums.SelectedItem;
            InsertImage("b.jpg", dialog =>
            {
                Find<RadioButton>(dialog, "radioButtonSlideshow").Checked = true;
                Find<ComboBox>(dialog, "comboBoxPreviewResolution").SelectedItem = 400;
                Done(dialog);
            });
            // The slideshow choice is stored in the content's property bag, where the Edit button
            // can read it back.
            Assert.Equal(ImageDialog.DialogSettings.SlideshowPreview, new InformationBag(Content.Properties).SelectedSettings);
            // The height of 267 does not follow b.jpg's 1:2 shape, so the slideshow frame has a
            // size of its own.
            Assert.Contains("width=\"400\" height=\"267\"", Post);
            // The embed carries the album feed path URL-encoded, with the album id and authkey.
            Assert.Contains("user%2Fann%2Falbumid%2F" + album.AlbumID + "%3Fkind%3Dphoto%26alt%3Drss%26authkey%3D" + album.Authkey + "\"", Post);
            Assert.StartsWith(_server.BaseUrl + "picasa/ann/Trip?authkey=", album.AlbumLink);

            bool slideshow = false;
            // Edit reopens the dialog from the stored properties; slideshow is captured before the
            // choices are changed.
            Modal<ImageDialog>(() => Find<Button>(_editor, "buttonEdit").PerformClick(), dialog =>
            {
                slideshow = Find<RadioButton>(dialog, "radioButtonSlideshow").Checked;
                Find<RadioButton>(dialog, "radioButtonImage").Checked = true;
                Find<RadioButton>(dialog, "radioButtonLinkDisabled").Checked = true;
                Find<ComboBox>(dialog, "comboBoxWrapping").SelectedItem = "right";
                Done(dialog);
            });
            Assert.True(slideshow);
            // A preview size of 400 bounds the long side: b.jpg, at 200x400, stays 200 wide and
            // 400 high. With linking disabled the img has no anchor, and no embed is left.
            Assert.Contains("<div style=\"float: right; margin: 0px 0px 0px 0px\"><p><img style=\"border-right: 2px; border-top: 2px; border-left: 2px; border-bottom: 2px\" height=\"400\" src=\"" + _server.BaseUrl + "picasa/ann/Trip/s400/b.jpg\" width=\"200\" align=\"right\"></p>", Post);
            Assert.DoesNotContain("<embed", Post);
        }

        [Fact]
        public void PublishingTakesAlignmentAndMarginsFromTheStoredImage()
        {
            // Publishing is tested without the UI, so the image and properties are built by hand.
            PicasaImage image = new PicasaImage();
            image.Wrapping.Setting = PicasaImage.TextWrapping.CONST_INLINE;
            image.Margin.Bottom = 7;
            SmartContent content = new SmartContent();
            content.Layout.Alignment = Alignment.Right;
            InformationBag bag = new InformationBag(content.Properties);
            bag.Message = "<p>photo</p>";
            // Serialize is non-public, so it is invoked through reflection; its string becomes the
            // bag's stored image.
            bag.Image = (string)typeof(PicasaImage).GetMethod("Serialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(image, null);
            // The stored message comes back as the HTML unchanged, while the layout is rewritten
            // from the image: inline wrapping clears the Right alignment and copies the bottom
            // margin of 7.
            Assert.Equal("<p>photo</p>", new PicasaImagePlugin().GeneratePublishHtml(content, new PublishingContext()));
            Assert.Equal(Alignment.None, content.Layout.Alignment);
            Assert.Equal(7, content.Layout.BottomMargin);

            // Reserializing with right wrapping puts Right back on the same content.
            image.Wrapping.Setting = PicasaImage.TextWrapping.CONST_RIGHT;
            bag.Image = (string)typeof(PicasaImage).GetMethod("Serialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(image, null);
            new PicasaImagePlugin().GeneratePublishHtml(content, new PublishingContext());
            Assert.Equal(Alignment.Right, content.Layout.Alignment);
        }

        [Fact]
        public void CopiesAnImageThatHasNoPicture()
        {
            // An image built without a picture: the clone keeps ImageItem null and still carries
            // Title and Wrapping.
            PicasaImage image = new PicasaImage { ImageID = 3, Title = "a.jpg", UrlFormat = "http://h/s{0}/a.jpg" };
            image.Wrapping.Setting = PicasaImage.TextWrapping.CONST_RIGHT;
            PicasaImage copy = (PicasaImage)image.Clone();
            Assert.Null(copy.ImageItem);
            Assert.Equal("a.jpg", copy.Title);
            Assert.Equal(PicasaImage.TextWrapping.CONST_RIGHT, copy.Wrapping.Setting);
        }

        [Fact]
        public void UploadsPicturesIntoANewAlbumAndShowsEachFailure()
        {
            Insert();
            Login("ann", "secret");
            // gone.jpg is added to the form and then deleted before the upload, so it is the file
            // that fails.
            string[] files = { Path.Combine(_root, "x.jpg"), Path.Combine(_root, "y.jpg"), Path.Combine(_root, "gone.jpg") };
            Picture(files[0], 60, 40);
            Picture(files[1], 40, 60);
            Picture(files[2], 40, 40);
            string log = null;
            Modal<UploadForm>(() => Find<Button>(_editor, "buttonUpload").PerformClick(), form =>
            {
                // The string array is wrapped in an object array because, passed directly, it
                // would fill the params array itself and make three arguments.
                Call(form, "AddImages", new object[] { files });
                File.Delete(files[2]);
                Find<CheckBox>(form, "checkBoxNewAlbum").Checked = true;
                Find<TextBox>(form, "textBoxNewAlbum").Text = "New one";
                Find<Button>(form, "buttonUpload").PerformClick();
                log = Find<TextBox>(form, "textBoxLog").Text;
            });
            Assert.Contains("x.jpg (1 KB) uploaded to New one", log);
            Assert.Contains("y.jpg (1 KB) uploaded to New one", log);
            // gone.jpg no longer exists at upload time, so its reported size was recorded when it
            // was added.
            Assert.Contains("gone.jpg (1 KB) failed", log);
            // After the upload the editor's list holds the new album, first, together with Trip.
            Assert.Equal(new[] { "New one", "Trip" }, Albums.Items.Cast<PicasaAlbum>().Select(a => a.AlbumName));
            ChooseAlbum("New one");
            Assert.Equal(new[] { "x.jpg", "y.jpg" }, Images.Controls.OfType<PictureBox>().Select(b => ((PicasaImage)b.Tag).Title));
            // The stored upload matches the source file byte for byte.
            Assert.Equal(File.ReadAllBytes(files[0]), File.ReadAllBytes(Path.Combine(_root, "picasa", "ann", "New one", "x.jpg")));
        }

        [Fact]
        public void UploadsAPictureWhoseNameHoldsAnAmpersand()
        {
            // The connector is used directly: Connect logs in, and GetAlbums fills
            // Settings.Albums, whose first entry is Trip.
            PicasaFeedConnector con = new PicasaFeedConnector();
            Assert.True(con.Connect("ann", "secret"));
            con.GetAlbums();
            Uri trip = new Uri(_server.BaseUrl + "data/feed/api/user/ann/albumid/" + ((PicasaAlbum)con.Settings.Albums[0]).AlbumID);
            string reply;
            // The ampersand in the file name must survive the multipart request; the server's
            // reply is used as the failure message.
            Assert.True(PicasaFeedConnector.MakeMultipartWebRequest(trip, File.ReadAllBytes(Path.Combine(_album, "a.jpg")), con.Settings.AuthToken, "Tom & Jerry.jpg", out reply), reply);
            Assert.True(File.Exists(Path.Combine(_album, "Tom & Jerry.jpg")));
        }

        /// <summary>
        /// Records each path the plugin asks about and reports it as bypassed, so requests still go
        /// straight to the server.
        /// </summary>
        private class Proxy : IWebProxy
        {
            public readonly List<string> Asked = new List<string>();
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) { return destination; }
            public bool IsBypassed(Uri host) { Asked.Add(host.AbsolutePath); return true; }
        }

        [Fact]
        public void LogsInAndListsAlbumsThroughTheWritersProxy()
        {
            Proxy proxy = new Proxy();
            // WriterProxy is static, so the finally block resets it to keep it out of other tests.
            PluginHttpRequest.WriterProxy = proxy;
            try
            {
                Insert();
                Login("ann", "secret");
            }
            finally { PluginHttpRequest.WriterProxy = null; }
            Assert.Contains("/accounts/ClientLogin", proxy.Asked);
            Assert.Contains("/data/feed/api/user/ann", proxy.Asked);
        }

        [Fact]
        public void HelpTellsHowToUseTheEditor()
        {
            Insert();
            string help = null;
            // Reads the help text while the dialog is open; Modal closes the dialog afterwards.
            Modal<HelpDialog>(() => Find<Button>(_editor, "buttonHelp").PerformClick(), dialog => help = Find<TextBox>(dialog, "textBoxHelp").Text);
            Assert.Contains("Log in", help);
        }

        [Fact]
        public void AlbumFeedRules()
        {
            // Entry C has no gphoto:name, so it yields no album; only A and B are expected.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<feed xmlns='http://www.w3.org/2005/Atom' xmlns:gphoto='http://schemas.google.com/photos/2007'>"
                + "<entry><gphoto:id>5</gphoto:id><gphoto:name>A</gphoto:name><link href='http://h/A?authkey=K0' rel='alternate'/></entry>"
                + "<entry><gphoto:id>6</gphoto:id><gphoto:name>B</gphoto:name><link rel='self' href='http://h/self'/><link rel='alternate' href='http://h/B?authkey=K1'/></entry>"
                + "<entry><gphoto:id>7</gphoto:id><link rel='alternate' href='http://h/C'/></entry></feed>");
            PicasaAlbum[] albums = GFeedParser.ParseAlbums(doc, "ann").Cast<PicasaAlbum>().ToArray();
            Assert.Equal(new[] { "A", "B" }, albums.Select(a => a.AlbumName));
            // A's alternate link, written with href before rel, yields no AlbumLink, while B's
            // alternate link is chosen over its self link and supplies the authkey K1.
            Assert.Null(albums[0].AlbumLink);
            Assert.Equal("http://h/B?authkey=K1", albums[1].AlbumLink);
            Assert.Equal("K1", albums[1].Authkey);
            // The embedded HTML encodes the feed path user/ann/albumid/6? with percent escapes.
            Assert.Contains("user%2Fann%2Falbumid%2F6%3F", albums[1].GetEmbeddedHtml(10, 20));
            albums[1].Images = new ArrayList { new PicasaImage { ImageID = 9 } };
            Assert.Equal("http://h/B/photo?authkey=K1#s9", albums[1].AlbumSlideshowLink);
        }

        [Fact]
        public void PhotoFeedRules()
        {
            // Entry 4 lacks a title and a size, and Single expects only entry 3 to become an
            // image.
            string url = _server.BaseUrl + "picasa/ann/Trip/a.jpg";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<feed xmlns='http://www.w3.org/2005/Atom' xmlns:gphoto='http://schemas.google.com/photos/2007' xmlns:media='http://search.yahoo.com/mrss/'>"
                + "<entry><gphoto:id>3</gphoto:id><gphoto:width>400</gphoto:width><gphoto:height>200</gphoto:height><media:group><media:title>a</media:title><media:content url='" + url + "'/></media:group></entry>"
                + "<entry><gphoto:id>4</gphoto:id><media:group><media:content url='" + url + "'/></media:group></entry></feed>");
            List<string> progress = new List<string>();
            // ImageLoading is a static event, so the handler is removed in finally; progress still
            // counts both entries, giving 1/2 and 2/2.
            EventHandler handler = delegate(object s, EventArgs e) { ImageLoadingEventArgs a = (ImageLoadingEventArgs)e; progress.Add(a.CurrentIndex + "/" + a.MaxIndex); };
            GFeedParser.ImageLoading += handler;
            try
            {
                PicasaImage image = GFeedParser.ParseImages(doc).Cast<PicasaImage>().Single();
                // The size segment s{0} is inserted before the file name, and the thumbnail fills
                // it with 72.
                Assert.Equal(_server.BaseUrl + "picasa/ann/Trip/s{0}/a.jpg", image.UrlFormat);
                Assert.Equal(_server.BaseUrl + "picasa/ann/Trip/s72/a.jpg", image.ThumbnailURL);
                // ImageItem is the thumbnail fetched from the server: 72x36 for the 400x200 a.jpg.
                Assert.Equal(new Size(72, 36), image.ImageItem.Size);
                Assert.Equal(new[] { 400, 200 }, new[] { image.OriginalWidth, image.OriginalHeight });
            }
            finally { GFeedParser.ImageLoading -= handler; }
            Assert.Equal(new[] { "1/2", "2/2" }, progress);
        }
    }
}
