/*
 * Sends email through one SmtpClient, either on the caller's thread with Send or through a queue.
 * SendAsync only enqueues, and a worker thread started in the constructor drains the queue one
 * item at a time. While _IsSending is true, the worker leaves the queue alone. _Send sets the flag
 * and starts the asynchronous send. _SendCompletedCallback clears it, disposes the attachments and
 * calls the item's handler. Failures while starting a send clear the flag too, so the queue keeps
 * moving.
 */
using System;
using System.Net.Mail;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text;
using MelleVex.Data;

namespace MelleVex.Common.SMTP
{
    public class MailManager : IDisposable
    {
        public delegate void SendMailCompleteHandler(AsyncCompletedEventArgs args);

        /// <summary>
        /// Shared by SendAsync callers and the worker, and every access locks on the queue itself.
        /// </summary>
        private Queue<EmailItem> _MessageQueue;
        private SmtpClient _SmtpClient;
        private Thread _Worker;
        private bool _ProcessEmails;

        /// <summary>
        /// True from the start of an asynchronous send until its completion callback or a start
        /// failure.
        /// </summary>
        private bool _IsSending;

        public MailManager(string smtpHost, string username, string password)
        {
            _MessageQueue = new Queue<EmailItem>();

            _SmtpClient = new SmtpClient(smtpHost);
            _SmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            _SmtpClient.UseDefaultCredentials = false;
            _SmtpClient.Credentials = new System.Net.NetworkCredential(username, password);
            _SmtpClient.SendCompleted += new SendCompletedEventHandler(_SendCompletedCallback);

            _Worker = ThreadFactory.CreateThread( _MailProcess );
            _Worker.Name = "Email Thread";
            _Worker.Start();
        }

        private void _MailProcess()
        {
            _ProcessEmails = true;
            while (_ProcessEmails)
            {
                lock (_MessageQueue)
                {
                    // One item is taken per pass, so the queue drains at most one message per 100
                    // ms poll, and only after the previous send has finished.
                    if (_IsSending == false && _MessageQueue.Count != 0)
                    {
                        EmailItem emailItem = _MessageQueue.Dequeue();
                        try
                        {
                            _Send(emailItem);
                        }
                        catch (Exception e)
                        {
                            // Reached for any exception while building or starting the message,
                            // such as an empty ToAddress list; the handler sees it with Cancelled
                            // false.
                            _IsSending = false;
                            if (emailItem.Delegate != null)
                            {
                                emailItem.Delegate(new AsyncCompletedEventArgs(e, false, null));
                            }
                        }
                    }
                }

                // The sleep is outside the lock, so callers can enqueue while the worker waits.
                Thread.Sleep(100);
            }
        }

        private class EmailItem
        {
            public Email Email { get; set; }
            public SendMailCompleteHandler Delegate { get; set; }
        }

        /// <summary>
        /// Builds the message like Send but hands the attachments to SendData, because the
        /// asynchronous send still needs the files open.
        /// </summary>
        private void _Send(EmailItem emailItem)
        {
            Email message = emailItem.Email;

            MailAddress from = new MailAddress(message.FromAddress, message.FromName, Encoding.UTF8);

            // With three addresses, index 0 becomes the To recipient and indices 1 and 2 go to
            // Bcc.
            MailAddress to = new MailAddress(message.ToAddress[0]);
            MailMessage m = new MailMessage(from, to);
            for (int i = 1; i < message.ToAddress.Count; i++)
            {
                m.Bcc.Add(new MailAddress(message.ToAddress[i]));
            }
            
            m.IsBodyHtml = message.IsBodyHtml;
            m.Body = message.Body;
            m.BodyEncoding = Encoding.UTF8;
            m.Subject = message.Subject;
            m.SubjectEncoding = Encoding.UTF8;

            List<Attachment> attachments = new List<Attachment>();
            
            if (message.AttachmentPaths.Count > 0)
            {
                foreach (string path in message.AttachmentPaths)
                {
                    attachments.Add( new Attachment(path) );

                    m.Attachments.Add(attachments[attachments.Count - 1]);
                }
            }

            _IsSending = true;

            if (emailItem.Delegate == null)
            {
                _SmtpClient.SendAsync(m, new SendData(null, attachments));
            }
            else
            {
                try
                {
                    _SmtpClient.SendAsync(m, new SendData(emailItem.Delegate, attachments));
                }
                catch (SmtpException e)
                {
                    // An SmtpException at start is reported here with Cancelled true. Other
                    // exceptions, and every exception when there is no handler, go to the worker's
                    // catch.
                    _IsSending = false;
                    emailItem.Delegate(new AsyncCompletedEventArgs(e, true, null));
                }
            }
        }

        /// <summary>
        /// Blocks on the caller's thread and skips both the queue and the _IsSending flag.
        /// </summary>
        public void Send(Email message)
        {
            MailAddress from = new MailAddress(message.FromAddress, message.FromName, Encoding.UTF8);

            MailAddress to = new MailAddress(message.ToAddress[0]);
            MailMessage m = new MailMessage(from, to);
            for (int i = 1; i < message.ToAddress.Count; i++)
            {
                m.Bcc.Add(new MailAddress(message.ToAddress[i]));
            }

            m.IsBodyHtml = message.IsBodyHtml;
            m.Body = message.Body;
            m.BodyEncoding = Encoding.UTF8;
            m.Subject = message.Subject;
            m.SubjectEncoding = Encoding.UTF8;

            List<Attachment> attachments = new List<Attachment>();

            if (message.AttachmentPaths.Count > 0)
            {
                foreach (string path in message.AttachmentPaths)
                {
                    attachments.Add(new Attachment(path));

                    m.Attachments.Add(attachments[attachments.Count - 1]);
                }
            }

            _SmtpClient.Send(m);

            foreach (Attachment a in attachments)
            {
                a.Dispose();
            }
        }

        /// <summary>
        /// Returns at once. The handler may be null and runs later, from the completion callback or
        /// from the worker if starting the send fails.
        /// </summary>
        public void SendAsync(Email message, SendMailCompleteHandler sendCompleteDelegate)
        {
            lock (_MessageQueue)
            {
                _MessageQueue.Enqueue(new EmailItem
                                          {
                                              Email = message,
                                              Delegate = sendCompleteDelegate
                                          });
            }
        }

        private class SendData
        {
            public Delegate Handler { get; set; }
            public List<Attachment> Attachments { get; set; }

            public SendData(Delegate handler, List<Attachment> attachments)
            {
                Handler = handler;
                Attachments = attachments;
            }
        }

        /// <summary>
        /// Runs for successful, failed or cancelled sends. Clearing _IsSending lets the worker take
        /// the next item, and the handler receives SmtpClient's own event args.
        /// </summary>
        private void _SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            _IsSending = false;

            SendData data = (e.UserState as SendData);

            foreach (Attachment a in data.Attachments)
            {
                a.Dispose();
            }

            // Callback
            if (data.Handler != null)
            {
                data.Handler.DynamicInvoke(e);
            }
        }

        /// <summary>
        /// Only stops the worker loop after its current pass; a send already in progress still
        /// completes and calls back.
        /// </summary>
        public void Dispose()
        {
            _ProcessEmails = false;
        }
    }
}
