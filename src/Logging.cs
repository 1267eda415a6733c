using System;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using System.Data.OleDb;

namespace PM
{
    /// <summary>
    /// Logging methods
    /// </summary>
    public class Logging
    {
        /// <summary>
        /// All members are static, so the class is never instantiated.
        /// </summary>
        private Logging()
        {
        }
 

        /// <summary>
        /// Logs the specified error.
        /// </summary>
        /// <param name="exc">The exception.</param>
        /// <param name="contextInfo">The context info.</param>
        public static void LogError(Exception exc, string contextInfo)
        {
            // LogDir is used as a full file path, not a folder. File.AppendText creates the file
            // if it is missing and appends to it otherwise.
            string excfile = ConfigurationSettings.AppSettings["LogDir"];
            // The fields are tab-separated: local time in the culture's general format, then the
            // context, then the exception messages with the innermost first.
            string errorMessage = DateTime.Now.ToString("G") + "\t" + contextInfo + "\t" + getExcMsgs(exc);

            StreamWriter sw = File.AppendText(excfile);
            sw.WriteLine(errorMessage);
            sw.Close();

            // The dialog blocks the calling thread until the user closes it, so every logged error
            // pauses the run for a click.
            MessageBox.Show("The following error has occured:\n\n" + errorMessage,
              "Application Error");
        }

        /// <summary>
        /// Logs the specified exc.
        /// </summary>
        /// <param name="exc">The exc.</param>
        public static void LogError(Exception exc)
        {
            LogError(exc, "Unhandled Exception");
        }

        /// <summary>
        /// Logs the specified err MSG.
        /// </summary>
        /// <param name="errMsg">The err MSG.</param>
        public static void LogError(string errMsg)
        {
            string excfile =  ConfigurationSettings.AppSettings["LogDir"];
            string errorMessage = DateTime.Now.ToString("G") + "\t" + errMsg;

            StreamWriter sw = File.AppendText(excfile);
            sw.WriteLine(errorMessage);
            sw.Close();

            MessageBox.Show("The following error has occured:\n\n" + errorMessage,
              "Application Error");
        }

        /// <summary>
        /// Appends the message to the specified file.
        /// </summary>
        /// <param name="errMsg">The message.</param>
        /// <param name="logFileName">The log file name.</param>
        public static void Log2File(string errMsg, string logFileName)
        {
            
            // The path is used exactly as given, and the text is written unchanged with no
            // timestamp.
            StreamWriter sw = File.AppendText(logFileName);
            sw.WriteLine(errMsg);
            sw.Close();
        }
        /// <summary>
        /// Logs the specified err MSG.
        /// </summary>
        /// <param name="errMsg">The err MSG.</param>
        public static void LogErrorMsg(string errMsg)
        {
            string excfile = ConfigurationSettings.AppSettings["LogDir"];
            string errorMessage = DateTime.Now.ToString("G") + "\t" + errMsg;

            StreamWriter sw = File.AppendText(excfile);
            sw.WriteLine(errorMessage);
            sw.Close();

            MessageBox.Show("The following error has occured:\n\n" + errorMessage,
              "Application Error");
        }
        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="Msg">The MSG.</param>
        public static void LogMessage(string Msg)
        {
            string TranFile = ConfigurationSettings.AppSettings["TransLog"];
            // A path without a drive colon is joined to the startup folder by plain concatenation,
            // so it has to begin with a backslash, as in "\trans.log". A missing TransLog key
            // leaves TranFile null, and Contains then throws.
            if (!TranFile.Contains(":"))   // not a fully qualified filename
            {
                TranFile = Application.StartupPath + TranFile;
            }

            // Unlike the error methods, this writes only to the file and shows no dialog.
            string logrmsg = DateTime.Now.ToString("G") + "\t" + Msg;

            StreamWriter sw = File.AppendText(TranFile);
            sw.WriteLine(logrmsg);
            sw.Close();
        }

        /// <summary>
        /// Gets the exc MSGS.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        public static string getExcMsgs(Exception ex)
        {
            // Inner messages come first and have no separator between them. An outer "A" wrapping
            // an inner "B" yields "BA".
            string s = string.Empty;
            if (ex.InnerException != null)
                s += getExcMsgs(ex.InnerException);
            s += ex.Message;
            return s;
        }
        /// <summary>
        /// Determines whether [is numeric] [the specified num].
        /// </summary>
        /// <param name="strnum">The num.</param>
        /// <returns>
        ///   <c>true</c> if [is numeric] [the specified num]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ISnumeric(string strnum)
        {
            // A null argument throws here. An empty string returns false without parsing.
            if (strnum.Length  <= 0) return false;
            try { Convert.ToDouble(strnum); }  
            catch (Exception ) { return false; }
            return true;
        }

    }
}
