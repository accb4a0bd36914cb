using System;
using System.IO;

namespace MiddleLayer
{
    public static class Utility
    {
        /// <summary>
        /// This never throws, because any failure while writing the log is swallowed and cannot
        /// break the caller. Logs go to one file per day, named month_day_two-digit-year, for
        /// example 03_05_24_log.txt, in a fixed folder that is created if absent.
        /// </summary>
        public static void LogWrite(string ErrorType, string logMessage)
        {
            string newDate = System.DateTime.Now.ToString("MM_dd_yy");
            try
            {
                if (!Directory.Exists("c:\\eltaLinBusinessDesktop"))
                {
                    Directory.CreateDirectory("c:\\eltaLinBusinessDesktop");
                }
                using (StreamWriter w = File.AppendText("c:\\eltaLinBusinessDesktop" + "\\" + newDate + "_log.txt"))
                {
                    Log(ErrorType, logMessage, w);
                }

            }
            catch (Exception ex)
            {
            }
        }

        private static void Log(string ErrorType, string logMessage, TextWriter txtWriter)
        {
            try
            {
                // Each entry has three lines: the error type with local time and date, the
                // indented message, and a separator.
                txtWriter.WriteLine("{0} - {1} {2}", ErrorType, DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                txtWriter.WriteLine("  :{0}", logMessage);
                txtWriter.WriteLine("-------------------------------");
            }
            catch (Exception ex)
            {
            }
        }
    }
}
