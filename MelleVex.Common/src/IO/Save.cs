/*
 * Turns objects into byte arrays or files and back, and offers raw file reading, hashing and gzip
 * helpers. Save serializes to XML with XmlSerializer, optionally encrypts the XML bytes through
 * DESCrypto, then optionally gzips them. Load undoes these steps in reverse order, so the same
 * compress and encrypt flags must be given to both. The path and byte overloads route through the
 * array-producing Save and the MemoryStream Load, and GZip does the compression in both
 * directions.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Cryptography;

namespace MelleVex.Common.IO
{
    public static class File
    {
        /// <summary>
        /// With both flags false the result is just the XML bytes; with both set it is gzip wrapped
        /// around DES output wrapped around XML.
        /// </summary>
        public static byte[] Save<T>(T obj, bool compress, bool encrypt)
        {
            MemoryStream stream = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(typeof(T));

            xs.Serialize(stream, obj);
            
            byte[] tempBuffer;
            if (encrypt == true)
            {
                tempBuffer = DESCrypto.Encrypt(stream.ToArray());
            }
            else
            {
                tempBuffer = stream.ToArray();
            }

            if (compress == true)
            {
                // Compression runs last, over bytes that may already be encrypted, which is why
                // Load decompresses first.
                tempBuffer = GZip.Compress(new MemoryStream(tempBuffer));
            }

            return tempBuffer;
        }

        /// <summary>
        /// Writes the bytes that the array overload returns; FileMode.Create truncates any existing
        /// file, and FileShare.None blocks other opens while writing.
        /// </summary>
        public static void Save<T>(T obj, string path, bool compress, bool encrypt)
        {
            byte[] tempBuffer = Save<T>(obj, compress, encrypt);

            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                BinaryWriter writer = new BinaryWriter(fs);

                for (int i = 0; i < tempBuffer.Length; i++)
                {
                    writer.Write(tempBuffer[i]);
                }

                writer.Flush();
                writer.Close();
            }
        }

        public static T Load<T>(byte[] bytes, bool compressed, bool encrypted)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return Load<T>(stream, compressed, encrypted);
            }
        }

        /// <summary>
        /// Rewinds the input first, so the caller's position does not matter; when neither flag is
        /// set, the caller's own stream is deserialized.
        /// </summary>
        public static T Load<T>(MemoryStream memoryStream, bool compressed, bool encrypted)
        {
            memoryStream.Position = 0;
            MemoryStream ms = compressed ? GZip.Decompress(memoryStream) : memoryStream;
            // Save encrypts before it compresses, so decrypt after decompressing
            ms = encrypted ? new MemoryStream(DESCrypto.Decrypt(ms.ToArray())) : ms;
            // Decompress leaves its result positioned at the end, so it has to be rewound before
            // XmlSerializer reads it.
            ms.Position = 0;

            XmlSerializer xs = new XmlSerializer(typeof(T));
            return (T)xs.Deserialize(ms);
        }

        /// <summary>
        /// Reads the whole file into memory before decoding; a missing path raises
        /// FileNotFoundException instead of returning a default.
        /// </summary>
        public static T Load<T>(string path, bool compressed, bool encrypted)
        {
            T item;

            if (System.IO.File.Exists(path) == true)
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Convert.ToInt32 throws OverflowException for files longer than int.MaxValue
                    // bytes.
                    Int32 length = Convert.ToInt32(fs.Length);

                    MemoryStream ms = new MemoryStream(length);
                    BinaryReader reader = new BinaryReader(fs);
                    reader.BaseStream.Position = 0;
                    byte[] tempBuffer = reader.ReadBytes(length);
                    ms.Write(tempBuffer, 0, length);
                    fs.Close();
                    item = Load<T>(ms, compressed, encrypted);
                }
            }
            else
            {
                throw new FileNotFoundException();
            }

            return item;
        }

        /// <summary>
        /// Uses SoapFormatter instead of XmlSerializer and has no encryption step; the gzip wrapper
        /// is applied as in Save.
        /// </summary>
        public static void SaveSOAP<T>(T obj, string path, bool compress)
        {
            MemoryStream stream = new MemoryStream();
            SoapFormatter sf = new SoapFormatter();

            sf.Serialize(stream, obj);

            byte[] tempBuffer = stream.ToArray();

            if (compress == true)
            {
                tempBuffer = GZip.Compress(new MemoryStream(tempBuffer));
            }
            else
            {
                tempBuffer = stream.ToArray();
            }

            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                BinaryWriter writer = new BinaryWriter(fs);

                for (int i = 0; i < tempBuffer.Length; i++)
                {
                    writer.Write(tempBuffer[i]);
                }

                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// SHA-1 gives 20 bytes, which Base64 turns into a 28-character string ending in one
        /// padding character.
        /// </summary>
        public static string CalculateSHA1(string path)
        {
            SHA1 mySHA1 = new SHA1CryptoServiceProvider();
            using (FileStream fileStream = System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Compute the hash of the file contents.
                byte[] hashValue = mySHA1.ComputeHash(fileStream);

                // Return the hash as a base 64 string.
                return System.Convert.ToBase64String(hashValue);
            }
        }

        /// <summary>
        /// Copies the file in 32768-byte chunks until Read returns 0, then rewinds the copy so the
        /// caller reads from the start.
        /// </summary>
        public static MemoryStream Load(string path)
        {
            MemoryStream stream = new MemoryStream();

            using (BinaryReader r = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {
                byte[] tempBuffer = new byte[32768];
                int read = 0;

                do
                {
                    read = r.Read(tempBuffer, 0, tempBuffer.Length);
                    stream.Write(tempBuffer, 0, read);

                } while (read > 0);
            }

            stream.Position = 0;

            return stream;
        }
        /// <summary>
        /// Reads text in 4096-character chunks and after each chunk reports characters read divided
        /// by the stream's byte length, times 100; for an 8192-byte ASCII file the first report is
        /// 50. The final empty read reports once more.
        /// </summary>
        public static string Load(string path, MelleVex.Data.RequestProgressHandler handler)
        {
            // When the second character is not the volume separator, as in "C:", and nothing
            // exists at the given path, "//" is put in front of the path before opening.
            if (path[1] != Path.VolumeSeparatorChar && System.IO.File.Exists(path) == false)
            {
                path = @"//" + path;
            }

            using (StreamReader r = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {
                System.Text.StringBuilder stream = new System.Text.StringBuilder();

                char[] tempBuffer;
                int read = 0;
                float total = r.BaseStream.Length;
                int count = 0;

                do
                {
                    tempBuffer = new char[4096];
                    count = r.Read(tempBuffer, 0, tempBuffer.Length);
                    read += count;
                    stream.Append(tempBuffer, 0, count);

                    if (handler != null)
                    {
                        handler((read / total) * 100);
                    }

                } while (count > 0);

                return stream.ToString();
            }
        }

        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }
    }

    public static class GZip
    {
        public static bool IsCompressed(string path)
        {
            return IsCompressed(File.Load(path));
        }

        /// <summary>
        /// Detects gzip data by attempting a full decompression, so any exception means false. The
        /// attempt reads from the current position and discards the output.
        /// </summary>
        public static bool IsCompressed(MemoryStream ms)
        {
            bool compressed = false;
            try
            {
                GZip.Decompress( ms );
                compressed = true;
            }
            catch
            {
            }

            return compressed;
        }

        public static byte[] Compress(MemoryStream stream)
        {
            MemoryStream compressedStream = new MemoryStream();
          
            // leaveOpen is true so compressedStream is still usable after the GZipStream closes,
            // and closing is what writes the final gzip data.
            using (GZipStream s = new GZipStream(compressedStream, CompressionMode.Compress, true))
            {
                // The length is read before Close, and MemoryStream.ToArray still returns the full
                // contents after Close.
                Int32 length = Convert.ToInt32( stream.Length );

                stream.Close();

                s.Write(stream.ToArray(), 0, length);

                s.Flush();

                s.Close();
            }

            if (compressedStream != null && compressedStream.CanRead == true)
            {
                byte[] bytes = compressedStream.ToArray();

                compressedStream.Close();

                return bytes;
            }

            return null;
        }

        /// <summary>
        /// Reads from the input's current position in 1024-byte blocks until Read returns 0. The
        /// input stays open, and the result is left positioned at its end.
        /// </summary>
        public static MemoryStream Decompress(MemoryStream stream)
        {
            MemoryStream s = new MemoryStream();

            using (GZipStream gs = new GZipStream(stream, CompressionMode.Decompress, true))
            {

                byte[] tempBuffer = new byte[1024];
                int count = 0;

                count = gs.Read(tempBuffer, 0, tempBuffer.Length);
                s.Write(tempBuffer, 0, count);

                do
                {
                    count = gs.Read(tempBuffer, 0, tempBuffer.Length);
                    s.Write(tempBuffer, 0, count);

                } while (count > 0);
            }

            return s;
        }
    }

    /// <summary>
    /// The constructor ignores storageDomain, and the class holds no state.
    /// </summary>
    public class IsolatedStore
    {
        public IsolatedStore(string storageDomain)
        {
        }
    }
}
