using System;
using System.IO;
using TALDENOR.CommonClasses;

namespace TALDENOR.ErrorHandling
{
    /// <summary>
    /// Writes errors to the log file of the application.
    /// </summary>
    public class ExceptionLogger
    {
        private static object objLocker = new object();

        /// <summary>
        /// Appends the exception to the log file.
        /// </summary>
        /// <param name="exception">Exception to be logged.</param>
        public static void AppendToLog(Exception exception)
        {
            AppendToLog(Convert.ToString(exception));
        }

        /// <summary>
        /// Appends the message to the log file, in the application's data folder. Logging never throws.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        public static void AppendToLog(string message)
        {
            try
            {
                lock (objLocker)
                {
                    File.AppendAllText(Path.Combine(CommonDataFunctions.strAppDataPath, "ErrorLog.txt"), DateTime.Now.ToString("u") + " " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
