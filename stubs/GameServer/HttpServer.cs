// The HTTP side: one POST endpoint for the game requests ({"func", "uid", "sessionkey", "ver",
// "params"} answered with {"retcode", "retdata"}), and the CDN files under settings.cdnPath.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public class HttpServer
    {
        readonly Settings m_settings;
        readonly HttpListener m_listener = new HttpListener();
        readonly Cdn m_cdn;

        public HttpServer(Settings settings)
        {
            m_settings = settings;
            m_cdn = new Cdn(settings);
            m_listener.Prefixes.Add(string.Format("http://{0}:{1}/", settings.host, settings.httpPort));
        }

        public void Start()
        {
            m_listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            try { m_listener.Stop(); } catch (ObjectDisposedException) { }
        }

        async Task Loop()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await m_listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith(m_settings.cdnPath, StringComparison.Ordinal))
                {
                    byte[] file = ctx.Request.HttpMethod == "GET" ? m_cdn.Get(path.Substring(m_settings.cdnPath.Length)) : null;
                    if (file == null) Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    else Reply(ctx, 200, "application/octet-stream", file);
                    return;
                }
                if (ctx.Request.HttpMethod != "POST")
                {
                    Reply(ctx, 405, "text/plain", Encoding.UTF8.GetBytes("POST only"));
                    return;
                }
                string body;
                using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                JsonObject answer = Game.Instance.Call(body);
                Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToJsonString()));
            }
            catch (Exception e)
            {
                Console.WriteLine("http: " + e);
                try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        static void Reply(HttpListenerContext ctx, int status, string type, byte[] data)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }
    }
}
