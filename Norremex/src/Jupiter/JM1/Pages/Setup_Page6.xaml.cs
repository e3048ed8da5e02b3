/*
 * Settings page for the landing-gear channel. It ties the LandingGear slider to its parameter and
 * refreshes the flag labels, both when the page is built and each time it loads. While the config
 * is locked, the LockPanel's enabled state follows the connection state. A combo-box change is
 * sent through the comm process only when connected and when the selected value matches the
 * parameter's stored UI value.
 */
using Norremex.Jupiter.JM1.Struct;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class Setup_Page6 : Page
    {
        public Setup_Page6()
        {
            InitializeComponent();
            init();
            // The binding is made only when locked, so an unlocked config leaves LockPanel's
            // enabled state unbound here.
            if (Global.Config.Locked)
            {
                Global.setBinding(LockPanel, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
            }
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page6 Loaded");
            Global.Informations.Page = 6;
        
            // Runs again on every load, so slider and labels are refreshed each time the page is
            // shown.
            init();
        }

        private void init()
        {
            Global.setRadioSlider(LandingGear, Param.LandingGearChannel);
            Global.setRadioFlagLabel(LandingGear0);
            Global.setRadioFlagLabel(LandingGear1);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = (ComboBox)sender;
            // The combo box's name must match a Param member or Enum.Parse throws. This runs
            // before the connection check, so it fails even when offline.
            Param param = (Param)Enum.Parse(typeof(Param), cbx.Name);
            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }
            // Any other selected value returns without sending.
            if (((double)cbx.SelectedValue) != Global.Informations.GetParamDataProperty(param).UIValue)
            {
                return;
            }
            Log.ToConsole(LogMsgType.Outgoing, "ComboBox_SelectionChanged " + cbx.Name + " : " + cbx.SelectedValue);
            Global.commProcess.UpdateParamData(param);
        }
    }
}
