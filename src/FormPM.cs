using System;
using System.Configuration;
using System.Windows.Forms;

namespace PM
{
    /// <summary>
    /// The main window, with one button for each quote refresh.
    /// </summary>
    public partial class FormPM : Form
    {
        public FormPM()
        {
            InitializeComponent();
        }

        /// <summary>
        /// In batch mode the Yahoo refresh runs by itself, then the form closes and the program
        /// ends.
        /// </summary>
        private void FormPM_Shown(object sender, EventArgs e)
        {
            if (App.IsBatch)
            {
                buttonQuotes.PerformClick();
                Close();
            }
        }

        private void buttonQuotes_Click(object sender, EventArgs e)
        {
            RunRefresh("GetQuotes", new Quotes().GetQuotes);
        }

        private void buttonQuotesMSN_Click(object sender, EventArgs e)
        {
            RunRefresh("GetQuotesMSN", new Quotes().GetQuotesMSN);
        }

        private void buttonQuotesYF_Click(object sender, EventArgs e)
        {
            RunRefresh("GetQuotesYF", new Quotes().GetQuotesYF);
        }

        /// <summary>
        /// Runs a refresh on the portfolio database. A refresh that returns goes into the
        /// transaction log, and one that throws into the error log.
        /// </summary>
        /// <param name="contextInfo">The refresh's name.</param>
        /// <param name="refresh">The refresh.</param>
        private void RunRefresh(string contextInfo, Action<string> refresh)
        {
            try
            {
                refresh(ConfigurationSettings.AppSettings["ConnString"]);
                Logging.LogMessage(contextInfo + " done");
            }
            catch (Exception ex)
            {
                Logging.LogError(ex, contextInfo);
            }
        }
    }
}
