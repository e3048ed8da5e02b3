/*
 * Hosts ten setup sub-pages in one Frame and steps through them with back and next buttons,
 * keeping the current index in the shared Global.Config.Setup_PageNo. The Frame's content and each
 * button's enabled state are bound one-way to that index, so the handlers only change the number
 * and the bindings update the view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Norremex.Converters;
using Norremex.Controls;

namespace Norremex.Jupiter.JM1.Pages
{
    /// <summary>
    /// 基本設定
    /// </summary>
    public partial class Setup_Page : Page
    {
        /// <summary>
        /// Created once per Setup_Page, so the same sub-page instances are reused each time an
        /// index is shown; indexes 0 to 9 map to Setup_PageNo.
        /// </summary>
        Page[] pgSetup;
        public Setup_Page()
        {
            InitializeComponent();
            pgSetup = new Page[]{
                new Setup_Page1(),
                new Setup_Page2(),
                new Setup_Page3(),
                new Setup_Page4(),
                new Setup_Page5(),
                new Setup_Page6(),
                new Setup_Page7(),
                new Setup_Page8(),
                new Setup_Page9(),
                new Setup_Page10()
            };
   
            Global.setBinding(frmSetup, Frame.ContentProperty, Global.Config, "Setup_PageNo", BindingMode.OneWay, new SwitchConverter(pgSetup));
            // Back is disabled at index 0 and Next at pgSetup.Length - 1, which is 9.
            Global.setBinding(btnPageBack, UIElement.IsEnabledProperty, Global.Config, "Setup_PageNo", BindingMode.OneWay, new EqualConverter(0, false, true));
            Global.setBinding(btnPageNext, UIElement.IsEnabledProperty, Global.Config, "Setup_PageNo", BindingMode.OneWay, new EqualConverter(pgSetup.Length - 1, false, true));
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Setup Page Loaded");
        }
        private void btnFrameBack_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the main view by resetting Main_PageNo and leaves Setup_PageNo unchanged.
            Global.Config.Main_PageNo = 0;
        }

        private void btnPageBack_Click(object sender, RoutedEventArgs e)
        {
            // These checks keep the index within 0 to pgSetup.Length - 1 even though the bindings
            // already disable the buttons at the ends.
            if (Global.Config.Setup_PageNo > 0)
            {
                Global.Config.Setup_PageNo--;
            }
        }

        private void btnPageNext_Click(object sender, RoutedEventArgs e)
        {
            if (Global.Config.Setup_PageNo < pgSetup.Length - 1)
            {
                Global.Config.Setup_PageNo++;
            }
        }
    }
}
