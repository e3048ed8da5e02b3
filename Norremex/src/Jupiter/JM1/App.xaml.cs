/*
 * Logs unhandled exceptions to the console. The constructor subscribes one handler to the WPF
 * dispatcher event and another to the app domain event, so UI-thread failures and failures on
 * other threads both reach Log.ToConsole.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Norremex.Jupiter.JM1
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // Only Exception instances are logged; any other thrown object is skipped
                // silently.
                if (e.ExceptionObject is Exception)
                {
                    Log.ToConsole(LogMsgType.Error, "CurrentDomain_UnhandledException : " + e.ExceptionObject);
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is caught here so the handler cannot raise a second
                // unhandled exception.
                Log.ToConsole(LogMsgType.Error, "CurrentDomain_UnhandledException catch : " + ex);
            }
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Log.ToConsole(LogMsgType.Error, "App_DispatcherUnhandledException : " + e.Exception);
                // Marking the exception handled keeps the application running after a UI-thread
                // exception. The domain-level handler has no such flag, so there the process still
                // ends.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Log.ToConsole(LogMsgType.Error, "App_DispatcherUnhandledException catch : " + ex);
            }
        }
    }
}
