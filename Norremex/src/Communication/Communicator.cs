/*
 * Finds USB serial devices by matching Windows WMI Plug and Play entries against the port names
 * the OS reports, and runs request/response exchanges with a board over one serial port. A
 * Communicator wraps one SerialPort set to 115200 baud and 8 data bits, plus a WMI watcher for
 * removal of that port's device; Open starts the watcher and Close stops it. CMD is the entry
 * point for traffic: each attempt clears the input buffer, writes a SendPacket, then reads bytes
 * one at a time into a ReturnPacket until it reports completion. Failed attempts are retried up to
 * three times, and the commDelegateObj callback is raised when the link is judged lost.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Collections.Generic;

namespace Norremex.Communication
{
    /// <summary>
    /// Communict mainboard through this class.
    /// </summary>
    internal class Communicator
    {
        /// <summary>
        /// Header of packet, priority: high(unable to repeat)
        /// </summary>
        public static readonly byte Header = 0x3f;

        /// <summary>
        /// Checksum for Ascii...
        /// </summary>
        public static readonly byte Checksum = 0x47;

        /// <summary>
        /// Device type of JM1
        /// </summary>
        public static readonly byte DeviceID = 0x9d;

        /// <summary>
        /// Get Serial Port valid
        /// </summary>
        public static SerialDevice[] findSerialDevices()
        {
            // One empty ID makes the condition DeviceID LIKE '%%', which matches every entry whose
            // name ends in a COM port, so all serial devices are listed.
            return findSerialDevices(new string[] { "" });
        }

        /// <summary>
        /// Get Serial Port valid
        /// </summary>
        public static SerialDevice[] findSerialDevices(string[] deviceIDs)
        {
            List<SerialDevice> returnValue = new List<SerialDevice>();

            string[] MyPortNames = SerialPort.GetPortNames();
            ManagementScope connectionScope = new ManagementScope("\\\\.\\ROOT\\cimv2");
            // deviceIDs must hold at least one element, since the first is read without a check;
            // each further ID is ORed in, so {"A","B"} yields DeviceID LIKE '%A%' OR DeviceID LIKE
            // '%B%'.
            string deviceIDWhereStringCondition = "DeviceID LIKE '%" + EscapeWql(deviceIDs[0]) + "%'";
            for (int i = 1; i < deviceIDs.Length; i++)
                deviceIDWhereStringCondition += " OR DeviceID LIKE '%" + EscapeWql(deviceIDs[i]) + "%'";
            // Only PnP entries whose Name ends in a parenthesised COM port, such as "USB Serial
            // Device (COM3)", are returned, and the DeviceID condition narrows them further.
            ObjectQuery objectQuery = new ObjectQuery("SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%(COM%)' AND ( " + deviceIDWhereStringCondition + " )");

            ManagementObjectSearcher comScan = new ManagementObjectSearcher(connectionScope, objectQuery);
            ManagementObjectCollection comPorts = comScan.Get();
            // If either source is null the result is an empty array rather than an exception.
            if ((MyPortNames != null) && (comPorts != null))
            {
                foreach (ManagementObject port in comPorts)
                {
                    if (port["Name"] != null)
                    {
                        foreach (string PortName in MyPortNames)
                        {
                            // Matching on "(" + PortName + ")" keeps COM1 from matching an entry
                            // ending "(COM10)"; with ports {COM1, COM3} the entry above yields
                            // SerialDevice("COM3", "USB Serial Device (COM3)"), and the break
                            // keeps one entry from producing two devices.
                            if (port["Name"].ToString().Contains("(" + PortName + ")"))
                            {
                                Log.ToConsole(LogMsgType.Normal, " portName " + port["Name"] + " " + PortName + " >>  " + port["DeviceID"]);
                                returnValue.Add(new SerialDevice(PortName, port["Name"].ToString()));
                                break;
                            }
                        }
                    }
                    // Each ManagementObject is disposed after it is examined, whether or not it
                    // matched a port.
                    port.Dispose();
                }
            }
            // The searcher, its collection and their objects hold WMI handles, released here
            // rather than by the finalizer.
            if (comPorts != null) comPorts.Dispose();
            comScan.Dispose();
            return returnValue.ToArray();
        }

        /// <summary>
        /// Escape a value placed inside a quoted WQL string.
        /// </summary>
        private static string EscapeWql(string value)
        {
            // Backslashes are doubled before quotes are escaped, since the reverse order would
            // double the backslash just added for a quote; a'b becomes a\'b and a\b becomes a\\b.
            // A null value is returned as is.
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        public delegate void CommunicatorDelegateDefine();
        /// <summary>
        /// Invoked by CMD when an exchange ends in an I/O or invalid-operation error or after all
        /// retries fail; CMD calls it directly, so a callback must be supplied.
        /// </summary>
        public CommunicatorDelegateDefine commDelegateObj;

        /// <summary>
        /// Replaced by the port passed to the constructor; every read, write and property of this
        /// class goes through that instance.
        /// </summary>
        private SerialPort Comport = new SerialPort();
        /// <summary>
        /// Watches for deletion of the PnP entry named after the port; started in Open and stopped
        /// in Close.
        /// </summary>
        private ManagementEventWatcher removal;

        public bool IsOpen
        {
            get
            {
                return Comport.IsOpen;
            }
        }

        /// <summary>
        /// Setting this changes only the SerialPort; the removal watcher keeps the query built from
        /// the name given at construction.
        /// </summary>
        public string PortName
        {
            get
            {
                return Comport.PortName;
            }
            set
            {
                Comport.PortName = value;
            }
        }

        /// <summary>
        /// Creates a port from the name and defers to the other constructor, so both paths apply
        /// the same settings.
        /// </summary>
        public Communicator(string PortName, CommunicatorDelegateDefine commDelegateObj, EventArrivedEventHandler DeviceRemoveEvent)
            : this(new SerialPort(PortName), commDelegateObj, DeviceRemoveEvent)
        {

        }

        /// <summary>
        /// Sets baud rate and data bits only, leaving parity, stop bits and timeouts as the port
        /// has them. The removal query polls every two seconds for a deleted Win32_PnPEntity whose
        /// name ends in "(" + port name + ")", and DeviceRemoveEvent receives those events once
        /// Open starts the watcher.
        /// </summary>
        public Communicator(SerialPort Comport, CommunicatorDelegateDefine commDelegateObj, EventArrivedEventHandler DeviceRemoveEvent)
        {
            this.Comport = Comport;
            Comport.BaudRate = 115200;
            Comport.DataBits = 8;

            this.commDelegateObj = commDelegateObj;
            removal = new ManagementEventWatcher(
                new WqlEventQuery("__InstanceDeletionEvent", TimeSpan.FromSeconds(2),
                    "TargetInstance ISA 'Win32_PnPEntity' AND TargetInstance.Name LIKE '%(" + EscapeWql(Comport.PortName) + ")'"));
            removal.EventArrived += DeviceRemoveEvent;
        }

        /// <summary>
        /// Open communication with sensing board(usb-to-seria port)
        /// </summary>
        public bool Open()
        {
            Log.ToConsole(LogMsgType.Normal, "***** 開啟comport *****");

            // A second Open on an already open port returns false without touching the watcher.
            if (Comport.IsOpen)
            {
                Log.ToConsole(LogMsgType.Warning, "開啟comport: 早已開啟!!!!");
                return false;
            }
            try
            {
                Comport.Open();
                Log.ToConsole(LogMsgType.Normal, "開始啟用偵測裝置移除事件");
                // The watcher starts only after the port opened, so a failed Comport.Open never
                // leaves it running.
                removal.Start();
                Log.ToConsole(LogMsgType.Normal, "啟用偵測裝置移除事件");

                // Both buffers are cleared so bytes queued before opening are neither sent nor
                // parsed as replies.
                Comport.DiscardOutBuffer();
                Comport.DiscardInBuffer();
                Log.ToConsole(LogMsgType.Normal, "***** 開啟comport完成 *****");
                return true;
            }
            catch (Exception e)
            {
                Log.ToConsole(LogMsgType.Error, "開啟comport失敗: " + e.Message + "\n" + e.StackTrace);
                try
                {
                    // Any failure, including one from starting the watcher after the port opened,
                    // is undone through Close; exceptions from that cleanup are logged and the
                    // method still returns false.
                    Close();
                }
                catch (Exception)
                {
                    Log.ToConsole(LogMsgType.Normal, "Exception at Communicator.Open()");
                }
            }
            return false;
        }

        /// <summary>
        /// Close communication with sensing board(usb-to-seria port)
        /// </summary>
        public void Close()
        {
            Log.ToConsole(LogMsgType.Normal, "***** 關閉comport *****");
            try
            {
                // The watcher is stopped before the open check, so Close also cleans up after an
                // Open that failed before the port opened; only IOException is caught here, other
                // exceptions reach the caller.
                removal.Stop();
                Log.ToConsole(LogMsgType.Normal, "停用偵測裝置移除事件");

                if (Comport == null || !Comport.IsOpen)
                {
                    Log.ToConsole(LogMsgType.Warning, "關閉comport: 根本沒開啟!!!!");
                    return;
                }
                Comport.Close();
                Log.ToConsole(LogMsgType.Normal, "***** 關閉comport完成 *****");
            }
            catch (IOException e)
            {
                Log.ToConsole(LogMsgType.Error, "關閉comport失敗: " + e.Message);
            }
        }

        /// <summary>
        /// 把指令送到mainboard端，並傳回回應的資料
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public byte[] CMD(Command command)
        {
            // Sends the command with an empty payload.
            return CMD(command, new byte[0]);
        }

        /// <summary>
        /// 把指令送到mainboard端，並傳回回應的資料
        /// </summary>
        /// <param name="command"></param>
        /// <param name="tData"></param>
        /// <returns></returns>
        public byte[] CMD(Command command, byte[] tData)
        {
            // Sends the whole array, so tData must not be null because its Length is read.
            return CMD(command, tData, 0, tData.Length);
        }

        /// <summary>
        /// 把指令送到mainboard端，並傳回回應的資料
        /// </summary>
        /// <param name="command"></param>
        /// <param name="tData"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public byte[] CMD(Command command, byte[] tData, int offset, int count)
        {
            byte[] rData;
            // Up to three attempts. An IOException or InvalidOperationException means the port
            // itself failed: the callback is raised and null is returned at once, with no retry.
            // Format errors, timeouts and other exceptions move on to the next attempt, and after
            // the third the callback is raised and null is returned. A successful attempt returns
            // the reply's Data.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    // Bytes left from an earlier late or partial reply are dropped, so they are not
                    // parsed as the reply to this attempt.
                    Comport.DiscardInBuffer();
                    SendPacket sendPacket = new SendPacket(command, tData, offset, count);
                    Log.ToConsole(LogMsgType.Outgoing, "傳送 " + command + " >> " + sendPacket);
                    SendThroughSerialPort(sendPacket);
                    Log.ToConsole(LogMsgType.Outgoing, "完成", false);
                    ReturnPacket retPacket = ReceiveThroughSerialPort(command);
                    Log.ToConsole(LogMsgType.Outgoing, "回應 " + command + " >> " + retPacket);
                    Log.ToConsole(LogMsgType.Outgoing, "-------------------------------------------------------------------");
                    rData = retPacket.Data;
                }
                catch (IOException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回IOException: " + ex.Message);
                    // Control falls through to return rData, so this null reaches the caller
                    // without another attempt.
                    commDelegateObj();
                    rData = null;
                }
                catch (InvalidOperationException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回InvalidOperationException: " + ex.Message);
                    commDelegateObj();
                    rData = null;
                }
                catch (PacketFormatException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回PacketFormatException: " + ex.Message);
                    continue;
                }
                catch (TimeoutException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回TimeoutException: " + ex.Message);
                    continue;
                }
                catch (Exception e)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回 Exception: " + e.Message);
                    continue;
                }
                return rData;
            }
            commDelegateObj();
            return null;
        }

        /// <summary>
        /// 把一個完整的指令包傳送到comport端
        /// </summary>
        /// <param name="sendPacket"></param>
        private void SendThroughSerialPort(SendPacket sendPacket)
        {
            // A write blocked for more than one second throws TimeoutException, which CMD treats
            // as a retryable failure.
            Comport.WriteTimeout = 1000;
            byte[] data = sendPacket.Packet;
            Comport.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 從comport端接收一個指令包，接收指令包要去分辨Header和checksum
        /// </summary>
        /// <param name="command"> Waiting for command </param>
        /// <returns>指令包</returns>
        private ReturnPacket ReceiveThroughSerialPort(Command command)
        {
            // The two-second limit applies to each ReadByte, not to the whole packet, so a reply
            // that keeps arriving within two seconds per byte is read to the end.
            Comport.ReadTimeout = 2000;
            ReturnPacket receivePacket = new ReturnPacket(command);
            // Add returns true while the packet needs more bytes, and the loop ends when it
            // returns false; a byte that does not arrive in time throws TimeoutException up to
            // CMD, which retries.
            while (receivePacket.Add((byte)Comport.ReadByte()))
            {
            }
            return receivePacket;
        }
    }
}
