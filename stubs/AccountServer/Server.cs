// Stand-in for the account server that MCP reaches over the network (the real one can't be had).
// A small HTTP program on 127.0.0.1: each call is a form post to its own path under MCP.siteURL and is
// answered with JSON worked out from the accounts file (see AccountStore).
// Start: mono AccountServer.exe PORT [ACCOUNTS_FILE]; tests start it in-process with Start(port, file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace AccountServer
{
    public class Server
    {
        HttpListener listener;

        public AccountStore Store { get; private set; }

        public void Start(int port, string file)
        {
            Store = new AccountStore(file);
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var l = listener;
            new Thread(() => Serve(l)) { IsBackground = true, Name = "AccountServer" }.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        // Takes the listener it was started with: a Stop() before the thread runs clears the field.
        void Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception e) { Console.Error.WriteLine("AccountServer: " + e.Message); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            var form = new Dictionary<string, string>();
            Parse(ctx.Request.Url.Query.TrimStart('?'), form);
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                Parse(reader.ReadToEnd(), form);

            string action = ctx.Request.Url.AbsolutePath.Trim('/');
            action = action.Substring(action.LastIndexOf('/') + 1);

            int status = 200;
            JsonData answer;
            try
            {
                answer = Store.Call(action, form);
            }
            catch (Exception e)
            {
                status = e is KeyNotFoundException ? 404 : 400;
                answer = new JsonData();
                answer["error"] = e.Message;
            }

            byte[] body = Encoding.UTF8.GetBytes(answer.ToJson());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        static void Parse(string encoded, Dictionary<string, string> into)
        {
            foreach (string pair in encoded.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                into[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
        }

        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono AccountServer.exe PORT [ACCOUNTS_FILE]");
                return 2;
            }
            string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json");
            var server = new Server();
            server.Start(port, file);
            Console.WriteLine("Account server stand-in on http://127.0.0.1:" + port + "/ with " + Path.GetFullPath(file));
            new ManualResetEvent(false).WaitOne();
            return 0;
        }
    }
}
