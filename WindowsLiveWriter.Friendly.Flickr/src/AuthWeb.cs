/*
 * Shows a sign-in address in a read-only box the user can copy. Its Open button hands the address
 * to the shell's default handler. OK and Cancel only return their DialogResult and nothing is
 * checked here, so the caller decides from the result whether to go on.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>Shows the sign-in address; the user opens it, grants access there and then confirms here.</summary>
    public class AuthWeb : Form
    {
        public AuthWeb(string url)
        {
            Text = "Sign in to Flickr";
            ClientSize = new Size(460, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            Label label = new Label { Text = "Open this address, allow access, then press OK:", Location = new Point(10, 10), AutoSize = true };
            TextBox address = new TextBox { Text = url, ReadOnly = true, Location = new Point(10, 35), Width = 440 };
            Button open = new Button { Text = "&Open", Location = new Point(10, 90) };
            // Any failure to launch the handler is swallowed, and the copyable address stays as
            // the way to open it.
            open.Click += delegate { try { Process.Start(url); } catch { } };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(290, 90) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(375, 90) };
            Controls.AddRange(new Control[] { label, address, open, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
