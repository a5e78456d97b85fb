using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;

using Ionic.Zip;
using System.Security.Cryptography;

namespace MelleVex.FrameworkBase.IO
{
    /// <summary>
    /// Converts between different data formats
    /// </summary>
    public static class Serialiser
    {

        // Ionic.Zip comes from the DotNetZip package reference, so no embedded copy is loaded.

        /// <summary>
        /// Builds a .NET object from a file. The file may be uncompressed, in which case the XML data inside will
        /// be directly mapped onto the .NET object, or it can be compressed, where the zip archive containing the XML
        /// file inside will be expanded and read in full.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="compressed"></param>
        /// <returns></returns>
        public static T Read<T>(string path, bool compressed)
        {
            // A missing file throws FileNotFoundException that carries no file name.
            if (File.Exists(path))
            {
                MemoryStream stream = null;
                if (compressed)
                {
                    stream = new MemoryStream();
                    using (ZipFile zipFile = new ZipFile(path))
                    {
                        // Only the first archive entry is read. Write always stores exactly one
                        // entry.
                        zipFile.Entries.First().Extract(stream);
                    }
                }
                else
                {
                    // FileShare.ReadWrite lets the read succeed while another process has the file
                    // open for writing.
                    using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // Convert.ToInt32 throws OverflowException for files longer than
                        // int.MaxValue bytes.
                        int count = Convert.ToInt32(fileStream.Length);
                        stream = new MemoryStream(count);
                        BinaryReader binaryReader = new BinaryReader(fileStream);
                        binaryReader.BaseStream.Position = 0;
                        byte[] fileBytes = binaryReader.ReadBytes(count);
                        stream.Write(fileBytes, 0, count);
                        stream.Position = 0;

                        fileStream.Close();
                    }
                }

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Extracting or writing left the position at the end, so it is rewound before
                // deserialising.
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }

            throw new FileNotFoundException();
        }

        /// <summary>
        /// Builds a .NET object from an array of bytes. The input bytes may be uncompressed, in which case the bytes
        /// are directly mapped onto the .NET object, or they can be compressed, where the zip archive containing the XML
        /// bytes inside will be expanded and read in full.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bytes"></param>
        /// <param name="compressed"></param>
        /// <returns></returns>
        public static T Read<T>(byte[] bytes, bool compressed)
        {
            MemoryStream stream = null;
            if (compressed)
            {
                stream = new MemoryStream();
                using (ZipFile zipFile = ZipFile.Read(new MemoryStream(bytes)))
                {
                    zipFile.Entries.First().Extract(stream);
                }
            }
            else
            {
                // Wraps the caller's array directly; the bytes are read in place, not copied.
                stream = new MemoryStream(bytes);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            stream.Position = 0;
            return (T)serializer.Deserialize(stream);
        }

        /// <summary>
        /// Writes a .NET object to file. The file output can be compressed by setting the compress value to true.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="path"></param>
        /// <param name="compress"></param>
        public static void Write<T>(T obj, string path, bool compress)
        {
            MemoryStream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Serialising to memory first means the file is written only after serialisation
            // succeeds, so a failure leaves an existing file untouched.
            serializer.Serialize(stream, obj);
            if (compress)
            {
                using (ZipFile zipFile = new ZipFile())
                {
                    // One entry named "entry" at the archive root, which is what Read picks up as
                    // its first entry.
                    zipFile.AddEntry("entry", stream.ToArray());
                    zipFile.Save(path);
                }
            }
            else File.WriteAllBytes(path, stream.ToArray());
        }

        /// <summary>
        /// Writes a .NET object to a byte array. The array can be compressed inside a zip by setting the 
        /// compress value to true.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="compress"></param>
        public static byte[] Write<T>(T obj, bool compress)
        {
            MemoryStream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(stream, obj);
            if (compress)
            {
                using (ZipFile zipFile = new ZipFile())
                {
                    zipFile.AddEntry("entry", stream.ToArray());
                    // A new stream receives the zip output. The XML bytes were already taken out
                    // by ToArray on the line above.
                    stream = new MemoryStream();
                    zipFile.Save(stream);
                }
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Protects a set of key value pairs using the DPAPI
        /// </summary>
        /// <param name="path"></param>
        /// <param name="keyValuePairs"></param>
        /// <param name="entropy"></param>
        /// <param name="scope"></param>
        public static void Protect(string path, IDictionary<string, string> keyValuePairs, byte[] entropy, ProtectionScope scope)
        {
            // An empty dictionary is rejected with ArgumentException and nothing is written.
            if (keyValuePairs.Count == 0) throw new ArgumentException();
            MemoryStream stream = new MemoryStream();
            foreach (KeyValuePair<string, string> keyValuePair in keyValuePairs)
            {
                // Each record is a 4-byte key length, a 4-byte value length (BitConverter, machine
                // byte order), then the key and value bytes. Key "ab" with value "xyz" takes
                // 4+4+2+3 = 13 bytes.
                byte[] keyLength = BitConverter.GetBytes(keyValuePair.Key.Length);
                byte[] valueLength = BitConverter.GetBytes(keyValuePair.Value.Length);
                stream.Write(keyLength, 0, keyLength.Length);
                stream.Write(valueLength, 0, valueLength.Length);

                // ASCII gives one byte per char, so the byte counts match the char lengths written
                // above. Non-ASCII chars become '?'.
                byte[] key = Encoding.ASCII.GetBytes(keyValuePair.Key);
                byte[] value = Encoding.ASCII.GetBytes(keyValuePair.Value);
                stream.Write(key, 0, key.Length);
                stream.Write(value, 0, value.Length);
            }

            // ProtectionScope is mapped to DataProtectionScope by numeric value, so the two enums
            // must keep the same numbering.
            byte[] encryptedLicence = ProtectedData.Protect(stream.ToArray(), entropy, (DataProtectionScope)Enum.Parse(typeof(DataProtectionScope), ((int)scope).ToString()));
            File.WriteAllBytes(path, encryptedLicence);
        }

        /// <summary>
        /// Unprotects a set of key value pairs using the DPAPI. The purpose is to store key value pairs
        /// that are secure that cannot be altered by software programs running on the pc or by rebooting
        /// the pc.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="entropy"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static IDictionary<string, string> Unprotect(string path, byte[] entropy, ProtectionScope scope)
        {
            byte[] licence = File.ReadAllBytes(path);

            // Entropy and scope must match those given to Protect, and the same user is needed for
            // CurrentUser. Otherwise ProtectedData throws CryptographicException.
            MemoryStream decodedStream = new MemoryStream(ProtectedData.Unprotect(licence, entropy,
                (DataProtectionScope)Enum.Parse(typeof(DataProtectionScope), ((int)scope).ToString())));

            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            // Keeps reading records while more than one byte remains.
            while (decodedStream.Position < decodedStream.Length - 1)
            {
                byte[] keyBytes = new byte[4];
                byte[] valueBytes = new byte[4];
                decodedStream.Read(keyBytes, 0, keyBytes.Length);
                decodedStream.Read(valueBytes, 0, valueBytes.Length);

                int keyLength = BitConverter.ToInt32(keyBytes, 0);
                int valueLength = BitConverter.ToInt32(valueBytes, 0);

                byte[] key = new byte[keyLength];
                byte[] value = new byte[valueLength];
                decodedStream.Read(key, 0, key.Length);
                decodedStream.Read(value, 0, value.Length);

                // A duplicate key throws ArgumentException from Dictionary.Add.
                keyValuePairs.Add(Encoding.ASCII.GetString(key), Encoding.ASCII.GetString(value));
            }

            return keyValuePairs;
        }
    }
}
