/*
 * Tests the plug-in's core without the Insert form's search UI. The details of a photo are fetched
 * once and then cached in a file per photo and secret, and the cache is reused while the listing's
 * update stamp matches. A cached file of an older format is brought up to version 3. A GPX track
 * answers a time with the nearest point, GPS values convert between decimal degrees and degrees,
 * minutes and seconds, and CreateContent returns the dialog's HTML or leaves the content alone.
 * xUnit builds a new instance for each test, so the constructor gives each test its own data
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml.Linq;
using FlickrNet;
using WindowsLiveWriter.Friendly.Flickr;
using Xunit;

namespace Tests.Flickr
{
    /// <summary>The plug-in's start, the photo details cache, GPX tracks and GPS conversions.</summary>
    public class CoreTests
    {
        public CoreTests()
        {
            // The cache and the settings live under the local application data folder; keep them out of the user's.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "core" + Guid.NewGuid().ToString("N")));
        }

        // Photo 1001 as a search lists it: public, located, in two sets.
        private static Photo Photo1001()
        {
            // The search sets no user id; First throws if photo 1001 is not on the first page of
            // 50.
            return FriendlyFlickr.Flickr().PhotosSearch(new PhotoSearchOptions { Extras = PhotoSearchExtras.All, Page = 1, PerPage = 50 })
                .PhotoCollection.First(p => p.PhotoId == "1001");
        }

        // Changes the stored photo's description without touching its last-update stamp.
        private static void SetDescriptionQuietly(string store, string photoId, string text)
        {
            // Edits store.xml directly, so the service returns the new text while the photo's
            // update stamp stays the same; this lets the test tell a cache hit from a fresh fetch.
            string file = Path.Combine(store, "store.xml");
            XDocument doc = XDocument.Load(file);
            doc.Root.Element("photos").Elements("photo").First(p => (string)p.Attribute("id") == photoId).SetAttributeValue("description", text);
            doc.Save(file);
        }

        [Fact]
        public void GetFilckrPhotoInfo_FillsTheCacheAndReusesItWhileTheStampIsUnchanged()
        {
            string store = TestStore.Create();
            Photo photo = Photo1001();
            // The store holds the text first before the first fetch, so the cache is filled with
            // first.
            SetDescriptionQuietly(store, photo.PhotoId, "first");

            FFPhoto ff = new FFPhoto(photo);
            FriendlyFlickrInsertFrm.GetFilckrPhotoInfo(ff);
            // A fresh fetch writes format version 3, the same version the migration test expects.
            Assert.Equal(3, ff.PhotoInfo.Version);
            Assert.Equal("first", ff.PhotoInfo.Description);
            // The cached stamp is the listing's lastupdate_raw; later calls compare it with the
            // listing's stamp to choose between the cache and a fetch.
            Assert.Equal(photo.lastupdate_raw, ff.PhotoInfo.lastupdate_raw);
            Assert.Equal(photo.SquareThumbnailUrl, ff.SquareThumbnailUrl);
            Assert.NotEqual("", ff.PhotoInfo.Latitude);
            // The details file is named id_secret_t.xml and sits where GetTempFilename puts cache
            // files.
            Assert.True(File.Exists(FriendlyFlickr.GetTempFilename(photo.PhotoId + "_" + photo.Secret + "_t.xml")));

            // Same stamp: the cached details are read back, not fetched again.
            SetDescriptionQuietly(store, photo.PhotoId, "second");
            FFPhoto again = new FFPhoto(photo);
            FriendlyFlickrInsertFrm.GetFilckrPhotoInfo(again);
            Assert.Equal("first", again.PhotoInfo.Description);

            // A new stamp refreshes them.
            photo.lastupdate_raw = photo.lastupdate_raw + "1";
            FFPhoto changed = new FFPhoto(photo);
            FriendlyFlickrInsertFrm.GetFilckrPhotoInfo(changed);
            Assert.Equal("second", changed.PhotoInfo.Description);
        }

        [Fact]
        public void PhotoInfoFile_AnOldVersionIsMigratedStepByStep()
        {
            TestStore.Create();
            Photo photo = Photo1001();
            string name = photo.PhotoId + "_" + photo.Secret + "_t.xml";
            // This file has no Version element, holds only a title and an altitude, and carries
            // the listing's own stamp.
            File.WriteAllText(FriendlyFlickr.GetTempFilename(name),
                "<PhotoInfo><lastupdate_raw>" + photo.lastupdate_raw + "</lastupdate_raw><Title>old</Title><Altitude>None</Altitude></PhotoInfo>");

            FFPhoto ff = new FFPhoto(photo);
            FriendlyFlickrInsertFrm.GetFilckrPhotoInfo(ff);

            // Since the stamp still matches, the title, location, square address, public flag and
            // sets found in the file afterwards come from bringing it to version 3, not from a
            // change of stamp.
            PhotoInfoFile saved = new PhotoInfoFile(name);
            Assert.Equal(3, saved.Version);
            Assert.Equal(photo.Title, saved.Title);
            Assert.Equal(photo.Latitude.ToString(), saved.Latitude);
            Assert.Equal(photo.SquareThumbnailUrl, saved.SquareUrl);
            Assert.Equal(photo.IsPublic, saved.Public);
            // Each set is written as id, [:::Parameter:::], title, and the pairs are joined by
            // [:::SetParameter:::]; photo 1001 is in sets 5001 and 5002.
            Assert.Equal("5001[:::Parameter:::]Summer 2008[:::SetParameter:::]5002[:::Parameter:::]Hiking", saved.Set);
        }

        [Fact]
        public void GpxAdapters_GivesTheNearestPointInsideTheTrackAndNothingOutside()
        {
            string gpx = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gpx");
            // Two track points ten minutes apart; the second has a negative longitude and a
            // fractional elevation, so the test also checks that the sign and the decimals survive
            // parsing.
            File.WriteAllText(gpx, "<gpx xmlns=\"http://www.topografix.com/GPX/1/1\"><trk><trkseg>"
                + "<trkpt lat=\"25.5\" lon=\"121.25\"><ele>10</ele><time>2020-05-01T10:00:00Z</time></trkpt>"
                + "<trkpt lat=\"25.6\" lon=\"-121.5\"><ele>20.5</ele><time>2020-05-01T10:10:00Z</time></trkpt>"
                + "</trkseg></trk></gpx>");
            GpxAdapters track = new GpxAdapters(gpx);

            GpsData data = new GpsData();
            // 10:07 is three minutes from the second point and seven from the first, so the second
            // point's values are given.
            Assert.True(track.FindGpsData(new DateTime(2020, 5, 1, 10, 7, 0, DateTimeKind.Utc), ref data));
            Assert.Equal(25.6f, data.Latitude);
            Assert.Equal(-121.5f, data.Longitude);
            Assert.Equal(20.5f, data.Altitude);
            // 10:02 is two minutes from the first point, so the same data variable now takes the
            // first point's values.
            Assert.True(track.FindGpsData(new DateTime(2020, 5, 1, 10, 2, 0, DateTimeKind.Utc), ref data));
            Assert.Equal(25.5f, data.Latitude);

            GpsData outside = new GpsData();
            // One second before the first point and one second after the last both fall outside
            // the track, and both give false.
            Assert.False(track.FindGpsData(new DateTime(2020, 5, 1, 9, 59, 59, DateTimeKind.Utc), ref outside));
            Assert.False(track.FindGpsData(new DateTime(2020, 5, 1, 10, 10, 1, DateTimeKind.Utc), ref outside));
            // A miss leaves the passed data untouched, here still all zero.
            Assert.Equal(0f, outside.Latitude);
        }

        [Fact]
        public void GpsConverter_ConvertsBothWaysKeepsTheSignAndRejectsMalformedText()
        {
            float d = 0, m = 0, s = 0, dd = 0;
            int sign = 0;
            // -12.5125 gives 0.5125 × 60 = 30.75, so 30 minutes, and 0.75 × 60 = 45 seconds; d, m
            // and s hold the magnitude, and the negative sign comes back as sign 1.
            GpsConverter.DecimalDegreesToDegreesMinutesSeconds(-12.5125f, ref d, ref m, ref s, ref sign);
            Assert.Equal(new[] { 12f, 30f }, new[] { d, m });
            // The seconds are compared to 2 decimals, because the float steps leave a small error.
            Assert.Equal(45f, s, 2);
            Assert.Equal(1, sign);

            // 12 + 30/60 + 45/3600 = 12.5125, and sign 1 makes it negative while sign 0 keeps it
            // positive.
            GpsConverter.DegreesMinutesSecondsToDecimalDegrees(12, 30, 45, 1, ref dd);
            Assert.Equal(-12.5125f, dd, 4);
            GpsConverter.DegreesMinutesSecondsToDecimalDegrees(12, 30, 45, 0, ref dd);
            Assert.Equal(12.5125f, dd, 4);

            // The text the parser expects is degrees, a double quote, minutes, an apostrophe,
            // seconds and a trailing NUL; text with spaces gives false, while pieces that are not
            // numbers throw FormatException.
            Assert.True(GpsConverter.ParserGps("12\"30'45.5\0", ref d, ref m, ref s));
            Assert.Equal(new[] { 12f, 30f, 45.5f }, new[] { d, m, s });
            Assert.False(GpsConverter.ParserGps("12 30 45", ref d, ref m, ref s));
            Assert.Throws<FormatException>(() => GpsConverter.ParserGps("a\"b'c", ref d, ref m, ref s));
        }

        // Runs CreateContent; once the dialog shows, drive(dialog) works it, and a failure closes it.
        private static DialogResult ShowPlugin(ref string content, Action<FriendlyFlickrInsertFrm> drive)
        {
            // Holds an exception thrown while the dialog is being worked, so it can be thrown
            // again after CreateContent has returned.
            Exception failure = null;
            using (Timer timer = new Timer { Interval = 200 })
            {
                // CreateContent does not return until its dialog closes, so the dialog is worked
                // from this tick, which runs from the message loop while the dialog is open; the
                // timer stops at the first tick that finds the dialog visible.
                timer.Tick += delegate
                {
                    FriendlyFlickrInsertFrm dialog = Application.OpenForms.OfType<FriendlyFlickrInsertFrm>().FirstOrDefault();
                    if (dialog == null || !dialog.Visible) return;
                    timer.Stop();
                    try { drive(dialog); }
                    catch (Exception ex) { failure = ex; dialog.DialogResult = DialogResult.Abort; }
                };
                timer.Start();
                // The owner passed is null; the tick finds the dialog through
                // Application.OpenForms instead.
                DialogResult result = new FriendlyFlickrPlugin().CreateContent(null, ref content);
                // ExceptionDispatchInfo throws the exception again with its original stack trace,
                // so an assertion that fails inside drive fails the test at that point.
                if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
                return result;
            }
        }

        [Fact]
        public void Plugin_GivesTheFormsHtmlOnOkAndLeavesContentOnCancel()
        {
            // The version check reads a local file address given by this variable.
            Environment.SetEnvironmentVariable("FRIENDLY_FLICKR_VERSION_URL", new Uri(Path.Combine(Path.GetTempPath(), "none.txt")).AbsoluteUri);
            // With layout, advanced layout and BBCode off, the output is the plain form of a
            // paragraph, a link and an image, which the assertions expect.
            FriendlyFlickr.Settings.EnableLayout = FriendlyFlickr.Settings.EnableAdvanceLayout = FriendlyFlickr.Settings.EnableBBCode = false;
            // Earlier tests may leave the summary list chosen; the photo goes into the grid.
            FriendlyFlickr.Settings.SearchSummaryList = false;
            string content = "before";
            // Closing without pressing Insert returns Cancel, and the ref content keeps the text
            // that was passed in.
            Assert.Equal(DialogResult.Cancel, ShowPlugin(ref content, dialog => dialog.Close()));
            Assert.Equal("before", content);

            string url = "file:///tmp/7_m.jpg";
            // Every size address is the same local file, so the img src is known whatever size the
            // settings choose.
            Photo photo = new Photo { PhotoId = "7", Title = "Sea", WebUrl = "http://photos.example/7",
                SquareThumbnailUrl = url, ThumbnailUrl = url, SmallUrl = url, MediumUrl = url, LargeUrl = url, OriginalUrl = url };
            Assert.Equal(DialogResult.OK, ShowPlugin(ref content, dialog =>
            {
                PhotoFlow flow = (PhotoFlow)typeof(FriendlyFlickrInsertFrm).GetField("photoFlow1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                // Puts the photo straight into the grid, with no search.
                flow.Add(new FFPhoto(photo), DisplayType.AnyUser, null, null, null, null, null, null, null);
                flow.SelectAll();
                // The Insert button's handler, as a click runs it.
                object insert = typeof(FriendlyFlickrInsertFrm).GetField("button1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                typeof(FriendlyFlickrInsertFrm).GetMethod("button1_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { insert, EventArgs.Empty });
            }));
            Assert.StartsWith("<p><a title='Sea' href='http://photos.example/7'", content);
            Assert.Contains("<img src='" + url + "'", content);
            // The options the form put into the settings as it closed were saved.
            Assert.True(File.Exists(FriendlyFlickrSettings.FileName));
        }
    }
}
