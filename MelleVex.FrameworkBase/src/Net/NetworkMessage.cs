namespace MelleVex.FrameworkBase.Net
{
    using MelleVex.FrameworkBase.Math;
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Binary message built as a flat byte list. Reads are not tagged with types, so they must come
    /// in the same order and with the same sizes as the writes.
    /// </summary>
    public class NetworkMessage : IDisposable
    {
        private int _ReadIndexer;
        private List<byte> _Data;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkMessage"/> class.
        /// </summary>
        public NetworkMessage()
        {
            this._Data = new List<byte>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkMessage"/> class.
        /// Expects an advance prepended message id of 4 bytes 
        /// </summary>
        /// <param name="bytes">Bytes.</param>
        public NetworkMessage(byte[] bytes)
        {
            this._Data = new List<byte>(bytes.Length - 4);
            // The ID uses the machine's byte order, as GetBytes does, so both ends must share
            // endianness.
            this.ID = BitConverter.ToInt32(bytes, 0);
            // A 10-byte input gives ID from bytes 0-3 and a 6-byte payload from bytes 4-9.
            for (int i = 4; i < bytes.Length; i++) // Skip the ID
            {
                this._Data.Add(bytes[i]);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkMessage"/> class.
        /// </summary>
        public NetworkMessage(byte[] bytes, string sender)
            : this(bytes)
        {
            this.Sender = sender;
        }

        #region Write Methods
        /// <summary>
        /// Writes the int to the message.
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteInt(int value)
        {
            // Always 4 bytes, in BitConverter's machine byte order.
            this._Data.AddRange(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Writes the string to the message.
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteString(string value)
        {
            // No length prefix or terminator is written, so the reader must know the length from
            // elsewhere. Characters outside ASCII become '?'.
            this._Data.AddRange(Encoding.ASCII.GetBytes(value));
        }

        /// <summary>
        /// Writes the float to the message.
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteFloat(float value)
        {
            this._Data.AddRange(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Writes the Double to the message.
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteDouble(double value)
        {
            this._Data.AddRange(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Writes the Vector to the message
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteVector(Vector3 value)
        {
            // Each component is written as 4 bytes, 12 in total, in X, Y, Z order, matching
            // ReadVector.
            this._Data.AddRange(BitConverter.GetBytes(value.X));
            this._Data.AddRange(BitConverter.GetBytes(value.Y));
            this._Data.AddRange(BitConverter.GetBytes(value.Z));
        }

        /// <summary>
        /// Writes the bool to the message.
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteBool(bool value)
        {
            // BitConverter writes a bool as one byte, matching ReadBool.
            this._Data.AddRange(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Writes the byte to the message.
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteByte(byte value)
        {
            this._Data.Add(value);
        }

        /// <summary>
        /// Writes the bytes to the message.
        /// </summary>
        /// <param name="value">Value.</param>
        public void WriteBytes(byte[] value)
        {
            this._Data.AddRange(value);
        }
        #endregion

        #region Read Methods
        /// <summary>
        /// Reads the int.
        /// </summary>
        /// <returns>The int.</returns>
        public int ReadInt()
        {
            byte[] buffer;
            buffer = new byte[4];
            // CopyTo throws ArgumentException if fewer than 4 bytes remain; the position only
            // advances after a successful copy.
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 4);
            this._ReadIndexer += 4;
            return BitConverter.ToInt32(buffer, 0);
        }

        /// <summary>
        /// Reads the string.
        /// </summary>
        /// <returns>The string.</returns>
        public string ReadString(int length)
        {
            // Length is a byte count. For ASCII it is also the character count, e.g. "abc" takes
            // 3.
            byte[] buffer;
            buffer = new byte[length];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, length);
            this._ReadIndexer += length;
            return Encoding.ASCII.GetString(buffer);
        }


        /// <summary>
        /// Reads the float.
        /// </summary>
        /// <returns>The float.</returns>
        public float ReadFloat()
        {
            byte[] buffer;
            buffer = new byte[4];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 4);
            this._ReadIndexer += 4;
            return BitConverter.ToSingle(buffer, 0);   
        }

        /// <summary>
        /// Reads the Double.
        /// </summary>
        /// <returns>The Double.</returns>
        public double ReadDouble()
        {
            byte[] buffer;
            buffer = new byte[8];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 8);
            this._ReadIndexer += 8;
            return BitConverter.ToDouble(buffer, 0);
        }

        /// <summary>
        /// Reads the Vector.
        /// </summary>
        /// <returns>The Vector.</returns>
        public Vector3 ReadVector()
        {
            // Reads three consecutive 4-byte floats, so the position moves by 12.
            byte[] buffer;
            buffer = new byte[4];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 4);
            float x = BitConverter.ToSingle(buffer, 0);
            this._ReadIndexer += 4;

            buffer = new byte[4];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 4);
            float y = BitConverter.ToSingle(buffer, 0);
            this._ReadIndexer += 4;

            buffer = new byte[4];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 4);
            float z = BitConverter.ToSingle(buffer, 0);
            this._ReadIndexer += 4;


            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Reads the bool.
        /// </summary>
        /// <returns>The bool.</returns>
        public bool ReadBool()
        {
            byte[] buffer;
            buffer = new byte[1];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 1);
            this._ReadIndexer += 1;

            // Any non-zero byte reads as true.
            return BitConverter.ToBoolean(buffer, 0);         
        }

        /// <summary>
        /// Reads the byte.
        /// </summary>
        /// <returns>The byte.</returns>
        public byte ReadByte()
        {
            byte[] buffer;
            buffer = new byte[1];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, 1);
            this._ReadIndexer += 1;

            return buffer[0];
        }

        /// <summary>
        /// Reads the bytes.
        /// </summary>
        /// <returns>The bytes.</returns>
        /// <param name="length">Length.</param>
        public byte[] ReadBytes(int length)
        {
            byte[] buffer;
            buffer = new byte[length];
            this._Data.CopyTo(this._ReadIndexer, buffer, 0, length);
            this._ReadIndexer += length;

            return buffer;
        }

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <returns>The bytes.</returns>
        public virtual byte[] GetBytes()
        {
            // Output puts the ID first, followed by the payload: the layout that the byte-array
            // constructor expects. The read position is not included.
            List<byte> bytes = new List<byte>(BitConverter.GetBytes(this.ID));
            bytes.AddRange(this._Data);

            return bytes.ToArray();
        }
        #endregion

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="NetworkMessage"/> is reclaimed by garbage collection.
        /// </summary>
        ~NetworkMessage()
        {
            // Only drops the list reference; there are no unmanaged resources to release.
            this._Data = null;
        }

        /// <summary>
        /// Releases all resource used by the <see cref="NetworkMessage"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose"/> when you are finished using the
        /// <see cref="NetworkMessage"/>. The <see cref="Dispose"/> method leaves the
        /// <see cref="NetworkMessage"/> in an unusable state. After calling
        /// <see cref="Dispose"/>, you must release all references to the
        /// <see cref="NetworkMessage"/> so the garbage collector can reclaim the memory that the
        /// <see cref="NetworkMessage"/> was occupying.</remarks>
        public void Dispose()
        {
            // After this, Length, writes and reads throw NullReferenceException.
            this._Data = null;
        }

        /// <summary>
        /// Gets the sender.
        /// </summary>
        /// <value>The sender.</value>
        public string Sender { get; private set; }

        /// <summary>
        /// Gets or sets the message ID.
        /// </summary>
        /// <value>The ID.</value>
        public int ID { get; set; }

        /// <summary>
        /// Gets the message length.
        /// </summary>
        /// <value>The length.</value>
        public int Length
        {
            // Counts payload bytes only; the 4-byte ID is excluded.
            get
            {
                return this._Data.Count;
            }
        }

        /// <summary>
        /// Gets or sets the read position.
        /// </summary>
        /// <value>The position.</value>
        public int Position
        {
            get
            {
                return this._ReadIndexer;
            }
            // Not range-checked; an out-of-range value makes the next read throw.
            set
            {
                this._ReadIndexer = value;
            }
        }
    }
}
