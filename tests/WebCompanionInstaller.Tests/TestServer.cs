/*
 * Serves HTTP on loopback for tests: the constructor picks a free port and starts accepting, each
 * Answer re-arms the accept, counts the request and writes respond's bytes with the fixed status,
 * and Dispose closes the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace WebCompanionInstaller.Tests
{
    /// <summary>
    /// An HTTP server on a free loopback port that answers every request with respond and status.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Func<HttpListenerRequest, byte[]> respond;
        readonly int status;
        int requests;

        public TestServer(Func<HttpListenerRequest, byte[]> respond, int status = 200)
        {
            this.respond = respond;
            this.status = status;
            // Port 0 lets the system choose a free port, which is read and then released for the
            // HttpListener to bind.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)socket.LocalEndpoint).Port);
            socket.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        public string Url { get; private set; }

        public int Requests
        {
            get { return requests; }
        }

        void Answer(IAsyncResult result)
        {
            // Any failure, including EndGetContext after Dispose closes the listener, is
            // swallowed, so the callback never throws on its pool thread.
            try
            {
                var context = listener.EndGetContext(result);
                // The next accept starts before this request is handled, so requests can be served
                // concurrently; that is why the count uses Interlocked.
                listener.BeginGetContext(Answer, null);
                Interlocked.Increment(ref requests);
                byte[] body = respond(context.Request);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (System.Exception)
            {
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
