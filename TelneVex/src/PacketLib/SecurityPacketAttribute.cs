using System;

namespace TelneVex.PacketLib
{
    /// <summary>
    /// Tags a handler method with the header and type of the packet it handles.
    /// </summary>
    public class SecurityPacketAttribute : Attribute
    {
        #region Properties
        private byte AHeader;
        public byte Header { get { return AHeader; } private set { AHeader = value; } }
        private byte AType;
        public byte Type { get { return AType; } private set { AType = value; } }
        #endregion

        /// <summary>
        /// Private so that the header always comes out as 1, matching the Packet constructors.
        /// </summary>
        private SecurityPacketAttribute(byte TempHeader, byte TempType)
        {
            Header = TempHeader;
            Type = TempType;
        }

        public SecurityPacketAttribute(SClientType SType)
            : this(1, (byte)SType)
        {
        }

        public SecurityPacketAttribute(SServerType SType)
            : this(1, (byte)SType)
        {
        }
    }
}
