/*
 * Binds the smart-mode controls to device data and sends combo-box changes back to the device. A
 * slider follows SmartModeChannel, and two combo boxes, SmartMode1 and SmartMode2, each have flag
 * labels paired with an index (0–3 and 0–4). init runs once in the constructor and again on every
 * Loaded, which also records page 5 in Global.Informations. When the configuration is locked at
 * construction time, LockPanel is enabled only while OnConnected is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norremex.Jupiter.JM1;

namespace Norremex.Jupiter.JM1.Pages
{
    /// <summary>
    /// Interaction logic for Setup_Page5.xaml
    /// </summary>
    public partial class Setup_Page5 : Page
    {
        public Setup_Page5()
        {
            InitializeComponent();
            init();
            // Locked is checked only when the page is built, so changing it later does not add or
            // remove this binding.
            if (Global.Config.Locked) {
                Global.setBinding(LockPanel, UIElement.IsEnabledProperty, Global.Config, "OnConnected", System.Windows.Data.BindingMode.OneWay);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page5 Loaded");
            Global.Informations.Page = 5;
            init();
        }

        private void init() {
            Global.setRadioSlider(SmartMode, Norremex.Jupiter.JM1.Struct.Param.SmartModeChannel);
            Global.setRadioFlagLabel(SmartMode0);
            Global.setParamComboBox(SmartMode1);
            Global.setRadioFlagLabel(SmartMode1_0);
            // Each SmartMode1 flag label is paired with one index from 0 to 3. The SmartMode2
            // labels below use 0 to 4.
            Global.setRadioFlagLabelVisibility(SmartMode1_0, Norremex.Jupiter.JM1.Struct.Param.SmartMode1, 0);
            Global.setRadioFlagLabel(SmartMode1_1);
            Global.setRadioFlagLabelVisibility(SmartMode1_1, Norremex.Jupiter.JM1.Struct.Param.SmartMode1, 1);
            Global.setRadioFlagLabel(SmartMode1_2);
            Global.setRadioFlagLabelVisibility(SmartMode1_2, Norremex.Jupiter.JM1.Struct.Param.SmartMode1, 2);
            Global.setRadioFlagLabel(SmartMode1_3);
            Global.setRadioFlagLabelVisibility(SmartMode1_3, Norremex.Jupiter.JM1.Struct.Param.SmartMode1, 3);
            Global.setParamComboBox(SmartMode2);
            Global.setRadioFlagLabel(SmartMode2_0);
            Global.setRadioFlagLabelVisibility(SmartMode2_0, Norremex.Jupiter.JM1.Struct.Param.SmartMode2, 0);
            Global.setRadioFlagLabel(SmartMode2_1);
            Global.setRadioFlagLabelVisibility(SmartMode2_1, Norremex.Jupiter.JM1.Struct.Param.SmartMode2, 1);
            Global.setRadioFlagLabel(SmartMode2_2);
            Global.setRadioFlagLabelVisibility(SmartMode2_2, Norremex.Jupiter.JM1.Struct.Param.SmartMode2, 2);
            Global.setRadioFlagLabel(SmartMode2_3);
            Global.setRadioFlagLabelVisibility(SmartMode2_3, Norremex.Jupiter.JM1.Struct.Param.SmartMode2, 3);
            Global.setRadioFlagLabel(SmartMode2_4);
            Global.setRadioFlagLabelVisibility(SmartMode2_4, Norremex.Jupiter.JM1.Struct.Param.SmartMode2, 4);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // The parameter is found from the combo box's Name, so each XAML name must match a
            // Struct.Param member. Enum.Parse throws before the connection check if it does not,
            // even when offline.
            Struct.Param p = (Struct.Param)Enum.Parse(typeof(Struct.Param), cb.Name);
            // Nothing is sent without a communication process or an established connection.
            if (Global.commProcess == null || !Global.Config.OnConnected) return;
            // SelectedValue must be a boxed double for this cast. A value is sent only when it
            // equals the parameter's current UIValue: for example, 2.0 against a UIValue of 2.0 is
            // sent, while 2.0 against 1.0 returns.
            if ((double)cb.SelectedValue != Global.Informations.GetParamDataProperty(p).UIValue) return;
            Log.ToConsole(LogMsgType.Outgoing, "ComboBox_SelectionChanged " + cb.Name + " : " + cb.SelectedValue);
            Global.commProcess.UpdateParamData(p);
        }
    }
}
