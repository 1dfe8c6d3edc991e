// Stand-in for Google's ClientLogin and Picasa Web (Picasa Link). It works on ROOT/picasa/<user>/: an account is a
// folder with a "password" file, an album a sub-folder of pictures. Addresses mirror the ones Picasa Link asks for:
// POST /accounts/ClientLogin; /data/feed/api/user/<user> (GET album feed, POST new album);
// /data/feed/api/user/<user>/albumid/<id> (GET photo feed, POST multipart upload); pictures at
// /picasa/<user>/<album>/<name> and /picasa/<user>/<album>/s<size>/<name>; an album's page at /picasa/<user>/<album>.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace StandInWeb
{
    public static class Picasa
    {
        private const string FeedPrefix = "/data/feed/api/user/";
        private const string PhotoPrefix = "/picasa/";
        private const string Namespaces = " xmlns='http://www.w3.org/2005/Atom' xmlns:gphoto='http://schemas.google.com/photos/2007' xmlns:media='http://search.yahoo.com/mrss/'";
        private static readonly string[] Pictures = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        public static bool Handle(StandInServer server, HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (path == "/accounts/ClientLogin")
                Login(server, ctx);
            else if (path.StartsWith(FeedPrefix))
                Feed(server, ctx, Segments(path.Substring(FeedPrefix.Length)));
            else if (path.StartsWith(PhotoPrefix))
                Photo(server, ctx, Segments(path.Substring(PhotoPrefix.Length)));
            else
                return false;
            return true;
        }

        private static void Login(StandInServer server, HttpListenerContext ctx)
        {
            var form = HttpUtility.ParseQueryString(Encoding.ASCII.GetString(ReadBody(ctx)));
            // Only Email and Passwd are read here. The service and accountType fields that
            // Google's ClientLogin takes are ignored, and SID, LSID and Auth all carry the same
            // token, where Google gave three different values.
            string user = form["Email"], password = Password(server, user), token = Token(server, user);
            if (password != null && password == form["Passwd"])
                StandInServer.Reply(ctx, 200, "text/plain", "SID=" + token + "\nLSID=" + token + "\nAuth=" + token + "\n");
            else
                StandInServer.Reply(ctx, 403, "text/plain", "Error=BadAuthentication\n");
        }

        private static void Feed(StandInServer server, HttpListenerContext ctx, string[] parts)
        {
            string user = parts.Length > 0 ? parts[0] : null;
            string token = Token(server, user);
            // Every feed request here needs the token, even a read. Picasa Web also served public
            // albums without one.
            if (token == null || ctx.Request.Headers["Authorization"] != "GoogleLogin auth=" + token)
            {
                StandInServer.Reply(ctx, 401, "text/plain", "Token invalid");
                return;
            }
            string account = Local(server, user);
            bool post = ctx.Request.HttpMethod == "POST";
            if (parts.Length == 1 && !post)
            {
                StringBuilder feed = Start(server.BaseUrl + "data/feed/api/user/" + Uri.EscapeDataString(user), user);
                string[] albums = Directory.GetDirectories(account);
                Array.Sort(albums, StringComparer.Ordinal);
                foreach (string album in albums)
                    feed.Append(AlbumEntry(server, user, Path.GetFileName(album), ""));
                StandInServer.Reply(ctx, 200, "application/atom+xml", feed.Append("</feed>").ToString());
                return;
            }
            if (parts.Length == 1)
            {
                XmlDocument entry = new XmlDocument();
                entry.LoadXml(Encoding.UTF8.GetString(ReadBody(ctx)));
                string name = Title(entry.OuterXml);
                if (Local(server, user, name) == null || Directory.Exists(Local(server, user, name)))
                {
                    StandInServer.Reply(ctx, 409, "text/plain", "An album can't be made with the name " + name);
                    return;
                }
                Directory.CreateDirectory(Local(server, user, name));
                StandInServer.Reply(ctx, 201, "application/atom+xml", AlbumEntry(server, user, name, Namespaces));
                return;
            }
            string albumName = null;
            if (parts.Length == 3 && parts[1] == "albumid")
                foreach (string album in Directory.GetDirectories(account))
                    if (Id(Path.GetFileName(album)).ToString() == parts[2])
                        albumName = Path.GetFileName(album);
            if (albumName == null)
                StandInServer.Reply(ctx, 404, "text/plain", "No such album");
            else if (post)
                Upload(server, ctx, user, albumName);
            else
            {
                StringBuilder feed = Start(server.BaseUrl + "data/feed/api/user/" + Uri.EscapeDataString(user) + "/albumid/" + parts[2], albumName);
                foreach (string file in PictureFiles(Local(server, user, albumName)))
                    feed.Append(PhotoEntry(server, user, albumName, Path.GetFileName(file), ""));
                StandInServer.Reply(ctx, 200, "application/atom+xml", feed.Append("</feed>").ToString());
            }
        }

        // The body is "preamble --B headers Atom --B headers picture --B--"; the Atom entry's title names the file.
        private static void Upload(StandInServer server, HttpListenerContext ctx, string user, string album)
        {
            byte[] body = ReadBody(ctx);
            Match b = Regex.Match(ctx.Request.ContentType ?? "", "boundary=\"?([^\";]+)");
            byte[] boundary = Encoding.ASCII.GetBytes("\r\n--" + b.Groups[1].Value);
            byte[] blank = Encoding.ASCII.GetBytes("\r\n\r\n");
            int atom = IndexOf(body, blank, 0);
            int second = atom < 0 ? -1 : IndexOf(body, boundary, atom);
            int data = second < 0 ? -1 : IndexOf(body, blank, second + boundary.Length);
            int end = data < 0 ? -1 : IndexOf(body, Encoding.ASCII.GetBytes("\r\n--" + b.Groups[1].Value + "--"), data);
            string name = end < 0 ? null : Title(Encoding.UTF8.GetString(body, atom + 4, second - atom - 4));
            string file = name == null ? null : Local(server, user, album, name);
            // Only a multipart posting with an Atom entry naming the picture is accepted. A bare
            // picture body with a Slug header, which Picasa Web also took, gets 400 here.
            if (!b.Success || file == null)
            {
                StandInServer.Reply(ctx, 400, "text/plain", "Not a media multipart posting with a picture name");
                return;
            }
            using (FileStream stream = File.Create(file))
                stream.Write(body, data + 4, end - data - 4);
            StandInServer.Reply(ctx, 201, "application/atom+xml", PhotoEntry(server, user, album, name, Namespaces));
        }

        private static void Photo(StandInServer server, HttpListenerContext ctx, string[] parts)
        {
            string album = parts.Length >= 2 ? Local(server, parts[0], parts[1]) : null;
            string file = parts.Length == 3 ? Local(server, parts[0], parts[1], parts[2])
                : parts.Length == 4 && Regex.IsMatch(parts[2], "^s[0-9]+$") ? Local(server, parts[0], parts[1], parts[3]) : null;
            if (file != null && File.Exists(file) && parts.Length == 3)
                StandInServer.Reply(ctx, 200, MimeMapping.GetMimeMapping(file), File.ReadAllBytes(file));
            else if (file != null && File.Exists(file))
                StandInServer.Reply(ctx, 200, "image/jpeg", Scaled(file, int.Parse(parts[2].Substring(1))));
            else if (album != null && Directory.Exists(album) && (parts.Length == 2 || (parts.Length == 3 && parts[2] == "photo")))
            {
                // The album's page, which the post's links lead to.
                StringBuilder html = new StringBuilder("<html><head><title>" + SecurityElement.Escape(parts[1]) + "</title></head><body><h1>" + SecurityElement.Escape(parts[1]) + "</h1>\n");
                foreach (string picture in PictureFiles(album))
                {
                    string url = PictureUrl(server, parts[0], parts[1], Path.GetFileName(picture));
                    html.Append("<a name='s" + Id(Path.GetFileName(picture)) + "' href='" + url + "'><img src='" + url.Insert(url.LastIndexOf('/') + 1, "s288/") + "'></a>\n");
                }
                StandInServer.Reply(ctx, 200, "text/html", html.Append("</body></html>").ToString());
            }
            else
                StandInServer.Reply(ctx, 404, "text/plain", "No such picture or album");
        }

        // The longest side becomes the size asked for; pictures are not enlarged.
        private static byte[] Scaled(string file, int size)
        {
            using (Image original = Image.FromFile(file))
            {
                double scale = Math.Min(1.0, (double)size / Math.Max(original.Width, original.Height));
                using (Bitmap bitmap = new Bitmap(original, Math.Max(1, (int)Math.Round(original.Width * scale)), Math.Max(1, (int)Math.Round(original.Height * scale))))
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }

        private static StringBuilder Start(string id, string title)
        {
            return new StringBuilder("<?xml version='1.0' encoding='utf-8'?>\n<feed" + Namespaces + "><id>" + SecurityElement.Escape(id)
                + "</id><title type='text'>" + SecurityElement.Escape(title) + "</title>\n");
        }

        private static string AlbumEntry(StandInServer server, string user, string album, string ns)
        {
            string link = server.BaseUrl + "picasa/" + Uri.EscapeDataString(user) + "/" + Uri.EscapeDataString(album) + "?authkey=" + Hash(user + "/" + album).Substring(0, 16);
            return "<entry" + ns + "><id>" + server.BaseUrl + "data/feed/api/user/" + Uri.EscapeDataString(user) + "/albumid/" + Id(album) + "</id>"
                + "<title type='text'>" + SecurityElement.Escape(album) + "</title>"
                + "<link rel='alternate' type='text/html' href='" + SecurityElement.Escape(link) + "'/>"
                + "<gphoto:id>" + Id(album) + "</gphoto:id><gphoto:name>" + SecurityElement.Escape(album) + "</gphoto:name>"
                + "<gphoto:numphotos>" + PictureFiles(Local(server, user, album)).Length + "</gphoto:numphotos></entry>\n";
        }

        private static string PhotoEntry(StandInServer server, string user, string album, string name, string ns)
        {
            int width = 0, height = 0;
            try
            {
                using (Image image = Image.FromFile(Local(server, user, album, name))) { width = image.Width; height = image.Height; }
            }
            catch (Exception) { }
            return "<entry" + ns + "><title type='text'>" + SecurityElement.Escape(name) + "</title>"
                + "<gphoto:id>" + Id(name) + "</gphoto:id><gphoto:width>" + width + "</gphoto:width><gphoto:height>" + height + "</gphoto:height>"
                + "<media:group><media:title type='plain'>" + SecurityElement.Escape(name) + "</media:title>"
                + "<media:content url='" + SecurityElement.Escape(PictureUrl(server, user, album, name)) + "' type='image/jpeg' width='" + width + "' height='" + height + "'/></media:group></entry>\n";
        }

        private static string PictureUrl(StandInServer server, string user, string album, string name)
        {
            return server.BaseUrl + "picasa/" + Uri.EscapeDataString(user) + "/" + Uri.EscapeDataString(album) + "/" + Uri.EscapeDataString(name);
        }

        private static string[] PictureFiles(string album)
        {
            string[] files = Array.FindAll(Directory.GetFiles(album), f => Array.IndexOf(Pictures, Path.GetExtension(f).ToLowerInvariant()) >= 0);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        private static string Title(string atom)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(atom);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("atom", "http://www.w3.org/2005/Atom");
            XmlNode title = doc.SelectSingleNode("/atom:entry/atom:title", ns);
            return title == null ? null : title.InnerText.Trim();
        }

        // The token stands for the account's name and password, so it holds while the password does.
        private static string Token(StandInServer server, string user)
        {
            string password = Password(server, user);
            return password == null ? null : Hash(user + "\n" + password);
        }

        // The account's password, null when there is no such account.
        private static string Password(StandInServer server, string user)
        {
            string account = Local(server, user);
            if (account == null || !File.Exists(Path.Combine(account, "password"))) return null;
            return File.ReadAllText(Path.Combine(account, "password")).TrimEnd('\r', '\n');
        }

        private static string Hash(string text)
        {
            using (SHA1 sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        // A positive number that stays the same for the same name.
        private static long Id(string name)
        {
            return Convert.ToInt64(Hash(name).Substring(0, 12), 16) + 1;
        }

        // A path under ROOT/picasa made of plain names only; null for anything else.
        private static string Local(StandInServer server, params string[] names)
        {
            string path = Path.Combine(server.Root, "picasa");
            foreach (string name in names)
            {
                if (string.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(new[] { '/', '\\' }) >= 0
                    || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    return null;
                path = Path.Combine(path, name);
            }
            return path;
        }

        private static string[] Segments(string path)
        {
            return Array.ConvertAll(path.Trim('/').Split('/'), Uri.UnescapeDataString);
        }

        private static byte[] ReadBody(HttpListenerContext ctx)
        {
            using (MemoryStream body = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        private static int IndexOf(byte[] data, byte[] part, int start)
        {
            for (int i = start; i <= data.Length - part.Length; i++)
            {
                int j = 0;
                while (j < part.Length && data[i + j] == part[j]) j++;
                if (j == part.Length) return i;
            }
            return -1;
        }
    }
}
