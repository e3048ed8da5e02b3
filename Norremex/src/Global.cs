/*
 * Holds application-wide objects and two groups of helpers. The backup pair turns the current
 * parameter values into bytes with a four-byte header, a length prefix and a SHA1 trailer, and
 * RecoverDatas checks those bytes before writing the values back. The binding helpers find a data
 * property by parsing a control's Name or Source as an enum member, then bind the control to that
 * property's UIValue or Value, sometimes through a converter that combines it with a direction
 * parameter. A name that is not an enum member makes Enum.Parse throw ArgumentException.
 */
using System;
using System.Text;
using System.Windows;
using System.Security.Cryptography;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Norremex.Communication;
using Norremex.Controls;
using Norremex.Converters;
using Norremex.Languages;
using Norremex.Jupiter.JM1.Struct;

namespace Norremex
{
    internal class Global
    {
        /// <summary>
        /// These start null and have to be assigned before any code reads them.
        /// </summary>
        public static CulturesHelper CulturesHelper = null;
        public static XmlDataProvider xmlDocument = null;
        public static CommunicationProcess commProcess = null;

        /// <summary>
        /// Every helper below reads this single instance for parameter, radio and flight-info
        /// lookups and for the backup header.
        /// </summary>
        public static readonly Informations Informations = new Informations();
        public static readonly Configuration Config = new Configuration();

        #region ENCODE/DECODE METHODS (以SHA1, 4-byte兩方式加密)

        /// <summary>
        /// Encode the data for securely reason.
        /// </summary>
        /// <param name="Data">Data to be calculated.</param>
        /// <returns>The data has been calculated.</returns>
        private static byte[] Encode(byte[] Data)
        {
            // Output layout is [4-byte length][data][20-byte SHA1], so 10 bytes of data give a
            // 34-byte result; the length uses BitConverter's machine byte order, which Decode
            // reads back with the same call.
            byte[] dataLen = BitConverter.GetBytes(Data.Length);

            // The hash covers the data plus one appended byte that is not stored, so Decode has to
            // append the same byte to reproduce it.
            byte[] tmp = new byte[Data.Length + 1];
            Array.Copy(Data, 0, tmp, 0, Data.Length);
            tmp[tmp.Length - 1] = 0x46; //70 big-e f

            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] shaData = sha1.ComputeHash(tmp);

            byte[] rtn = new byte[dataLen.Length + Data.Length + shaData.Length];
            Array.Copy(dataLen, 0, rtn, 0, dataLen.Length);
            Array.Copy(Data, 0, rtn, dataLen.Length, Data.Length);
            Array.Copy(shaData, 0, rtn, dataLen.Length + Data.Length, shaData.Length);
            return rtn;
        }

        /// <summary>
        /// Decode the data for securely reason.
        /// </summary>
        /// <param name="EncryptedData">Data to be decalculated.</param>
        /// <returns>The data has been decalculated.</returns>
        private static byte[] Decode(byte[] EncryptedData)
        {
            // Structural problems return null rather than throwing: fewer than 4 bytes, or a
            // stored length that is negative or larger than what follows the prefix.
            if (EncryptedData == null || EncryptedData.Length < 4)
                return null;
            int dataLen = BitConverter.ToInt32(EncryptedData, 0);
            if (dataLen < 0 || dataLen > EncryptedData.Length - 4)
                return null;
            byte[] DecryptedData = new byte[dataLen];
            Array.Copy(EncryptedData, 4, DecryptedData, 0, dataLen);
            // Everything after the data is taken as the hash; for a 34-byte input with length 10
            // that is bytes 14 to 33, 20 bytes.
            byte[] shaData = new byte[EncryptedData.Length - dataLen - 4];
            Array.Copy(EncryptedData, DecryptedData.Length + 4, shaData, 0, shaData.Length);

            byte[] tmp = new byte[DecryptedData.Length + 1];
            Array.Copy(DecryptedData, 0, tmp, 0, DecryptedData.Length);
            tmp[tmp.Length - 1] = 0x46; //70 big-e f

            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] comSha = sha1.ComputeHash(tmp);

            // A trailer of the wrong size or any differing byte returns null, which RecoverDatas
            // reports as FileFormatFailed.
            if (shaData.Length != comSha.Length)
                return null;
            for (int i = 0; i < shaData.Length; i++)
            {
                if (shaData[i] != comSha[i])
                    return null;
            }

