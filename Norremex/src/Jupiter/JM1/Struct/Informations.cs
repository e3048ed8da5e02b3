using System;
using System.ComponentModel;
using Norremex.Communication;

namespace Norremex.Jupiter.JM1.Struct
{
    /// <summary>
    /// The board's data: parameters, radio readings and calibration values, each kept at its
    /// enum's ordinal, which is its place on the wire, and what the board tells of itself.
    /// </summary>
    internal class Informations : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly Property[] paramDatas;
        private readonly RadioProperty[] radios;
        private readonly RadioProperty[] calibrateValues;
        private readonly RadioProperty[] flightInfos = new RadioProperty[0];

        private int[] fwVersion;
        private byte[] serialNumber;

        /// <summary>
        /// Chosen values, the plainest that the code allows: the USB ID is the common STM32 virtual
        /// COM port's (VID 0483, PID 5740); radio readings and stick end points are -100 to 100
        /// with the elevator reversed, as the calibration limits expect; voltages are kept in
        /// hundredths of a volt; every other value is a whole number in its unit, with the
        /// defaults below.
        /// </summary>
        public Informations()
        {
            paramDatas = new Property[ParamLength];
            for (int i = 0; i < paramDatas.Length; i++)
                paramDatas[i] = NewParam((Param)i);

            radios = new RadioProperty[RadioLength + 1];
            for (int i = 0; i < radios.Length; i++)
                radios[i] = NewRadio((Radio)i);

            calibrateValues = new RadioProperty[RadioCalibrateLength];
            for (int i = 0; i < calibrateValues.Length; i++)
                calibrateValues[i] = new RadioProperty(-100, 100, 0, (RadioCalibrate)i == RadioCalibrate.ElevatorMinimum || (RadioCalibrate)i == RadioCalibrate.ElevatorMaximum ? -1 : 1, 0);
        }

        private static Property NewParam(Param param)
        {
            switch (param)
            {
                case Param.ReceiverType: return new Property(0, 11, 0, 1, 0);
                case Param.AileronDir:
                case Param.ElevatorDir:
                case Param.ThrottleDir:
                case Param.RudderDir:
                case Param.FlightModeDir:
                case Param.SmartModeDir:
                case Param.ReturnHomeDir:
                case Param.LandingGearDir: return new Property(-1, 1, 1, 1, 0);
                case Param.FlightModeChannel: return new Property(0, 12, 5, 1, 0);
                case Param.SmartModeChannel: return new Property(0, 12, 6, 1, 0);
                case Param.ReturnHomeChannel: return new Property(0, 12, 7, 1, 0);
                case Param.LandingGearChannel: return new Property(0, 12, 8, 1, 0);
                case Param.GimbalCH1Channel:
                case Param.GimbalCH2Channel:
                case Param.GimbalCH3Channel:
                case Param.GimbalCH4Channel:
                case Param.GimbalCH5Channel:
                case Param.GimbalCH6Channel:
                case Param.GimbalCH7Channel:
                case Param.GimbalCH8Channel: return new Property(0, 12, 0, 1, 0);
                case Param.FlightMode1: return new Property(1, 2, 1, 1, 0);
                case Param.SmartMode1: return new Property(0, 3, 0, 1, 0);
                case Param.SmartMode2: return new Property(0, 4, 0, 1, 0);
                case Param.GoHomeHeading: return new Property(0, 2, 0, 1, 0);
                case Param.GoHomeHeight: return new Property(0, 100, 20, 1, 0);
                case Param.BasicAilePGain:
                case Param.BasicElevPGain:
                case Param.BasicRuddPGain:
                case Param.BasicAileIGain:
                case Param.BasicElevIGain:
                case Param.BasicRuddIGain:
                case Param.BasicAileDGain:
                case Param.BasicElevDGain:
                case Param.BasicRuddDGain:
                case Param.AttitudeAilePGain:
                case Param.AttitudeElevPGain:
                case Param.AttitudeRuddPGain:
                case Param.AltitudePGain: return new Property(0, 100, 50, 1, 0);
                case Param.MultiCopterFrame: return new Property(0, 7, 0, 1, 0);
                case Param.ESC_LED_Color: return new Property(0, 2, 2, 1, 0);
                case Param.MotorIdlePWM: return new Property(1100, 1200, 1150, 1, 0);
                case Param.AntX:
                case Param.AntY:
                case Param.AntZ: return new Property(-100, 100, 0, 1, 0);
                case Param.MagneticDeclination: return new Property(-180, 180, 0, 1, 0);
                case Param.BatteryCell: return new Property(2, 6, 3, 1, 0);
                case Param.LPLevel1_Voltage: return new Property(300, 420, 360, 100, 0);
                case Param.LPLevel2_Voltage: return new Property(300, 420, 350, 100, 0);
                case Param.HeightLimit: return new Property(0, 500, 100, 1, 0);
                case Param.UARTBaudrate: return new Property(0, 4, 0, 1, 0);
                case Param.LPLevel1_Enable:
                case Param.LPLevel2_Enable:
                case Param.AutoGyroCalibration: return new Property(0, 1, 1, 1, 0);
                default: return new Property(0, 1, 0, 1, 0);
            }
        }

