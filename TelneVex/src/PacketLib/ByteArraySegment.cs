/*
 * Describes a window into a byte array by start offset and length, which Skip advances from the
 * front while shrinking the remaining count.
 */
using System;

namespace TelneVex.PacketLib
{
    public class ByteArraySegment
    {
        public byte[] Buffer { get; private set; }
        public int Start { get; private set; }
        public int Length { get; private set; }

        /// <summary>
        /// Covers the whole array, from index zero to its end.
        /// </summary>
        public ByteArraySegment(byte[] TempBuffer)
        {
            this.Buffer = TempBuffer;
            this.Start = 0;
            this.Length = TempBuffer.Length;
        }

        public ByteArraySegment(byte[] TempBuffer, int TempStart, int TempLength)
        {
            this.Buffer = TempBuffer;
            this.Start = TempStart;
            this.Length = TempLength;
        }

        /// <summary>
        /// Moves the window forward and returns true once nothing remains; for example Start 4,
        /// Length 6, Skip(6) gives Start 10, Length 0 and returns true.
        /// </summary>
        public bool Skip(int TempLength)
        {
            this.Start += TempLength;
            this.Length -= TempLength;

            return this.Length <= 0;
        }
    }
}
