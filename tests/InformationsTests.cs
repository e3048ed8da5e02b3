using System;
using System.Collections.Generic;
using Norremex.Jupiter.JM1.Struct;
using Xunit;

namespace Norremex.Tests
{
    public class InformationsTests
    {
        [Fact]
        public void ParameterSetIsTakenInParamOrderAsFarAsItReaches()
        {
            Informations informations = new Informations();
            short[] values = new short[informations.ParamLength];
            for (int i = 0; i < values.Length; i++)
                values[i] = (short)(i + 10);

            Assert.True(informations.SetAllParamDataValue(values));
            Assert.Equal(values, informations.GetAllParamDataValue());
            Assert.Equal((short)((int)Param.HeightLimit + 10), informations.GetParamDataValue(Param.HeightLimit));

            Assert.True(informations.SetAllParamDataValue(new short[] { 7, 8 }));
            Assert.Equal(new short[] { 7, 8 }, informations.GetAllParamDataValue()[..2]);
            Assert.Equal(values[2..], informations.GetAllParamDataValue()[2..]);
        }

        [Fact]
        public void RadioAndCalibrationSetsMustMatchTheirWireLength()
        {
            Informations informations = new Informations();
            short[] radios = new short[informations.RadioLength];
            radios[(int)Radio.ModeInfo] = 9;

            Assert.True(informations.SetAllRadioValue(radios));
            Assert.Equal(9, informations.GetRadioValue(Radio.ModeInfo));
            Assert.False(informations.SetAllRadioValue(new short[informations.RadioLength + 1]));
            Assert.False(informations.SetAllCalibrateValue(new short[informations.RadioCalibrateLength - 1]));
        }

        [Fact]
        public void UIValueWriteLandsAsTheScaledRawValue()
        {
            Informations informations = new Informations();
            Property voltage = informations.GetParamDataProperty(Param.LPLevel1_Voltage);
            List<string> changed = new List<string>();
            voltage.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            voltage.UIValue = 3.456;

            Assert.Equal(346, voltage.Value);
            Assert.Equal(3.46, voltage.UIValue);
            Assert.Equal(new[] { "Value", "UIValue" }, changed);

            Property offset = new Property(0, 3000, 1000, 2, 1000);
            offset.UIValue = 100;
            Assert.Equal(1200, offset.Value);
        }

        [Fact]
        public void ClearParamDatasRestoresDefaults()
        {
            Informations informations = new Informations();
            Property pwm = informations.GetParamDataProperty(Param.MotorIdlePWM);
            informations.SetParamDataValue(Param.MotorIdlePWM, 1100);
            informations.SetParamDataValue(Param.ElevatorDir, -1);

            informations.ClearParamDatas();

            Assert.Equal(pwm.defaultValue, pwm.Value);
            Assert.Equal(1, informations.GetParamDataValue(Param.ElevatorDir));
        }

        [Fact]
        public void RadioMappingResolvesEveryChannelValue()
        {
            Informations informations = new Informations();
            Property channel = informations.GetParamDataProperty(Param.FlightModeChannel);

            Assert.Equal(Radio.Channel5, informations.RadioMapping[informations.GetParamDataValue(Param.FlightModeChannel)]);
            Assert.Equal(Radio.None, informations.RadioMapping[0]);
            Assert.Equal(Radio.Aileron, informations.RadioMapping[1]);
            Assert.Equal(Radio.Channel12, informations.RadioMapping[channel.maxValue]);
            Assert.Equal((int)Radio.None, informations.RadioLength);
        }

        [Fact]
        public void NegativeZoomReversesTheRadioRange()
        {
            RadioProperty elevator = new Informations().GetRadioProperty(Radio.Elevator);

            elevator.Value = 50;

            Assert.Equal(-100, elevator.UIMinValue);
            Assert.Equal(100, elevator.UIMaxValue);
            Assert.Equal(-50, elevator.UIValue);
        }

        [Fact]
        public void BoundViewsHearOfFirmwareVersionAndSerialNumber()
        {
            Informations informations = new Informations();
            List<string> changed = new List<string>();
            informations.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            informations.FwVersion = new[] { 1, 0, 3 };
            informations.SerialNumber = new byte[8];
            informations.Clear();

            Assert.Equal(new[] { "FwVersion", "SerialNumber", "FwVersion", "SerialNumber" }, changed);
            Assert.Null(informations.FwVersion);
        }

        [Fact]
        public void EveryRecoveryFailureButVersionCarriesTheFormatFlag()
        {
            foreach (FileRecoveryState state in Enum.GetValues(typeof(FileRecoveryState)))
            {
                bool reported = (state & FileRecoveryState.FileFormatFailed) != 0 || state == FileRecoveryState.UnSupportedVersion;
                Assert.Equal(state != FileRecoveryState.RecoverySuccess, reported);
            }
            Assert.Equal(0, (int)(FileRecoveryState.UnSupportedVersion & FileRecoveryState.FileFormatFailed));
        }
    }
}
