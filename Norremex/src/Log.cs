using System;
using System.IO;
using System.Text;
using System.Drawing;

namespace Norremex
{
    /// <summary>
    /// Log data
    /// </summary>
    internal class Log
    {
        /// <summary>
        /// Switch for console output
        /// </summary>
        public static bool LogState = true;

        /// <summary>
        /// Log save directory
        /// </summary>
        public static string FilePath { get; set; }

        /// <summary>
        /// Index==message type ordinal.
        /// </summary>
        private static Color[] LogMsgTypeColor = { Color.Blue, Color.Green, Color.Black, Color.Orange, Color.Red};


        /// <summary>
        /// Indexed by the LogMsgType ordinal, like LogMsgTypeColor, so both arrays must keep the
        /// enum's order and have an entry for every value.
        /// </summary>
        private static ConsoleColor[] LogConsoleColor = { ConsoleColor.Blue, ConsoleColor.Green, ConsoleColor.White, ConsoleColor.DarkYellow, ConsoleColor.Red };

        /// <summary>
        /// Write message in console.
        /// </summary> 
        /// <param name="msg">Message</param>
        /// <param name="msgtype">Urgency of message</param>
        public static void ToConsole(LogMsgType msgtype, string msg)
        {
            ToConsole(msgtype, msg, true);
        }

        /// <summary>
        /// Write message in console.
        /// </summary> 
        /// <param name="msg">Message</param>
        /// <param name="msgtype">Urgency of message</param>
        public static void ToConsole(LogMsgType msgtype, string msg, bool newLine)
        {
            // LogState affects console output only; Write still appends to the file.
            if (LogState) 
            {
                ConsoleColor color = Console.ForegroundColor;
                Console.ForegroundColor = LogConsoleColor[(int)msgtype];
                if (newLine)
                    Console.Write("\r\n" + msg);
                else
                    Console.Write(msg);
                Console.ForegroundColor = color;
            }
        }

        /// <param name="msg">Message</param>
        /// <param name="msgtype">Urgency of message</param>
        public static void ToScreen(LogMsgType msgtype, string msg)
        {
        }

        /// <summary>
        /// Write information in txt.
        /// </summary>
        public static void Write(string format, params object[] arg)
        {
            // A single string argument binds to Write(string), so braces in it are not read as
            // format items.
            Write(string.Format(format, arg));
        }

        /// <summary>
        /// Write information in txt.
        /// </summary>
        public static void Write(string message)
        {
            if (string.IsNullOrEmpty(FilePath))
                FilePath = Directory.GetCurrentDirectory();
            // There is one file per day, at FilePath\yyyy\MM\yyyy-MM-dd.txt, appended as UTF-16.
            string path = FilePath + string.Format(@"\{0:yyyy}\{0:MM}\{0:yyyy-MM-dd}.txt", DateTime.Now);
            FileInfo fileInfo = new FileInfo(path);
            if (!fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }
            string line = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}", DateTime.Now, message) + Environment.NewLine;
            File.AppendAllText(path, line, Encoding.Unicode);
        }
    }
}
