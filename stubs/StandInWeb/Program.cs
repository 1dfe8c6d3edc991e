// Stand-in web service for SkyDrive (Sky Drive Attachment) and for Google's login and Picasa Web (Picasa Link), which
// can't be had here. It listens on 127.0.0.1 and works on a folder of this machine.
// Usage: StandInWeb.exe PORT FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StandInWeb
{
    public class StandInServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public StandInServer(int port, string root)
        {
            Root = Path.GetFullPath(root);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
        }

        public string Root { get; private set; }
        public string BaseUrl { get; private set; }

        public StandInServer Start()
        {
            _listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
            return this;
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate { Serve(ctx); });
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            try
            {
                if (!SkyDrive.Handle(this, ctx) && !Picasa.Handle(this, ctx))
                    Reply(ctx, 404, "text/plain", "Not found");
            }
            catch (Exception ex)
            {
                try { Reply(ctx, 500, "text/plain", ex.Message); } catch (Exception) { }
            }
        }

        public static void Reply(HttpListenerContext ctx, int status, string contentType, string body)
        {
            Reply(ctx, status, contentType, Encoding.UTF8.GetBytes(body));
        }

        public static void Reply(HttpListenerContext ctx, int status, string contentType, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public static void Main(string[] args)
        {
            using (StandInServer server = new StandInServer(int.Parse(args[0]), args.Length > 1 ? args[1] : ".").Start())
            {
                Console.WriteLine("Stand-in web service on " + server.BaseUrl + " serving " + server.Root);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
