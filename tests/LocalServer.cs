using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Game.Tests
{
    /// <summary>
    /// A small listener on this machine that stands where the program reaches the network: the connection check
    /// (INTERNET_CHECK_URL) and the game's own server (GAME_SERVER_URL). A path answers what a test set for it,
    /// else "ok"; the requests are kept.
    /// </summary>
    public static class LocalServer
    {
        private static HttpListener _listener;
        private static readonly Dictionary<string, Func<string, string>> _answers = new Dictionary<string, Func<string, string>>();
        public static readonly List<string> Requests = new List<string>();
        public static string Url { get; private set; }

        public static void Start()
        {
            lock (_answers)
            {
                _answers.Clear();
                Requests.Clear();
            }
            if (_listener != null) return;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", Url + "/");
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Url);
        }

        /// <summary>Answers a path with what the function makes of the request's body.</summary>
        public static void Answer(string path, Func<string, string> answer)
        {
            lock (_answers) _answers[path] = answer;
        }

        private static void Serve()
        {
            while (true)
            {
                HttpListenerContext context = _listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                Func<string, string> answer;
                lock (_answers)
                {
                    Requests.Add(path + " " + body);
                    _answers.TryGetValue(path, out answer);
                }
                byte[] reply = Encoding.UTF8.GetBytes(answer != null ? answer(body) : "ok");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }
    }
}
