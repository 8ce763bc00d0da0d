// Stand-in for the EvoKitchen cloud and the remote configuration store, which can't be had here:
// an HTTP server on the address given (e.g. http://127.0.0.1:5280/) that keeps each point's pause or boost
// until its minutes run out by the clock, and the configurations saved under their keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace EvoKitchen.Cloud
{
    public sealed class CloudServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _configs = new Dictionary<string, string>();
        private readonly Dictionary<string, (string Status, DateTime Until, float Ratio)> _points =
            new Dictionary<string, (string, DateTime, float)>();

        public CloudServer(string prefix)
        {
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (new CloudServer(args[0]))
            {
                Console.WriteLine("EvoKitchen cloud stand-in on " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => _listener.Close();

        private void Listen()
        {
            try
            {
                while (true)
                {
                    var context = _listener.GetContext();
                    try
                    {
                        lock (_points)
                        {
                            Reply(context);
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        // HttpListener уже ответил сам, например 411 на POST без Content-Length
                    }
                }
            }
            catch (HttpListenerException)
            {
                // Сервер остановлен
            }
        }

        private void Reply(HttpListenerContext context)
        {
            // config/{key} или points/{token}/{status|pause|resume|boost|unboost}
            var path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            var query = context.Request.QueryString;
            string body = null;
            var found = true;

            if (path.Length == 2 && path[0] == "config" && context.Request.HttpMethod == "PUT")
            {
                _configs[path[1]] = new StreamReader(context.Request.InputStream).ReadToEnd();
            }
            else if (path.Length == 2 && path[0] == "config")
            {
                found = _configs.TryGetValue(path[1], out body);
            }
            else if (path.Length == 3 && path[0] == "points")
            {
                var now = DateTime.UtcNow;
                var until = now.AddMinutes(int.Parse(query["minutes"] ?? "0"));
                _points.TryGetValue(path[1], out var point);
                switch (path[2])
                {
                    case "pause":
                        _points[path[1]] = ("Stopped", until, 0);
                        break;
                    case "boost":
                        _points[path[1]] = ("Boosted", until, float.Parse(query["ratio"], CultureInfo.InvariantCulture));
                        break;
                    case "resume":
                    case "unboost":
                        if (point.Status == (path[2] == "resume" ? "Stopped" : "Boosted"))
                        {
                            _points.Remove(path[1]);
                        }

                        break;
                    case "status":
                        var running = point.Until > now;
                        body = string.Format(CultureInfo.InvariantCulture, "{{\"Status\":\"{0}\",\"Duration\":{1},\"Ratio\":{2}}}",
                            running ? point.Status : "Normal",
                            running ? (int)Math.Ceiling((point.Until - now).TotalMinutes) : 0,
                            running ? point.Ratio : 0);
                        break;
                    default:
                        found = false;
                        break;
                }
            }
            else
            {
                found = false;
            }

            context.Response.StatusCode = found ? 200 : 404;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(body ?? "");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
