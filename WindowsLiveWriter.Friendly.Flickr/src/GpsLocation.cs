/*
 * Builds a fixed-size dialog in code with two boxes prefilled from the caller's latitude and
 * longitude strings, and lets it close with OK only when both texts pass IsValid. Cancel, Esc and
 * the title-bar close skip the check; the caller reads the trimmed texts back through Lat and Lon.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// Latitude and longitude entry (decimal degrees) for the upload form's map button. OK is
    /// accepted only when each box is empty or holds a number in range.
    /// </summary>
    public class GpsLocation : Form
    {
        private TextBox textBox1;
        private TextBox textBox2;

        public GpsLocation(string lat, string lon)
        {
            this.Text = "Location";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(300, 110);
            Label label1 = new Label { Text = "Latitude", Location = new Point(12, 15), AutoSize = true };
            textBox1 = new TextBox { Name = "textBox1", Text = lat, Location = new Point(100, 12), Width = 188 };
            Label label2 = new Label { Text = "Longitude", Location = new Point(12, 45), AutoSize = true };
            textBox2 = new TextBox { Name = "textBox2", Text = lon, Location = new Point(100, 42), Width = 188 };
            // OK has no DialogResult of its own, so the form stays open unless ok_Click sets one;
            // Enter reaches it through AcceptButton.
            Button ok = new Button { Text = "OK", Location = new Point(132, 75) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(213, 75) };
            ok.Click += new EventHandler(ok_Click);
            this.Controls.AddRange(new Control[] { label1, textBox1, label2, textBox2, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            if (IsValid(textBox1.Text, 90) && IsValid(textBox2.Text, 180))
                this.DialogResult = DialogResult.OK;
        }

        private static bool IsValid(string text, float max)
        {
            float v;
            // Blank text counts as valid (no coordinate); otherwise the current-culture number
            // must lie within plus or minus max, so a latitude of 95 keeps the dialog open while a
            // longitude of -180 passes, and NaN fails every comparison.
            return text.Trim().Length == 0 || (float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out v) && Math.Abs(v) <= max);
        }

        public string Lat
        {
            // Trimmed, so a box holding only spaces reads as an empty string.
            get { return textBox1.Text.Trim(); }
        }

        public string Lon
        {
            get { return textBox2.Text.Trim(); }
        }
    }
}
