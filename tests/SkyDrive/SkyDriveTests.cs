using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LWSkyDriveAttachment;
using StandInWeb;
using Xunit;

namespace Tests.SkyDrive
{
    public class SkyDriveTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder and server.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "skydrive-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        private readonly string _folder;

        public SkyDriveTests()
        {
            string folder = Path.Combine(_root, "skydrive", "ann");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "first file");
            File.WriteAllText(Path.Combine(folder, "b c.txt"), "second file");
            // Binding to port 0 lets the OS choose a free port, which is read back and then
            // released for the server to bind.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new StandInServer(port, _root).Start();
            // The trailing slash marks a folder address, and the tests append paths such as
            // "skydrive/nobody/" to the same base.
            _folder = _server.BaseUrl + "skydrive/ann/";
        }

        public void Dispose()
        {
            _server.Dispose();
            Directory.Delete(_root, true);
        }

        // Shows the dialog through the plug-in; drive works it once open, then it is closed if still open.
        private static DialogResult Run(ref string content, Action<LSDBrowser> drive)
        {
            Exception failure = null;
            // A WinForms timer ticks on the UI thread, so it runs inside the message loop that the
            // modal dialog pumps during CreateContent.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    LSDBrowser dialog = Application.OpenForms.OfType<LSDBrowser>().FirstOrDefault();
                    if (dialog == null) return;
                    // The timer is stopped before the callback runs, so a later tick cannot drive
                    // the same dialog a second time.
                    timer.Stop();
                    try { drive(dialog); }
                    catch (Exception ex) { failure = ex; }
                    // If the callback left the dialog open, Abort closes it so that CreateContent
                    // returns and the test cannot hang.
                    if (dialog.DialogResult == DialogResult.None) dialog.DialogResult = DialogResult.Abort;
                };
                timer.Start();
                DialogResult result = new LWSkyDrivePlugin().CreateContent(null, ref content);
                // Capture keeps the callback's original stack trace when it is rethrown on the
                // test thread.
                if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
                return result;
            }
        }

        private static void Read(Form dialog, string address)
        {
            // Controls looks up direct children by their Name, so renaming a control in the dialog
            // breaks these helpers.
            dialog.Controls["textBoxAddress"].Text = address;
            ((Button)dialog.Controls["buttonRead"]).PerformClick();
        }

        private static ListBox Files(Form dialog) { return (ListBox)dialog.Controls["listBoxFiles"]; }

        [Fact]
        public void InsertsALinkToEachChosenFile()
        {
            string content = "old";
            int listed = 0;
            DialogResult result = Run(ref content, dialog =>
            {
                Read(dialog, _folder);
                listed = Files(dialog).Items.Count;
                Files(dialog).SetSelected(0, true);
                Files(dialog).SetSelected(1, true);
                ((Button)dialog.Controls["buttonOK"]).PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(2, listed);
            // Group 1 is the href and group 2 is the link text, which is expected to be the file
            // name.
            Match[] links = Regex.Matches(content, "<a href=\"([^\"]+)\">([^<]+)</a>").Cast<Match>().ToArray();
            Assert.Equal(new[] { "a.txt", "b c.txt" }, links.Select(l => l.Groups[2].Value));
            // With no proxy, requests to the loopback server go directly to it.
            using (WebClient web = new WebClient { Proxy = null })
                foreach (Match link in links)
                    Assert.Equal(File.ReadAllText(Path.Combine(_root, "skydrive", "ann", link.Groups[2].Value)),
                        web.DownloadString(WebUtility.HtmlDecode(link.Groups[1].Value)));
        }

        [Fact]
        public void CancelLeavesTheContent()
        {
            string content = "old";
            DialogResult result = Run(ref content, dialog =>
            {
                Read(dialog, _folder);
                Files(dialog).SetSelected(0, true);
                ((Button)dialog.Controls["buttonCancel"]).PerformClick();
            });
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal("old", content);
        }

        [Fact]
        public void WrongAddressShowsTheErrorAndGivesNoOutput()
        {
            string content = "old", error = null, output = null;
            // The -1 start value shows whether the callback ever set the count.
            int listed = -1;
            DialogResult afterOK = DialogResult.None;
            DialogResult result = Run(ref content, dialog =>
            {
                Read(dialog, _folder);
                Files(dialog).SetSelected(0, true);
                // Reading a missing folder after a file was selected checks that the earlier list
                // and selection are dropped.
                Read(dialog, _server.BaseUrl + "skydrive/nobody/");
                error = dialog.Controls["labelStatus"].Text;
                listed = Files(dialog).Items.Count;
                output = dialog.FormattedOutput;
                ((Button)dialog.Controls["buttonOK"]).PerformClick();
                // OK must not close the dialog when nothing is selected, so DialogResult is
                // expected to stay None here.
                afterOK = dialog.DialogResult;
                ((Button)dialog.Controls["buttonCancel"]).PerformClick();
            });
            Assert.Contains("404", error);
            Assert.Equal(0, listed);
            Assert.Equal("", output);
            Assert.Equal(DialogResult.None, afterOK);
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal("old", content);
        }
    }
}
