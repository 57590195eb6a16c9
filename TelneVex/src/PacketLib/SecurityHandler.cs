using System;
using System.Collections.Generic;
using System.Reflection;

namespace TelneVex.PacketLib
{
    /// <summary>
    /// Looks up the handler tagged with [SecurityPacket] for a header and type. Every handler is
    /// found once, when the handler is created.
    /// </summary>
    public class SecurityHandler
    {
        private Dictionary<int, MethodInfo> Handlers = new Dictionary<int, MethodInfo>();

        public SecurityHandler()
        {
            foreach (Pair<SecurityPacketAttribute, MethodInfo> SPair in Reflector.FindMethodsByAttribute<SecurityPacketAttribute>())
                Handlers.Add(SPair.First.Header << 8 | SPair.First.Type, SPair.Second);
        }

        /// <summary>
        /// Throws KeyNotFoundException when no handler is tagged with this header and type.
        /// </summary>
        public MethodInfo GetHandler(byte Header, byte Type)
        {
            return Handlers[Header << 8 | Type];
        }

        public Action GetAction(MethodInfo Method, object Client, Packet SPacket)
        {
            return () => Method.Invoke(null, new object[] { Client, SPacket });
        }
    }
}
