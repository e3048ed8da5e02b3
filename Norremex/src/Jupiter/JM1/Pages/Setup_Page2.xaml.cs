/*
 * Code-behind for a radio setup page: it binds the four stick sliders, eight direction toggles and
 * twelve channel-assignment combo boxes to shared parameter data through Global helpers. Two
 * dictionaries keyed by each channel combo box pair it with its preview slider and its Param, so
 * one handler serves all twelve boxes. While connected, changed selections, frequencies and
 * directions are sent through Global.commProcess. Channel changes are held back while two channels
 * share a nonzero value, and the clashing combo boxes get OnWarning set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO.Ports;
using Norremex.Jupiter.JM1.Struct;
using Norremex.Controls;

namespace Norremex.Jupiter.JM1.Pages
{
    /// <summary>
    /// Interaction logic for Setup_Page2.xaml
    /// </summary>
    public partial class Setup_Page2 : Page
    {
        /// <summary>
        /// Filled in the constructor after InitializeComponent, because the named controls are null
        /// before it runs.
        /// </summary>
        private Dictionary<Norremex.Controls.ComboBox, SliderShow> channelSliders;
        /// <summary>
        /// Must hold the same keys as channelSliders: Channel_SelectionChanged indexes both with
        /// the same combo box, so a box missing from either throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Norremex.Controls.ComboBox, Param> channelParams;
        public Setup_Page2()
        {
            InitializeComponent();
            channelSliders = new Dictionary<Norremex.Controls.ComboBox, SliderShow>
            {
                { FlightModeChannel, FlightMode }, { ReturnHomeChannel, ReturnHome },
                { SmartModeChannel, SmartMode }, { LandingGearChannel, LandingGear },
                { GimbalCH1Channel, GimbalCH1 }, { GimbalCH2Channel, GimbalCH2  },
                { GimbalCH3Channel, GimbalCH3 }, { GimbalCH4Channel, GimbalCH4  },
                { GimbalCH5Channel, GimbalCH5 }, { GimbalCH6Channel, GimbalCH6  },
                { GimbalCH7Channel, GimbalCH7 }, { GimbalCH8Channel, GimbalCH8  }
            };
            channelParams = new Dictionary<Norremex.Controls.ComboBox, Param>
            {
                { FlightModeChannel, Param.FlightModeChannel }, { ReturnHomeChannel, Param.ReturnHomeChannel },
                { SmartModeChannel, Param.SmartModeChannel }, { LandingGearChannel, Param.LandingGearChannel },
                { GimbalCH1Channel, Param.GimbalCH1Channel }, { GimbalCH2Channel, Param.GimbalCH2Channel  },
                { GimbalCH3Channel, Param.GimbalCH3Channel }, { GimbalCH4Channel, Param.GimbalCH4Channel  },
                { GimbalCH5Channel, Param.GimbalCH5Channel }, { GimbalCH6Channel, Param.GimbalCH6Channel  },
                { GimbalCH7Channel, Param.GimbalCH7Channel }, { GimbalCH8Channel, Param.GimbalCH8Channel  }
            };

            Global.setRadioSlider(Aileron);
            Global.setRadioSlider(Elevator);
            Global.setRadioSlider(Throttle);
            Global.setRadioSlider(Rudder);

            Global.setParamCheckBox(AileronDir);
            Global.setParamCheckBox(ElevatorDir);
            Global.setParamCheckBox(ThrottleDir);
            Global.setParamCheckBox(RudderDir);

            Global.setParamCheckBox(FlightModeDir);
            Global.setParamCheckBox(ReturnHomeDir);
            Global.setParamCheckBox(SmartModeDir);
            Global.setParamCheckBox(LandingGearDir);

            foreach (Norremex.Controls.ComboBox cb in channelSliders.Keys)
                Global.setParamComboBox(cb);

            // Each channel slider is set up with the Param paired to its combo box in
            // channelParams.
            foreach (KeyValuePair<Norremex.Controls.ComboBox, SliderShow> kvp in channelSliders)
                Global.setRadioSlider(kvp.Value, channelParams[kvp.Key]);

            // The fail-safe text is Visible only while the ModeInfo UIValue equals 9; for any
            // other value it is Collapsed.
            Global.setBinding(txtFailSafe, UIElement.VisibilityProperty, Global.Informations.GetRadioProperty(Radio.ModeInfo), "UIValue", BindingMode.OneWay, new Norremex.Converters.EqualConverter(9d, Visibility.Visible, Visibility.Collapsed));

            // LockPanel's IsEnabled follows OnConnected only when the config is locked; otherwise
            // it is left unbound.
            if (Global.Config.Locked)
                Global.setBinding(LockPanel, Grid.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page2 Loaded");
            // Stores the current page number in the shared Informations object.
            Global.Informations.Page = 2;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page2 Unloaded");
        }

        private void Channel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Norremex.Controls.ComboBox cb = (Norremex.Controls.ComboBox)sender;

            // The slider is refreshed before the duplicate check, so it follows the new choice
            // even when nothing is sent.
            Global.setRadioSlider(channelSliders[cb], channelParams[cb]);            

            // hasRepeated has already set the warnings, so a clash only stops the send.
            if (hasRepeated())
                return;

            if (Global.commProcess != null && Global.Config.OnConnected)
                if (((double)cb.SelectedValue) == Global.Informations.GetParamDataProperty(channelParams[cb]).UIValue)
                {
                    Global.commProcess.UpdateAllParamData();
                    Global.commProcess.AskAllParamData();
                }
        }

        /// <summary>
        /// Groups the twelve channel params by current UIValue. Example: FlightMode and GimbalCH1
        /// both at 5 put two boxes under key 5, so both are warned and true is returned. If all are
        /// 0, none are warned and false is returned.
        /// </summary>
        private bool hasRepeated()
        {
            bool repeated = false;
            Dictionary<double, List<Norremex.Controls.ComboBox>> dict = new Dictionary<double, List<Norremex.Controls.ComboBox>>();

            foreach (KeyValuePair<Norremex.Controls.ComboBox, Param> kvp in channelParams)
            {
                double value = Global.Informations.GetParamDataProperty(kvp.Value).UIValue;

                if (!dict.ContainsKey(value))
                    dict.Add(value, new List<Norremex.Controls.ComboBox>());

                dict[value].Add(kvp.Key);
            }

            foreach (KeyValuePair<double, List<Norremex.Controls.ComboBox>> kvp in dict)
            {
                // A value of 0 is never counted as a clash, so any number of channels may share
                // it; every other group has its warning set or cleared.
                if (kvp.Key != 0 && IsRepeated(kvp.Value))
                {
                    repeated = true; foreach (Norremex.Controls.ComboBox cb in kvp.Value)
                        cb.OnWarning = true;
                }
                else
                    foreach (Norremex.Controls.ComboBox cb in kvp.Value)
                        cb.OnWarning = false;
            }

            return repeated;
        }

        private bool IsRepeated(List<Norremex.Controls.ComboBox> ComboBoxList)
        {
            // Lists built by hasRepeated always hold at least one box, so any count above one
            // means a shared value.
            if (ComboBoxList.Count == 1)
                return false;
            
            return true;
        }

        private void Frequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Norremex.Controls.ComboBox cb = (Norremex.Controls.ComboBox)sender;
            // The combo box Name must match a Param member exactly, or Enum.Parse throws
            // ArgumentException.
            Param param = (Param)Enum.Parse(typeof(Param), cb.Name);

            if (Global.commProcess != null && Global.Config.OnConnected)
                if (((double)cb.SelectedValue) == Global.Informations.GetParamDataProperty(param).UIValue)
                    Global.commProcess.UpdateParamData(param);
        }

        private void Direction_Changed(object sender, RoutedEventArgs e)
        {
            Norremex.Controls.ToggleButton chk = (Norremex.Controls.ToggleButton)sender;
            // As with frequencies, the toggle's Name must be a Param member name.
            Param param = (Param)Enum.Parse(typeof(Param), chk.Name);

            Log.ToConsole(LogMsgType.Incoming, "*********************>>>>>>>>>>>>>>>>>>" + chk.IsChecked + " " + Global.Informations.GetParamDataValue(param));

            if (Global.commProcess != null && Global.Config.OnConnected)
                if ((chk.IsChecked.Value ? -1 : 1) == Global.Informations.GetParamDataValue(param))
                    Global.commProcess.UpdateParamData(param);
        }

        #region RadioCall指令
        private void btnRadioCalibrate_Click(object sender, RoutedEventArgs e)
        {
            // Calibration is shown through Additional_Page rather than on this page.
            Additional_Page.ShowRadioCalibrate();
        }
        #endregion
    }
}
