/*
 * Data holder for an outgoing message that MailManager turns into a MailMessage. The first
 * ToAddress entry becomes the visible recipient and later entries go out as blind copies.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelleVex.Common.SMTP
{
    public class Email
    {
        public bool IsBodyHtml
        {
            get;
            set;
        }

        public string FromAddress
        {
            get;
            set;
        }

        public List<string> ToAddress
        {
            get;
            set;
        }

        public string FromName
        {
            get;
            set;
        }

        public List<string> AttachmentPaths
        {
            get;
            set;
        }

        public string Subject
        {
            get;
            set;
        }
        
        public string Body
        {
            get;
            set;
        }

        /// <summary>
        /// Both lists start empty so that entries can be added at once; the five-argument
        /// constructor depends on this through this().
        /// </summary>
        public Email()
        {
            ToAddress = new List<string>();
            AttachmentPaths = new List<string>();
        }

        public Email(string from, string to, string fromName, string subject, string body)
                : this()
        {
            FromAddress = from;
            ToAddress.Add(to);
            FromName = fromName;
            Subject = subject;
            Body = body;
        }
    }
}
