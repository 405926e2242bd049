// Stand-in for the game's servers: the web side, on 127.0.0.1 (the start points the game's
// Resolution.FtpRoot and web root at http://127.0.0.1:<port>).
//   {FtpRoot}/{PublishPath}/version_{StoreType}.txt  line 1 the required version (0: any client
//                                                     passes DownLoadApk's check), line 2 a market URL
//   {FtpRoot}/{PublishPath}/<list>.txt               PatchMgr's list ("clientPath,version" lines): empty
//                                                     unless --files has it
//   {FtpRoot}/Data/Release/Android/...               patch files: only from --files (else 404)
//   .../Term/*.txt                                    the terms texts (GlobalKakao)
//   *.asp                                             200 for the fire-and-forget posts and pages
//   anything else                                     a small HTML page naming the path (web views)
// With --files DIR (default: the repo's patch/ folder), a file at DIR/<url path> is served as it is,
// and a folder there whose name ends in ".unity3d" is served as a zip of its files (entry = file
// name, built at request time: the asset bundle stand-in is a zip of named assets), before any of the above.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public static class Http
    {
        public static void Start(int port)
        {
            HttpListener l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            Thread t = new Thread(() =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext c;
                    try { c = l.GetContext(); }
                    catch (Exception) { break; }
                    ThreadPool.QueueUserWorkItem(_ => Answer(c));
                }
            }) { IsBackground = true, Name = "http " + port };
            t.Start();
        }

        static void Answer(HttpListenerContext c)
        {
            try
            {
                string path = Uri.UnescapeDataString(c.Request.Url.AbsolutePath);
                int status = 200;
                byte[] data = null;
                string type = "text/plain; charset=utf-8";
                string local = Server.FilesDir == null ? null : Path.GetFullPath(Path.Combine(Server.FilesDir, path.TrimStart('/')));
                string name = Path.GetFileName(path);
                bool inside = local != null && local.StartsWith(Path.GetFullPath(Server.FilesDir));
                if (inside && File.Exists(local))
                {
                    data = File.ReadAllBytes(local);
                    type = "application/octet-stream";
                }
                else if (inside && Directory.Exists(local) && local.EndsWith(".unity3d"))
                {
                    data = Zip(local);
                    type = "application/zip";
                }
                else if (name.StartsWith("version_") && name.EndsWith(".txt"))
                    data = Text(Server.RequiredVersion + "\nhttp://127.0.0.1:" + Server.HttpPort + "/market\n");
                else if (path.Contains("/Term/") && name.EndsWith(".txt"))
                    data = Text("Terms of the stand-in server: nothing is sold, nothing is kept after it stops.\n");
                else if (path.Contains("/Data/Release/"))
                    status = 404;
                else if (name.EndsWith(".txt"))
                    data = Text(string.Empty);
                else if (name.EndsWith(".asp"))
                    data = Text("OK");
                else
                {
                    type = "text/html; charset=utf-8";
                    data = Text("<html><body><p>Stand-in page: " + WebUtility.HtmlEncode(path) + "</p></body></html>");
                }
                if (Server.Log) Console.WriteLine("[server] http {0} {1} -> {2}", c.Request.HttpMethod, c.Request.Url.PathAndQuery, status);
                c.Response.StatusCode = status;
                c.Response.ContentType = type;
                if (data != null)
                {
                    c.Response.ContentLength64 = data.Length;
                    c.Response.OutputStream.Write(data, 0, data.Length);
                }
                c.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("[server] http: " + e.Message);
                try { c.Response.Abort(); } catch (Exception) { }
            }
        }

        static byte[] Zip(string dir)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (System.IO.Compression.ZipArchive z = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
                    foreach (string f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
                        using (Stream e = z.CreateEntry(Path.GetFileName(f)).Open())
                        using (FileStream fs = File.OpenRead(f))
                            fs.CopyTo(e);
                return ms.ToArray();
            }
        }

        static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }
    }
}
