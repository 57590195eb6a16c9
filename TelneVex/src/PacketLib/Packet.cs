using System;
using System.IO;
using System.Text;

namespace TelneVex.PacketLib
{
    /// <summary>
    /// Binary message over a memory stream: a header byte, a type byte, then the payload. A packet
    /// built for writing has no reader and one built from a buffer has no writer, so each instance
    /// is either write-only or read-only.
    /// </summary>
    public class Packet
    {
        // Streams
        private MemoryStream PacketStream;
        private BinaryReader Reader;
        private BinaryWriter Writer;

        // Custom variables
        private int Remaining { get { return Convert.ToInt32(PacketStream.Length - PacketStream.Position); } }

        // Header and Type
        public byte Header;
        public byte Type;

        // Construct
        public Packet()
        {
            PacketStream = new MemoryStream();
            Writer = new BinaryWriter(PacketStream);
        }

        /// <summary>
        /// The header and type are written first, so every payload follows these two bytes.
        /// </summary>
        public Packet(byte TempHeader, byte TempType)
        {
            PacketStream = new MemoryStream();
            Writer = new BinaryWriter(PacketStream);

            // Header and Type variables
            Header = TempHeader;
            Type = TempType;

            // Write header and type
            WriteByte(TempHeader);
            WriteByte(TempType);
        }

        /// <summary>
        /// Header and type are read off the buffer; on a buffer shorter than two bytes the missing
        /// values stay 0 and reading carries on.
        /// </summary>
        public Packet(byte[] Buffer)
        {
            PacketStream = new MemoryStream(Buffer);
            Reader = new BinaryReader(PacketStream);
            ReadByte(out Header);
            ReadByte(out Type);
        }

        /// <summary>
        /// Both client and server packets use header 1; only the type byte tells them apart.
        /// </summary>
        public Packet(SClientType SType)
            : this(1, (byte)SType)
        {
        }

        public Packet(SServerType SType)
            : this(1, (byte)SType)
        {
        }

        public void Fill(int Length, byte Value)
        {
            for (int I = 0; I < Length; I++)
                WriteByte(Value);
        }

        #region Writers

        public void WriteDouble(double Value)
        {
            Writer.Write(Value);
        }

        public void WriteBoolean(bool Value)
        {
            Writer.Write(Value);
        }

        public void WriteByte(byte Value)
        {
            Writer.Write(Value);
        }

        public void WriteSByte(sbyte Value)
        {
            Writer.Write(Value);
        }

        public void WriteBytes(byte[] Value)
        {
            Writer.Write(Value);
        }

        public void WriteUInt16(ushort Value)
        {
            Writer.Write(Value);
        }

        public void WriteInt16(short Value)
        {
            Writer.Write(Value);
        }

        public void WriteUInt32(uint Value)
        {
            Writer.Write(Value);
        }

        public void WriteInt32(int Value)
        {
            Writer.Write(Value);
        }

        public void WriteSingle(float Value)
        {
            Writer.Write(Value);
        }

        public void WriteUInt64(ulong Value)
        {
            Writer.Write(Value);
        }

        public void WriteInt64(long Value)
        {
            Writer.Write(Value);
        }

        /// <summary>
        /// The length prefix is an Int32 of the UTF-8 byte count, so a long string such as a file
        /// path keeps its full length.
        /// </summary>
        public void WriteString(string Value)
        {
            byte[] RawStr = Encoding.UTF8.GetBytes(Value);
            WriteInt32(RawStr.Length);
            WriteBytes(RawStr);
        }

        /// <summary>
        /// Pads with zeros up to Length; a longer string is cut, so the field always takes Length
        /// bytes.
        /// </summary>
        public void WriteString(string Value, int Length)
        {
            byte[] RawStr = Encoding.UTF8.GetBytes(Value);
            if (RawStr.Length > Length)
                Array.Resize(ref RawStr, Length);
            WriteBytes(RawStr);
            for (int I = 0; I < (Length - RawStr.Length); I++)
                WriteByte(0);
        }
        #endregion

