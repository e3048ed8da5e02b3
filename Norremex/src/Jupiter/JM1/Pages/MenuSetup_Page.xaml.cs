/*
 * Turns clicks on the home menu page into navigation by writing page numbers into Global.Config:
 * the APSM quick-setup button selects main page 2 with setup page 0, and each of ten setup menu
 * buttons selects main page 1 with its own setup page 0 to 9.
 */
using System.Windows;
using System.Windows.Controls;
using Norremex.Controls;
using Norremex.Jupiter.JM1.Struct;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class MenuSetup_Page : Page
    {
        public MenuSetup_Page()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "Home MenuSetup_Page Loaded");

            // Each page writes its own number on load: 0 here, 1 in Setup_Page1.
            Global.Informations.Page = 0;
        }

        #region Sub Function
        #region APSM Quick Setup
        private void btnSetAPSM_Click(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Normal, "btnSetAPSM_Click Click ");

            // When offline the tip is only informational: after OK is clicked, the page numbers
            // below are still written.
            if (!Global.Config.OnConnected)
            {
                string MyTitle = Global.xmlDocument.Document.SelectSingleNode("/Lang/Home/OfflineTip/Title").InnerText;
                string MyMessage = Global.xmlDocument.Document.SelectSingleNode("/Lang/Home/OfflineTip/Content").InnerText;

                MessageBox.Show(MyMessage, MyTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            Global.Config.Setup_PageNo = 0;
            Global.Config.Main_PageNo = 2;
        }
        #endregion

        #region Setup Menu
        private void btnMenuSetup_Click(object sender, RoutedEventArgs e)
        {
            int MyPageNo = -1;

            // Buttons are matched by reference, so a new menu button needs its own branch; for
            // example, a click on btnMenuSetup3 gives Setup_PageNo 3 and Main_PageNo 1.
            if (sender == btnMenuSetup0) MyPageNo = 0;
            else if (sender == btnMenuSetup1) MyPageNo = 1;
            else if (sender == btnMenuSetup2) MyPageNo = 2;
            else if (sender == btnMenuSetup3) MyPageNo = 3;
            else if (sender == btnMenuSetup4) MyPageNo = 4;
            else if (sender == btnMenuSetup5) MyPageNo = 5;
            else if (sender == btnMenuSetup6) MyPageNo = 6;
            else if (sender == btnMenuSetup7) MyPageNo = 7;
            else if (sender == btnMenuSetup8) MyPageNo = 8;
            else if (sender == btnMenuSetup9) MyPageNo = 9;

            // A sender other than the ten buttons leaves both page numbers unchanged.
            if (MyPageNo == -1)
                return;

            Global.Config.Setup_PageNo = MyPageNo;
            Global.Config.Main_PageNo = 1;
        }
        #endregion
        #endregion
    }
}
