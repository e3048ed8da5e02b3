/*
 * Runs the radio stick calibration dialog inside the additional frame. The State dependency
 * property drives which of the Start and Finish buttons is shown, and a multi-binding over the
 * eight calibrated minimum and maximum values controls when Finish is enabled. Start, Finish and
 * Cancel each send a matching Calibrate command through Global.commProcess, but only while it
 * exists and Global.Config.OnConnected is true. Finish and Cancel collapse the frame again.
 */
namespace Norremex.Jupiter.JM1.Pages {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Animation;
    using Norremex.Controls;
    using Norremex.Converters;
    using Norremex.Communication;
    using Norremex.Jupiter.JM1.Struct;


    public partial class RadioCalibrate_Page : Page {

        /// <summary>
        /// State is a dependency property so that bindings can observe it; the shown code sets it
        /// to 0 (idle), 1 (calibrating) and 3 (finished).
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(byte), typeof(RadioCalibrate_Page));
        public byte State{
            get { return (byte)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }


        public RadioCalibrate_Page() {
            InitializeComponent();

            State = 0;

            Global.setRadioCalibrateSlider(Aileron);
            Global.setRadioCalibrateSlider(Elevator);
            Global.setRadioCalibrateSlider(Throttle);
            Global.setRadioCalibrateSlider(Rudder);

            RadioProperty prop = Global.Informations.GetRadioProperty(Radio.InRadioCalibration);
            // Each slider's selection range is enabled one-way from the UIValue of the
            // InRadioCalibration radio property, compared with 1 by EqualConverter.
            Global.setBinding(Aileron, System.Windows.Controls.Slider.IsSelectionRangeEnabledProperty, prop, "UIValue", BindingMode.OneWay, new EqualConverter(1, true, false));
            Global.setBinding(Elevator, System.Windows.Controls.Slider.IsSelectionRangeEnabledProperty, prop, "UIValue", BindingMode.OneWay, new EqualConverter(1, true, false));
            Global.setBinding(Throttle, System.Windows.Controls.Slider.IsSelectionRangeEnabledProperty, prop, "UIValue", BindingMode.OneWay, new EqualConverter(1, true, false));
            Global.setBinding(Rudder, System.Windows.Controls.Slider.IsSelectionRangeEnabledProperty, prop, "UIValue", BindingMode.OneWay, new EqualConverter(1, true, false));

            // btnStart follows State 0 and btnFinish follows State 1, so pressing Start swaps the
            // two buttons.
            Global.setBinding(btnStart, System.Windows.Controls.Button.VisibilityProperty, this, "State", BindingMode.OneWay, new EqualConverter((byte)0));
            Global.setBinding(btnFinish, System.Windows.Controls.Button.VisibilityProperty, this, "State", BindingMode.OneWay, new EqualConverter((byte)1));

            // ANDConverter combines all eight comparisons below, so Finish is enabled only when
            // every one of them passes. Minimums are compared against -15 and maximums against 15,
            // except for the elevator, where the pattern is swapped: its minimum uses the 15 form
            // and its maximum the -15 form.
            MultiBinding multiBinding = new MultiBinding {
                Mode = BindingMode.OneWay,
                Converter = new ANDConverter()
            }; 
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.AileronMinimum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(true, false, -15)
            });
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.AileronMaximum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(15, true, false)
            });
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.ElevatorMinimum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(15, true, false)
            });
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.ElevatorMaximum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(true, false, -15)
            });
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.RudderMinimum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(true, false, -15)
            });
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.RudderMaximum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(15, true, false)
            });
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.ThrottleMinimum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(true, false, -15)
            });
            multiBinding.Bindings.Add(new Binding("UIValue") {
                Source = Global.Informations.GetCalibrateValueProperty(RadioCalibrate.ThrottleMaximum),
                Mode = BindingMode.OneWay,
                Converter = new ComparedConverter(15, true, false)
            });
            // The binding targets the button's own IsEnabled, which overrides any IsEnabled value
            // set in markup.
            btnFinish.SetBinding(IsEnabledProperty, multiBinding);

            Global.Config.AdditionalFrameVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Reopening the page always starts again from State 0. When no link is available, the
        /// language file's NeedConnectTip is shown with an empty title and the frame is closed at
        /// once.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e) {
            Log.ToConsole(LogMsgType.Incoming, "RadioCalibrate Page Loaded");
            State = 0;

            string title = "";

            string content = Global.xmlDocument.Document.SelectSingleNode(@"/Lang/Setup_2/RadioCalibrate/NeedConnectTip").InnerText;
            if(Global.commProcess == null || !Global.Config.OnConnected){
                MessageBox.Show(content, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                Global.Config.AdditionalFrameVisibility = Visibility.Collapsed;
            }
        }


        private void btnStartCalibrate_Click(object sender, RoutedEventArgs e) {
            if (Global.commProcess == null || !Global.Config.OnConnected) return;
            // State moves to 1 whatever SendRadioCalibrate returns, unlike Finish, which checks
            // the result.
            Global.commProcess.SendRadioCalibrate(Calibrate.Start);
            State = 1;
        }

        private void btnFinishCalibrate_Click(object sender, RoutedEventArgs e) {
            if (Global.commProcess == null || !Global.Config.OnConnected) return;
            // On a failed send the error is shown, and State stays 1, so Finish can be pressed
            // again.
            if (!Global.commProcess.SendRadioCalibrate(Calibrate.Finish)) {
                MessageBox.Show("Error!! Please Try Again", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // State 3 matches neither button's EqualConverter value, so after a successful finish
            // the Start and Finish buttons both follow the non-matching case.
            State = 3;

            Global.Config.AdditionalFrameVisibility = Visibility.Collapsed;
        }

        private void btnCancelCalibrate_Click(object sender, RoutedEventArgs e) {
            // The frame is collapsed before the connection check, so Cancel always closes the
            // dialog; the state reset and the Cancel command happen only while connected.
            Global.Config.AdditionalFrameVisibility = Visibility.Collapsed;
            if (Global.commProcess == null || !Global.Config.OnConnected) return;
            State = 0;
            Global.commProcess.SendRadioCalibrate(Calibrate.Cancel);
        }
    }
}
