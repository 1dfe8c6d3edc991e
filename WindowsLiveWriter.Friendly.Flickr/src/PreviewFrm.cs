/*
 * Opens a 640×480 window, centred on its parent, with the given title, filled entirely by a
 * WebBrowser that renders the supplied HTML string.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>Shows the generated HTML as a page.</summary>
    public class PreviewFrm : Form
    {
        public PreviewFrm(string title, string html)
        {
            Text = title;
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            WebBrowser browser = new WebBrowser { Dock = DockStyle.Fill, DocumentText = html };
            Controls.Add(browser);
        }
    }
}
