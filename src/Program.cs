using System;
using System.Windows.Forms;

namespace PM
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            App.IsBatch = false;
            // Any argument at all turns on batch mode. Both branches run the same form, so the
            // flag is the only difference between them.
            if (args != null && args.Length > 0)
            {
                App.IsBatch = true;
            
                Application.Run(new FormPM());
            }
            else
            {
                // start the main form
                Application.Run(new FormPM());
            }
        }
        /// <summary>
        /// Logs the MSG.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="msg">The MSG.</param>
        private static void logmsg(string filename, string msg)
        {
            // This StreamWriter constructor overwrites the file instead of appending to it.
            using (System.IO.StreamWriter w = new System.IO.StreamWriter(filename))
            {
                w.WriteLine(msg);
            }
        }
    }


}
