/*
 * Sets up the eighth setup page: frame type, motor test buttons, ESC type, idle PWM and ESC LED
 * colour. The constructor wires the bindings once, so the motor 5–8 buttons follow the frame
 * parameter's UIValue. The two ESC grids follow the ESC type list, whose own value is derived from
 * the LED colour parameter. List and combo changes are sent to the device only while it is
 * connected, and a failed send requests all parameter data again and shows a localized error.
 * Changing the ESC type list also rewrites the LED colour and idle PWM selections.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using Norremex.Jupiter.JM1.Struct;
using Norremex.Controls;
using Norremex.Converters;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class Setup_Page8 : Page
    {
        public Setup_Page8()
        {
            this.InitializeComponent();

            Global.setParamListBox(MultiCopterFrame);
            {
                Property property = Global.Informations.GetParamDataProperty(Param.MultiCopterFrame);                
                
                // M5 and M6 share one converter compared against 2, and M7 and M8 share another
                // compared against 6. All four read the MultiCopterFrame UIValue, so a frame
                // change shows or hides these buttons through the bindings alone.
                var fromFiveConverter = new ComparedConverter(2, Visibility.Visible, Visibility.Collapsed);
                Global.setBinding(MotorTest_M5, VisibilityProperty, property, "UIValue", BindingMode.OneWay, fromFiveConverter);
                Global.setBinding(MotorTest_M6, VisibilityProperty, property, "UIValue", BindingMode.OneWay, fromFiveConverter);
                
                var fromSevenConverter = new ComparedConverter(6, Visibility.Visible, Visibility.Collapsed);
                Global.setBinding(MotorTest_M7, VisibilityProperty, property, "UIValue", BindingMode.OneWay, fromSevenConverter);
                Global.setBinding(MotorTest_M8, VisibilityProperty, property, "UIValue", BindingMode.OneWay, fromSevenConverter);
            }

            // Both grids read the same SelectedIndex of lstUseNorremexESC, with 0 passed for
            // grdNorremexESC and 1 for grdOtherESC.
            grdNorremexESC.SetBinding(VisibilityProperty, new Binding("SelectedIndex")
            {
                ElementName = "lstUseNorremexESC",
                Converter = new EqualConverter(0, Visibility.Visible, Visibility.Collapsed),
                Mode = BindingMode.OneWay,
            });
            grdOtherESC.SetBinding(VisibilityProperty, new Binding("SelectedIndex")
            {
                ElementName = "lstUseNorremexESC",
                Converter = new EqualConverter(1, Visibility.Visible, Visibility.Collapsed),
                Mode = BindingMode.OneWay,
            });

            // This binding runs one way from the LED colour parameter through ESCConverter. A
            // UIValue of 0 selects value 0 and any other double selects 1, which in turn drives
            // the two grid bindings above.
            lstUseNorremexESC.SetBinding(Selector.SelectedValueProperty, new Binding("UIValue")
            {
                Source = Global.Informations.GetParamDataProperty(Param.ESC_LED_Color),
                Converter = new ESCConverter(),
                Mode = BindingMode.OneWay,
            });
            
            Global.setParamComboBox(MotorIdlePWM);
            Global.setParamListBox(ESC_LED_Color);

            // When the config is locked, each of these five controls has its IsEnabled tied one
            // way to OnConnected.
            if (Global.Config.Locked)
            {
                Global.setBinding(LockPanel, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(MultiCopterFrame, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(lstUseNorremexESC, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(grdNorremexESC, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(grdOtherESC, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
            }
        }

        /// <summary>
        /// Loading only records the page number; the bindings set in the constructor are left as
        /// they are.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page8 Loaded");
            
            Global.Informations.Page = 8;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var obj = sender as System.Windows.Controls.ListBox;
            // The list's Name must match a Param member, or Enum.Parse throws, even while the
            // device is disconnected.
            Param param = (Param)Enum.Parse(typeof(Param), obj.Name);

            if (Global.commProcess == null || Global.Config.OnConnected == false)
                return;

            // A null SelectedValue skips the comparison and still sends. A non-null value must be
            // a boxed double and must equal UIValue to be sent.
            if (obj.SelectedValue != null && (double)obj.SelectedValue != Global.Informations.GetParamDataProperty(param).UIValue)
                return;

            Log.ToConsole(LogMsgType.Outgoing, "ListBox_SelectionChanged " + obj.Name + " : " + obj.SelectedValue);

            // When UpdateParamData returns false, all parameter data is requested again. The
            // UpdateDataError title and Code2 text from the language XML are then shown.
            if (Global.commProcess.UpdateParamData(param) == false)
            {
                Global.commProcess.AskAllParamData();
                Additional_Page.ShowMessage(
                    Global.xmlDocument.Document.SelectSingleNode("/Lang/UpdateDataError/Title").InnerText,
                    Global.xmlDocument.Document.SelectSingleNode("/Lang/UpdateDataError/Code2").InnerText,
                    "OK");
            }
        }

        private void MotorTest_Click(object sender, RoutedEventArgs e)
        {
            // 255 marks a sender that is none of the buttons. Auto maps to 0 and M1 to M8 map to 1
            // to 8, which is the motor index passed to SendMotorTest.
            byte motor = 255;

            if (sender == MotorTest_Auto)
            {
                motor = 0;
            }
            else if (sender == MotorTest_M1)
            {
                motor = 1;
            }
            else if (sender == MotorTest_M2)
            {
                motor = 2;
            }
            else if (sender == MotorTest_M3)
            {
                motor = 3;
            }
            else if (sender == MotorTest_M4)
            {
                motor = 4;
            }
            else if (sender == MotorTest_M5)
            {
                motor = 5;
            }
            else if (sender == MotorTest_M6)
            {
                motor = 6;
            }
            else if (sender == MotorTest_M7)
            {
                motor = 7;
            }
            else if (sender == MotorTest_M8)
            {
                motor = 8;
            }

            if (motor == 255)
                return;

            string text = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_8/MotorTest/Resure/Message").InnerText;
            // The confirmation is asked before the connection check, so when disconnected the user
            // can answer Yes and nothing is sent.
            var result = MessageBox.Show(text, "", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.No)
                return;

            if (Global.commProcess == null || Global.Config.OnConnected == false)
                return;

            Global.commProcess.SendMotorTest(Communication.MotorTest.Start, motor);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var obj = sender as System.Windows.Controls.ComboBox;
            Param param = (Param)Enum.Parse(typeof(Param), obj.Name);

            if (Global.commProcess == null || Global.Config.OnConnected == false)
                return;

            // This follows the same rule as the list handler but has no null guard, so a null
            // SelectedValue makes the unboxing cast throw.
            if ((double)obj.SelectedValue != Global.Informations.GetParamDataProperty(param).UIValue)
                return;
            Log.ToConsole(LogMsgType.Outgoing, "ComboBox_SelectionChanged " + obj.Name + " : " + obj.SelectedValue);

            // As in the list handler, a failed update requests all parameter data again before
            // the error message is shown.
            if (Global.commProcess.UpdateParamData(param) == false)
            {
                Global.commProcess.AskAllParamData();
                Additional_Page.ShowMessage(
                    Global.xmlDocument.Document.SelectSingleNode("/Lang/UpdateDataError/Title").InnerText,
                    Global.xmlDocument.Document.SelectSingleNode("/Lang/UpdateDataError/Code2").InnerText,
                    "OK");
            }
        }

        private void lstUseNorremexESC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Global.commProcess == null || Global.Config.OnConnected == false)
                return;

            // A selected value of 0 sets the LED list to index 2 and leaves the idle PWM alone.
            // Any other value first moves a zero LED value to index 0, then sets the idle PWM
            // combo to index 1.
            if ((double)lstUseNorremexESC.SelectedValue == 0)
            {
                Log.ToConsole(LogMsgType.Normal, "把LED設為0");
                ESC_LED_Color.SelectedIndex = 2;
                return;
            }
            else
            {
                // ESC_LED_Color.SelectedValue must be a boxed double here; null makes the cast
                // throw.
                if ((double)ESC_LED_Color.SelectedValue == 0)
                {
                    Log.ToConsole(LogMsgType.Normal, "把LED設為2");
                    ESC_LED_Color.SelectedIndex = 0;
                }

                Log.ToConsole(LogMsgType.Normal, "把PWN設為1150");                
                MotorIdlePWM.SelectedIndex = 1; 
            }
        }

        /// <summary>
        /// Maps an LED colour value to the value of lstUseNorremexESC: 0 stays 0, and any other
        /// double, e.g. 3, gives 1. Non-double input logs a warning and gives 1d.
        /// </summary>
        public class ESCConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((value is double) == false)
                {
                    Log.ToConsole(LogMsgType.Warning, "Norremex.Jupiter.JM1.Pages.Setup_Page8.ESCConverter: Error values type");
                    return 1d;
                }

                var val = (double)value;

                if (val == 0)
                    return 0d;
                else
                    return 1d;
            }

            /// <summary>
            /// Returns int 0 for non-double input and int 1 for any double. The binding above is
            /// OneWay, so WPF does not call this method for it.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((value is double) == false)				
                    return 0;

                return 1;
            }
        }
    }
}
