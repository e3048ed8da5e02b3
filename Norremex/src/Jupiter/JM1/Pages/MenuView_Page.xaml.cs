/*
 * Wires each control on a parameter menu page to shared parameter and radio data kept in
 * Global.Informations. The constructor links controls through Global's setParamComboBox,
 * setParamNumericBox and setBinding helpers. It also binds some visibilities to parameter values,
 * so fields show or hide as other settings change. Loading the page logs the event and sets
 * Global.Informations.Page to 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norremex.Controls;
using Norremex.Jupiter.JM1.Struct;
using Norremex.Converters;
using System.Windows.Data;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class MenuView_Page : Page
    {
        public MenuView_Page()
        {
            InitializeComponent();

            // The ReceiverType combo box is set up here, before the FailSafeMode binding below
            // reads the same ReceiverType parameter.
            Global.setParamComboBox(ReceiverType);

            Global.setParamComboBox(FailSafeMode);

            System.Windows.Data.Binding b = new System.Windows.Data.Binding("UIValue");
            b.Source = Global.Informations.GetParamDataProperty(Param.ReceiverType);
            b.Mode = System.Windows.Data.BindingMode.OneWay;
            // The binding is one-way, so FailSafeMode's visibility follows ReceiverType's UIValue
            // and never writes back. ComparedConverter is given the numbers 2 and 3 and the
            // Visible and Hidden results.
            b.Converter = new ComparedConverter(2D, Visibility.Visible, Visibility.Hidden, 3D);
            FailSafeMode.SetBinding(Panel.VisibilityProperty, b);

            Global.setParamComboBox(GoHomeHeading);
            Global.setParamNumericBox(GoHomeHeight);

            Global.setParamNumericBox(BasicAilePGain);
            Global.setParamNumericBox(BasicElevPGain);
            Global.setParamNumericBox(BasicRuddPGain);

            Global.setParamNumericBox(BasicAileIGain);
            Global.setParamNumericBox(BasicElevIGain);
            Global.setParamNumericBox(BasicRuddIGain);

            Global.setParamNumericBox(BasicAileDGain);
            Global.setParamNumericBox(BasicElevDGain);
            Global.setParamNumericBox(BasicRuddDGain);

            Global.setParamComboBox(MultiCopterFrame);
            Global.setParamNumericBox(AttitudeAilePGain);
            Global.setParamNumericBox(AttitudeElevPGain);
            Global.setParamNumericBox(AttitudeRuddPGain);
            Global.setParamNumericBox(AltitudePGain);

            Global.setParamNumericBox(AntX);
            Global.setParamNumericBox(AntY);
            Global.setParamNumericBox(AntZ);
            Global.setParamNumericBox(MagneticDeclination);

            Global.setParamComboBox(BatteryCell);
            // Voltage shows the radio's BatteryVoltage reading rather than a parameter, bound
            // one-way so the box cannot change it.
            Global.setBinding(Voltage, NumericBox.ValueProperty, Global.Informations.GetRadioProperty(Radio.BatteryVoltage), "UIValue", BindingMode.OneWay);

            Global.setParamNumericBox(LPLevel1_Voltage);
            Global.setParamNumericBox(LPLevel2_Voltage);

            // Each enable flag drives two controls through EqualConverter, one compared with 1 and
            // one with 0. The voltage box and its Disable counterpart therefore switch on the same
            // value.
            Property p = Global.Informations.GetParamDataProperty(Param.LPLevel1_Enable);
            Global.setBinding(LPLevel1_Voltage, Panel.VisibilityProperty, p, "UIValue", BindingMode.OneWay, new EqualConverter(1.0D));
            Global.setBinding(LPLevel1_Disable, Panel.VisibilityProperty, p, "UIValue", BindingMode.OneWay, new EqualConverter(0.0D));
            p = Global.Informations.GetParamDataProperty(Param.LPLevel2_Enable);
            Global.setBinding(LPLevel2_Voltage, Panel.VisibilityProperty, p, "UIValue", BindingMode.OneWay, new EqualConverter(1.0D));
            Global.setBinding(LPLevel2_Disable, Panel.VisibilityProperty, p, "UIValue", BindingMode.OneWay, new EqualConverter(0.0D));
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "MenuView_Page Loaded");
            // Global.Informations.Page is shared state, and MenuHome_Page also sets it to 0 when
            // it loads.
            Global.Informations.Page = 0;
        }
    }
}
