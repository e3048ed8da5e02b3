using System;
using System.Diagnostics;
using System.Text;

namespace Norremex.Cerberus.CMR
{
    class DIFxPrecursor
    {
        public static int Main(string[] args)
        {
            Process proc = null;
            int retCode = 1;

            try
            {
                proc = new Process();

                // Get the environment variable to set the current processor's architecture
                string arch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine).ToLower();
                string exeFile = AppDomain.CurrentDomain.BaseDirectory + @"dpinst_" + arch + @".exe";
                string parameterList = "";

                foreach (string arg in args)
                {
                    parameterList += QuoteArgument(arg) + " ";
                }

                ProcessStartInfo psInfo = new ProcessStartInfo(exeFile, parameterList);
                psInfo.CreateNoWindow = true;
                psInfo.UseShellExecute = false;
                psInfo.RedirectStandardOutput = true;
                psInfo.RedirectStandardInput = true;
                psInfo.RedirectStandardError = true;

                proc.StartInfo = psInfo;
                proc.Start();
                proc.WaitForExit();

                retCode = ((proc.ExitCode & 0xFFFF0000) == 0) ? 0 : 1;
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Console.WriteLine("Win32 Exception：{0}", ex.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception：{0}", ex.ToString());
            }
            finally
            {
                if (proc != null)
                {
                    proc.Close();
                    proc.Dispose();
                }
                proc = null;
            }

            return retCode;
        }

        private static string QuoteArgument(string arg)
        {
            if (string.IsNullOrEmpty(arg) || arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
            {
                return arg;
            }

            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
