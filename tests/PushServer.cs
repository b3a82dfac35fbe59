/*
 * Runs an HTTP listener on a free loopback port and answers each request in a background loop with
 * a fixed status and body, keeping the latest query string so tests can see what a client sent to
 * Address.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Sydalin.DAM.AppBase.Tests
{
    /// <summary>
    /// A push server on this machine that answers every request with one status and body.
    /// </summary>
    public sealed class PushServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public PushServer(int statusCode, string body)
        {
            // Binding to port 0 lets the system choose a free port, which is read and then
            // released so HttpListener can register it.
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            Address = $"http://127.0.0.1:{((IPEndPoint)portFinder.LocalEndpoint).Port}/notifications/";
            portFinder.Stop();
            _listener.Prefixes.Add(Address);
            _listener.Start();
            // The loop is not awaited, and the body is encoded once and reused for every response.
            Task.Run(() => ServeAsync(statusCode, Encoding.UTF8.GetBytes(body)));
        }

        public string Address { get; }

        /// <summary>
        /// Holds Uri.Query of the latest request, including its leading "?", and stays null until a
        /// request arrives.
        /// </summary>
        public string LastQuery { get; private set; }

        private async Task ServeAsync(int statusCode, byte[] body)
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                LastQuery = context.Request.Url.Query;
                context.Response.StatusCode = statusCode;
                await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Closing stops listening, so IsListening turns false and the loop can end.
            _listener.Close();
        }
    }
}
