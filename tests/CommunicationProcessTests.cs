using System;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Norremex.Communication;
using Norremex.Jupiter.JM1.Struct;
using Xunit;

namespace Norremex.Tests
{
    /// <summary>
    /// The app's CommunicationProcess and Communicator talk over a pseudo terminal, which stands
    /// in for the board's USB serial port: the app opens its slave side, and each test answers
    /// the app's request as the board would on the master side.
    /// </summary>
    public sealed class CommunicationProcessTests : IDisposable
    {
        [DllImport("libc")] private static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termios, IntPtr winsize);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern nint read(int fd, byte[] buffer, nint count);
        [DllImport("libc")] private static extern nint write(int fd, byte[] buffer, nint count);
        [DllImport("libc")] private static extern int close(int fd);

        private readonly int master, slave;
        private readonly SerialPort port;
        private readonly CommunicationProcess process;
        private int linkFailures;

        public CommunicationProcessTests()
        {
            Assert.Equal(0, openpty(out master, out slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
            port = new SerialPort(Marshal.PtrToStringAnsi(ptsname(master)));
            port.Open();
            // Communicator's constructor also starts the WMI removal watcher, which is Windows
            // only, so the port is handed in as the constructor would have kept it.
            Communicator comm = (Communicator)RuntimeHelpers.GetUninitializedObject(typeof(Communicator));
            typeof(Communicator).GetField("Comport", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(comm, port);
            comm.commDelegateObj = () => linkFailures++;
            process = new CommunicationProcess(comm);
        }

        public void Dispose()
        {
            // Every reply reached the app: no exchange timed out into a link failure.
            Assert.Equal(0, linkFailures);
            port.Close();
            close(slave);
            close(master);
        }

        /// <summary>
        /// Reads the next request frame on the board's side, then replies with payload.
        /// </summary>
        private Task<byte[]> Answer(Command command, params byte[] payload)
        {
            return Task.Run(() =>
            {
                byte[] request = new byte[0];
                byte[] one = new byte[1];
                while (request.Length < 5 || request.Length < (request[3] | (request[4] << 8)) + 6)
                {
                    Assert.Equal(1, read(master, one, 1));
                    request = [.. request, one[0]];
                }
                byte[] reply = new SendPacket(command, payload, 0, payload.Length).Packet;
                write(master, reply, reply.Length);
                return request;
            });
        }

        [Fact]
        public async Task ParameterUpdateSendsIdAndValueAndSucceedsOnlyOnAOneByteYes()
        {
            Global.Informations.SetParamDataValue(Param.MotorIdlePWM, 1180);
            Task<byte[]> request = Answer(Command.UpdateParameter, 1);
            Assert.True(process.UpdateParamData(Param.MotorIdlePWM));
            byte[] payload = Converter.ShortArrayToByteArray(new short[] { (short)Param.MotorIdlePWM, 1180 });
            Assert.Equal(new SendPacket(Command.UpdateParameter, payload, 0, payload.Length).Packet, await request);

            _ = Answer(Command.UpdateParameter, 0);
            Assert.False(process.UpdateParamData(Param.MotorIdlePWM));
            _ = Answer(Command.UpdateParameter);
            Assert.False(process.UpdateParamData(Param.MotorIdlePWM));
        }

        [Fact]
        public void FirmwareSizeRepliesOfAnotherLengthAreFailures()
        {
            _ = Answer(Command.ReadBinarySize, 0x00, 0x01);
            Assert.Equal(256, process.AskPacketSize());
            _ = Answer(Command.ReadBinarySize, 0x40);
            Assert.Equal(-1, process.AskPacketSize());

            _ = Answer(Command.SetBinarySize);
            Assert.False(process.SetBinarySize(1024));
        }
    }
}
