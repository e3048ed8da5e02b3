/*
 * Backs the first setup page: it fills two list boxes, shows or hides the satellite binding and
 * JETI channel mapping panels from the ReceiverType parameter's UIValue, and, when the
 * configuration is locked, enables the lock panel only while connected. Selection handlers turn a
 * control's Name into a Param and push that parameter through Global.commProcess, while button
 * handlers run binding, custom fail-safe and JETI mapping and report results with texts read from
 * Global.xmlDocument. Every send needs a non-null commProcess, and most also need
 * Global.Config.OnConnected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Norremex.Controls;
using Norremex.Converters;
using Norremex.Jupiter.JM1.Struct;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class Setup_Page1 : Page
    {
        public Setup_Page1()
        {
            InitializeComponent();

            // List Box Setting
            Global.setParamListBox(ReceiverType);
            // ReceiverType and FailSafeMode are also the control names, so they must keep matching
            // Param members for the selection handlers below.
            Global.setParamListBox(FailSafeMode);

            // Property Hiding
            Property dataProperty = Global.Informations.GetParamDataProperty(Param.ReceiverType);

            // Both panel bindings are OneWay from the ReceiverType property, so a change to its
            // UIValue re-evaluates the converters and updates visibility without any code here.
            Binding bindingSatelliteBindingPanelVisibility = new Binding("UIValue")
            {
                Source = dataProperty,
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(2, Visibility.Visible, Visibility.Hidden, 3)
            };
            SatelliteBindingPanel.SetBinding(UIElement.VisibilityProperty, bindingSatelliteBindingPanelVisibility);

            Global.setBinding(JETIChannelMappingPanel, UIElement.VisibilityProperty, dataProperty, "UIValue", BindingMode.OneWay, new EqualConverter(11));

            // Screen Locking
            if (!Global.Config.Locked)
                return;

            // Reached only when Config.Locked is set; otherwise LockPanel keeps whatever IsEnabled
            // the XAML gives it, regardless of connection.
            Global.setBinding(LockPanel, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page1 Loaded");

            // Marks this page as current, as the menu page does with 0.
            Global.Informations.Page = 1;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListBox MySender = (System.Windows.Controls.ListBox)sender;
            // Enum.Parse throws ArgumentException if the control Name does not match a Param
            // member, so each list box handled here must be named after its parameter.
            Param MyParam = (Param)Enum.Parse(typeof(Param), MySender.Name);

            // Send Update Param Data
            if (Global.commProcess == null)
                return;
            if (!Global.Config.OnConnected)
                return;
            // SelectedValue must be a boxed double, or the cast throws; the update is sent only
            // when it equals the parameter's current UIValue, and any other selection returns
            // without sending.
            if ((double)MySender.SelectedValue != Global.Informations.GetParamDataProperty(MyParam).UIValue)
                return;

            Log.ToConsole(LogMsgType.Outgoing, "ListBox_SelectionChanged " + MySender.Name + " : " + MySender.SelectedValue);

            Global.commProcess.UpdateParamData(MyParam);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox MySender = (System.Windows.Controls.ComboBox)sender;
            // Same sequence as the list box handler: the name becomes a Param, then the checks run
            // in order (commProcess, connection, value match) before UpdateParamData.
            Param MyParam = (Param)Enum.Parse(typeof(Param), MySender.Name);

            // Send Update Param Data
            if (Global.commProcess == null)
                return;
            if (!Global.Config.OnConnected)
                return;
            if ((double)MySender.SelectedValue != Global.Informations.GetParamDataProperty(MyParam).UIValue)
                return;

            Log.ToConsole(LogMsgType.Outgoing, "ComboBox_SelectionChanged " + MySender.Name + " : " + MySender.SelectedValue);

            Global.commProcess.UpdateParamData(MyParam);
        }

        #region Sub Section

        #region Binding
        private void btnBinding_Click(object sender, RoutedEventArgs e)
        {
            if (Global.commProcess == null)
                return;
            if (!Global.Config.OnConnected)
                return;

            bool? result = Global.commProcess.sendBinding();
            // Both false and null end here without any message; only true shows the finish text.
            if (result != true)
                return;

            string MyTitle = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Binding/Finish/Message").InnerText;
            string MyButtonText = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Binding/Finish/Button").InnerText;
            Additional_Page.ShowMessage(MyTitle, "", MyButtonText);
        }
        #endregion
        
        #region FailSafeMode
        private void ListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            Norremex.Controls.ListBoxItem MySender = (Norremex.Controls.ListBoxItem)sender;

            // Send Update Param Data
            if (Global.commProcess == null)
                return;
            if (!Global.Config.OnConnected)
                return;
            // Reselecting the current mode does nothing, so the confirmation only appears on an
            // actual change.
            if (Global.Informations.GetParamDataProperty(Param.FailSafeMode).UIValue == MySender.Value)
                return;

            string MyTitle = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Fail_Safe_Mode/CustomStandbyTip/Title").InnerText;
            string MyMessage = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Fail_Safe_Mode/CustomStandbyTip/Content").InnerText;

            MessageBoxResult result = MessageBox.Show(MyMessage, MyTitle, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            // Cancel returns without deselecting, so the item stays selected though nothing was
            // sent.
            if (result == MessageBoxResult.Cancel) return;

            // Send Custom Fail-Safe Values
            bool? r = Global.commProcess.sendCustomFailSafe();

            // Only a true result counts as success, and null takes the failure path.
            if (r == true)
            {
                MyTitle = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Fail_Safe_Mode/CustomComplete/Title").InnerText;
                MyMessage = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Fail_Safe_Mode/CustomComplete/Content").InnerText;

                MessageBox.Show(MyMessage, MyTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            MyTitle = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Fail_Safe_Mode/CustomFailed/Title").InnerText;
            MyMessage = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/Fail_Safe_Mode/CustomFailed/Content").InnerText;

            MessageBox.Show(MyMessage, MyTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            // On failure the item is deselected and the routed event is marked handled so parent
            // elements do not react to this selection.
            MySender.IsSelected = false;
            e.Handled = true;
        }
        #endregion

        #region JETI Channel Mapping
        private void btnJETIChMapping_Click(object sender, RoutedEventArgs e)
        {
            string MyMessage = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/JETIChMapping/Confirm/Message").InnerText;

            MessageBoxResult r = MessageBox.Show(MyMessage, "", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            if (r == MessageBoxResult.Cancel)
                return;

            // Both direction parameters are set to -1 locally before everything is sent, so the
            // upload below carries them.
            Global.Informations.SetParamDataValue(Param.ElevatorDir, -1);
            Global.Informations.SetParamDataValue(Param.FlightModeDir, -1);
            // With no communication process the result stays false and the failure message is
            // shown, while the local values stay set.
            bool result = Global.commProcess != null;
            if (result)
            {
                // The &= operator does not short-circuit, so AskAllParamData still runs when
                // UpdateAllParamData fails; result is true only if both return true.
                result &= Global.commProcess.UpdateAllParamData();
                result &= Global.commProcess.AskAllParamData();
            }
            
            if (result)
            {
                MyMessage = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/JETIChMapping/Finish/Message").InnerText;
                string ButtonText = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/JETIChMapping/Finish/Button").InnerText;
                
                Additional_Page.ShowMessage(MyMessage, "", ButtonText);
            }
            else
            {
                MyMessage = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/JETIChMapping/Failed/Message").InnerText;
                string ButtonText = Global.xmlDocument.Document.SelectSingleNode("/Lang/Setup_1/JETIChMapping/Failed/Button").InnerText;

                Additional_Page.ShowMessage(MyMessage, "", ButtonText);
            }
        }
        #endregion

        #endregion
    }
}
