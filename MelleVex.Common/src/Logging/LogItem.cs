/*
 * Holds one log entry: a message, the local time it was created and an optional ILogError. Both
 * constructors stamp Time with DateTime.Now, and Error stays null when only a message is given.
 */
using System;

namespace MelleVex.Common.Logging
{
    public class LogItem
    {
        private string _Message;
        private DateTime _Time;
        private ILogError _Error;

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public DateTime Time
        {
            get { return _Time; }
            set { _Time = value; }
        }

        public ILogError Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        public LogItem(string message)
        {
            _Message = message;
            _Time = DateTime.Now;
        }

        public LogItem(string message, ILogError error)
        {
            _Message = message;
            _Time = DateTime.Now;
            _Error = error;
        }
    }
}
