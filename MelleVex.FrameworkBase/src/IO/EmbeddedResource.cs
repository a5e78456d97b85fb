/*
 * Loads a manifest resource from an assembly into memory, as a MemoryStream or, through it, a byte
 * array; both return null when the resource is missing or reading fails.
 */
using System.Reflection;
using System.IO;

namespace MelleVex.FrameworkBase.IO
{
    public static class EmbeddedResource
    {
        public static byte[] GetBytes( string resourcePath, System.Reflection.Assembly assembly )
        {
            MemoryStream ms = GetMemoryStream( resourcePath, assembly );
            if( ms == null )
                return null;
            return ms.ToArray();

        }
        public static MemoryStream GetMemoryStream( string resourcePath, System.Reflection.Assembly assembly )
        {
            Stream stream = assembly.GetManifestResourceStream( resourcePath );
            if( stream == null )
                return null;
            try
            {
                MemoryStream newStream = new MemoryStream();

                // Copies 1024 bytes at a time until Read returns 0; the returned stream is left
                // positioned at its end, so readers must rewind it, while ToArray ignores the
                // position.
                byte[] buffer = new byte[1024];
                int read = 0;
                while( ( read = stream.Read( buffer, 0, buffer.Length ) ) != 0 ) 
                { 
                    newStream.Write( buffer, 0, read ); 
                } 
                return newStream;
            }
            catch
            {
                return null;
            }
        }
    }
}
