using System;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Imml.Logging
{
    /// <summary>
    /// Passes the messages of IMML elements on to whoever listens to MessageLogged.
    /// </summary>
    public static class ImmlLogger
    {
        public static event EventHandler<TypedEventArgs<ImmlMessage>> MessageLogged;

        public static void Log(ImmlMessage message)
        {
            MessageLogged.Raise(null, message);
        }
    }
}
