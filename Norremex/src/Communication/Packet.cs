using System;
using System.Collections.Generic;

namespace Norremex.Communication
{
    /// <summary>
    /// A request frame: Header, DeviceID, the command byte, the payload length as two
    /// little-endian bytes, the payload, then a check byte that is Checksum XOR every byte before
    /// it. Replies use the same frame.
    /// </summary>
    internal class SendPacket
    {
        public byte[] Packet { get; private set; }

        public SendPacket(Command command, byte[] data, int offset, int count)
        {
            Packet = new byte[count + 6];
            Packet[0] = Communicator.Header;
            Packet[1] = Communicator.DeviceID;
            Packet[2] = (byte)command;
            Packet[3] = (byte)count;
            Packet[4] = (byte)(count >> 8);
            Array.Copy(data, offset, Packet, 5, count);
            Packet[Packet.Length - 1] = CheckByte(Packet, Packet.Length - 1);
        }

        /// <summary>
        /// Checksum XOR the first count bytes of frame.
        /// </summary>
        public static byte CheckByte(byte[] frame, int count)
        {
            byte check = Communicator.Checksum;
            for (int i = 0; i < count; i++)
                check ^= frame[i];
            return check;
        }

        public override string ToString()
        {
            return BitConverter.ToString(Packet);
        }
    }

    /// <summary>
    /// A reply frame, built up one received byte at a time.
    /// </summary>
    internal class ReturnPacket
    {
        private readonly Command command;
        private readonly List<byte> frame = new List<byte>();
        private int length;

        public byte[] Data { get; private set; }

        public ReturnPacket(Command command)
        {
            this.command = command;
        }

        /// <summary>
        /// Returns true while the frame is incomplete and false once it is. A header, device or
        /// command byte other than expected, or a wrong check byte, throws PacketFormatException.
        /// </summary>
        public bool Add(byte value)
        {
            int index = frame.Count;
            if ((index == 0 && value != Communicator.Header)
                || (index == 1 && value != Communicator.DeviceID)
                || (index == 2 && value != (byte)command))
                throw new PacketFormatException("Unexpected byte 0x" + value.ToString("X2") + " at " + index + " of the reply to " + command);
            frame.Add(value);
            if (index == 4)
                length = frame[3] | (frame[4] << 8);
            if (index < 5 || frame.Count < length + 6)
                return true;

            byte[] bytes = frame.ToArray();
            if (value != SendPacket.CheckByte(bytes, bytes.Length - 1))
                throw new PacketFormatException("Wrong check byte in the reply to " + command);
            Data = new byte[length];
            Array.Copy(bytes, 5, Data, 0, length);
            return false;
        }

        public override string ToString()
        {
            return BitConverter.ToString(frame.ToArray());
        }
    }
}
