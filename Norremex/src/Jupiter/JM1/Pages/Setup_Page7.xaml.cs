namespace Norremex.Jupiter.JM1.Pages {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Animation;
    using Norremex.Controls;
    using Norremex.Jupiter.JM1.Struct;

    public partial class Setup_Page7 : Page {
        public Setup_Page7() {
            this.InitializeComponent();
            Global.setParamSlider(BasicAilePGain);
            Global.setParamSlider(BasicElevPGain);
            Global.setParamSlider(BasicRuddPGain);
            Global.setParamSlider(BasicAileIGain);
            Global.setParamSlider(BasicElevIGain);
            Global.setParamSlider(BasicRuddIGain);
            Global.setParamSlider(BasicAileDGain);
            Global.setParamSlider(BasicElevDGain);
            Global.setParamSlider(BasicRuddDGain);
            
            Global.setParamSlider(AttitudeAilePGain);
            Global.setParamSlider(AttitudeElevPGain);
            Global.setParamSlider(AttitudeRuddPGain);
            Global.setParamSlider(AltitudePGain);

            // When the configuration is locked, both gain panels are enabled only while
            // OnConnected is true. Otherwise no binding is set, and the panels keep their markup
            // state.
            if (Global.Config.Locked) {
                Global.setBinding(LockPanel1, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
                Global.setBinding(LockPanel2, IsEnabledProperty, Global.Config, "OnConnected", BindingMode.OneWay);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e){
            Log.ToConsole(LogMsgType.Incoming, "Setup_Page7 Loaded");
            // Records that page 7 is current in the shared Global.Informations object.
            Global.Informations.Page = 7;
        }

        private void Slider_UserValueChanged(object sender, RoutedEventArgs e) {
            System.Windows.Controls.Slider item = (System.Windows.Controls.Slider)sender;
            // The slider's x:Name must match a Param enum member exactly; Enum.Parse throws for a
            // name such as "Foo" that is not in Param.
            Param param = (Param)Enum.Parse(typeof(Param), item.Name);

            // The change is logged before the connection check, so edits are logged even when
            // nothing is sent.
            Log.ToConsole(LogMsgType.Outgoing, "Slider_UserValueChanged " + item.Name + " : " + item.Value);

            if (Global.commProcess == null || !Global.Config.OnConnected) return;
            Global.commProcess.UpdateParamData(param);
        }

        /// <summary>
        /// Only the nine basic gains are cleared locally. After that, UpdateAllParamData sends
        /// every parameter and AskAllParamData reads them back, so the sliders reflect what the
        /// device holds.
        /// </summary>
        private void btnBasicReset_Click(object sender, RoutedEventArgs e) {
            string ConfirmMessage = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Basic/Reset/Confirm/Message").InnerText;
            MessageBoxResult result = MessageBox.Show(ConfirmMessage, "", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

            // A YesNo box returns only Yes or No, so any answer other than No goes on to the
            // reset.
            if (result == MessageBoxResult.No) return;

            Global.Informations.GetParamDataProperty(Param.BasicAilePGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicElevPGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicRuddPGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicAileIGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicElevIGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicRuddIGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicAileDGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicElevDGain).Clear();
            Global.Informations.GetParamDataProperty(Param.BasicRuddDGain).Clear();

            // Only a null commProcess is checked here, not OnConnected. The &= operator always
            // evaluates its right side, so AskAllParamData still runs after a failed update, and
            // IsSucceed is true only when both calls return true.
            bool IsSucceed = Global.commProcess != null;
            if (IsSucceed) {
                IsSucceed &= Global.commProcess.UpdateAllParamData();
                IsSucceed &= Global.commProcess.AskAllParamData();
            }

            string tipMessage, tipButton;

            if (IsSucceed) {
                tipMessage = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Basic/Reset/Finish/Message").InnerText;
                tipButton = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Basic/Reset/Finish/Button").InnerText;
            }
            else {
                tipMessage = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Basic/Reset/Failed/Message").InnerText;
                tipButton = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Basic/Reset/Failed/Button").InnerText;
            }
            // Success and failure each have their own message and button text in the language
            // file.
            Additional_Page.ShowMessage(tipMessage, "", tipButton);
        }

        /// <summary>
        /// This reset matches the basic reset, but it clears only the three attitude P gains and
        /// the altitude P gain.
        /// </summary>
        private void btnAttitudeReset_Click(object sender, RoutedEventArgs e) {
            string ConfirmMessage = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Attitude/Reset/Confirm/Message").InnerText;
            MessageBoxResult result = MessageBox.Show(ConfirmMessage, "", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

            if (result == MessageBoxResult.No) return;

            Global.Informations.GetParamDataProperty(Param.AttitudeAilePGain).Clear();
            Global.Informations.GetParamDataProperty(Param.AttitudeElevPGain).Clear();
            Global.Informations.GetParamDataProperty(Param.AttitudeRuddPGain).Clear();
            Global.Informations.GetParamDataProperty(Param.AltitudePGain).Clear();

            bool IsSucceed = Global.commProcess != null;
            if (IsSucceed) {
                IsSucceed &= Global.commProcess.UpdateAllParamData();
                IsSucceed &= Global.commProcess.AskAllParamData();
            }

            string tipMessage, tipButton;

            if (IsSucceed) {
                tipMessage = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Attitude/Reset/Finish/Message").InnerText;
                tipButton = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Attitude/Reset/Finish/Button").InnerText;
            }
            else {
                tipMessage = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Attitude/Reset/Failed/Message").InnerText;
                tipButton = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_7/Attitude/Reset/Failed/Button").InnerText;
            }
            Additional_Page.ShowMessage(tipMessage, "", tipButton);
        }
    }
}
