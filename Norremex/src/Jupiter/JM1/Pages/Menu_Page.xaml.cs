/*
 * Sets up the main menu page. The selected menu value is bound two-way to
 * Global.Config.Menu_PageNo. That same SelectedValue drives, through two SwitchConverters, both
 * the colour of the line under the menu and the sub-page shown in the frame.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Norremex.Converters;
using Norremex.Controls;


namespace Norremex.Jupiter.JM1.Pages
{
    /// <summary>
    /// Menu_Page.xaml 的互動邏輯
    /// </summary>
    public partial class Menu_Page : Page
    {
        public Menu_Page()
        {
            this.InitializeComponent();

            // The four pages are built once here and handed to the converter. Their order lines up
            // with switchBrushes because both converters receive the same SelectedValue.
            Page[] pages = { new MenuHome_Page(), new MenuView_Page(), new MenuSetup_Page(), new MenuMore_Page()};

            // Because the binding is two-way, the chosen menu entry is stored in the shared
            // config, and a stored value also sets the selection.
            Global.setBinding(lbMainMenu, Norremex.Controls.ListBox.SelectedValueProperty, Global.Config, "Menu_PageNo", BindingMode.TwoWay);
            
            Brush[] switchBrushes = { Brushes.Lime, Brushes.Yellow, Brushes.Blue, Brushes.Red };   
            Global.setBinding(bdrLine, Border.BorderBrushProperty, lbMainMenu, "SelectedValue", BindingMode.OneWay, new SwitchConverter(switchBrushes));

            Global.setBinding(frmSub, ContentControl.ContentProperty, lbMainMenu, "SelectedValue", BindingMode.OneWay, new SwitchConverter(pages));    
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Menu_Page Loaded");
        }
    }
}
