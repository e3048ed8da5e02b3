/*
 * Shows a parameter-error prompt in the additional frame. Confirming with OK sends a factory reset
 * and then a reset into the application boot state. It then calls the disconnect callback supplied
 * by the creator of the page and collapses the frame again.
 */
using System.Windows;
using System.Windows.Controls;
using Norremex.Communication;

namespace Norremex.Jupiter.JM1.Pages
{
    /// <summary>
    /// ParameterError_Page.xaml 的互動邏輯
    /// </summary>
    public partial class ParameterError_Page : Page
    {
        public DisconnectDelegateDefine disconnectDelegateObj = null;

        public ParameterError_Page(DisconnectDelegateDefine disconnectDelegateObj)
        {
            this.InitializeComponent();

            this.disconnectDelegateObj = disconnectDelegateObj;
            Global.Config.AdditionalFrameVisibility = Visibility.Visible;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "ParameterError_Page Loaded");
            btnOK.Focus();
            // Repeated here so the frame is made visible each time the page loads, not only when
            // it is built.
            Global.Config.AdditionalFrameVisibility = Visibility.Visible;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            Global.commProcess.SendFactoryReset();
            Global.commProcess.SendReset(BootState.Application);

            // The constructor argument must not be null. A null delegate throws here after both
            // reset commands have already gone out.
            disconnectDelegateObj(); //callback

            Global.Config.AdditionalFrameVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// send disconnect command to device
        /// </summary>
        public delegate void DisconnectDelegateDefine();
    }
}
