/*
 * Builds a menu page that, once loaded, logs the load and sets the shared Global.Informations.Page
 * value to 0.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class MenuHome_Page : Page
    {
        public MenuHome_Page()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "MenuHome_Page Loaded");
            Global.Informations.Page = 0;
        }
    }
}
