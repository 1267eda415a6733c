using System;
using System.Net;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Configuration;
using System.Globalization;




namespace PM
{
    /// <summary>
    /// Refreshes the curval table reached through the given connection string. It also records a
    /// dated copy of each price in HistVal, inside PMHist.mdb in the startup folder.
    /// </summary>
    class Quotes
    {

        /// <summary>
        /// Gets the quotes.
        /// </summary>
        /// <param name="connString">The conn string.</param>
        public void GetQuotes(string connString)
        {
            WebRequest request;
            WebResponse response;
            StreamReader reader;
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            // The history database path is fixed to the startup folder and does not come from
            // connString.
            string hconnstr = "Provider=Microsoft.Jet.OLEDB.4.0 ;" +
                 @"Data Source=" + Application.StartupPath + "\\PMHist.mdb";
            OleDbConnection hconn = new OleDbConnection(hconnstr);
            hconn.Open();
            // Rows whose dummy column equals 'save' are left out. The pattern has no wildcards, so
            // LIKE acts as an equality test. Rows with a NULL dummy are also left out, because the
            // comparison yields NULL.
            String sSQL = "select * from curval where [dummy] not like 'save'";
            OleDbCommand command = new OleDbCommand(sSQL, conn);
            OleDbDataAdapter da = new OleDbDataAdapter(sSQL, conn);
            DataSet dset = new DataSet("Sum");

            da.Fill(dset);
            command.ExecuteNonQuery();

            DataTable dt = dset.Tables[0];

            // http://download.finance.yahoo.com/d/quotes.csv?s=%5EDJI+QLGC+MLNM+IBM&sf=l1d1t1c1ohgv&e=.csv

            // s = symbols: \EDJI is the Dow Jones Industrial Average and IBM? is the ticker symbol for the International Business Machines Corporation. 
            //If you're unsure what the company's ticker symbol is, you can search for it here: http://finance.yahoo.com/lookup.
            //f = format: l1d1t1c1ohgv"

            //Ticker pricing attribute abbreviations to include in Yahoo finance API query string

            //a                My Average   
            //a00            Ask (Realtime)   
            //a2               Average Daily Volume   
            //a5             Ask Size   
            //b                Bid   
            //b00                Bid (Realtime)   
            //b2                 Ask (Realtime)   
            //b3                 Bid (Realtime)   
            //b4               Book Value   
            //b6             Bid Size   
            //c                Change & Percent Change   
            //c1                 Change   
            //c3                 Commission   
            //c50              Change in Percent   
            //c6              Change (Realtime)   
            //c8                 After Hours Change (Realtime)   
            //d        Dividend/Share   
            //d1             Last Trade Date   
            //d2             Trade Date   
            //e              Earnings/Share   
            //e1             Error Indication (returned for symbol changed / invalid)   
            //e7              EPS Est. Current Year   
            //e8              EPS Est. Next Year   
            //e9              EPS Est. Next Quarter   
            //f          Float Shares 
            //g           Day's Low   
            //h                Day's High   
            //j               52-week Low   
            //k             52-week High   
            //k1               Last Trade (Realtime)   
            //k2             Change Percent (Realtime)   
            //k3                 Last Trade Size   
            //k4                 Change From 52-week Low   
            //k5             Percent Change From 52-week Low   
            //l              Last Trade (With Time)   
            //l1             Last Trade (Price Only)   
            //l2            High Limit   
            //l3             Low Limit   
            //m            Day's Range   
            //m2         Day's Range (Realtime)   
            //m3             50-day Moving Average   
            //m4            200-day Moving Average   
            //m5         Change From 200-day Moving Average 
            //m6           Percent Change From 200-day Moving Average   
            //m7             Change From 50-day Moving Average   
            //m8         Percent Change From 50-day Moving Average   
            //n                Name   
            //n4                 Notes   
            //o            Open   
            //p            Previous Close   
            //p1                 Price Paid   
            //p2               Change in Percent   
            //p5               Price/Sales   
            //p6               Price/Book   
            //q                Ex-Dividend Date   
            //r                P/E Ratio   
            //r1                 Dividend Pay Date   
            //r2             P/E Ratio (Realtime)   
            //r5             PEG Ratio   
            //r6             Price/EPS Est. Current Year   
            //r7             Price/EPS Est. Next Year   
            //s              Symbol   
            //s1             Shares Owned   
            //s7             Short Ratio   
            //t1             Last Trade Time   
            //t6             Trade Links   
            //t7             Ticker Trend   
            //t8             One Year Target Price   
            //v        Volume    
            
            string webstr = "http://download.finance.yahoo.com/d/quotes.csv?s=%5EDJI";
            

            // Symbols are upper-cased and joined with '+' after a leading index symbol, and one
            // more symbol is appended after the loop. Lines for those extra two come back as well,
            // but they are skipped below unless curval holds them.
            foreach (DataRow dr in dt.Rows)
            {
                              
                String id = dr["symbol"].ToString().ToUpper();
                
                webstr = webstr + "+" + id;
            }
            
            // The f= list fixes the CSV column order: symbol, last price, date, time, change,
            // open, high, low, volume.
            webstr = webstr + "+YHOO&f=sl1d1t1c1ohgv&e=.csv";
            request = WebRequest.Create(webstr);
            // A network or HTTP failure throws here. This is outside the try below, so the
            // exception goes to the caller.
            response = request.GetResponse();

            reader = new StreamReader(response.GetResponseStream());
            // With no portfolio rows, the response is never read and nothing is written.
            if (dt.Rows.Count > 0)
            {
                //loop through
                String quote = "";
                try
                {

                    String str;
                    // Splitting on ':' and space as well as ',' cuts the quoted time in two, so
                    // the change lands at index 5 instead of 4. For example,
                    // "IBM",150.25,"M/d/yyyy","4:00pm",+1.10 gives the tokens "IBM", 150.25,
                    // "M/d/yyyy", "4, 00pm", +1.10.
                    char[] chartoks = { ' ', ',', ':', '\t' };

                    bool delfirst = true;
                    while ((str = reader.ReadLine()) != null)
                    {
                        Console.WriteLine(str);
                       // There is one raw-response file per local day, named quotesMMddyy.csv,
                       // under a Quotes folder in the startup directory. File.AppendText throws if
                       // that folder does not exist.
                       string logfile = Application.StartupPath + "\\Quotes\\quotes" + System.DateTime.Now.ToString("MMddyy") + ".csv";
                        Logging.Log2File(str, logfile);
                        String[] strarr = str.Split(chartoks);
                        quote = strarr[0];

                        // Drops the surrounding double quotes, so "IBM" becomes IBM. A token
                        // shorter than two characters makes Substring throw, which ends the whole
                        // loop.
                        quote = quote.Substring(1, quote.Length - 2);
                        // Single quotes are doubled for the filter syntax. Without wildcards, LIKE
                        // matches the whole symbol, and DataTable comparisons ignore case by
                        // default.
                        DataRow[] drs = dset.Tables[0].Select("symbol like '" + quote.Replace("'", "''") + "'");
                        if (drs.Length == 0)
                            continue;

                        String val = strarr[1];
                        String stdate = strarr[2];
                        // The date token still carries its quotes at this point. A quoted "N/A" is
                        // exactly 5 characters long, so it is reported as invalid.
                        if (stdate.Length > 5)
                        {
                            String gain = strarr[5];
                            // A missing change, or one starting with N such as N/A, is stored as
                            // zero.
                            if (gain.Length < 1) gain = "0";
                            if (gain.StartsWith("N")) gain = "0";

                            // OLE DB binds ? markers by position, so the three parameters must be
                            // added in this order. Their names are ignored.
                            sSQL = "Update curval set curval = ?, gain=? where symbol like ?";
                            OleDbCommand oCom = new OleDbCommand(sSQL, conn);
                            oCom.Parameters.AddWithValue("@curval", val);
                            oCom.Parameters.AddWithValue("@gain", gain);
                            oCom.Parameters.AddWithValue("@symbol", quote);
                            OleDbDataAdapter daadd = new OleDbDataAdapter(sSQL, conn);
                            daadd.UpdateCommand = oCom;
                            // The adapter only holds the command. The update runs immediately and
                            // touches every curval row whose symbol matches.
                            daadd.UpdateCommand.ExecuteNonQuery();
                            stdate = stdate.Substring(1, stdate.Length - 2);
                            // History is cleared only once per run, for the date on the first
                            // valid line, and later lines are assumed to carry the same date.
                            // Re-running on the same day therefore replaces that day's history
                            // instead of duplicating it.
                            if (delfirst)
                            {
                                DeleteDayHist(hconn, stdate); // remove all previous days history for this day
                                delfirst = false;
                            }

                            // A non-numeric price has already gone into curval above, but it gets
                            // no history row.
                            updateHist(hconn, quote, stdate, val, gain);

                        }
                        else
                        {
                            // error 
                            MessageBox.Show(" Invalid date " + stdate + " for id " + quote);
                        }

                    }

                }

                catch (Exception ex)
                {
                    // The first exception stops all remaining lines. Rows already updated stay as
                    // they are, since no transaction is used, and quote names the last symbol
                    // read.
                    Console.WriteLine("The file could not be read:");
                    Console.WriteLine(ex.Message + "id =" + quote);
                    MessageBox.Show(ex.Message + "id =" + quote);
                }
            } 
            reader.Close();
            response.Close();
            conn.Close();
            hconn.Close();
           
        }
        public void GetQuotesMSN(string connString)
        {
            WebRequest request;
            WebResponse response;
            TextReader reader;
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            string hconnstr = "Provider=Microsoft.Jet.OLEDB.4.0 ;" +
                 @"Data Source=" + Application.StartupPath + "\\PMHist.mdb";
            OleDbConnection hconn = new OleDbConnection(hconnstr);
            hconn.Open();
            String sSQL = "select * from curval where [dummy] not like 'save'";
            OleDbCommand command = new OleDbCommand(sSQL, conn);
            OleDbDataAdapter da = new OleDbDataAdapter(sSQL, conn);
            DataSet dset = new DataSet("Sum");

            da.Fill(dset);
            command.ExecuteNonQuery();

            DataTable dt = dset.Tables[0];

            // http://www.msn.com/en-us/money/stockdetails/fi-126.1.mdlz.nas?symbol=MDLZ=PRFIMQ
            string webstr = "http://www.msn.com/en-us/money/stockdetails/fi-126.1.";
            String pages = "";

            foreach (DataRow dr in dt.Rows)
            {
                webstr = "http://www.msn.com/en-us/money/stockdetails/fi-126.1.";
                String id = dr["symbol"].ToString().ToUpper();
                webstr = webstr + id + ".NAS?symbol=" + id + "=PRFIMQ";
                WebBrowser browser = new WebBrowser();
                browser.Navigate(webstr);
                browser.Dispose();

                request = WebRequest.Create(webstr);
                response = request.GetResponse();

                reader = new StreamReader(response.GetResponseStream());
                pages = pages + reader.ReadToEnd();
                response.Close();
            }

            // The pages of all the rows are read as one. From here on, the parsing matches
            // GetQuotes line for line, including the column indexes.
            reader = new StringReader(pages);
            if (dt.Rows.Count > 0)
            {
                //loop through
                String quote = "";
                try
                {

                    String str;
                    char[] chartoks = { ' ', ',', ':', '\t' };

                    bool delfirst = true;
                    while ((str = reader.ReadLine()) != null)
                    {
                        Console.WriteLine(str);
                        string logfile = Application.StartupPath + "\\Quotes\\quotes" + System.DateTime.Now.ToString("MMddyy") + ".csv";
                        Logging.Log2File(str, logfile);
                        String[] strarr = str.Split(chartoks);
                        quote = strarr[0];

                        quote = quote.Substring(1, quote.Length - 2);
                        DataRow[] drs = dset.Tables[0].Select("symbol like '" + quote.Replace("'", "''") + "'");
                        if (drs.Length == 0)
                            continue;

                        String val = strarr[1];
                        String stdate = strarr[2];
                        if (stdate.Length > 5)
                        {
                            String gain = strarr[5];
                            if (gain.Length < 1) gain = "0";
                            if (gain.StartsWith("N")) gain = "0";

                            sSQL = "Update curval set curval = ?, gain=? where symbol like ?";
                            OleDbCommand oCom = new OleDbCommand(sSQL, conn);
                            oCom.Parameters.AddWithValue("@curval", val);
                            oCom.Parameters.AddWithValue("@gain", gain);
                            oCom.Parameters.AddWithValue("@symbol", quote);
                            OleDbDataAdapter daadd = new OleDbDataAdapter(sSQL, conn);
                            daadd.UpdateCommand = oCom;
                            daadd.UpdateCommand.ExecuteNonQuery();
                            stdate = stdate.Substring(1, stdate.Length - 2);
                            if (delfirst)
                            {
                                DeleteDayHist(hconn, stdate); // remove all previous days history for this day
                                delfirst = false;
                            }

                            updateHist(hconn, quote, stdate, val, gain);

                        }
                        else
                        {
                            // error 
                            MessageBox.Show(" Invalid date " + stdate + " for id " + quote);
                        }

                    }

                }

                catch (Exception ex)
                {
                    Console.WriteLine("The file could not be read:");
                    Console.WriteLine(ex.Message + "id =" + quote);
                    MessageBox.Show(ex.Message + "id =" + quote);
                }
            }
            conn.Close();
            hconn.Close();

        }
        /// <summary>
        /// Gets the quotes.
        /// </summary>
        /// <param name="connString">The conn string.</param>
        public void GetQuotesYF(string connString)
        {
            StreamReader reader = null;

            // curval is read and updated through ADODataAccess, while history still goes through
            // hconn.
            ADODataAccess adoDAC = new ADODataAccess(connString);
            string hconnstr = "Provider=Microsoft.Jet.OLEDB.4.0 ;" +
                 @"Data Source=" + Application.StartupPath + "\\PMHist.mdb";
            OleDbConnection hconn = new OleDbConnection(hconnstr);
            hconn.Open();
            String sSQL = "select * from curval where [dummy] not like 'save'";
           
            DataTable dt =adoDAC.ExecuteSelectCommand(sSQL, CommandType.Text);


           string downloadFolder =ConfigurationSettings.AppSettings["Downloadfolder"];
           // Any old quotes.csv is deleted first, so a stale file is never read if the new
           // download has not arrived.
           string localfilename = downloadFolder + "\\quotes.csv";
           if (File.Exists(localfilename))
           {
               File.Delete(localfilename);
           }

            String webstr = "https://query1.finance.yahoo.com/v6/finance/portfolio/download?userId=YOUR_YAHOO_USER_ID&pfId=pf_1";
                
            // The browser process is started but not awaited. The message box below is the only
            // pause between starting the download and reading the file.
            System.Diagnostics.Process.Start("iexplore.exe", webstr);
            MessageBox.Show("Wait for file download");


    


            if (dt.Rows.Count > 0)
            {
                //loop through
                String quote = "";
                try
                {

                    String str;
                    // Unlike GetQuotes, space is not a separator here, and the symbol token is
                    // used as-is without stripping quotes.
                    char[] chartoks = {',', ':', '\t' };

                     int linesread = 0;
                    bool delfirst = true;
                    // If the download has not finished, opening the file throws and the catch
                    // below shows the message.
                    reader = new StreamReader(localfilename);
                    adoDAC.OpenConn(); 
                    while ((str = reader.ReadLine()) != null)
                    {
                        Console.WriteLine(str);
                        string logfile = Application.StartupPath + "\\Quotes\\quotes" + System.DateTime.Now.ToString("MMddyy") + ".csv";
                        Logging.Log2File(str, logfile);
                        linesread++;
                        String[] strarr = str.Split(chartoks);
                        quote = strarr[0];
                        DataRow[] drs = dt.Select("symbol like '" + quote.Replace("'", "''") + "'");
                        if (drs.Length == 0)
                            continue;

                        String val = strarr[1];
                        String stdate = strarr[2];
                        if (stdate.Length > 5)
                        {
                            String gain = strarr[5];
                            if (gain.Length < 1) gain = "0";
                            if (gain.StartsWith("N")) gain = "0";

                            // Values are inlined as SQL literals, and ToSqlNumber throws on
                            // non-numeric text, which ends the loop. Earn_date receives the date
                            // with its surrounding characters still on, since they are stripped
                            // only after this.
                            sSQL = "Update curval set curval = " + ToSqlNumber(val) + ", gain=" + ToSqlNumber(gain) + ", Earn_date='" + stdate.Replace("'", "''") + "' where symbol like '" + quote.Replace("'", "''") + "'";

                            adoDAC.ExecuteNonQueryNC(sSQL, CommandType.Text, null);

                            
                            // Removes the first and last character of the date before it is used
                            // as the history key.
                            stdate = stdate.Substring(1, stdate.Length - 2);
                            if (delfirst)
                            {
                                DeleteDayHist(hconn, stdate); // remove all previous days history for this day
                                delfirst = false;
                            }

                            updateHist(hconn, quote, stdate, val, gain);

                        }
                        else
                        {
                            // error 
                            MessageBox.Show(" Invalid date " + stdate + " for id " + quote);
                        }

                    }
                    // Fewer than 5 lines is taken as a sign that the download was not the
                    // signed-in portfolio.
                    if (linesread < 5)
                    MessageBox.Show("Done....Lines read = " + linesread + "; Make sure that you are signed onb to Yahoo Finanace");

                }

                catch (Exception ex)
                {
                    Console.WriteLine("The file could not be read:");
                    Console.WriteLine(ex.Message + "id =" + quote);
                    MessageBox.Show(ex.Message + "id =" + quote);
                }
                finally
                {
                    // The reader and the data-access connection are closed whether or not the
                    // loop finishes, once the file has been opened.
                    if (reader != null)
                    {
                        reader.Close();
                        adoDAC.CloseConn();
                    }
                }
                
            }
            hconn.Close();

        }

