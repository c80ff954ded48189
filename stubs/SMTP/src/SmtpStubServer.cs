// Stand-in for an outgoing (SMTP) mail server, as Messaging's SMTPServer/SMTPPort settings reach it.
// It is no mail server: it listens on 127.0.0.1 only, speaks plain SMTP without TLS or
// authentication checks, delivers nothing on and keeps each received message in Messages.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SmtpStub
{
    /// <summary>One message as the client sent it.</summary>
    public class ReceivedMail
    {
        /// <summary>
        /// Serve runs on its own task for each connection. It fills one ReceivedMail from MAIL,
        /// RCPT and DATA, adds it to Messages once DATA ends, and then starts a fresh one for the
        /// next message.
        /// </summary>
        public string From { get; set; }

        public string To { get; set; }

        /// <summary>The DATA part: headers, blank line, body (dot-stuffing undone).</summary>
        public string Data { get; set; }
    }

    /// <summary>The stand-in's SMTP listener on 127.0.0.1; usable in-process by tests or from <see cref="Program"/>.</summary>
    public class SmtpStubServer : IDisposable
    {
        private readonly TcpListener mListener;

        /// <param name="port">Port on 127.0.0.1; 0 takes a free one (see <see cref="Port"/>).</param>
        public SmtpStubServer(int port = 0)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

        /// <summary>Messages received, in order.</summary>
        public BlockingCollection<ReceivedMail> Messages { get; } = new BlockingCollection<ReceivedMail>();

        public void Start()
        {
            mListener.Start();
            Task.Run(AcceptLoopAsync);
        }

        public void Dispose()
        {
            mListener.Stop();
        }

        private async Task AcceptLoopAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await mListener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                try
                {
                    var mail = new ReceivedMail();
                    writer.WriteLine("220 127.0.0.1 SMTP stand-in");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                        switch (command)
                        {
                            case "EHLO":
                                writer.WriteLine("250-127.0.0.1");
                                writer.WriteLine("250 AUTH LOGIN PLAIN");
                                break;
                            case "AUTH":
                                // Any credentials pass; LOGIN asks for user and password.
                                if (line.ToUpperInvariant().StartsWith("AUTH LOGIN"))
                                {
                                    writer.WriteLine("334 VXNlcm5hbWU6");
                                    reader.ReadLine();
                                    writer.WriteLine("334 UGFzc3dvcmQ6");
                                    reader.ReadLine();
                                }
                                writer.WriteLine("235 Authenticated");
                                break;
                            case "MAIL":
                                mail.From = Address(line);
                                writer.WriteLine("250 OK");
                                break;
                            case "RCPT":
                                mail.To = mail.To == null ? Address(line) : mail.To + "," + Address(line);
                                writer.WriteLine("250 OK");
                                break;
                            case "DATA":
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                var data = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                                }
                                mail.Data = data.ToString();
                                Messages.Add(mail);
                                mail = new ReceivedMail();
                                writer.WriteLine("250 OK queued");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            // RSET lands here and answers 250 without clearing the sender and
                            // recipients gathered so far, where a real server drops the whole
                            // transaction.
                            default:
                                // HELO, RSET, NOOP...
                                writer.WriteLine("250 OK");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<');
            int end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }
    }
}
