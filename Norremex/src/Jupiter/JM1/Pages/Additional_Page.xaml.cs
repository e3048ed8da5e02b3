using System.Windows.Controls;

namespace Norremex.Jupiter.JM1.Pages
{
    /// <summary>
    /// Shows a message, the parameter error or the radio calibration over the main window, in its
    /// frmAdditional frame. Each page shown makes that frame visible and hides it when done.
    /// </summary>
    public partial class Additional_Page : Page
    {
        private static Additional_Page current;

        public Additional_Page()
        {
            InitializeComponent();
            current = this;
        }

        public static void ShowMessage(string message, string content, string button)
        {
            current.frmContent.Content = new Message_Page(message, content, button);
        }

        public static void ShowParameterError(ParameterError_Page.DisconnectDelegateDefine callback)
        {
            current.frmContent.Content = new ParameterError_Page(callback);
        }

        public static void ShowRadioCalibrate()
        {
            current.frmContent.Content = new RadioCalibrate_Page();
        }
    }
}