        private static RadioProperty NewRadio(Radio radio)
        {
            switch (radio)
            {
                case Radio.Elevator: return new RadioProperty(-100, 100, 0, -1, 0);
                case Radio.ModeInfo: return new RadioProperty(0, 9, 0, 1, 0);
                case Radio.BatteryVoltage: return new RadioProperty(0, 5000, 0, 100, 0);
                case Radio.InGyroCalibration: return new RadioProperty(0, 4, 0, 1, 0);
                case Radio.InRadioCalibration: return new RadioProperty(0, 1, 0, 1, 0);
                default: return new RadioProperty(-100, 100, 0, 1, 0);
            }
        }

        #region Identity

        public byte DeviceID
        {
            get { return Communicator.DeviceID; }
        }

        /// <summary>
        /// Major, minor and build of this software; the board's firmware must match the first two.
        /// </summary>
        public int[] SwVersion
        {
            get { return new int[] { 1, 0, 0 }; }
        }

        public string[] UsbID
        {
            get { return new string[] { "VID_0483&PID_5740" }; }
        }

        /// <summary>
        /// Who asks for the radio readings; sent with every AskRadios.
        /// </summary>
        public byte SourceID
        {
            get { return 0; }
        }

        /// <summary>
        /// The page on view, sent with every AskRadios.
        /// </summary>
        public byte Page { get; set; }

        public int[] FwVersion
        {
            get { return fwVersion; }
            set
            {
                fwVersion = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("FwVersion"));
            }
        }

        public byte[] SerialNumber
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SerialNumber"));
            }
        }

        public byte[] MacAddress { get; set; }

        #endregion

        #region Parameters

        public int ParamLength
        {
            get { return Enum.GetValues(typeof(Param)).Length; }
        }

        public Property GetParamDataProperty(Param param)
        {
            return paramDatas[(int)param];
        }

        public short GetParamDataValue(Param param)
        {
            return paramDatas[(int)param].Value;
        }

        public void SetParamDataValue(Param param, short value)
        {
            paramDatas[(int)param].Value = value;
        }

        public short[] GetAllParamDataValue()
        {
            short[] values = new short[paramDatas.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = paramDatas[i].Value;
            return values;
        }

        /// <summary>
        /// Sets the parameters in Param order, as many as the array holds.
        /// </summary>
        public bool SetAllParamDataValue(short[] values)
        {
            for (int i = 0; i < values.Length; i++)
                paramDatas[i].Value = values[i];
            return true;
        }

        public void ClearParamDatas()
        {
            foreach (Property p in paramDatas)
                p.Clear();
        }

        #endregion

        #region Radios

        /// <summary>
        /// None, which follows the values on the wire, counts them.
        /// </summary>
        public int RadioLength
        {
            get { return (int)Radio.None; }
        }

        /// <summary>
        /// Index: a channel parameter's value, 0 for not assigned, else the receiver channel.
        /// </summary>
        public readonly Radio[] RadioMapping = {
            Radio.None,
            Radio.Aileron, Radio.Elevator, Radio.Throttle, Radio.Rudder,
            Radio.Channel5, Radio.Channel6, Radio.Channel7, Radio.Channel8,
            Radio.Channel9, Radio.Channel10, Radio.Channel11, Radio.Channel12
        };

        public RadioProperty GetRadioProperty(Radio radio)
        {
            return radios[(int)radio];
        }

        public short GetRadioValue(Radio radio)
        {
            return radios[(int)radio].Value;
        }

        public bool SetAllRadioValue(short[] values)
        {
            return SetAll(radios, RadioLength, values);
        }

        public int RadioCalibrateLength
        {
            get { return Enum.GetValues(typeof(RadioCalibrate)).Length; }
        }

        public RadioProperty GetCalibrateValueProperty(RadioCalibrate radioCalibrate)
        {
            return calibrateValues[(int)radioCalibrate];
        }

        public bool SetAllCalibrateValue(short[] values)
        {
            return SetAll(calibrateValues, RadioCalibrateLength, values);
        }

        public RadioProperty GetFlightInfoProperty(FlightInfo flightInfo)
        {
            return flightInfos[(int)flightInfo];
        }

        /// <summary>
        /// Sets the first length properties in wire order; a set of another length is refused
        /// whole.
        /// </summary>
        private static bool SetAll(RadioProperty[] properties, int length, short[] values)
        {
            if (values.Length != length)
                return false;
            for (int i = 0; i < length; i++)
                properties[i].Value = values[i];
            return true;
        }

        #endregion

        /// <summary>
        /// Back to the state before any board was read.
        /// </summary>
        public void Clear()
        {
            ClearParamDatas();
            foreach (RadioProperty r in radios)
                r.Clear();
            foreach (RadioProperty r in calibrateValues)
                r.Clear();
            FwVersion = null;
            SerialNumber = null;
            MacAddress = null;
        }
    }
}
