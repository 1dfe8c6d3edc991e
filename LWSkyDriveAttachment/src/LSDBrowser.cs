/*
 * Reads an XML feed from the folder address the user types and fills a multi-select list with one
 * entry per item element. The feed is fetched through the proxy that the host writer supplies. Any
 * failure clears the list and shows the exception message instead. The list box is the only state
 * shared with FormattedOutput, which turns the current selection into HTML links. Read that
 * property after the dialog closes with OK.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using WindowsLive.Writer.Api;

namespace LWSkyDriveAttachment
{
    /// <summary>
    /// Lets the user read the file list of a SkyDrive folder and pick the files to link to.
    /// </summary>
    public class LSDBrowser : Form
    {
        private TextBox textBoxAddress = new TextBox();
        private Button buttonRead = new Button();
        private ListBox listBoxFiles = new ListBox();
        private Label labelStatus = new Label();
        private Button buttonOK = new Button();
        private Button buttonCancel = new Button();

        /// <summary>
        /// Lays out each control by hand at fixed pixel bounds. Read is the accept button, so Enter
        /// in the address box loads the list instead of closing the dialog. Cancel closes through
        /// its own DialogResult, while OK has none and closes only through buttonOK_Click.
        /// </summary>
        public LSDBrowser()
        {
            Text = "Sky Drive Attachment";
            ClientSize = new System.Drawing.Size(440, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Label labelAddress = new Label();
            labelAddress.Text = "SkyDrive folder address:";
            labelAddress.SetBounds(10, 10, 420, 18);
            textBoxAddress.Name = "textBoxAddress";
            textBoxAddress.SetBounds(10, 30, 330, 22);
            buttonRead.Name = "buttonRead";
            buttonRead.Text = "Read";
            buttonRead.SetBounds(350, 29, 80, 24);
            buttonRead.Click += new EventHandler(buttonRead_Click);
            listBoxFiles.Name = "listBoxFiles";
            // Extended selection lets Shift and Ctrl pick several files, and FormattedOutput
            // writes one link for each of them.
            listBoxFiles.SelectionMode = SelectionMode.MultiExtended;
            listBoxFiles.SetBounds(10, 60, 420, 170);
            labelStatus.Name = "labelStatus";
            labelStatus.SetBounds(10, 235, 420, 30);
            buttonOK.Name = "buttonOK";
            buttonOK.Text = "OK";
            buttonOK.SetBounds(270, 268, 75, 24);
            buttonOK.Click += new EventHandler(buttonOK_Click);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.SetBounds(355, 268, 75, 24);
            Controls.AddRange(new Control[] { labelAddress, textBoxAddress, buttonRead, listBoxFiles, labelStatus, buttonOK, buttonCancel });
            AcceptButton = buttonRead;
            CancelButton = buttonCancel;
        }

        /// <summary>The HTML link (address as href, name as text) of each chosen file.</summary>
        public string FormattedOutput
        {
            get
            {
                StringBuilder html = new StringBuilder();
                foreach (SkyDriveFile file in listBoxFiles.SelectedItems)
                {
                    // The separator goes only between links: two picks give "<a href=...>a</a><br
                    // /><a href=...>b</a>", and no pick gives an empty string. Both values are
                    // HTML-encoded, so a quote or ampersand in them can't end the href attribute
                    // early.
                    if (html.Length > 0) html.Append("<br />");
                    html.AppendFormat("<a href=\"{0}\">{1}</a>", WebUtility.HtmlEncode(file.Address), WebUtility.HtmlEncode(file.Name));
                }
                return html.ToString();
            }
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            // Old results are cleared before reading, so a failed read never leaves the previous
            // folder's list on screen.
            listBoxFiles.Items.Clear();
            labelStatus.Text = string.Empty;
            try
            {
                XmlDocument feed = new XmlDocument();
                using (WebClient client = new WebClient())
                {
                    client.Proxy = PluginHttpRequest.GetWriterProxy();
                    using (Stream stream = client.OpenRead(textBoxAddress.Text.Trim()))
                        feed.Load(stream);
                }
                // Each item element anywhere in the feed needs title, link and size children, and
                // the size must be a whole number. A missing child or a bad size throws, and the
                // catch below then drops the items already added, so the list is filled all or
                // nothing.
                foreach (XmlNode item in feed.SelectNodes("//item"))
                    listBoxFiles.Items.Add(new SkyDriveFile(item["title"].InnerText, item["link"].InnerText, long.Parse(item["size"].InnerText)));
                labelStatus.Text = listBoxFiles.Items.Count + " file(s)";
            }
            catch (Exception ex)
            {
                listBoxFiles.Items.Clear();
                labelStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Only a non-empty selection closes the dialog with OK; otherwise it stays open and shows
        /// a hint.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (listBoxFiles.SelectedItems.Count > 0)
                DialogResult = DialogResult.OK;
            else
                labelStatus.Text = "Choose a file first.";
        }

        /// <summary>
        /// One feed entry as the list box holds it. ToString is the line the list shows, e.g.
        /// "a.doc (2048 bytes)".
        /// </summary>
        private class SkyDriveFile
        {
            public SkyDriveFile(string name, string address, long size) { Name = name; Address = address; Size = size; }
            public string Name { get; private set; }
            public string Address { get; private set; }
            public long Size { get; private set; }
            public override string ToString() { return Name + " (" + Size + " bytes)"; }
        }
    }
}
