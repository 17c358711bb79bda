/*
 * Serves HTTP on the loopback address for the tests. The constructor picks a free port, starts an
 * HttpListener and runs Serve on a background thread, which handles one request at a time until
 * the listener is closed. A GET is answered from Pages first (as UTF-8 text), then from Files (as
 * raw bytes), and otherwise gets a 404. A POST body is read as UTF-8 and queued under its path for
 * NextPost to take. The dictionaries are concurrent because tests fill them on their own thread
 * while Serve reads them.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GalmeBex.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 for the tests: GET answers the text or the file set for a path (404 when none),
    /// POST bodies are kept by path.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LocalServer()
        {
            Port = FreePort();
            BaseUrl = $"http://127.0.0.1:{Port}/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        public string BaseUrl { get; }

        public ConcurrentDictionary<string, string> Pages { get; } = new ConcurrentDictionary<string, string>();

        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        public ConcurrentDictionary<string, BlockingCollection<string>> Posts { get; } = new ConcurrentDictionary<string, BlockingCollection<string>>();

        /// <summary>
        /// Binding to port 0 lets the system choose an unused port, which is read back before the
        /// socket is stopped; tests also use this to get an address where nothing listens.
        /// </summary>
        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        /// <summary>
        /// The next body posted to path, or null when none comes within the timeout.
        /// </summary>
        public string NextPost(string path, int milliseconds = 5000)
        {
            // TryTake blocks for up to the given milliseconds, and each body is taken only once,
            // so successive calls return successive posts in order.
            return PostsTo(path).TryTake(out var body, milliseconds) ? body : null;
        }

        public BlockingCollection<string> PostsTo(string path)
        {
            // GetOrAdd gives Serve and NextPost the same queue whichever of them reaches a path
            // first.
            return Posts.GetOrAdd(path, p => new BlockingCollection<string>());
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once Dispose closes the listener, GetContext throws and the thread ends
                    // here.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                // AbsolutePath leaves out any query string, so only the path selects a page, file
                // or queue.
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "POST")
                {
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        PostsTo(path).Add(reader.ReadToEnd());
                    }
                }
                else if (Pages.TryGetValue(path, out var page) || Files.ContainsKey(path))
                {
                    // page is null when Pages has no entry, and the file bytes are used instead;
                    // Pages wins when a path is in both.
                    var bytes = page != null ? Encoding.UTF8.GetBytes(page) : Files[path];
                    // Setting the length gives clients a ContentLength they can report progress
                    // against.
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing sends the response, with status 200 unless it was set to 404, and ends
                // the request.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
