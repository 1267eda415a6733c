/*
 * Each test rebuilds the databases with NewDatabases before starting PM, drives PM.exe through
 * PmRun's buttons and dialog answers, and reads the results with sqlite3 only after the using
 * block. That order matters because Dispose waits for the process to end, so every write has
 * finished before it is checked. Curval, History and Today turn database rows and expected quotes
 * into strings that can be compared. The last tests call updateHist, getExcMsgs and ISnumeric
 * directly, without a window.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace PM.Tests
{
    /// <summary>
    /// The start, the batch run and the refreshes, each run from PM.exe as a user runs it, then the
    /// rules that they rest on. The quotes come from the data of the quote server stand-in:
    /// IBM 150.25 +1.10, MSFT 47.81 -0.41, AAPL 112.40 +2.05; XYZ is unknown to it.
    /// </summary>
    public class PMTests
    {
        /// <summary>
        /// Joins curval, gain and Earn_date with '|', with nulls shown as empty, so a row that no
        /// refresh touched reads "||".
        /// </summary>
        private static string Curval(string symbol)
        {
            return PmRun.Sql("PM.mdb", "SELECT ifnull(curval, '') || '|' || ifnull(gain, '') || '|' || ifnull(Earn_date, '') FROM curval WHERE symbol = '" + symbol + "'");
        }

        /// <summary>
        /// Gives every HistVal row as "Symbol F_date val gain", sorted by symbol and then date and
        /// joined by ';'; an empty table trims to "".
        /// </summary>
        private static string History()
        {
            return PmRun.Sql("PMHist.mdb", "SELECT group_concat(Symbol || ' ' || F_date || ' ' || val || ' ' || gain, ';') FROM (SELECT * FROM HistVal ORDER BY Symbol, F_date)");
        }

        /// <summary>
        /// Expands a ';'-separated list into today's expected history rows. For example, "IBM;MSFT"
        /// becomes "IBM &lt;today&gt; 150.25 1.1;MSFT &lt;today&gt; 47.81 -0.41", because sqlite3
        /// prints +1.10 as 1.1 and 112.40 as 112.4.
        /// </summary>
        private static string Today(string symbols)
        {
            return symbols.Replace("IBM", "IBM " + PmRun.Today + " 150.25 1.1").Replace("MSFT", "MSFT " + PmRun.Today + " 47.81 -0.41").Replace("AAPL", "AAPL " + PmRun.Today + " 112.4 2.05");
        }

        [Fact]
        public void Start_shows_the_main_window_with_a_button_for_each_refresh()
        {
            PmRun.NewDatabases("('IBM', '')");
            using (PmRun pm = new PmRun())
            {
                // Fails with a TimeoutException if any caption is still missing after 60 seconds.
                pm.Until(() => PmRun.Shows("PM") && PmRun.Shows("Yahoo quotes") && PmRun.Shows("MSN quotes") && PmRun.Shows("Yahoo portfolio"));
            }
        }

        [Fact]
        public void Batch_runs_the_Yahoo_refresh_and_ends()
        {
            PmRun.NewDatabases("('IBM', '')");
            using (PmRun pm = new PmRun("batch"))
            {
                // The "batch" argument makes FormPM click the Yahoo button itself and close, so no
                // click is sent here.
                pm.Until(() => pm.HasExited);
            }
            Assert.Equal("150.25|1.1|", Curval("IBM"));
        }

        [Fact]
        public void Yahoo_refresh_updates_curval_and_history_and_logs_the_raw_lines()
        {
            PmRun.NewDatabases("('IBM', ''), ('MSFT', '')");
            using (PmRun pm = new PmRun())
            {
                pm.Refresh("Yahoo quotes");
                // When every symbol is known, the Yahoo refresh answers no dialog.
                Assert.Empty(pm.Dialogs);
            }
            Assert.Equal("150.25|1.1|", Curval("IBM"));
            Assert.Equal("47.81|-0.41|", Curval("MSFT"));
            Assert.Equal(Today("IBM;MSFT"), History());
            // The raw file is named with the MMddyy date and sits in the Quotes folder that
            // NewDatabases recreates.
            string raw = File.ReadAllText(Path.Combine(PmRun.Dir, "Quotes", "quotes" + DateTime.Now.ToString("MMddyy") + ".csv"));
            Assert.Contains("\"IBM\",150.25,\"" + PmRun.Today + "\",", raw);
        }

        [Fact]
        public void MSN_refresh_reads_the_page_of_each_portfolio_symbol()
        {
            // MSFT comes first here, but History sorts by symbol, so IBM is still listed first.
            PmRun.NewDatabases("('MSFT', ''), ('IBM', '')");
            using (PmRun pm = new PmRun())
            {
                pm.Refresh("MSN quotes");
            }
            Assert.Equal("47.81|-0.41|", Curval("MSFT"));
            Assert.Equal("150.25|1.1|", Curval("IBM"));
            Assert.Equal(Today("IBM;MSFT"), History());
        }

        [Fact]
        public void Portfolio_import_reads_the_download_into_curval_and_history()
        {
            PmRun.NewDatabases("('IBM', ''), ('XYZ', '')");
            using (PmRun pm = new PmRun())
            {
                // WaitForDownload runs before the dialog is answered, so the download exists
                // before the import goes on.
                pm.Refresh("Yahoo portfolio", WaitForDownload);
                Assert.Equal(new[] { "" }, pm.Dialogs);
            }
            // Only the import fills Earn_date, and it keeps the date's quotes from the download.
            Assert.Equal("150.25|1.1|\"" + PmRun.Today + "\"", Curval("IBM"));
            Assert.Equal("||", Curval("XYZ"));
            Assert.Equal(Today("IBM"), History());
        }

        [Fact]
        public void A_refresh_that_throws_goes_to_the_error_log_and_dialog()
        {
            PmRun.NewDatabases("('IBM', '')");
            // Without PM.mdb, opening fails because the connection string sets FailIfMissing.
            File.Delete(Path.Combine(PmRun.Dir, "PM.mdb"));
            using (PmRun pm = new PmRun())
            {
                pm.Click("Yahoo quotes");
                // Waits for the error dialog rather than calling Refresh, which could return as
                // soon as error.log appears, before the dialog is answered.
                pm.Until(() => pm.Dialogs.Contains("Application Error"));
            }
            Assert.Contains("\tGetQuotes\t", File.ReadAllText(Path.Combine(PmRun.Dir, "error.log")));
            Assert.False(PmRun.Logged("trans.log"));
        }

        [Fact]
        public void A_refresh_that_returns_goes_to_the_transaction_log()
        {
            PmRun.NewDatabases("('IBM', '')");
            using (PmRun pm = new PmRun())
            {
                pm.Refresh("MSN quotes");
            }
            // The last line holds RunRefresh's context name followed by " done".
            Assert.EndsWith("\tGetQuotesMSN done" + Environment.NewLine, File.ReadAllText(Path.Combine(PmRun.Dir, "trans.log")));
        }

        // The rules that the refreshes rest on.

        [Fact]
        public void Refresh_leaves_out_saved_rows_and_symbols_without_a_date_or_a_row()
        {
            // XYZ's N/A date gives a message and no update, MSFT is saved, and the stand-in's ^DJI
            // and YHOO lines match no row; AAPL after XYZ is still updated.
            PmRun.NewDatabases("('IBM', ''), ('XYZ', ''), ('MSFT', 'save'), ('AAPL', '')");
            using (PmRun pm = new PmRun())
            {
                pm.Refresh("Yahoo quotes");
                // The one dialog without a caption is XYZ's message.
                Assert.Equal(new[] { "" }, pm.Dialogs);
            }
            Assert.Equal("||", Curval("XYZ"));
            Assert.Equal("||", Curval("MSFT"));
            Assert.Equal("112.4|2.05|", Curval("AAPL"));
            Assert.Equal(Today("AAPL;IBM"), History());
        }

        [Fact]
        public void A_second_refresh_on_a_day_replaces_that_days_history()
        {
            PmRun.NewDatabases("('IBM', '')");
            // OLD is dated today and IBM an earlier day, so only today's rows should be replaced.
            PmRun.Sql("PMHist.mdb", "INSERT INTO HistVal VALUES ('OLD', '" + PmRun.Today + "', 1, 0), ('IBM', '1/2/2000', 2, 0)");
            for (int run = 0; run < 2; run++)
            {
                using (PmRun pm = new PmRun("batch"))
                {
                    pm.Until(() => pm.HasExited);
                }
            }
            // OLD is gone and IBM has one row for today after two runs; the earlier row stays and
            // prints as 2.0 0.0.
            Assert.Equal("IBM 1/2/2000 2.0 0.0;" + Today("IBM"), History());
        }

        [Theory]
        // A value that is not a number ends the loop: AAPL after it is not read.
        [InlineData("Symbol,Price,Date,Time,Change\nIBM,150.25,\"12/1/2026\",\"4:00pm\",+1.10\nMSFT,N/A,\"12/1/2026\",\"4:00pm\",N/A\nAAPL,112.40,\"12/1/2026\",\"4:00pm\",+2.05\n", "IBM")]
        // Under 5 lines read gives the signed-on message after the import.
        [InlineData("Symbol,Price,Date,Time,Change\nIBM,150.25,\"12/1/2026\",\"4:00pm\",+1.10\nAAPL,112.40,\"12/1/2026\",\"4:00pm\",+2.05\n", "AAPL;IBM")]
        public void Portfolio_import_stops_at_a_bad_value_and_asks_for_sign_on_when_short(string download, string imported)
        {
            PmRun.NewDatabases("('IBM', ''), ('MSFT', ''), ('AAPL', '')");
            using (PmRun pm = new PmRun())
            {
                pm.Refresh("Yahoo portfolio", () =>
                {
                    WaitForDownload();
                    // Overwrites the download once it exists, so the import reads this text
                    // instead.
                    File.WriteAllText(Path.Combine(PmRun.Dir, "quotes.csv"), download);
                });
                Assert.Equal(new[] { "", "" }, pm.Dialogs);
            }
            // The expected rows take their dates from the download, not from today.
            Assert.Equal(imported.Replace("IBM", "IBM 12/1/2026 150.25 1.1").Replace("AAPL", "AAPL 12/1/2026 112.4 2.05"), History());
        }

        private static void WaitForDownload()
        {
            string download = Path.Combine(PmRun.Dir, "quotes.csv");
            // Polls every 100 ms, for at most 10 s in all, until the file is non-empty, and then
            // returns either way.
            for (int i = 0; i < 100 && !(File.Exists(download) && new FileInfo(download).Length > 0); i++)
                Thread.Sleep(100);
        }

        /// <summary>
        /// An "N/A" price returns before the connection is used, so passing null throws nothing.
        /// </summary>
        [Fact]
        public void UpdateHist_skips_a_price_that_is_not_a_number()
        {
            // The connection is never reached.
            new Quotes().updateHist(null, "IBM", PmRun.Today, "N/A", "0");
        }

        [Fact]
        public void GetExcMsgs_puts_the_inner_messages_first()
        {
            // Exception "A" wraps "B", and the inner message comes first, giving "BA".
            Assert.Equal("BA", Logging.getExcMsgs(new Exception("A", new Exception("B"))));
        }

        [Theory]
        [InlineData("", false)]
        [InlineData("150.25", true)]
        [InlineData("N/A", false)]
        public void ISnumeric_takes_numbers_only(string text, bool numeric)
        {
            // An empty string is not a number.
            Assert.Equal(numeric, Logging.ISnumeric(text));
        }
    }
}
