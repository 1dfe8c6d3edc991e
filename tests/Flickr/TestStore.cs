// Test helper: each test gets its own copy of the demo photo store (demo/flickr), named by FLICKR_STORE.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Tests.Flickr
{
    /// <summary>
    /// The store holds the account demo_user (10001@N01, photos 1001-1003, sets 5001-5002) and anna_walks
    /// (20002@N02, a contact and friend; photos 1004-1006, set 5003); 1003 is friends-only, 1006 private.
    /// The account's favourites are 1005 and 1004; it is in groups 31001@N31 (2 per day) and 31002@N31 (no limit).
    /// Every photo has tags and EXIF; 1001, 1003 and 1004 have a location.
    /// </summary>
    public static class TestStore
    {
        public const string Account = "10001@N01", Other = "20002@N02";

        /// <summary>A token the store has issued to the account, so tests can sign in without the frob steps.</summary>
        public const string Token = "test-token";

        public static string Create()
        {
            string demo = Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "..", "demo", "flickr");
            string folder = Path.Combine(Path.GetTempPath(), "flickr-store-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(demo))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            XDocument store = Load(folder);
            store.Root.Add(new XElement("auth", new XElement("token", new XAttribute("perms", "delete"), Token)));
            store.Save(Path.Combine(folder, "store.xml"));
            Environment.SetEnvironmentVariable("FLICKR_STORE", folder);
            return folder;
        }

        public static XDocument Load(string folder)
        {
            return XDocument.Load(Path.Combine(folder, "store.xml"));
        }

        /// <summary>The first element the XPath finds in the store, e.g. "/store/photos/photo[@id='1001']", or null.</summary>
        public static XElement Find(string folder, string xpath)
        {
            return Load(folder).XPathSelectElement(xpath);
        }

        static string ThisFile([CallerFilePath] string path = "")
        {
            return path;
        }
    }
}