            return DecryptedData;
        }

        #endregion

        #region 檔案備份與回復

        /// <summary>
        /// 製作檔案資料(以SHA1與4-byte方式加解密)
        /// 1. DeviceID(1b)
        /// 2. Version(2b)
        /// 3. DataType(1b)
        /// 4. Value, range from .Value to .Length-1
        /// </summary>
        /// <param name="dataType">有不同模式的輸出檔案(內容一樣但是格式不同)</param>
        /// <returns>製作好的資料</returns>
        public static byte[] BackupDatas(DataType dataType)
        {
            byte[] data;
            // Only DataType.Value has an output format; any other type returns null before
            // anything is encoded.
            if (dataType == DataType.Value) 
            {
                data = Converter.ShortArrayToByteArray(Global.Informations.GetAllParamDataValue());
            }
            else
                return null;
            // The header, read back in the same order by RecoverDatas, holds the device ID, the
            // two version entries each narrowed to a byte, and the data type; the parameter bytes
            // follow it.
            byte[] tmp = new byte[data.Length + 4];
            tmp[0] = Global.Informations.DeviceID;
            tmp[1] = (byte)Global.Informations.SwVersion[0];
            tmp[2] = (byte)Global.Informations.SwVersion[1];
            tmp[3] = (byte)dataType;
            Array.Copy(data, 0, tmp, 4, data.Length);
            return Encode(tmp);
        }

        /// <summary>
        /// 檔案恢復成功後，並設置資料
        /// </summary>
        /// <param name="dataType"> Datatype of input data</param>
        /// <param name="EncryptedData"> Encrypted datas(東西很多)</param>
        /// <returns> Recovery Result </returns>
        public static FileRecoveryState RecoverDatas(DataType dataType, byte[] EncryptedData)
        {
            // Checks run in a fixed order, so input failing several gets the first state: format,
            // then device, then version, then data type.
            byte[] tmp = Decode(EncryptedData);
            if (tmp == null || tmp.Length < 4)
                return FileRecoveryState.FileFormatFailed;
            if (tmp[0] != Global.Informations.DeviceID)
                return FileRecoveryState.UnSupportedDevice;
            if (tmp[1] != (byte)Global.Informations.SwVersion[0] || tmp[2] != (byte)Global.Informations.SwVersion[1])
                return FileRecoveryState.UnSupportedVersion;
            if (tmp[3] != (byte)dataType)
                return FileRecoveryState.DataTypeFailed;
            // Input with only a header yields an empty array here, which is still passed on to
            // SetAllParamDataValue.
            byte[] data = new byte[tmp.Length - 4];
            Array.Copy(tmp, 4, data, 0, tmp.Length - 4);


            if (dataType == DataType.Value)
            {
                Global.Informations.SetAllParamDataValue(Converter.ByteArrayToShortArray(data));
            }
            else
                return FileRecoveryState.DataTypeFailed;

            return FileRecoveryState.RecoverySuccess;
        }

        #endregion

        #region Useful functions

        /// <summary>
        /// Each shorter overload fills in BindingMode.Default, which takes the target property's
        /// own default mode, and no converter.
        /// </summary>
        public static void setBinding(FrameworkElement element, DependencyProperty dp, Object source, string path)
        {
            setBinding(element, dp, source, path, BindingMode.Default, null);
        }

        public static void setBinding(FrameworkElement element, DependencyProperty dp, Object source, string path, IValueConverter converter)
        {
            setBinding(element, dp, source, path, BindingMode.Default, converter);
        }

        public static void setBinding(FrameworkElement element, DependencyProperty dp, Object source, string path, BindingMode mode)
        {
            setBinding(element, dp, source, path, mode, null);
        }

        public static void setBinding(FrameworkElement element, DependencyProperty dp, Object source, string path, BindingMode mode, IValueConverter converter)
        {
            Binding binding = new Binding(path)
            {
                Source = source,
                Mode = mode,
                Converter = converter
            };
            // Any binding the element already had on dp is replaced by this one.
            element.SetBinding(dp, binding);
        }

        /// <summary>
        /// Child bindings keep their array order, which is the order of the values array the
        /// converter receives; the mode and converter set here apply to the MultiBinding as a
        /// whole.
        /// </summary>
        public static void setMultiBinding(FrameworkElement element, DependencyProperty dp, Binding[] binding, BindingMode mode, IMultiValueConverter converter)
        {
            MultiBinding multiBinding = new MultiBinding() { Mode = mode, Converter = converter };
            for (int i = 0; i < binding.Length; i++)
            {
                multiBinding.Bindings.Add(binding[i]);
            }
            element.SetBinding(dp, multiBinding);
        }
        #endregion

        #region Radio Extend

        public static void setRadioSlider(Norremex.Controls.Slider slider)
        {
            // slider.Name must be a Radio member. Value and UIValue both follow the reading one
            // way, so moving the slider writes nothing back.
            RadioProperty radioP = Informations.GetRadioProperty((Radio)Enum.Parse(typeof(Radio), slider.Name));

            setBinding(slider, System.Windows.Controls.Primitives.RangeBase.ValueProperty, radioP, "UIValue", BindingMode.OneWay);
            setBinding(slider, Norremex.Controls.Slider.UIValueProperty, radioP, "UIValue", BindingMode.OneWay);
            slider.Minimum = radioP.UIMinValue;
            slider.Maximum = radioP.UIMaxValue;

            // The labels join each limit with the slider's suffix text, so a minimum of -100 and a
            // suffix of "%" give "-100%".
            slider.BottomLeftText = radioP.UIMinValue + slider.BehindUIValueText;
            slider.BottomRightText = radioP.UIMaxValue + slider.BehindUIValueText;
        }

        public static void setRadioCalibrateSlider(Norremex.Controls.SliderShow slider)
        {
            // slider.Name must also exist as Name+"Dir" in Param and as Name+"Minimum" and
            // Name+"Maximum" in RadioCalibrate, or Enum.Parse throws.
            Property dirParamP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), slider.Name + "Dir"));
            RadioProperty radioP = Informations.GetRadioProperty((Radio)Enum.Parse(typeof(Radio), slider.Name));
            RadioProperty radioCalibrateMinP = Informations.GetCalibrateValueProperty((RadioCalibrate)Enum.Parse(typeof(RadioCalibrate), slider.Name + "Minimum"));
            RadioProperty radioCalibrateMaxP = Informations.GetCalibrateValueProperty((RadioCalibrate)Enum.Parse(typeof(RadioCalibrate), slider.Name + "Maximum"));
            setBinding(slider, System.Windows.Controls.Primitives.RangeBase.ValueProperty, radioP, "UIValue", BindingMode.OneWay);
            setBinding(slider, Norremex.Controls.Slider.UIValueProperty, radioP, "UIValue", BindingMode.OneWay);
            Binding[] multiBinding = new Binding[3]{new Binding("UIValue")
                                                        {
                                                            Source = dirParamP
                                                        },
                                                    new Binding("UIValue")
                                                        {
                                                            Source = radioCalibrateMinP
                                                        },
                                                    new Binding("UIValue")
                                                        {
                                                            Source = radioCalibrateMaxP
                                                        }};

            // The same three child bindings feed both ends of the selection; only the sign of the
            // converter flag differs, which decides whether each end takes the scaled minimum or
            // maximum.
            setMultiBinding(slider, System.Windows.Controls.Slider.SelectionStartProperty, multiBinding, BindingMode.OneWay, new SelectionReverseConverter(radioP.zoom * -1));
            setMultiBinding(slider, System.Windows.Controls.Slider.SelectionEndProperty, multiBinding, BindingMode.OneWay, new SelectionReverseConverter(radioP.zoom));
            slider.Minimum = radioP.UIMinValue;
            slider.Maximum = radioP.UIMaxValue;
        }

        private class SelectionReverseConverter : IMultiValueConverter
        {
            /// <summary>
            /// Only its sign, compared with the direction's sign, affects the result.
            /// </summary>
            private double flag;

            public SelectionReverseConverter(double flag)
            {
                this.flag = flag;
            }

            /// <summary>
            /// Values arrive as direction, minimum, maximum and must be boxed doubles, or the casts
            /// throw. Both limits are multiplied by direction; opposite signs of flag and direction
            /// return the minimum, otherwise the maximum. With a positive zoom, min 10, max 90 and
            /// direction -1, the start end (negative flag) gets -90 and the other gets -10; with
            /// direction 1 they are 10 and 90. A zero flag or direction returns the maximum for
            /// both.
            /// </summary>
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                double dir = (double)values[0];
                double min = (double)values[1] * dir;
                double max = (double)values[2] * dir;

                if (flag * dir < 0)
                    return min;
                else
                    return max;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                // Returns zeros whatever the input, so nothing is written back to the three
                // sources.
                return new object[] { 0d, 0d, 0d };
            }
        }

        #endregion

        #region ParamExtend

        /// <summary>
        /// Only up - down
        /// </summary>
        /// <param name="slider"></param>
        /// <param name="p"></param>
        public static void setRadioSlider(Norremex.Controls.SliderShow slider, Param p)
        {
            // The raw Value of p selects the radio channel through RadioMapping once, when the
            // binding is made; a later change to p does not move the binding to another channel.
            short mappingValue = Informations.GetParamDataProperty(p).Value;
            RadioProperty radioP = Informations.GetRadioProperty(Informations.RadioMapping[mappingValue]);
            BindingBase binding;
            if (slider.HasDirection)
            {
                // With a direction, the shown value is the radio's UIValue times the Dir
                // parameter's UIValue through MULConverter, so 30 and -1 give -30;
                // slider.Name+"Dir" must be a Param member.
                Property dirP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), slider.Name + "Dir"));
                MultiBinding multiBinding = new MultiBinding() { Converter = new MULConverter(), Mode = BindingMode.OneWay };
                multiBinding.Bindings.Add(new Binding("UIValue") { Source = radioP, Mode = BindingMode.OneWay });
                multiBinding.Bindings.Add(new Binding("UIValue") { Source = dirP, Mode = BindingMode.OneWay });
                binding = multiBinding;
            }
            else
            {
                binding = new Binding("UIValue") { Source = radioP, Mode = BindingMode.OneWay };
            }
            // One binding instance drives both Value and UIValue, so the two always show the same
            // number.
            slider.SetBinding(System.Windows.Controls.Primitives.RangeBase.ValueProperty, binding);
            slider.SetBinding(Norremex.Controls.Slider.UIValueProperty, binding);
        }


        public static void setRadioFlagLabel(Norremex.Controls.FlagLabel flagLabel)
        {
            // flagLabel.Source names a channel: Source+"Channel" and Source+"Dir" must both be
            // Param members. The channel's current value picks the radio once, and the label then
            // shows that radio's raw Value, not UIValue, times the direction's UIValue.
            Param radioChannel = (Param)Enum.Parse(typeof(Param), flagLabel.Source + "Channel");
            Radio radioType = Informations.RadioMapping[Informations.GetParamDataValue(radioChannel)];
            RadioProperty radioP = Informations.GetRadioProperty(radioType);

            Property dirP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), flagLabel.Source + "Dir"));
            MultiBinding multiBinding = new MultiBinding() { Converter = new MULConverter(), Mode = BindingMode.OneWay };
            multiBinding.Bindings.Add(new Binding("Value") { Source = radioP, Mode = BindingMode.OneWay });
            multiBinding.Bindings.Add(new Binding("UIValue") { Source = dirP, Mode = BindingMode.OneWay });
            flagLabel.SetBinding(FlagLabel.ValueProperty, multiBinding);
        }

        public static void setRadioFlagLabelVisibility(FlagLabel flagLabel, Param param, double value)
        {
            Property paramP = Informations.GetParamDataProperty(param);
            setBinding(flagLabel, UIElement.VisibilityProperty, paramP, "UIValue", BindingMode.OneWay, new EqualConverter(value, Visibility.Visible, Visibility.Collapsed));
        }

        public static void setRadioFlagLabel(Norremex.Controls.FlagLabel flagLabel, Param p)
        {
            double mappingValue = Informations.GetParamDataProperty(p).UIValue;
            // The UIValue is truncated to an int index into RadioMapping, so 2.0 and 2.9 both
            // select entry 2.
            RadioProperty radioP = Informations.GetRadioProperty(Informations.RadioMapping[(int)mappingValue]);
            setBinding(flagLabel, FlagLabel.ValueProperty, radioP, "UIValue", BindingMode.OneWay);
        }

        /// <summary>
        /// For Slider
        /// </summary>
        /// <param name="slider"></param>
        public static void setParamSlider(Norremex.Controls.Slider slider)
        {
            Property paramP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), slider.Name));
            // Value is two-way so dragging the slider writes back to the parameter, while UIValue
            // only follows it; slider.Name must be a Param member.
            setBinding(slider, System.Windows.Controls.Primitives.RangeBase.ValueProperty, paramP, "UIValue", BindingMode.TwoWay);
            setBinding(slider, Norremex.Controls.Slider.UIValueProperty, paramP, "UIValue", BindingMode.OneWay);
            slider.Minimum = paramP.UIMinValue;
            slider.Maximum = paramP.UIMaxValue;
            slider.BottomLeftText = paramP.UIMinValue + slider.BehindUIValueText;
            slider.BottomRightText = paramP.UIMaxValue + slider.BehindUIValueText;
        }

        /// <summary>
        /// For ListBox
        /// </summary>
        /// <param name="listBox"></param>
        public static void setParamListBox(System.Windows.Controls.ListBox listBox)
        {
            Property paramP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), listBox.Name));
            // No mode is given, so the binding direction is the SelectedValue property's default.
            setBinding(listBox, Selector.SelectedValueProperty, paramP, "UIValue");
        }

        /// <summary>
        /// For ComboBox
        /// </summary>
        /// <param name="comboBox"></param>
        public static void setParamComboBox(System.Windows.Controls.ComboBox comboBox)
        {
            Property paramP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), comboBox.Name));
            setBinding(comboBox, Selector.SelectedValueProperty, paramP, "UIValue");
        }

        /// <summary>
        /// For CheckBox
        /// </summary>
        /// <param name="toggleButton"></param>
        public static void setParamCheckBox(System.Windows.Controls.Primitives.ToggleButton toggleButton)
        {
            Property paramP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), toggleButton.Name));
            // Two-way, so toggling the button writes back to the parameter through
            // DirToBoolConverter's ConvertBack.
            setBinding(toggleButton, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, paramP, "UIValue", BindingMode.TwoWay, new DirToBoolConverter());
        }

        /// <summary>
        /// For NumericTextBox
        /// </summary>
        /// <param name="numericBox"></param>
        public static void setParamNumericBox(Norremex.Controls.NumericBox numericBox)
        {
            Property paramP = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), numericBox.Name));
            setBinding(numericBox, Norremex.Controls.NumericBox.ValueProperty, paramP, "UIValue");
            // The limits are copied once at setup; a later change to the property's range does not
            // reach the box.
            numericBox.Minimum = (decimal)paramP.UIMinValue;
            numericBox.Maximum = (decimal)paramP.UIMaxValue;
        }

        #endregion


        #region FlightInfo

        /// <summary>
        /// For ComboBox
        /// </summary>
        /// <param name="comboBox"></param>
        public static void setFlightInfoComboBox(System.Windows.Controls.ComboBox comboBox)
        {
            RadioProperty radioP = Informations.GetFlightInfoProperty((FlightInfo)Enum.Parse(typeof(FlightInfo), comboBox.Name));
            // One-way: the selection reflects the flight-info reading and user changes are not
            // written back.
            setBinding(comboBox, Selector.SelectedValueProperty, radioP, "UIValue", BindingMode.OneWay);
        }

        /// <summary>
        /// For NumericTextBox
        /// </summary>
        /// <param name="numericBox"></param>
        public static void setFlightInfoNumericBox(Norremex.Controls.NumericBox numericBox)
        {
            RadioProperty radioP = Informations.GetFlightInfoProperty((FlightInfo)Enum.Parse(typeof(FlightInfo), numericBox.Name));
            // Binds the Text property directly, so the reading is shown as text rather than
            // through the box's Value property.
            setBinding(numericBox, TextBox.TextProperty, radioP, "UIValue", BindingMode.OneWay);
        }

        public static void setFlightInfoAbsNumericBox(Norremex.Controls.NumericBox numericBox)
        {
            RadioProperty radioP = Informations.GetFlightInfoProperty((FlightInfo)Enum.Parse(typeof(FlightInfo), numericBox.Name));
            setBinding(numericBox, TextBox.TextProperty, radioP, "UIValue", BindingMode.OneWay, new AbsoluteConverter());
        }

        private class AbsoluteConverter : IValueConverter
        {
            /// <summary>
            /// Returns the absolute value in the same numeric type, so -3.5 gives 3.5 and -7 (int)
            /// gives 7; any other type, including null, gives null. int.MinValue or short.MinValue
            /// make Math.Abs throw OverflowException.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value is double)
                    return Math.Abs((double)value);
                else if (value is float)
                    return Math.Abs((float)value);
                else if (value is int)
                    return Math.Abs((int)value);
                else if (value is short)
                    return Math.Abs((short)value);
                else
                    return null;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Passes the value back unchanged; the binding made with this converter is
                // one-way, so it is not called there.
                return value;
            }
        }

        /// <summary>
        /// For FlagLabel
        /// </summary>
        /// <param name="flagLabel"></param>
        public static void setFlightInfoFlagLabel(Norremex.Controls.FlagLabel flagLabel)
        {
            // Source, not Name, selects the FlightInfo member, and the raw Value is bound with the
            // default mode.
            RadioProperty radioP = Informations.GetFlightInfoProperty((FlightInfo)Enum.Parse(typeof(FlightInfo), flagLabel.Source));
            setBinding(flagLabel, FlagLabel.ValueProperty, radioP, "Value");
        }


        #endregion
    }
}
