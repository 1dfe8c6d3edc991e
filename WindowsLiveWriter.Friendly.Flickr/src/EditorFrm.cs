/*
 * Builds a pane in code where photos dragged in as an FFPhoto[] are listed and the selected one's
 * title, description and tags are edited and sent to Flickr. Dropped photos go into listBox1, and
 * the first one is selected. A selection change fills the three text boxes and enables them. Save
 * sends the text through FriendlyFlickr.Flickr() and only then copies it onto the photo object and
 * its details. DoRun resets the pane to an empty list with disabled fields, and Close raises
 * CloseEditorFrmEvent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// The editor pane (signed in only): photos dropped on it are listed, and the chosen one's
    /// title, description and tags are edited and saved to Flickr.
    /// </summary>
    public class EditorFrm : UserControl
    {
        /// <summary>
        /// Holds FFPhoto objects; the Format handler shows each one's Photo.Title instead of its
        /// ToString.
        /// </summary>
        private ListBox listBox1 = new ListBox();
        private TextBox textBox1 = new TextBox();
        private TextBox textBox2 = new TextBox();
        private TextBox textBox3 = new TextBox();
        private Button button1 = new Button();
        private Button button2 = new Button();

        /// <summary>
        /// Raised with no arguments by the Close button; nothing happens when no handler is
        /// attached.
        /// </summary>
        public event CloseEditorFrmHandler CloseEditorFrmEvent;

        public EditorFrm()
        {
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.ColumnCount = 2;
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            Label drop = new Label();
            drop.Text = "Drop photos here, choose one, edit it and save.";
            // The table fills its cells in order of adding, so the order of these calls is the
            // order of rows; the three Percent rows share the leftover height 40:35:25.
            AddRow(panel, drop, SizeType.AutoSize, 0);
            AddRow(panel, listBox1, SizeType.Percent, 40);
            AddRow(panel, new Label(), "Title:");
            AddRow(panel, textBox1, SizeType.AutoSize, 0);
            AddRow(panel, new Label(), "Description:");
            AddRow(panel, textBox2, SizeType.Percent, 35);
            AddRow(panel, new Label(), "Tags (separated by spaces):");
            AddRow(panel, textBox3, SizeType.Percent, 25);
            button1.Text = "Save";
            button2.Text = "Close";
            // The two buttons are added without a span, so they take the two cells of one last
            // row, Save on the left.
            panel.Controls.Add(button1);
            panel.Controls.Add(button2);
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            textBox2.Multiline = textBox3.Multiline = true;
            textBox2.ScrollBars = ScrollBars.Vertical;
            listBox1.FormattingEnabled = true;
            listBox1.Format += delegate(object sender, ListControlConvertEventArgs e) { e.Value = ((FFPhoto)e.ListItem).Photo.Title; };
            listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
            button1.Click += new EventHandler(button1_Click);
            button2.Click += delegate { if (CloseEditorFrmEvent != null) CloseEditorFrmEvent(); };
            Controls.Add(panel);
            // Each of these three gets its own drag handlers because a drop over the label or list
            // is delivered to that control, not to the pane behind it.
            foreach (Control c in new Control[] { this, drop, listBox1 })
            {
                c.AllowDrop = true;
                // Offers Copy only when the data holds an FFPhoto[]; any other drag shows the
                // no-drop cursor.
                c.DragEnter += delegate(object sender, DragEventArgs e) { e.Effect = e.Data.GetDataPresent(typeof(FFPhoto[])) ? DragDropEffects.Copy : DragDropEffects.None; };
                c.DragDrop += new DragEventHandler(EditorFrm_DragDrop);
            }
            // Starts with the fields disabled until a photo is selected.
            DoRun();
        }

        /// <summary>
        /// Label rows: the text is set and the row sizes to it.
        /// </summary>
        private static void AddRow(TableLayoutPanel panel, Control c, string text)
        {
            c.Text = text;
            c.AutoSize = true;
            AddRow(panel, c, SizeType.AutoSize, 0);
        }

        private static void AddRow(TableLayoutPanel panel, Control c, SizeType type, float height)
        {
            c.Dock = DockStyle.Fill;
            panel.RowStyles.Add(new RowStyle(type, height));
            panel.Controls.Add(c);
            // Spanning both columns lets each row's control fill the full width.
            panel.SetColumnSpan(c, 2);
        }

        /// <summary>
        /// Starts a new editing session with an empty list.
        /// </summary>
        public void DoRun()
        {
            listBox1.Items.Clear();
            textBox1.Text = textBox2.Text = textBox3.Text = string.Empty;
            // Only listBox1_SelectedIndexChanged enables these again, when a photo is selected.
            textBox1.Enabled = textBox2.Enabled = textBox3.Enabled = button1.Enabled = false;
        }

        private void EditorFrm_DragDrop(object sender, DragEventArgs e)
        {
            FFPhoto[] photos = (FFPhoto[])e.Data.GetData(typeof(FFPhoto[]));
            // The dragged data gave no FFPhoto[], so nothing is added.
            if (photos == null)
                return;
            // Photos with no Photo are skipped, and any item the list already Contains is not
            // added twice.
            foreach (FFPhoto p in photos)
                if (p.Photo != null && !listBox1.Items.Contains(p))
                    listBox1.Items.Add(p);
            // Selects the first item only when nothing is selected, so a later drop keeps the
            // current choice; the change raises SelectedIndexChanged, which fills the fields.
            if (listBox1.SelectedIndex < 0 && listBox1.Items.Count > 0)
                listBox1.SelectedIndex = 0;
        }

        private FFPhoto Current
        {
            // Null when nothing is selected.
            get { return (FFPhoto)listBox1.SelectedItem; }
        }

        /// <summary>
        /// Shows the chosen photo's title, description and tags from its loaded details.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            FFPhoto p = Current;
            textBox1.Enabled = textBox2.Enabled = textBox3.Enabled = button1.Enabled = p != null;
            if (p == null)
                return;
            textBox1.Text = p.Photo.Title;
            textBox2.Text = p.PhotoInfo != null ? p.PhotoInfo.Description : string.Empty;
            // Details keep tags joined by ";;;". A tag holding a space is quoted so it survives
            // the space-separated box: "sea;;;new york" shows as sea "new york".
            if (p.PhotoInfo != null && !string.IsNullOrEmpty(p.PhotoInfo.Tag))
            {
                List<string> tags = new List<string>();
                foreach (string tag in p.PhotoInfo.Tag.Split(new string[] { ";;;" }, StringSplitOptions.RemoveEmptyEntries))
                    tags.Add(tag.Contains(" ") ? "\"" + tag + "\"" : tag);
                textBox3.Text = string.Join(" ", tags.ToArray());
            }
            else
            {
                // Without loaded details, the photo's own CleanTags string is shown as it is.
                textBox3.Text = p.Photo.CleanTags;
            }
        }

        /// <summary>
        /// Saves title, description and tags to Flickr, then to the photo's details here.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            FFPhoto p = Current;
            if (p == null)
                return;
            // The wait cursor is set back below after both success and a caught error.
            Cursor = Cursors.WaitCursor;
            try
            {
                FlickrNet.Flickr f = FriendlyFlickr.Flickr();
                // Both remote calls come before any local change, so if either throws, the photo
                // object and its details keep their old values.
                f.PhotosSetMeta(p.Photo.PhotoId, textBox1.Text, textBox2.Text);
                f.PhotosSetTags(p.Photo.PhotoId, textBox3.Text);
                p.Photo.Title = textBox1.Text;
                p.Photo.CleanTags = textBox3.Text;
                if (p.PhotoInfo != null)
                {
                    // Tags are kept joined with ";;;"; a quoted tag may hold spaces.
                    List<string> tags = new List<string>();
                    // Each match is a quoted run or a run of non-spaces; sea "new york" gives sea
                    // and new york, stored as "sea;;;new york".
                    foreach (Match m in Regex.Matches(textBox3.Text, "\"([^\"]+)\"|(\\S+)"))
                        tags.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
                    p.PhotoInfo.Title = textBox1.Text;
                    p.PhotoInfo.Description = textBox2.Text;
                    p.PhotoInfo.Tag = string.Join(";;;", tags.ToArray());
                    p.PhotoInfo.Close();
                }
                if (p.PhotoFrm != null)
                    p.PhotoFrm.SetToolTip();
                // Putting the same item back makes the list format it again, so an edited title
                // shows in the list.
                listBox1.Items[listBox1.SelectedIndex] = p;
            }
            catch (Exception ex)
            {
                // Any failure from the calls above ends here as an error box with the exception's
                // message.
                MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor = Cursors.Default;
        }
    }
}
