// Stand-in for SkyDrive's web folders (Sky Drive Attachment): /skydrive/<user>/ serves the folder ROOT/skydrive/<user>/,
// a folder's address gives a plain feed of its files (name, address, size), a file's address its bytes.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace StandInWeb
{
    public static class SkyDrive
    {
        private const string Prefix = "/skydrive/";

        public static bool Handle(StandInServer server, HttpListenerContext ctx)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
            if (!path.StartsWith(Prefix)) return false;
            string local = Path.Combine(server.Root, "skydrive", path.Substring(Prefix.Length).Replace('/', Path.DirectorySeparatorChar));
            if (File.Exists(local))
                StandInServer.Reply(ctx, 200, "application/octet-stream", File.ReadAllBytes(local));
            else if (Directory.Exists(local))
                StandInServer.Reply(ctx, 200, "text/xml", Feed(server.BaseUrl + ctx.Request.Url.AbsolutePath.Substring(1).TrimEnd('/') + "/", local));
            else
                StandInServer.Reply(ctx, 404, "text/plain", "No such file or folder: " + path);
            return true;
        }

        private static string Feed(string folderUrl, string folder)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<rss version=\"2.0\"><channel>");
            xml.Append("<title>").Append(WebUtility.HtmlEncode(Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)))).Append("</title>\n");
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                xml.Append("<item><title>").Append(WebUtility.HtmlEncode(name)).Append("</title>");
                xml.Append("<link>").Append(WebUtility.HtmlEncode(folderUrl + Uri.EscapeDataString(name))).Append("</link>");
                xml.Append("<size>").Append(new FileInfo(file).Length).Append("</size></item>\n");
            }
            return xml.Append("</channel></rss>").ToString();
        }
    }
}
