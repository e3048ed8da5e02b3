/*
 * Sets up the third setup page, which shows the flight-mode channel and its mode labels and sends
 * flight-mode combo box changes to the device. The same init step runs in the constructor and
 * again on every Loaded event, so the controls are reconfigured each time the page is shown. Combo
 * changes go out only while a communication process exists and the config reports a connection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Norremex.Jupiter.JM1.Struct;
using Norremex.Controls;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class Setup_Page3 : Page
    {
        public Setup_Page3()
        {
            this.InitializeComponent();
            this.init();

            // When the config is locked, LockPanel's IsEnabled is tied one way to the config's
            // OnConnected value.
            if (Global.Config.Locked)
            {
                Global.setBinding(LockPanel, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page3 Loaded");
			
            Global.Informations.Page = 3;
            this.init();
        }

        private void init()
        {
            Global.setRadioSlider(FlightMode, Param.FlightModeChannel);

            Global.setParamComboBox(FlightMode1);			
                Global.setRadioFlagLabel(FlightMode1_0);
                Global.setRadioFlagLabelVisibility(FlightMode1_0, Param.FlightMode1, 1);            
                Global.setRadioFlagLabel(FlightMode1_1);
                Global.setRadioFlagLabelVisibility(FlightMode1_1, Param.FlightMode1, 2);
            Global.setRadioFlagLabel(FlightMode2);
            
            Global.setRadioFlagLabel(FlightMode3);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var obj = sender as System.Windows.Controls.ComboBox;
            // The combo's Name must be a Param member name, or Enum.Parse throws before the
            // connection check is reached.
            Param param = (Param)Enum.Parse(typeof(Param), obj.Name);

            if (Global.commProcess == null || Global.Config.OnConnected == false)
                return;

            // SelectedValue must box a double for this cast, and an update is sent only when it
            // equals the parameter's UIValue.
            if ((double)obj.SelectedValue != Global.Informations.GetParamDataProperty(param).UIValue)
                return;
            Log.ToConsole(LogMsgType.Outgoing, "ComboBox_SelectionChanged " + obj.Name + " : " + obj.SelectedValue);
            Global.commProcess.UpdateParamData(param);
        }
    }
}
