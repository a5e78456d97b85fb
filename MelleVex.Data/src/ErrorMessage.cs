using System;

namespace MelleVex.Data
{
    /// <summary>
    /// An error reported by a service; ErrorCode 0 means no error.
    /// </summary>
    public class ErrorMessage
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
