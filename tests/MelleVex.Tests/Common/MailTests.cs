using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using MelleVex.Common.SMTP;
using Xunit;

namespace MelleVex.Tests.Common
{
    public class MailTests
    {
        // A minimal SMTP listener on 127.0.0.1 that records each session's commands and message data.
        class SmtpListener : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, and Port reads it back once the listener
            /// has started.
            /// </summary>
            TcpListener _Listener = new TcpListener(IPAddress.Loopback, 0);
            public List<string> Sessions = new List<string>();
            public AutoResetEvent Received = new AutoResetEvent(false);
            public int Port { get { return ((IPEndPoint)_Listener.LocalEndpoint).Port; } }

            public SmtpListener()
            {
                _Listener.Start();
                new Thread(_Serve) { IsBackground = true }.Start();
            }

            void _Serve()
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = _Listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                            // SMTP replies need CRLF line ends. AutoFlush makes each reply reach
                            // the client before the next command is read.
                            StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                            StringBuilder session = new StringBuilder();
                            writer.WriteLine("220 localhost ready");
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                session.AppendLine(line);
                                string cmd = line.ToUpperInvariant();
                                // Lines up to a lone "." are the message itself. They are recorded
                                // in the same session text, so the tests can tell envelope from
                                // content by the DATA line.
                                if (cmd.StartsWith("DATA"))
                                {
                                    writer.WriteLine("354 go ahead");
                                    while ((line = reader.ReadLine()) != null && line != ".")
                                        session.AppendLine(line);
                                    writer.WriteLine("250 queued");
                                }
                                else if (cmd.StartsWith("QUIT"))
                                {
                                    writer.WriteLine("221 bye");
                                    break;
                                }
                                else
                                    writer.WriteLine("250 ok");
                            }
                            // A session is recorded only when the client quits or closes the
                            // connection. Sessions.Add comes before Received.Set, so a waiting
                            // test always finds the entry.
                            lock (Sessions) Sessions.Add(session.ToString());
                            Received.Set();
                        }
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }

            public void Dispose()
            {
                _Listener.Stop();
            }
        }

        // MailManager takes only a host, so the SMTP port (25) is pointed at the test's listener.
        static MailManager CreateManager(SmtpListener listener)
        {
            MailManager manager = new MailManager("127.0.0.1", "user", "secret");
            // This reads the private field by name, so renaming _SmtpClient in MailManager makes
            // this cast fail on null.
            SmtpClient client = (SmtpClient)typeof(MailManager).GetField("_SmtpClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            client.Port = listener.Port;
            return manager;
        }

        [Fact]
        public void SendDeliversToTheFirstAddressAndBlindCopiesTheRest()
        {
            using (SmtpListener listener = new SmtpListener())
            using (MailManager manager = CreateManager(listener))
            {
                Email email = new Email("from@example.org", "to@example.org", "Sender", "Hello", "Body text");
                // The second address is expected as an extra recipient that is sent to but never
                // shown in the headers.
                email.ToAddress.Add("bcc@example.org");

                manager.Send(email);

                Assert.True(listener.Received.WaitOne(10000));
                string session = listener.Sessions[0];
                Assert.Contains("MAIL FROM:<from@example.org>", session);
                Assert.Contains("RCPT TO:<to@example.org>", session);
                Assert.Contains("RCPT TO:<bcc@example.org>", session);
                Assert.Contains("To: to@example.org", session);
                // Only the text from DATA on is checked, since the envelope legitimately holds the
                // blind-copied address.
                Assert.DoesNotContain("bcc@example.org", session.Substring(session.IndexOf("DATA")));
            }
        }

        [Fact]
        public void SendAsyncQueuesTheMailAndCallsBackWhenSent()
        {
            using (SmtpListener listener = new SmtpListener())
            using (MailManager manager = CreateManager(listener))
            {
                ManualResetEvent done = new ManualResetEvent(false);
                AsyncCompletedEventArgs result = null;

                manager.SendAsync(new Email("from@example.org", "to@example.org", "Sender", "Queued", "Queued body"), (args) =>
                {
                    result = args;
                    done.Set();
                });

                // The callback and the listener's session are awaited separately because the
                // callback can come before the listener has recorded the session.
                Assert.True(done.WaitOne(10000));
                Assert.Null(result.Error);
                Assert.True(listener.Received.WaitOne(10000));
                Assert.Contains("RCPT TO:<to@example.org>", listener.Sessions[0]);
            }
        }

        [Fact]
        public void SendAsyncOfAMailThatCannotBeBuiltCallsBackWithTheErrorAndSendsTheNext()
        {
            using (SmtpListener listener = new SmtpListener())
            using (MailManager manager = CreateManager(listener))
            {
                // An AutoResetEvent resets after each wait, so the same event serves both
                // callbacks in turn.
                AutoResetEvent done = new AutoResetEvent(false);
                AsyncCompletedEventArgs result = null;
                Email broken = new Email("from@example.org", "to@example.org", "Sender", "Broken", "Body");
                // A random name in the temp folder makes sure the attachment does not exist, so
                // building the message fails with FileNotFoundException.
                broken.AttachmentPaths.Add(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt"));

                manager.SendAsync(broken, (args) => { result = args; done.Set(); });
                Assert.True(done.WaitOne(10000));
                Assert.IsType<FileNotFoundException>(result.Error);

                manager.SendAsync(new Email("from@example.org", "next@example.org", "Sender", "Next", "Body"), (args) => { result = args; done.Set(); });
                Assert.True(done.WaitOne(10000));
                Assert.Null(result.Error);
                Assert.True(listener.Received.WaitOne(10000));
                // The broken mail fails before any SMTP session opens, so the first recorded
                // session is expected to be the next mail.
                Assert.Contains("RCPT TO:<next@example.org>", listener.Sessions[0]);
            }
        }
    }
}
