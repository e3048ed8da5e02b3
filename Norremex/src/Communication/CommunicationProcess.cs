/*
 * Wraps each device request in a method that sends one command through the shared Communicator and
 * checks the length and content of the reply. Read requests decode the reply into
 * Global.Informations, such as firmware version, MAC, serial number, parameters, radio and
 * calibration values. Write requests first encode their arguments into bytes. Most methods count a
 * reply of the single byte 1 as success. The bool? variants return null when no one-byte reply
 * came back, true for 1, and false with a logged error for any other byte. Data shared between
 * calls lives in Global.Informations, not in this class.
 */
using System;

namespace Norremex.Communication
{
    internal class CommunicationProcess
    {
        public delegate void DelegateDefine();
        /// <summary>
        /// Callback set only through the second constructor; the first constructor leaves it null.
        /// </summary>
        public DelegateDefine DelegateObj;
        /// <summary>
        /// Channel for every request in this class; each method treats a null reply from CMD as
        /// failure.
        /// </summary>
        private Communicator comm;

        public CommunicationProcess(Communicator comm)
        {
            this.comm = comm;
        }

        public CommunicationProcess(Communicator comm, DelegateDefine DelegateObj)
        {
            this.comm = comm;
            this.DelegateObj = DelegateObj;
        }

        #region [Get Data]

        public BootState AskBootState()
        {
            byte[] rData = comm.CMD(Command.AskBootState);
            // A missing reply or one that is not exactly one byte gives BootState.NULL. Otherwise
            // the byte is cast straight to BootState, so an unknown byte passes through as an
            // undefined enum value.
            if (rData == null || rData.Length != 1)
            {
                return BootState.NULL;
            }
            return (BootState)rData[0];
        }

        public bool AskVersion()
        {
            byte[] rData = comm.CMD(Command.AskVersion);
            if (rData == null || rData.Length != 4)
            {
                return false;
            }
            // The version is stored as {byte 3, byte 2, bytes 0-1 read as a 16-bit value in
            // machine byte order}. For a reply 10 00 05 01 on a little-endian host this gives {1,
            // 5, 16}.
            Global.Informations.FwVersion = new int[]{
                rData[3], 
                rData[2], 
                BitConverter.ToInt16(rData, 0),
            };

            return true;
        }

        public bool? SendReset(BootState bootState)
        {
            byte[] tdata = new byte[] { (byte)bootState };

            byte[] rData = comm.CMD(Command.Reset, tdata);
            if (rData == null || rData.Length != 1)
            {
                return null;
            }

            // Only an accepted reset closes the communicator; a refused one leaves it open and
            // returns false.
            if (rData[0] == 1)
            {
                comm.Close();
                return true;
            }

            Log.ToConsole(LogMsgType.Error, "Failed for Reset To " + bootState + "; at Norremex.CommunicationProcess.SendReset");
            return false;
        }

        public bool AskBluetoothMAC()
        {
            byte[] rData = comm.CMD(Command.AskBluetoothMAC);
            if (rData == null || rData.Length != 6)
            {
                return false;
            }

            // The six reply bytes are stored in reverse order, so the last byte received becomes
            // MacAddress[0].
            Global.Informations.MacAddress = new byte[] { rData[5], rData[4], rData[3], rData[2], rData[1], rData[0] };
            return true;
        }

        public bool AskSerialNumber()
        {
            byte[] rData = comm.CMD(Command.AskSerialNumber);
            if (rData == null || rData.Length != 8)
            {
                return false;
            }
            // Unlike the MAC, the serial number is kept in the order the bytes were received.
            Global.Informations.SerialNumber = new byte[] { rData[0], rData[1], rData[2], rData[3], rData[4], rData[5], rData[6], rData[7] };
            return true;
        }

        public bool SetBinarySize(int size)
        {
            // The size goes out as the four bytes of an int in machine byte order, and the device
            // must confirm with the single byte 1.
            byte[] rData = comm.CMD(Command.SetBinarySize, BitConverter.GetBytes(size));
            if (rData == null)
            {
                return false;
            }

            if (rData.Length != 1)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + rData.Length + " ; at Norremex.Jupiter.JM1.CommunicationProcess.SetBinarySize");
                return false;
            }

            if (rData[0] == 1)
            {
                return true;
            }

