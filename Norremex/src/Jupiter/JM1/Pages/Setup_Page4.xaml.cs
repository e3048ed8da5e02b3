/*
 * Ties the go-home parameter controls to device parameters and sends an update when one changes
 * while the device is connected. Each handler turns the control's Name into a Param value, so
 * control names must match Param member names or Enum.Parse throws. init runs in the constructor
 * and again on every Loaded. When the config is locked, the panel is enabled only while connected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Norremex.Jupiter.JM1.Struct;

namespace Norremex.Jupiter.JM1.Pages
{
    /// <summary>
    /// Setup_Page4.xaml 的互動邏輯
    /// </summary>
    public partial class Setup_Page4 : Page
    {
        public Setup_Page4()
        {
            this.InitializeComponent();

            this.init();

            Global.setParamListBox(this.GoHomeHeading);
            Global.setParamSlider(this.GoHomeHeight);

            // When the config is not locked, no binding is set and LockPanel keeps its own
            // IsEnabled value.
            if (Global.Config.Locked)
            {
                Global.setBinding(LockPanel, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page4 Loaded");
            // Records 4 as the current page in the shared Informations object.
            Global.Informations.Page = 4;
            this.init();
        }

        private void init()
        {
            Global.setRadioSlider(ReturnHome, Param.ReturnHomeChannel);
            Global.setRadioFlagLabel(ReturnHome1);
            Global.setRadioFlagLabel(ReturnHome2);
            Global.setRadioFlagLabel(ReturnHome3);
        }

        #region == Binding-Events ==
        //launch ListBox Slection Changed.
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // Enum.Parse throws ArgumentException if the ComboBox Name is not a Param member.
            Param comboBoxEnum = (Param)Enum.Parse(typeof(Param), comboBox.Name);

            // Changes made before the communication process exists, or while disconnected, are not
            // sent.
            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }

            // An update is sent only when the selection already equals the stored UIValue. For
            // example, selecting 2 while UIValue is still 1 sends nothing. The cast requires
            // SelectedValue to be a boxed double, or it throws.
            if ((double)comboBox.SelectedValue != Global.Informations.GetParamDataProperty(comboBoxEnum).UIValue)
            {
                return;
            }

            Log.ToConsole(LogMsgType.Outgoing, "ComboBox_SelectionChanged " + comboBox.Name + " : " + comboBox.SelectedValue);
            Global.commProcess.UpdateParamData(comboBoxEnum);
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            Param ListBoxEnum = (Param)Enum.Parse(typeof(Param), listBox.Name);

            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }

            // Same equality rule as the ComboBox handler: a mismatch with the stored UIValue sends
            // nothing.
            if ((double)listBox.SelectedValue != Global.Informations.GetParamDataProperty(ListBoxEnum).UIValue)
            {
                return;
            }

            Log.ToConsole(LogMsgType.Outgoing, "ListBox_SelectionChanged " + listBox.Name + " : " + listBox.SelectedValue);
            Global.commProcess.UpdateParamData(ListBoxEnum);
        }


        private void Slider_UserValueChanged(object sender, RoutedEventArgs e)
        {
            Slider slider = (Slider)sender;
            Param sliderEnum = (Param)Enum.Parse(typeof(Param), slider.Name);

            // Unlike the selection handlers, this one logs before the connection check and sends
            // without comparing against the stored value.
            Log.ToConsole(LogMsgType.Outgoing, "Slider_UserValueChanged " + slider.Name + " : " + slider.Value);

            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }

            // Only the Param is passed, so UpdateParamData must read the value to send from shared
            // state rather than from the slider itself.
            Global.commProcess.UpdateParamData(sliderEnum);
        }
        #endregion
    }
}
