/*
 * Collects the name and description for an album. The id passed in is stored and handed back
 * unchanged. Nothing is created here: OK and Cancel only set DialogResult, and the caller reads
 * AlbumId, AlbumName and AlbumDescript after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// Asks for the name and description of an album that is created on the service only when
    /// the photos are uploaded. The id given in stays as it is (it carries the "NewAlbum_" prefix).
    /// </summary>
    public class CreateNewAlbum : Form
    {
        private string myAlbumId;
        private TextBox textBox1;
        private TextBox textBox2;

        public CreateNewAlbum(string id, string name, string descript)
        {
            myAlbumId = id;
            this.Text = "New Album";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(360, 190);
            Label label1 = new Label { Text = "Name", Location = new Point(12, 15), AutoSize = true };
            textBox1 = new TextBox { Name = "textBox1", Text = name, Location = new Point(100, 12), Width = 248 };
            Label label2 = new Label { Text = "Description", Location = new Point(12, 45), AutoSize = true };
            // The description box is multiline but doesn't set AcceptsReturn, so Enter there
            // presses OK like it does in the name box.
            textBox2 = new TextBox { Name = "textBox2", Text = descript, Location = new Point(100, 42), Size = new Size(248, 100), Multiline = true, ScrollBars = ScrollBars.Vertical };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 155) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 155) };
            this.Controls.AddRange(new Control[] { label1, textBox1, label2, textBox2, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        public string AlbumId
        {
            get { return myAlbumId; }
        }

        public string AlbumName
        {
            // The name is trimmed but the description is not, so a name of only spaces reads as an
            // empty string that the caller has to handle.
            get { return textBox1.Text.Trim(); }
        }

        public string AlbumDescript
        {
            get { return textBox2.Text; }
        }
    }
}