            Log.ToConsole(LogMsgType.Error, "Failed to set Binary Size; at Norremex.Jupiter.JM1.CommunicationProcess.SetBinarySize");
            return false;
        }

        public Int16 AskPacketSize()
        {
            byte[] rData = comm.CMD(Command.ReadBinarySize);
            if (rData == null)
            {
                return -1;
            }

            if (rData.Length != 2)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + rData.Length + " ; at Norremex.Jupiter.JM1.CommunicationProcess.AskPacketSize");
                return -1;
            }
            // The two reply bytes are read as a signed 16-bit value. A return of -1 means no reply
            // of that length was received.
            return BitConverter.ToInt16(rData, 0);
        }

        public bool SendBinary(byte[] tdata, int offset, int count)
        {
            // The buffer, offset and count are all handed to CMD, so a caller can send one piece
            // of a larger binary per call. Each piece must be answered with the byte 1.
            byte[] rData = comm.CMD(Command.Flash, tdata, offset, count);
            if (rData == null)
            {
                return false;
            }

            if (rData.Length != 1)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + rData.Length + " ; at Norremex.Jupiter.JM1.CommunicationProcess.SendBinary");
                return false;
            }

            if (rData[0] == 1)
            {
                return true;
            }

            Log.ToConsole(LogMsgType.Error, "Failed to send firmware birary data; at Norremex.Jupiter.JM1.CommunicationProcess.SendBinary");
            return false;
        }

        /// <summary>
        /// A reply of 1 returns true. Any other single byte is logged and returns false, and null
        /// means no one-byte reply came back.
        /// </summary>
        public bool? AskParameterError()
        {
            byte[] rData = comm.CMD(Command.AskParameterError);
            if (rData == null || rData.Length != 1)
            {
                return null;
            }
            if (rData[0] == 1)
            {
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed for Ask Parameter Error; at Norremex.CommunicationProcess.AskParameterError");
            return false;

        }

        public bool? SendFactoryReset()
        {
            byte[] rData = comm.CMD(Command.FactoryReset);
            if (rData == null || rData.Length != 1)
            {
                return null;
            }
            if (rData[0] == 1)
            {
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed for Factory Reset; at Norremex.CommunicationProcess.SendFactoryReset");
            return false;
        }

        public bool? SetPassword(int password)
        {
            // The password goes out as the four bytes of an int in machine byte order;
            // CheckPassword encodes it the same way.
            byte[] tData = BitConverter.GetBytes(password);
            byte[] rData = comm.CMD(Command.SetPassword, tData);
            if (rData == null || rData.Length != 1)
            {
                return null;
            }

            if (rData[0] == 1)
            {
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed To SetPassword; at Norremex.CommunicationProcess.SetPassword");
            return false;
        }

        public bool? CheckPassword(int password)
        {
            byte[] tData = BitConverter.GetBytes(password);
            byte[] rData = comm.CMD(Command.CheckPassword, tData);
            if (rData == null || rData.Length != 1)
            {
                return null;
            }

            if (rData[0] == 1)
            {
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed To CheckPassword; at Norremex.CommunicationProcess.CheckPassword");
            return false;
        }

        public bool AskRadios()
        {
            // The request carries SourceID and Page from Global.Informations, so both must be set
            // before calling.
            byte[] rData = comm.CMD(Command.AskRadios, new byte[] { Global.Informations.SourceID, Global.Informations.Page });
            if (rData == null)
            {
                return false;
            }

            short[] radios = Converter.ByteArrayToShortArray(rData);
            // The check counts converted values against RadioLength, while the log reports the raw
            // byte count.
            if (radios.Length != Global.Informations.RadioLength)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + rData.Length + " ; at Norremex.CommunicationProcess.AskRadios");
                return false;
            }

            // The result of storing the values becomes the return value, so a rejected set also
            // reports failure.
            return Global.Informations.SetAllRadioValue(radios);
        }

        #endregion [Get Data]

        #region [Write Data]

        /// <summary>
        /// Shared write path used by the parameter updates. It returns true only when the reply is
        /// the one byte 1; any other value is logged as an error code.
        /// </summary>
        public bool Update(Command command, byte[] tData)
        {
            byte[] rData = comm.CMD(command, tData);
            if (rData == null)
            {
                return false;
            }

            if (rData.Length != 1)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + rData.Length + " ; at Norremex.CommunicationProcess.Update , Command : " + command);
                return false;
            }

            if (rData[0] == 1)
            {
                return true;
            }

            // Any byte other than 1 is reported as a device error code; for example, a reply of 3
            // logs "Error code = 3".
            Log.ToConsole(LogMsgType.Error, "Error code = " + rData[0] + ". at Norremex.CommunicationProcess.Update");
            return false;
        }

        public bool AskAllParamData()
        {
            byte[] rData = comm.CMD(Command.AskAllParameters);
            if (rData == null)
            {
                return false;
            }

            short[] ParamData = Converter.ByteArrayToShortArray(rData);
            // As with the radios, the length is checked in converted values against ParamLength
            // before anything is stored.
            if (ParamData.Length != Global.Informations.ParamLength)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + rData.Length + " ; at Norremex.Jupiter.JM1.CommunicationProcess.AskAllParamData");
                return false;
            }

            return Global.Informations.SetAllParamDataValue(ParamData);
        }

        public bool UpdateAllParamData()
        {
            // Sends the whole cached parameter array in one UpdateParameters command, so every
            // cached value is written, not only changed ones.
            byte[] tData = Converter.ShortArrayToByteArray(Global.Informations.GetAllParamDataValue());
            return Update(Command.UpdateParameters, tData);
        }

        public bool UpdateParamData(Norremex.Jupiter.JM1.Struct.Param param)
        {
            // A single update is the pair {parameter number, cached value}, so the new value must
            // already be stored in Global.Informations before this call.
            short[] sData = new short[] { (short)param, Global.Informations.GetParamDataValue(param) };

            byte[] tData = Converter.ShortArrayToByteArray(sData);
            return Update(Command.UpdateParameter, tData);
        }

        public bool? sendBinding()
        {
            byte[] rData = comm.CMD(Command.sendBinding);
            // Same three-way result as the other bool? requests: null for no one-byte reply, true
            // for 1, false otherwise.
            if (rData == null || rData.Length != 1)
            {
                return null;
            }

            if (rData[0] == 1)
            {
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed To sendBinding ; at Norremex.CommunicationProcess.sendBinding");
            return false;
        }

        public bool? sendCustomFailSafe()
        {
            byte[] rData = comm.CMD(Command.sendCustomFailSafe);
            if (rData == null || rData.Length != 1)
            {
                return null;
            }

            if (rData[0] == 1)
            {
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed To sendCustomFailSafe ; at Norremex.CommunicationProcess.sendCustomFailSafe");
            return false;
        }

        public bool SendRadioCalibrate(Calibrate CalibrateState)
        {
            // The calibration step goes out as one byte taken from the Calibrate value.
            byte[] tdata = new byte[] { (byte)CalibrateState };

            byte[] rData = comm.CMD(Command.RadioCalibrate, tdata);
            if ((rData == null) || (rData.Length != 1))
            {
                return false;
            }

            if (rData[0] == 1)
            {
                return true;
            }

            Log.ToConsole(LogMsgType.Error, "Failed to " + CalibrateState + " Calibrate; at Norremex.Jupiter.JM1.CommunicationProcess.SendRadioCalibrate");
            return false;
        }

        public bool AskCalibrateValue()
        {
            byte[] rData = comm.CMD(Command.AskRadioCalibrationParam);
            if (rData == null)
            {
                return false;
            }

            short[] CalibrateValue = Converter.ByteArrayToShortArray(rData);
            if (CalibrateValue.Length != Global.Informations.RadioCalibrateLength)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + rData.Length + " ; at Norremex.Jupiter.JM1.CommunicationProcess.AskCalibrateValue");
                return false;
            }

            // The first eight values are written to the log before they are stored.
            Log.ToConsole(LogMsgType.Error, CalibrateValue[0] + "  " + CalibrateValue[1] + "  " + CalibrateValue[2] + "  " + CalibrateValue[3] + "  " + CalibrateValue[4] + "  " + CalibrateValue[5] + "  " + CalibrateValue[6] + "  " + CalibrateValue[7]);
            return Global.Informations.SetAllCalibrateValue(CalibrateValue);
        }

        public bool SendMotorTest(MotorTest motorTestState, byte motorNo)
        {
            // The request is two bytes: the test state, then the motor number.
            byte[] tdata = new byte[] { (byte)motorTestState, motorNo };

            byte[] rData = comm.CMD(Command.MotorTest, tdata);
            if ((rData == null) || (rData.Length != 1))
            {
                return false;
            }

            if (rData[0] == 1)
            {
                return true;
            }

            Log.ToConsole(LogMsgType.Error, "Failed to SendMotorTest; at Norremex.Jupiter.JM1.CommunicationProcess.SendMotorTest");
            return false;
        }

        public bool SendVoltageCalibrate(float voltage)
        {
            // The voltage is encoded as a one-element float array.
            byte[] tdata = Converter.FloatArrayToByteArray(new float[] { voltage });

            byte[] rData = comm.CMD(Command.VoltageCalibrate, tdata);
            if (rData == null || rData.Length != 1)
            {
                return false;
            }

            if (rData[0] == 1)
            {
                return true;
            }

            Log.ToConsole(LogMsgType.Error, "Failed to SendVoltageCalibrate; at Norremex.Jupiter.JM1.CommunicationProcess.SendVoltageCalibrate");
            return false;
        }

        public bool SendGyroCalibrate(Calibrate calibrate)
        {
            byte[] tdata = new byte[] { (byte)calibrate };

            byte[] rData = comm.CMD(Command.GyroCalibrate, tdata);
            if (rData == null || rData.Length != 1)
            {
                return false;
            }

            if (rData[0] == 1)
            {
                return true;
            }

            Log.ToConsole(LogMsgType.Error, "Failed to SendGyroCalibrate; at Norremex.Jupiter.JM1.CommunicationProcess.SendGyroCalibrate");
            return false;
        }

        #endregion [Write Data]
    }
}
