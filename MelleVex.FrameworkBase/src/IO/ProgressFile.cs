using System.Linq;
using System.IO;

using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.FrameworkBase.IO
{
    public static class ProgressFile
    {
        public static void Read(string path, TypedAsyncCallback<float, byte[]> handler)
        {
            // Precondition: the path has at least two characters. If the second is not ':', "//"
            // is prefixed, so "host/share/a.dat" becomes "//host/share/a.dat".
            if (path[1] != Path.VolumeSeparatorChar)
            {
                path = "//" + path;
            }

            // Runs synchronously despite the name. Every handler call happens on the caller's
            // thread before Read returns.
            ReadBytesAsync(path, handler);
        }

        /// <summary>
        /// Reads a file using an async callback handler to provide progress messages
        /// </summary>
        /// <param name="path"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public static byte[] Read(string path, TypedAsyncCallback<float> handler)
        {
            // Same prefix rule and the same two-character precondition as the other overload.
            if (path[1] != Path.VolumeSeparatorChar)
            {
                path = "//" + path;
            }
            return ReadBytes(path, handler);
        }

        /// <summary>
        /// Reads a file and repeatedly calls a callback handler to provide progress updates to the user while
        /// parsing the file. This function is blocking and will make the gui unresponsive, unless the gui is
        /// spun up on a timer thread instead.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        static byte[] ReadBytes(string path, TypedAsyncCallback<float> handler)
        {
            using (BinaryReader br = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {
                MemoryStream memoryStream = new MemoryStream();
                byte[] buffer;
                int totalRead = 0;
                // The length is taken once at the start. A file that grows while being read can
                // report over 100.
                float fileLength = br.BaseStream.Length;
                int count = 0;
                do
                {
                    // Reads in 4096-byte chunks. The final zero-byte read still triggers one more
                    // progress call.
                    buffer = new byte[4096];
                    count = br.Read(buffer, 0, buffer.Length);
                    totalRead += count;
                    memoryStream.Write(buffer, 0, count);
                    if (handler != null)
                    {
                        // Progress is a percentage. A 10000-byte file reports 40.96, 81.92, 100,
                        // 100, and an empty file reports NaN (0/0).
                        handler(totalRead / fileLength * 100);
                    }
                }
                while (count > 0);

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Reads a file by notifying a callback handler to provide progress updates while
        /// parsing a file, and finally passes the read bytes to the handler.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="handler"></param>
        static void ReadBytesAsync(string path, TypedAsyncCallback<float, byte[]> handler)
        {
            using (BinaryReader br = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {
                MemoryStream memoryStream = new MemoryStream();
                byte[] buffer;
                int totalRead = 0;
                float fileLength = br.BaseStream.Length;
                int count = 0;
                do
                {
                    buffer = new byte[4096];
                    count = br.Read(buffer, 0, buffer.Length);
                    totalRead += count;
                    memoryStream.Write(buffer, 0, count);
                    if (handler != null)
                    {
                        // Progress calls pass null for the data.
                        handler(totalRead / fileLength * 100, null);
                    }
                }
                while (count > 0);

                // The last call carries 100 and the complete file bytes.
                handler(100, memoryStream.ToArray());
            }
        }
    }
}
