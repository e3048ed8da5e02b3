/*
 * Backs a settings page for gyro calibration, height limit, UART baud rate, Bluetooth password,
 * parameter file load and save, and factory reset, and shows software, firmware and serial-number
 * information. The constructor wires each parameter control through Global helpers and one-way
 * bindings, so enabling and visibility follow other controls and the shared Global.Config and
 * Global.Informations state. Handlers map a sender's Name to a Struct.Param member. They reach the
 * device through Global.commProcess only while it exists and Global.Config.OnConnected is true.
 * Prompts and results use texts looked up by XPath in Global.xmlDocument and are shown through
 * MessageBox or Additional_Page.ShowMessage.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Norremex.Controls;
using Norremex.Converters;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class MenuMore_Page : Page
    {

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "MenuMore_Page Loaded");
            Global.Informations.Page = 0;
            // Using Items.Count - 1 selects the last entry whatever the item count; on an empty
            // list this gives -1, which clears the selection.
            MenuMore.SelectedIndex = MenuMore.Items.Count - 1;
        }

        public MenuMore_Page()
        {
            InitializeComponent();

            // The handlers below parse a sender's Name as a Struct.Param member, so any control
            // they serve must be named after one.
            Global.setParamListBox(AutoGyroCalibration);
            Global.setParamListBox(HeightLimitEnable);
            Global.setParamNumericBox(HeightLimit);
            // The calibration button is enabled through an EqualConverter built from 0d, true and
            // false, applied to AutoGyroCalibration's SelectedValue; HeightLimit uses 1d the same
            // way with HeightLimitEnable.
            Global.setBinding(btnGyroCalibrationStart, UIElement.IsEnabledProperty, AutoGyroCalibration, "SelectedValue", BindingMode.OneWay, new EqualConverter(0d, true, false));
            Global.setBinding(HeightLimit, UIElement.IsEnabledProperty, HeightLimitEnable, "SelectedValue", BindingMode.OneWay, new EqualConverter(1d, true, false));
            // The tip follows HeightLimit.IsFocused, and Hidden rather than Collapsed keeps its
            // layout space when it is not shown.
            Global.setBinding(HeightLimit_Tip, UIElement.VisibilityProperty, HeightLimit, "IsFocused", BindingMode.OneWay, new EqualConverter(true, Visibility.Visible, Visibility.Hidden));

            Global.setParamComboBox(UARTBaudrate);

            Global.setBinding(SwVersion, TextBlock.TextProperty, Global.Informations, "SwVersion", BindingMode.OneWay, new ToVersionConverter("", 3));
            Global.setBinding(FwVersion, TextBlock.TextProperty, Global.Informations, "FwVersion", BindingMode.OneWay, new ToVersionConverter("", 3));
            // The firmware and serial-number panels are bound to OnConnected, so they appear and
            // disappear as the connection state changes.
            Global.setBinding(FwVersionPanel, UIElement.VisibilityProperty, Global.Config, "OnConnected", BindingMode.OneWay, new EqualConverter(true, Visibility.Visible, Visibility.Hidden));
            Global.setBinding(SerialNumber, System.Windows.Controls.TextBox.TextProperty, Global.Informations, "SerialNumber", BindingMode.OneWay, new ToSNConverter());
            Global.setBinding(SerialNumberPanel, UIElement.VisibilityProperty, Global.Config, "OnConnected", BindingMode.OneWay, new EqualConverter(true, Visibility.Visible, Visibility.Hidden));
            
            // Locked is read once at construction, so the six LockPanel bindings exist only if it
            // was true then, and a later change of Locked does not add or remove them; with no
            // converter, each panel's IsEnabled tracks OnConnected directly.
            if (Global.Config.Locked)
            {
                Global.setBinding(LockPanel1, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(LockPanel2, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(LockPanel3, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(LockPanel4, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(LockPanel5, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(LockPanel6, UIElement.IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
            }
        }
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox cb = (System.Windows.Controls.ComboBox)sender;
            // Enum.Parse throws if the ComboBox's Name is not a Struct.Param member, and this
            // happens before the connection check.
            Struct.Param p = (Struct.Param)Enum.Parse(typeof(Struct.Param), cb.Name);
            
            // Without a communication process or while disconnected, the change stays in the UI
            // and nothing is sent.
            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }
            else if ((double)cb.SelectedValue != Global.Informations.GetParamDataProperty(p).UIValue)
            {
                // Reached when the selection differs from the parameter's stored UIValue, so only
                // a selection equal to UIValue goes on to UpdateParamData; the cast needs
                // SelectedValue to be a boxed double.
                return;
            }
            Log.ToConsole(LogMsgType.Outgoing, "ComboBox_SelectionChanged " + cb.Name + " : " + cb.SelectedValue);
            // UpdateParamData is given only the Struct.Param key, not the selected value.
            Global.commProcess.UpdateParamData(p);
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ListBox cb = (System.Windows.Controls.ListBox)sender;
            // Same rules as ComboBox_SelectionChanged: the Name must parse as Struct.Param,
            // nothing is sent while disconnected, and only a SelectedValue equal to the stored
            // UIValue is passed on.
            Struct.Param p = (Struct.Param)Enum.Parse(typeof(Struct.Param), cb.Name);

            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }
            else if (  (double)cb.SelectedValue != Global.Informations.GetParamDataProperty(p).UIValue)
            {
                return;
            }
            Log.ToConsole(LogMsgType.Outgoing, "ListBox_SelectionChanged " + cb.Name + " : " + cb.SelectedValue);
            Global.commProcess.UpdateParamData(p);
        }

        private void GyroCalibrationButton_Click(object sender, RoutedEventArgs e)
        {
            //靜止當前機體，重力方向朝下為水平
            string msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/GyroCalibration/Manual/Confirm/Message").InnerText;
            // The confirmation comes before the connection check, so confirming while disconnected
            // sends nothing and shows no message.
            MessageBoxResult result = MessageBox.Show(msg, "", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            if (result == MessageBoxResult.Cancel)
            {
                return;
            }
            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }
            // Only the Start step of Communication.Calibrate is sent from this page.
            Global.commProcess.SendGyroCalibrate(Communication.Calibrate.Start);

        }
        private void BluetoothTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the form each time the Bluetooth tab loads.
            BluetoothInit();
        }
        private void btnSetBTPW_Create_Click(object sender, RoutedEventArgs e)
        {
            string newPassword = pwEnterNew.Password;
            int intPassword;
            // A password is accepted only if it has four characters, matches pwConfirm and parses
            // as int; for example "0123" passes and is sent as 123, while "12a4" or a mismatch
            // shows txtEnterFailed and leaves the typed text in place.
            if (newPassword.Length != 4 || !newPassword.Equals(pwConfirm.Password) || !int.TryParse(newPassword, out intPassword))
            {
                txtEnterFailed.Visibility = Visibility.Visible;
                return;
            }
            string msg = "";
            string button = "";
            // With no communication process the failure message is shown.
            if(Global.commProcess != null && Global.commProcess.SetPassword(intPassword) == true)
            {
                // Success needs SetPassword to return true; every other case takes the Failed
                // texts.
                msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/ResetBTPW/Successed/Message").InnerText;
                button = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/ResetBTPW/Successed/Button").InnerText;
            }
            else
            {
                msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/ResetBTPW/Failed/Message").InnerText;
                button = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/ResetBTPW/Failed/Button").InnerText;
            }
            Additional_Page.ShowMessage(msg, "", button);
            // The fields are cleared after either outcome, so a failed attempt must be typed
            // again.
            BluetoothInit();
        }

        /// <summary>
        /// Returns the password form to its empty state; shared by the tab's Loaded handler and the
        /// create handler.
        /// </summary>
        private void BluetoothInit()
        {

            pwEnterNew.Password = "";
            pwConfirm.Password = "";
            txtEnterFailed.Visibility = Visibility.Collapsed;
        }

        void NumericBox_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox nb = (NumericBox)sender;
            Struct.Param p = (Struct.Param)Enum.Parse(typeof(Struct.Param), nb.Name);
            // Focus is requested for HeightLimit_Tip before the connection check, so this step
            // runs even while disconnected.
            HeightLimit_Tip.Focus();
            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }
            // Unlike the selection handlers, this writes the new value into the stored parameter
            // first, narrowed to float, and then calls UpdateParamData for that key.
            Global.Informations.GetParamDataProperty(p).UIValue = (float)nb.Value;
            
            Log.ToConsole(LogMsgType.Outgoing, "NumericBox_ValueChanged " + nb.Name + " : " + nb.Value + " "
                + Global.Informations.GetParamDataProperty(p).UIValue);
            Global.commProcess.UpdateParamData(p);
        }

        private void LoadFileButton_Click(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Normal, "LoadFileButton_Click");
            Microsoft.Win32.OpenFileDialog fileSelector = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/ParamFilter").InnerText
            };
            // Cancelling the dialog leaves local data and the device untouched.
            if (fileSelector.ShowDialog() == true)
            {
                //Read all bytes from binary
                string path = fileSelector.FileName;
                // The whole file is read into memory in one call, with its long length cast to
                // int.
                System.IO.FileStream stream = System.IO.File.OpenRead(path);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                byte[] receiveData = reader.ReadBytes((int)stream.Length);
                reader.Close();
                stream.Close();
                //Load param datas from receiveData
                FileRecoveryState fileRecoveryState = Global.RecoverDatas(DataType.Value, receiveData);
                string msg, button;
                // RecoverDatas returns flags: any result containing FileFormatFailed stops here,
                // while UnSupportedVersion stops only when it is the sole flag, because it is
                // compared with == rather than masked.
                if ((fileRecoveryState & FileRecoveryState.FileFormatFailed) != 0)
                {
                    msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Load/FormatFailed/Message").InnerText;
                    button = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Load/FormatFailed/Button").InnerText;
                    Additional_Page.ShowMessage(msg, "", button);
                    return;
                }
                else if (fileRecoveryState == FileRecoveryState.UnSupportedVersion)
                {
                    msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Load/VersionFailed/Message").InnerText;
                    button = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Load/VersionFailed/Button").InnerText;
                    Additional_Page.ShowMessage(msg, "", button);
                    return;
                }
                // When disconnected, the recovered values stay in local data with no device update
                // and no finish message.
                if (Global.commProcess == null || !Global.Config.OnConnected)
                {
                    return;
                }
                // All parameters are written to the device first, and then all are requested back.
                Global.commProcess.UpdateAllParamData();
                Global.commProcess.AskAllParamData();
                msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Load/Finish/Message").InnerText;
                button = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Load/Finish/Button").InnerText;
                Additional_Page.ShowMessage(msg, "", button);
            }
        }

        private void SaveFileButton_Click(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Normal, "SaveFileButton_Click");
            if (Global.Config.OnConnected)
            {
                Global.commProcess.AskAllParamData();
            }
            // The backup is built before the dialog opens, so the bytes reflect the data at the
            // moment of the click, and a cancelled dialog discards them.
            byte[] saveDatas = Global.BackupDatas(DataType.Value);
            Microsoft.Win32.SaveFileDialog fileSaver = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/ParamFilter").InnerText
            };
            if (fileSaver.ShowDialog() == true)
            {
                string path = fileSaver.FileName;
                // File.Create overwrites an existing file at the chosen path.
                System.IO.FileStream stream = System.IO.File.Create(path);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
                writer.Write(saveDatas);
                writer.Close();
                stream.Close();
                //Show success message
                string msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Save/Finish/Message").InnerText;
                string button = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/File/Save/Finish/Button").InnerText;
                Additional_Page.ShowMessage(msg, "", button);

            }
        }

        private void DefalutButton_Click(object sender, RoutedEventArgs e)
        {
            //pop window
            string msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/Default/Confirm/Message").InnerText;
            MessageBoxResult result = MessageBox.Show(msg, "", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            if (result == MessageBoxResult.Cancel)
            {
                return;
            }
            // Local parameter data is cleared as soon as the user confirms; when disconnected, no
            // reset is sent and no finish message appears.
            Global.Informations.ClearParamDatas();
            if (Global.commProcess == null || !Global.Config.OnConnected)
            {
                return;
            }
            // The factory reset is followed by reading all parameters back from the device.
            Global.commProcess.SendFactoryReset();
            Global.commProcess.AskAllParamData();
            msg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/Default/Finish/Message").InnerText;
            string button = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/Default/Finish/Button").InnerText;
            Additional_Page.ShowMessage(msg, "", button);
        }



    }
}
