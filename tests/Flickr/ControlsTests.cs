/*
 * Checks two custom controls of the Flickr forms by reaching their private members through
 * reflection. The KML creator is asked to write one file as plain KML and then as zipped KMZ, and
 * the result is read back with XmlDocument and SharpZipLib. The editor pane gets a photo dropped
 * onto it, is edited through its text boxes and is saved. The test then reads the change back from
 * both the test store and the photo's cached details file. Both tests change the shared store and
 * the data folder's environment variable, so the class is in the FlickrStore collection, whose
 * tests xUnit does not run at the same time as one another.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Reflection;
using System.Xml;
using FlickrNet;
using ICSharpCode.SharpZipLib.Zip;
using WindowsLiveWriter.Friendly.Flickr;
using Xunit;

namespace Tests.Flickr
{
    /// <summary>Rules carried by the custom controls of the Flickr forms.</summary>
    [Collection("FlickrStore")]
    public class ControlsTests
    {
        /// <summary>
        /// Only private instance members match these flags, so a public or static field or method
        /// is not found and the lookup gives null.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// A misspelt field name makes GetField return null and the call then throws
        /// NullReferenceException; a wrong T throws InvalidCastException.
        /// </summary>
        private static T Field<T>(object control, string name)
        {
            return (T)control.GetType().GetField(name, Any).GetValue(control);
        }

        private static string NewFolder()
        {
            // The N format gives 32 hex digits with no dashes, so each call gets its own folder
            // and tests do not see one another's files.
            string dir = Path.Combine(Path.GetTempPath(), "ctl" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a blank 4x4 JPEG so the KMZ test has a real file to pack; its byte length is
        /// compared with the zip entry later.
        /// </summary>
        private static string NewJpeg(string dir, string name)
        {
            string file = Path.Combine(dir, name);
            using (Bitmap bm = new Bitmap(4, 4))
                bm.Save(file, ImageFormat.Jpeg);
            return file;
        }

        [Fact]
        public void KmlAndKmz_OnePlacemarkPerLocatedPhotoWithTemplateBalloon()
        {
            string dir = NewFolder();
            // The KMZ check looks for an entry of this same name under files/.
            string jpg = NewJpeg(dir, "9_s_m.jpg");
            string url = new Uri(jpg).AbsoluteUri;
            // Only this photo has Latitude and Longitude set; the other keeps the defaults, and
            // CreateFile returning 1 shows that it got no placemark.
            FFPhoto located = new FFPhoto(new Photo { PhotoId = "9", Title = "A & B", CleanTags = "x", Latitude = 25.5, Longitude = 121.25, MediumUrl = url });
            FFPhoto nowhere = new FFPhoto(new Photo { PhotoId = "8", Title = "none", CleanTags = "", MediumUrl = url });
            KmlFileCreator creator = new KmlFileCreator();
            // The Flickr template is expected in .kml output with the web address filled in, and
            // the hard-disk one in .kmz output with the packed copy's relative path.
            creator.KmzCreatorHtmlOnFlickr = "<b>{title}</b><img src=\"{image}\">";
            creator.KmzCreatorHtmlOnHardDisk = "<img src=\"{image}\">";
            MethodInfo create = typeof(KmlFileCreator).GetMethod("CreateFile", Any);
            // The same photos and size go to both calls; CreateFile takes the target path, the
            // photo array and the size, and it returns the number of placemarks written.
            object[] photos = { new FFPhoto[] { located, nowhere }, PhotoSizeType.Medium };

            string kml = Path.Combine(dir, "a.kml");
            Assert.Equal(1, create.Invoke(creator, new object[] { kml, photos[0], photos[1] }));
            XmlDocument doc = new XmlDocument();
            doc.Load(kml);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("k", "http://www.opengis.net/kml/2.2");
            // The name reads back as A & B once the XML is parsed.
            Assert.Equal("A & B", doc.SelectSingleNode("//k:Placemark/k:name", ns).InnerText);
            // KML gives coordinates as longitude, latitude, altitude, so 121.25 comes first and
            // the altitude is written as 0.
            Assert.Equal("121.25,25.5,0", doc.SelectSingleNode("//k:Placemark/k:Point/k:coordinates", ns).InnerText);
            // The description text still holds &amp; after parsing, so the title was HTML-escaped
            // when it was put into the template.
            Assert.Equal("<b>A &amp; B</b><img src=\"" + url + "\">", doc.SelectSingleNode("//k:Placemark/k:description", ns).InnerText);

            // A KMZ carries the picture and its balloon points at the copy inside.
            string kmz = Path.Combine(dir, "a.kmz");
            Assert.Equal(1, create.Invoke(creator, new object[] { kmz, photos[0], photos[1] }));
            using (ZipFile zip = new ZipFile(kmz))
            {
                // The KML inside the archive is the doc.kml entry, and its balloon sits in a CDATA
                // section, which is why the img tag appears unescaped there.
                using (StreamReader reader = new StreamReader(zip.GetInputStream(zip.GetEntry("doc.kml"))))
                    Assert.Contains("<![CDATA[<img src=\"files/9_s_m.jpg\">]]>", reader.ReadToEnd());
                // The entry's size equals that of the source JPEG, as a copy of that file would.
                Assert.Equal(new FileInfo(jpg).Length, zip.GetEntry("files/9_s_m.jpg").Size);
            }
        }

        [Fact]
        public void Editor_SavesTitleDescriptionAndTags_AQuotedTagKeepsItsSpace()
        {
            // Points the local application data folder at a fresh folder, so the settings and
            // cached details of this test go there.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
            string store = TestStore.Create();
            // With the test account's token set, the later calls to the service act as that
            // account.
            FriendlyFlickr.Token = TestStore.Token;
            // Searches the account's photos with all extras, so the photo comes with its secret
            // and update stamp; First throws if photo 1002 is not on the first page of 50.
            Photo photo = FriendlyFlickr.Flickr().PhotosSearch(new PhotoSearchOptions { UserId = TestStore.Account, Extras = PhotoSearchExtras.All, Page = 1, PerPage = 50 })
                .PhotoCollection.First(p => p.PhotoId == "1002");
            FFPhoto ff = new FFPhoto(photo);
            // Fills the cached details first; the last assertion reads the file named
            // id_secret_t.xml that this call writes.
            FriendlyFlickrInsertFrm.GetFilckrPhotoInfo(ff);
            using (Form form = new Form())
            {
                form.Size = new System.Drawing.Size(400, 600);
                EditorFrm editor = new EditorFrm();
                editor.Dock = DockStyle.Fill;
                form.Controls.Add(editor);
                // The form is shown so that the editor's controls are created before the handlers
                // run.
                form.Show();
                // Calls the private drop handler directly, with a DataObject wrapping an FFPhoto
                // array; the title box then showing the stored title shows that the drop was
                // taken.
                typeof(EditorFrm).GetMethod("EditorFrm_DragDrop", Any).Invoke(editor, new object[] { editor,
                    new DragEventArgs(new DataObject(new FFPhoto[] { ff }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
                Assert.Equal("City in the rain", Field<TextBox>(editor, "textBox1").Text);
                Field<TextBox>(editor, "textBox1").Text = "Rain";
                Field<TextBox>(editor, "textBox2").Text = "Wet";
                // The quoted words make one tag, so this text gives two tags: one, and two words.
                Field<TextBox>(editor, "textBox3").Text = "one \"two words\"";
                // The save must run here, inside the using block, before the form and the editor
                // are disposed.
                Field<Button>(editor, "button1").PerformClick();
            }
            XElement saved = TestStore.Find(store, "/store/photos/photo[@id='1002']");
            Assert.Equal("Rain", (string)saved.Attribute("title"));
            Assert.Equal("Wet", (string)saved.Attribute("description"));
            // The store keeps each tag as its own element, and the quoted tag keeps its inner
            // space.
            Assert.Equal(new[] { "one", "two words" }, saved.Elements("tag").Select(t => t.Value).ToArray());
            // The cached details get the new tags as well, joined with ;;; as the cache stores
            // them.
            Assert.Equal("one;;;two words", new PhotoInfoFile(photo.PhotoId + "_" + photo.Secret + "_t.xml").Tag);
        }
    }
}