        #region Skip
        /// <summary>
        /// Returns false and leaves the position unchanged when fewer than Length bytes remain.
        /// </summary>
        public bool Skip(int Length)
        {
            // Safety
            if (Remaining < Length)
                return false;

            PacketStream.Seek(Length, SeekOrigin.Current);

            // Return true
            return true;
        }
        #endregion

        #region Readers

        /// <summary>
        /// Each reader sets a default value first and returns false without moving the position
        /// when too few bytes remain, so callers must check the result.
        /// </summary>
        public bool ReadBoolean(out bool Value)
        {
            // Default
            Value = false;

            // Safety
            if (Remaining < 1)
                return false;

            Value = Reader.ReadBoolean();

            // Return true
            return true;
        }

        public bool ReadByte(out byte Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 1)
                return false;

            Value = Reader.ReadByte();

            // Return true
            return true;
        }

        public bool ReadBytes(int Length, out byte[] Value)
        {
            // Default
            Value = new byte[0];

            // Safety
            if (Remaining < Length)
                return false;

            Value = Reader.ReadBytes(Length);

            // Return true
            return true;
        }

        public bool ReadSByte(out sbyte Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 1)
                return false;

            Value = Reader.ReadSByte();

            // Return true
            return true;
        }


        public bool ReadUInt16(out ushort Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 2)
                return false;

            Value = Reader.ReadUInt16();

            // Return true
            return true;
        }

        public bool ReadInt16(out short Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 2)
                return false;

            Value = Reader.ReadInt16();

            // Return true
            return true;
        }

        public bool ReadSingle(out float Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 4)
                return false;

            Value = Reader.ReadSingle();

            // Return true
            return true;
        }

        public bool ReadUInt32(out uint Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 4)
                return false;

            Value = Reader.ReadUInt32();

            // Return true
            return true;
        }

        public bool ReadInt32(out int Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 4)
                return false;

            Value = Reader.ReadInt32();

            // Return true
            return true;
        }

        public bool ReadUInt64(out ulong Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 8)
                return false;

            Value = Reader.ReadUInt64();

            // Return true
            return true;
        }

        public bool ReadInt64(out long Value)
        {
            // Default
            Value = 0;

            // Safety
            if (Remaining < 8)
                return false;

            Value = Reader.ReadInt64();

            // Return true
            return true;
        }

        public bool ReadString(out string Value)
        {
            // Default
            Value = "";

            // Safety
            if (Remaining < 4)
                return false;

            int TempLength;

            // This reads the Int32 length written by WriteString(string).
            ReadInt32(out TempLength);

            // Safety2: step back over the length, so the position is unchanged
            if (Remaining < TempLength)
            {
                PacketStream.Seek(-4, SeekOrigin.Current);
                return false;
            }

            // Read string without length and null
            ReadString(out Value, TempLength);

            // Return true
            return true;
        }

        /// <summary>
        /// Reads a fixed-width field and cuts it at the first zero byte. A field of zero or
        /// negative width reads nothing and gives an empty string.
        /// </summary>
        public bool ReadString(out string Value, int Length)
        {
            // Default
            Value = "";

            // Safety
            if (Remaining < Length)
                return false;

            if (Length <= 0)
                return true;

            // Read string with length
            byte[] Temp = new byte[Length];
            ReadBytes(Temp);

            // Scan
            int TempLength = 0;

            // When the last byte is not zero the whole field is taken; otherwise a zero exists, so
            // the scan stops before running past the end.
            if (Temp[Length - 1] != 0)
                TempLength = Length;
            else
                while (Temp[TempLength] != 0 && TempLength < Length)
                    TempLength++;

            if (TempLength > 0)
                Value = Encoding.UTF8.GetString(Temp, 0, TempLength);

            // Return true
            return true;
        }

        /// <summary>
        /// Fills the whole buffer or reads nothing.
        /// </summary>
        public bool ReadBytes(byte[] Buffer)
        {
            if (Remaining < Buffer.Length)
                return false;

            PacketStream.Read(Buffer, 0, Buffer.Length);

            return true;
        }
        #endregion

        #region Buffer conversion
        /// <summary>
        /// Returns every byte written, including the header and type.
        /// </summary>
        public byte[] ToByteArray()
        {
            return PacketStream.ToArray();
        }
        #endregion
    }
}
