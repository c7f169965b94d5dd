/*
 * Runs a minimal SMTP responder on a loopback port chosen by the system, serving one connection at
 * a time on a background thread and recording the text after "Subject: " from message bodies.
 * Subjects copies that list under the same lock the thread adds with; Dispose stops the listener,
 * and the exception this raises in the accept loop ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DirecTemp.Tests
{
    /// <summary>
    /// A local SMTP server on 127.0.0.1 that accepts every message and keeps its subject.
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<string> subjects = new List<string>();

        public SmtpSink()
        {
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public string[] Subjects
        {
            get { lock (subjects) return subjects.ToArray(); }
        }

        private void Serve()
        {
            try
            {
                // Clients are served one after another, so a second client waits until the first
                // quits or disconnects.
                while (true)
                    using (TcpClient client = listener.AcceptTcpClient())
                        Converse(client.GetStream());
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Every command gets 250 except DATA (354) and QUIT (221, then return); body lines get no
        /// reply until a lone ".". For "Subject: Alarm", Substring(9) stores "Alarm".
        /// </summary>
        private void Converse(Stream stream)
        {
            StreamReader reader = new StreamReader(stream);
            StreamWriter writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
            writer.WriteLine("220 sink");
            bool data = false;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (data)
                {
                    if (line == ".")
                    {
                        data = false;
                        writer.WriteLine("250 ok");
                    }
                    else if (line.StartsWith("Subject: "))
                        lock (subjects) subjects.Add(line.Substring(9));
                }
                else if (line.ToUpperInvariant().StartsWith("DATA"))
                {
                    data = true;
                    writer.WriteLine("354 send");
                }
                else if (line.ToUpperInvariant().StartsWith("QUIT"))
                {
                    writer.WriteLine("221 bye");
                    return;
                }
                else
                    writer.WriteLine("250 ok");
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
