using System.Diagnostics;

namespace MelleVex.Design
{
    public static class Util
    {
        /// <summary>
        /// Opens the page in the user's default web browser.
        /// </summary>
        public static void OpenWebpageExternal(string url)
        {
            Process.Start(url);
        }
    }
}
