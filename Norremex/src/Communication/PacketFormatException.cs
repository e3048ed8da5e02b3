/*
 * Exception for packets that do not match the expected format. It has the usual constructors,
 * including the serialization one; the parameterless one supplies a fixed message.
 */
using System;
using System.Runtime.Serialization;

namespace Norremex.Communication
{
    public class PacketFormatException : Exception, ISerializable
    {
        public PacketFormatException()
            : base("Packet IsNot Format.")
        {
        }

        public PacketFormatException(string message)
            : base(message)
        {
        }

        public PacketFormatException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected PacketFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
