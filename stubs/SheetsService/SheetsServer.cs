// Stand-in for the spreadsheet service that serves the game's static data: a small HTTP server on
// loopback that answers GET /sheets/{id} with the JSON document <folder>/<id>.json, 404 when absent.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SheetsService
{
    public class SheetsServer
    {
        public const int DefaultPort = 8085;

        /// <summary>
        /// Sheet ids are plain names, so a request cannot reach outside the folder.
        /// </summary>
        static readonly Regex SHEET_PATH = new Regex(@"^/sheets/([A-Za-z0-9_\-]+)$");

        HttpListener _listener;
        Thread _thread;
        string _folder;

        public static string DefaultFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "sheets"); }
        }

        public void Start(int port, string folder)
        {
            _folder = folder;
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            if (_listener == null)
                return;
            _listener.Close();
            _thread.Join();
            _listener = null;
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            var match = SHEET_PATH.Match(context.Request.Url.AbsolutePath);
            var file = match.Success ? Path.Combine(_folder, match.Groups[1].Value + ".json") : null;
            byte[] body;
            if (context.Request.HttpMethod == "GET" && file != null && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
                response.ContentType = "application/json; charset=utf-8";
            }
            else
            {
                body = Encoding.UTF8.GetBytes("sheet not found");
                response.StatusCode = 404;
            }
            Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, response.StatusCode);
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// Usage: SheetsService [port] [folder]; defaults 8085 and the sheets folder beside the program.
        /// Runs until Ctrl+C.
        /// </summary>
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            var folder = args.Length > 1 ? args[1] : DefaultFolder;
            var server = new SheetsServer();
            server.Start(port, folder);
            Console.WriteLine("serving sheets from {0} at http://127.0.0.1:{1}/sheets/{{id}}", folder, port);

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            stopped.WaitOne();
            server.Stop();
        }
    }
}