        /// <summary>
        /// Formats a numeric text as an invariant SQL number literal.
        /// </summary>
        /// <param name="text">The numeric text.</param>
        /// <returns>The number literal.</returns>
        private static string ToSqlNumber(string text)
        {
            double number;
            // Parsing uses the invariant culture with NumberStyles.Float, which accepts a leading
            // sign, a period decimal point and an exponent, but no thousands separators. So
            // "+1.10" gives 1.1, while "1,234.5" fails. NaN and Infinity parse successfully but
            // are not SQL numbers, so they are rejected as well.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || double.IsNaN(number) || double.IsInfinity(number))
            {
                throw new FormatException("Invalid number: " + text);
            }
            // "R" keeps every digit needed to round-trip the double. The invariant culture keeps a
            // period as the decimal separator whatever the regional settings.
            return number.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Deletes the day hist.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="tdate">The tdate.</param>
        public void DeleteDayHist(OleDbConnection conn, string tdate)
        {
            String sSQL = "";

            // Removes every symbol's row for that date, so a second run on the same day replaces
            // history rather than duplicating it. The date is bound as text.
            sSQL = "DELETE * from [HistVal] where F_date = ?";
            OleDbCommand oCom1 = new OleDbCommand(sSQL, conn);
            oCom1.Parameters.AddWithValue("@F_date", tdate);
            OleDbDataAdapter daDE = new OleDbDataAdapter(sSQL, conn);
            daDE.DeleteCommand = oCom1;
            daDE.DeleteCommand.ExecuteNonQuery();
            daDE.Dispose();
        }

        /// <summary>
        /// Updates the hist.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="id">The symbol.</param>
        /// <param name="tdate">The tdate.</param>
        /// <param name="val">The val.</param>
        /// <param name="gain">The gain.</param>
        public void updateHist(OleDbConnection conn, string id,string tdate, string val,string gain)
        {
            // Prices that ISnumeric rejects, such as N/A, are skipped silently.
            if (!Logging.ISnumeric(val))
            {
                return;
            }
            string sSQL = "INSERT INTO [HistVal] (Symbol, F_date,val,gain)";
            // The values follow the column order in the list above, because positional ? markers
            // are bound in the order they are added.
            sSQL = sSQL + " values (?,?,?,?)";
            OleDbCommand oCom = new OleDbCommand(sSQL, conn);
            oCom.Parameters.AddWithValue("@Symbol", id);
            oCom.Parameters.AddWithValue("@F_date", tdate);
            oCom.Parameters.AddWithValue("@val", val);
            oCom.Parameters.AddWithValue("@gain", gain);
            OleDbDataAdapter da = new OleDbDataAdapter(sSQL, conn);
            da.InsertCommand = oCom;
            da.InsertCommand.ExecuteNonQuery();
        }

    }
}
