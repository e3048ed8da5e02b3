using System;
using Norremex.Communication;
using Xunit;

namespace Norremex.Tests
{
    public class PacketTests
    {
        private static byte[] Frame(Command command, params byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 6];
            frame[0] = 0x3f;
            frame[1] = 0x9d;
            frame[2] = (byte)command;
            frame[3] = (byte)payload.Length;
            Array.Copy(payload, 0, frame, 5, payload.Length);
            byte check = 0x47;
            for (int i = 0; i < frame.Length - 1; i++)
                check ^= frame[i];
            frame[frame.Length - 1] = check;
            return frame;
        }

        [Fact]
        public void RequestFrameCarriesHeaderDeviceCommandLengthPayloadAndCheckByte()
        {
            byte[] data = { 9, 0x0f, 0x00, 0x2a, 0x01, 9 };

            SendPacket packet = new SendPacket(Command.UpdateParameter, data, 1, 4);

            Assert.Equal(Frame(Command.UpdateParameter, 0x0f, 0x00, 0x2a, 0x01), packet.Packet);
        }

        [Fact]
        public void ReplyIsCompleteOnlyAtItsCheckByteAndYieldsItsPayload()
        {
            byte[] frame = Frame(Command.AskVersion, 0x0a, 0x00, 0x02, 0x01);
            ReturnPacket reply = new ReturnPacket(Command.AskVersion);

            for (int i = 0; i < frame.Length - 1; i++)
                Assert.True(reply.Add(frame[i]));
            Assert.False(reply.Add(frame[frame.Length - 1]));

            Assert.Equal(new byte[] { 0x0a, 0x00, 0x02, 0x01 }, reply.Data);
        }

        [Theory]
        [InlineData(0, 0x40)] // wrong header
        [InlineData(2, (byte)Command.AskRadios)] // another command's echo
        [InlineData(6, 0x00)] // bad check byte
        public void ReplyByteThatBreaksTheFrameIsRejected(int index, byte value)
        {
            byte[] frame = Frame(Command.AskBootState, 2);
            frame[index] = value;
            ReturnPacket reply = new ReturnPacket(Command.AskBootState);

            for (int i = 0; i < index; i++)
                reply.Add(frame[i]);

            Assert.Throws<PacketFormatException>(() => reply.Add(frame[index]));
        }

        [Fact]
        public void PayloadValuesAreLittleEndian()
        {
            Assert.Equal(new byte[] { 0x02, 0x01, 0xff, 0xff }, Converter.ShortArrayToByteArray(new short[] { 0x0102, -1 }));
            Assert.Equal(new short[] { 0x0102, -1 }, Converter.ByteArrayToShortArray(new byte[] { 0x02, 0x01, 0xff, 0xff, 0x07 }));
            Assert.Equal(new byte[] { 0x00, 0x00, 0x80, 0x3f }, Converter.FloatArrayToByteArray(new float[] { 1f }));
        }
    }
}
