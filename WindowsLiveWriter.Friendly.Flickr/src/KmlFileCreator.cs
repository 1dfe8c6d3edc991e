/*
 * Shows a size list, two editable balloon templates and a drop label; a drag of FFPhoto[] data
 * onto the pane or the label asks for a file name and hands the photos to CreateFile. CreateFile
 * builds the KML text in memory, choosing the template by the file's extension, and for .kmz
 * records each picture's URL under an archive name, then downloads them one at a time through
 * FileDownloader, via the proxy in FriendlyFlickr.Settings when UsesProxy is set, and zips them
 * after doc.kml.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// The map-file pane: photos dropped on it become a KML file whose balloons show the pictures
    /// on Flickr, or a KMZ file that carries the pictures itself.
    /// </summary>
    public class KmlFileCreator : UserControl
    {
        private Label label1 = new Label();
        private ComboBox comboBox1 = new ComboBox();
        private TextBox textBox1 = new TextBox();
        private TextBox textBox2 = new TextBox();
        private SaveFileDialog saveFileDialog1 = new SaveFileDialog();

        public KmlFileCreator()
        {
            label1.Text = "Drop photos here to create a map file (KML or KMZ).";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label1.BorderStyle = BorderStyle.FixedSingle;
            label1.Dock = DockStyle.Fill;
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Items.AddRange(PhotoFrm.SizeNames);
            // SizeNames follows PhotoSizeType order, so the index is the enum value; the drop
            // handler casts SelectedIndex back to the size.
            comboBox1.SelectedIndex = (int)PhotoSizeType.Small;
            comboBox1.Dock = DockStyle.Top;
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.ColumnCount = 1;
            // Seven rows for the seven AddRow calls; each call adds one row style and one control,
            // so they pair up in order and the percent rows split the spare height 25/25/50.
            panel.RowCount = 7;
            AddRow(panel, new Label(), "Picture size in the balloons:", SizeType.AutoSize, 0);
            AddRow(panel, comboBox1, null, SizeType.AutoSize, 0);
            AddRow(panel, new Label(), "Balloon HTML, KML (pictures on Flickr):", SizeType.AutoSize, 0);
            AddRow(panel, textBox1, null, SizeType.Percent, 25);
            AddRow(panel, new Label(), "Balloon HTML, KMZ (pictures in the file):", SizeType.AutoSize, 0);
            AddRow(panel, textBox2, null, SizeType.Percent, 25);
            AddRow(panel, label1, null, SizeType.Percent, 50);
            textBox1.Multiline = textBox2.Multiline = true;
            textBox1.ScrollBars = textBox2.ScrollBars = ScrollBars.Vertical;
            Controls.Add(panel);
            saveFileDialog1.Filter = "KML file (*.kml)|*.kml|KMZ file (*.kmz)|*.kmz";
            // The label is registered as well because it fills its row and a drop goes to the
            // control under the pointer, not to its parent.
            foreach (Control c in new Control[] { this, label1 })
            {
                c.AllowDrop = true;
                c.DragEnter += new DragEventHandler(KmlFileCreator_DragEnter);
                c.DragDrop += new DragEventHandler(KmlFileCreator_DragDrop);
            }
        }

        private static void AddRow(TableLayoutPanel panel, Control c, string text, SizeType type, float height)
        {
            // A text marks a caption label, which sizes itself to that text; the height argument
            // is ignored for AutoSize rows.
            if (text != null)
            {
                c.Text = text;
                c.AutoSize = true;
            }
            c.Dock = DockStyle.Fill;
            panel.RowStyles.Add(new RowStyle(type, height));
            panel.Controls.Add(c);
        }

        public string KmzCreatorHtmlOnFlickr
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }

        public string KmzCreatorHtmlOnHardDisk
        {
            get { return textBox2.Text; }
            set { textBox2.Text = value; }
        }

        private void KmlFileCreator_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(typeof(FFPhoto[])) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void KmlFileCreator_DragDrop(object sender, DragEventArgs e)
        {
            FFPhoto[] photos = (FFPhoto[])e.Data.GetData(typeof(FFPhoto[]));
            if (photos == null || photos.Length == 0)
                return;
            if (saveFileDialog1.ShowDialog(this) != DialogResult.OK)
                return;
            Cursor = Cursors.WaitCursor;
            try
            {
                int count = CreateFile(saveFileDialog1.FileName, photos, (PhotoSizeType)comboBox1.SelectedIndex);
                label1.Text = string.Format("{0} placemarks saved to {1}", count, saveFileDialog1.FileName);
            }
            catch (Exception ex)
            {
                // Any failure from writing or downloading ends here; the label keeps its earlier
                // text and the cursor is reset below.
                MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Writes one placemark per photo that has a location. A .kmz file gets doc.kml and the
        /// pictures under files/, and its balloons point at those. Returns the placemark count.
        /// </summary>
        private int CreateFile(string fileName, FFPhoto[] photos, PhotoSizeType size)
        {
            // The extension alone picks the format, case-insensitively: Map.KMZ gives a zipped
            // file and any other name is written as plain KML.
            bool kmz = Path.GetExtension(fileName).ToLower() == ".kmz";
            // Archive entry name to download URL; keyed by name, so photos whose URLs end in the
            // same file name share one entry and the last URL wins.
            Dictionary<string, string> pictures = new Dictionary<string, string>();
            StringBuilder kml = new StringBuilder();
            kml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<kml xmlns=\"http://www.opengis.net/kml/2.2\">\n<Document>\n");
            int count = 0;
            foreach (FFPhoto photo in photos)
            {
                // Photos without Flickr data and those at exactly 0,0 are treated as having no
                // location: no placemark and no count.
                if (photo.Photo == null || (photo.Photo.Latitude == 0 && photo.Photo.Longitude == 0))
                    continue;
                string html = FriendlyFlickrInsertFrm.GetAdvanceLayoutHtml(kmz ? KmzCreatorHtmlOnHardDisk : KmzCreatorHtmlOnFlickr, photo, size);
                if (kmz)
                {
                    string url = PhotoFrm.GetSizeUrl(photo, size);
                    // A size the photo lacks falls back to the medium picture.
                    if (url == StaticParameter.ErrorPhotoUrl)
                        url = photo.MediumUrl;
                    string name = "files/" + FriendlyFlickr.GetUriFullName(url);
                    pictures[name] = url;
                    // Every occurrence of the URL in the balloon becomes the relative entry name,
                    // so the balloon shows the picture inside the archive; a template whose output
                    // lacks the URL verbatim keeps the web address.
                    html = html.Replace(url, name);
                }
                // Invariant culture keeps a dot as decimal separator, and KML puts longitude
                // first: latitude 48.85, longitude 2.35 gives 2.35,48.85,0. The title is
                // XML-escaped, and any ]]> in the HTML is split across two CDATA sections so it
                // cannot end the description early.
                kml.AppendFormat(CultureInfo.InvariantCulture,
                    "<Placemark>\n<name>{0}</name>\n<description><![CDATA[{1}]]></description>\n<Point><coordinates>{2},{3},0</coordinates></Point>\n</Placemark>\n",
                    SecurityElement.Escape(photo.Photo.Title), html.Replace("]]>", "]]]]><![CDATA[>"), photo.Photo.Longitude, photo.Photo.Latitude);
                count++;
            }
            kml.Append("</Document>\n</kml>\n");
            if (!kmz)
            {
                File.WriteAllText(fileName, kml.ToString(), new UTF8Encoding(false));
                return count;
            }
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(fileName)))
            {
                byte[] doc = new UTF8Encoding(false).GetBytes(kml.ToString());
                // doc.kml is written as the first entry, the conventional root document of a KMZ.
                zip.PutNextEntry(new ZipEntry("doc.kml"));
                zip.Write(doc, 0, doc.Length);
                foreach (KeyValuePair<string, string> picture in pictures)
                {
                    // Each picture goes through its own temp file, deleted in finally even when
                    // the download throws; such an exception leaves the loop and the using block
                    // closes the archive.
                    string temp = Path.GetTempFileName();
                    try
                    {
                        if (!FriendlyFlickr.Settings.UsesProxy)
                            new FileDownloader(picture.Value, temp).StartDownload();
                        else
                            new FileDownloader(picture.Value, temp, string.Format("{0}:{1}", FriendlyFlickr.Settings.ProxyUri, FriendlyFlickr.Settings.ProxyPort)).StartDownload();
                        byte[] data = File.ReadAllBytes(temp);
                        // An empty download adds no entry, though the balloon still refers to its
                        // name under files/.
                        if (data.Length == 0)
                            continue;
                        zip.PutNextEntry(new ZipEntry(picture.Key));
                        zip.Write(data, 0, data.Length);
                    }
                    finally
                    {
                        File.Delete(temp);
                    }
                }
            }
            return count;
        }
    }
}
