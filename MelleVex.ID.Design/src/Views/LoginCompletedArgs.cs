using System;
using System.Collections.Generic;

namespace MelleVex.ID.Design.Views
{
    /// <summary>
    /// Carries the aliases of the profiles available to the user who just logged in.
    /// </summary>
    public class LoginCompletedArgs : EventArgs
    {
        public List<string> Alias { get; set; }
    }
}
