/*
 * Finds the device on a serial port, checks it, and then polls it while it stays connected.
 * Window_Loaded calls loseConnected, which stops polling, closes any open Communicator, clears
 * Global.Informations and starts the one-second search timer. Each search tick either starts a
 * background thread running comPortExist, which opens the first matching port and sets ConnState
 * and Global.commProcess, or, once ConnState is true, runs InformationVerify on the UI thread. A
 * successful verify stops the search, and on the normal path it starts the 120 ms timer that keeps
 * asking for radio values. The Communicator gets loseConnected and DeviceRemove as callbacks, so
 * losing the device starts the cycle again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Management;
using System.Threading;
using Norremex.Communication;
using Norremex.Converters;
using System.Windows.Controls.Primitives;
using Norremex.Controls;
using Norremex.Jupiter.JM1.Pages;

namespace Norremex.Jupiter.JM1
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Replaced by each search thread that finds a device. It is closed by loseConnected and by
        /// a failed verify.
        /// </summary>
        Communicator comm;

        /// <summary>
        /// Handed to SwitchConverter in the frmMain binding, which picks the frame content from
        /// Global.Config.Main_PageNo.
        /// </summary>
        Page[] content_page;
        /// <summary>
        /// Written by the search thread when a port opens and read by SearchDeviceTimer_Tick on the
        /// UI thread. A failed verify and loseConnected set it back to false.
        /// </summary>
        bool ConnState;
        DispatcherTimer SearchDeviceTimer;
        DispatcherTimer CommunicatorTimer;
        /// <summary>
        /// Kept so that each search can build a fresh Thread, because a .NET Thread cannot be
        /// started a second time once it has finished.
        /// </summary>
        ThreadStart SearchDeviceThreadStart;
        Thread SearchDeviceThread;

        public MainWindow()
        {
            Global.CulturesHelper = new Languages.CulturesHelper();

            #region Load Language XML
            // The same provider is later queried by XPath in CommunicatorTimer_Tick to get the
            // gyro calibration texts.
            Global.xmlDocument = (System.Windows.Data.XmlDataProvider)this.FindResource("xmlLanguageProvider");
            #endregion

            InitializeComponent();

            Log.LogState = false;

            // Clearing these gestures stops keys such as Backspace and Alt+Left from navigating
            // the frames back.
            NavigationCommands.BrowseBack.InputGestures.Clear();
            content_page = new Page[] {
                new Menu_Page(),
                new Setup_Page(),
                // Quick setup: the setup pages from their first page.
                new Setup_Page()
            };

            Struct.RadioProperty ModeInfoProperty = Global.Informations.GetRadioProperty(Struct.Radio.ModeInfo);
            Global.setBinding(ModeInfo, Selector.SelectedValueProperty, ModeInfoProperty, "UIValue", System.Windows.Data.BindingMode.OneWay);
            // The combo's warning state comes from comparing the same mode UIValue with 9 through
            // EqualConverter.
            Global.setBinding(ModeInfo, Norremex.Controls.ComboBox.OnWarningProperty, ModeInfoProperty, "UIValue", System.Windows.Data.BindingMode.OneWay, new EqualConverter(9, true, false));

            // The status tooltip shows FwVersion formatted by ToVersionConverter with a "V"
            // prefix.
            Global.setBinding(status, FrameworkElement.ToolTipProperty, Global.Informations, "FwVersion", System.Windows.Data.BindingMode.OneWay, new ToVersionConverter("V", 3));

            Global.setBinding(frmMain, ContentControl.ContentProperty, Global.Config, "Main_PageNo", System.Windows.Data.BindingMode.OneWay, new SwitchConverter(content_page));
            Global.setBinding(frmAdditional, UIElement.VisibilityProperty, Global.Config, "AdditionalFrameVisibility", System.Windows.Data.BindingMode.OneWay);
            frmAdditional.Content = new Additional_Page();
            SearchDeviceTimer = new DispatcherTimer();
            SearchDeviceTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            SearchDeviceTimer.Tick += new EventHandler(SearchDeviceTimer_Tick);
            SearchDeviceThreadStart = new ThreadStart(comPortExist);
            // This thread is created but never started here, so on the first tick IsAlive is false
            // and the tick replaces it with a new thread that it starts.
            SearchDeviceThread = new Thread(SearchDeviceThreadStart);

            CommunicatorTimer = new DispatcherTimer();
            // The polling timer stays stopped until InformationVerify finishes a full parameter
            // load.
            CommunicatorTimer.Interval = new TimeSpan(0, 0, 0, 0, 120);
            CommunicatorTimer.Tick += new EventHandler(CommunicatorTimer_Tick);

            //GyroCali Message
            Struct.RadioProperty RadProperty = Global.Informations.GetRadioProperty(Struct.Radio.InGyroCalibration);
            // The calibrating box is open while the InGyroCalibration UIValue equals 1, as tested
            // by EqualConverter.
            Global.setBinding(fbInCalibrating, FloatingBox.IsOpenProperty, RadProperty, "UIValue", BindingMode.OneWay, new EqualConverter(1, true, false));
        }

        #region "按鈕"

        private void WindowTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = (this.WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion

        #region "基本控制"
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Log.ToConsole(LogMsgType.Normal, "************* 開始運行 ************* at Window_ContentRendered");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Normal, "************* 開始運行 ************* at Window_Loaded");
            // The first search goes through loseConnected, so startup takes the same reset path as
            // a lost device.
            loseConnected();
        }
        #endregion

        #region "時間事件"
        public void SearchDeviceTimer_Tick(object sender, EventArgs e)
        {
            Log.ToConsole(LogMsgType.Incoming, "搜尋計時器觸發");
            if (ConnState)
            {
                Log.ToConsole(LogMsgType.Incoming, "搜尋到裝置並連接成功");
                // Verify talks to the device on the UI thread. On failure the port is closed and
                // ConnState cleared, so the next tick starts a new search thread.
                if (InformationVerify())
                {
                    SearchDeviceTimer.Stop();
                }
                else
                {
                    ConnState = false;
                    if (comm != null) comm.Close();
                }
            }
            else
            {
                Log.ToConsole(LogMsgType.Incoming, "準備判斷上一個搜尋是否結束");
                // A search thread that is still running is left alone, so two threads never open
                // ports at once.
                if (SearchDeviceThread.IsAlive || SearchDeviceThread.ThreadState.Equals(ThreadState.Running))
                {
                    Log.ToConsole(LogMsgType.Incoming, "上一個時間點的搜尋持續中");
                }
                else
                {
                    Log.ToConsole(LogMsgType.Incoming, "上一個搜尋是否結束, 開始新的搜尋");
                    SearchDeviceThread = new Thread(SearchDeviceThreadStart);
                    SearchDeviceThread.Start();
                }
            }
        }

        public void CommunicatorTimer_Tick(object sender, EventArgs e)
        {
            Global.commProcess.AskRadios();

            // This value is read after AskRadios in the same tick. A value of 3 shows the finish
            // message and 4 shows the failed message, on every tick where it still holds that
            // value.
            short radGyroCali = Global.Informations.GetRadioValue(Struct.Radio.InGyroCalibration);
            if (radGyroCali == 3)
            {
                string fwMsg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/GyroCalibration/Manual/Finish/Message").InnerText;
                string fwButton = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/GyroCalibration/Manual/Finish/Button").InnerText;
                Additional_Page.ShowMessage(fwMsg, "", fwButton);
            }
            else if (radGyroCali == 4)
            {
                string fwMsg = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/GyroCalibration/Manual/Failed/Message").InnerText;
                string fwButton = Global.xmlDocument.Document.SelectSingleNode("/Lang/More/GyroCalibration/Manual/Failed/Button").InnerText;
                Additional_Page.ShowMessage(fwMsg, "", fwButton);
            }

            // The calibration value is only polled while InRadioCalibration reads 1.
            if (Global.Informations.GetRadioValue(Struct.Radio.InRadioCalibration) == 1)
                Global.commProcess.AskCalibrateValue();
        }
        #endregion

        #region "常用功能"

        void SearchStart()
        {
            // Returning when the timer is already running makes repeated calls harmless. Clearing
            // ConnState stops a tick from verifying a connection left over from before.
            if (SearchDeviceTimer.IsEnabled) { return; }
            ConnState = false;
            SearchDeviceTimer.Start();
        }

        /// <summary>
        /// Called from Window_Loaded, from DeviceRemove, by the Communicator and by the
        /// parameter-error message. The additional frame is only collapsed if a connection had been
        /// marked established; otherwise the call just logs.
        /// </summary>
        public void loseConnected()
        {
            ConnState = false;
            Log.ToConsole(LogMsgType.Normal, "loseConnected");

            if (Global.Config.OnConnected) {
                Global.Config.AdditionalFrameVisibility = Visibility.Collapsed;
                Global.Config.OnConnected = false;
            }
            else {
                Log.ToConsole(LogMsgType.Error, "EEEEEEEEEEEOOOOOO");
            }

            CommunicatorTimer.Stop();
            if (comm != null) comm.Close();
            // Stored device data is cleared before searching, so the next device starts from an
            // empty set.
            Global.Informations.Clear();
            SearchProcess();
        }

        public void SearchProcess()
        {
            Log.ToConsole(LogMsgType.Incoming, "SearchProcess pass");
            SearchStart();
        }

        public bool InformationVerify()
        {
            // Every bootloader branch returns false, whatever the reset result, so the search
            // timer keeps running and a later tick asks for the boot state again.
            BootState bootstate = Global.commProcess.AskBootState();
            switch (bootstate)
            {
                case BootState.Bootloader:
                    bool? state_boot = Global.commProcess.SendReset(BootState.Application);
                    if (!state_boot.HasValue) return false;
                    if (state_boot == true)
                        return false;
                    // A refused reset leaves the board in its bootloader, so the search goes on
                    // and asks it again.
                    return false;
                case BootState.Application:
                    // A null result (version query failed) and a false result (mismatch) both end
                    // verification with false.
                    bool? state_ver = checkFWVersion();
                    if (!state_ver.HasValue) return false;
                    if (state_ver == false)
                        return false;

                    bool? err = Global.commProcess.AskParameterError();
                    // With a parameter error, the window shows the error page with loseConnected
                    // as its callback and reports success without loading parameters or starting
                    // the polling timer.
                    if (err == true)
                    {
                        Additional_Page.ShowParameterError(loseConnected);
                        Global.Config.OnConnected = true;
                        return true;
                    }

                    // Parameters, radios and calibration values must all load, in this order. Any
                    // failure returns false and the connection is dropped by the caller.
                    if (!Global.commProcess.AskAllParamData() || !Global.commProcess.AskRadios() || !Global.commProcess.AskCalibrateValue())
                        return false;

                    // The serial-number result is ignored and does not affect verification.
                    Global.commProcess.AskSerialNumber();

                    Global.Config.OnConnected = true;
                    CommunicatorTimer.Start();
                    return true;
                default:
                    return false;
            }
        }

        public bool? checkFWVersion()
        {
            // The result is null when the version request fails. Only the first two elements of
            // SwVersion and FwVersion are compared: for example {1,2,x} against {1,2,y} matches,
            // while {1,3} against {1,2} does not.
            if (!Global.commProcess.AskVersion()) return null;

            if ((Global.Informations.SwVersion[0] == Global.Informations.FwVersion[0])
                && (Global.Informations.SwVersion[1] == Global.Informations.FwVersion[1]))
                return true;
            else
            {
                Log.ToConsole(LogMsgType.Warning, "版本不符");
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Runs on the search thread and uses only the first device found for
        /// Global.Informations.UsbID.
        /// </summary>
        public void comPortExist()
        {
            Log.ToConsole(LogMsgType.Normal, "搜尋執行緒啟動");
            SerialDevice[] serialDevices = Communicator.findSerialDevices(Global.Informations.UsbID);
            if (serialDevices.Length == 0) //If PNP Device not found
            {
                ConnState = false;
                Log.ToConsole(LogMsgType.Warning, "沒有搜尋到裝置");
            }
            else
            {
                comm = new Communicator(serialDevices[0].PortName, loseConnected, DeviceRemove);
                // If the port cannot be opened, comm keeps the unopened Communicator, ConnState
                // stays false and Global.commProcess is not replaced.
                if (!comm.Open())
                {
                    Log.ToConsole(LogMsgType.Error, "有裝置卻無法開啟 COM Port");
                    return;
                }
                Global.commProcess = new CommunicationProcess(comm);
                ConnState = true;
            }
        }

        /// <summary>
        /// Wired as the Communicator's removal callback with WMI event arguments, and goes through
        /// the same reset as any other lost connection.
        /// </summary>
        public void DeviceRemove(object sender, EventArrivedEventArgs e)
        {
            //If the device is unplugged during the operation, the plug will turned ConnState = false
            Log.ToConsole(LogMsgType.Warning, "偵測到拔除裝置...");
            loseConnected();
        }
    }
}
