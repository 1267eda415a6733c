using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace PM.Tests
{
    /// <summary>
    /// Starts PM.exe from the test's folder as a user starts it, with the stand-ins of stubs/, and
    /// answers the dialogs that it shows with xdotool.
    /// </summary>
    internal sealed class PmRun : IDisposable
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Root = Path.GetFullPath(Path.Combine(Dir, "../../../.."));
        public static readonly string Today = DateTime.Now.ToString("M/d/yyyy");

        private readonly string args;
        private Process process;
        private readonly HashSet<string> answered = new HashSet<string>();

        /// <summary>The captions of the dialogs answered, "" for a message box without one.</summary>
        public readonly List<string> Dialogs = new List<string>();

        public PmRun(string args = "")
        {
            this.args = args;
            Start();
        }

        private void Start()
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "PM.exe " + args) { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardError = true };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["PATH"] = Path.Combine(Root, "stubs") + ":" + psi.EnvironmentVariables["PATH"];
            process = Process.Start(psi);
        }

        /// <summary>
        /// Xvfb here now and then refuses a program that opens the display at the same moment as
        /// another, xdotool; PM is then started again.
        /// </summary>
        private bool StartedAgain()
        {
            if (!process.HasExited || !process.StandardError.ReadToEnd().Contains("Could not open display"))
                return false;
            Start();
            return true;
        }

        /// <summary>
        /// Makes new, empty databases from the schema files, with these rows in curval, and
        /// removes the logs and downloads of earlier runs.
        /// </summary>
        public static void NewDatabases(string curvalRows)
        {
            foreach (string file in new[] { "PM.mdb", "PMHist.mdb", "trans.log", "error.log", "quotes.csv" })
                File.Delete(Path.Combine(Dir, file));
            if (Directory.Exists(Path.Combine(Dir, "Quotes")))
                Directory.Delete(Path.Combine(Dir, "Quotes"), true);
            Directory.CreateDirectory(Path.Combine(Dir, "Quotes"));
            Sql("PM.mdb", File.ReadAllText(Path.Combine(Root, "src/PM.sql")) + "INSERT INTO curval (symbol, dummy) VALUES " + curvalRows);
            Sql("PMHist.mdb", File.ReadAllText(Path.Combine(Root, "src/PMHist.sql")));
        }

        /// <summary>Runs the SQL on a database of the test's folder with sqlite3, and returns its output.</summary>
        public static string Sql(string db, string sql)
        {
            return Run("sqlite3", db, sql).Trim();
        }

        public static bool Logged(string log)
        {
            return File.Exists(Path.Combine(Dir, log));
        }

        private static string Run(string program, string args, string input = "")
        {
            ProcessStartInfo psi = new ProcessStartInfo(program, args) { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(input);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        private static string[] Windows(string name)
        {
            return Run("xdotool", "search --onlyvisible --name \"^" + name + "$\"").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Whether a window or control of this name is shown.</summary>
        public static bool Shows(string name)
        {
            return Windows(name).Length > 0;
        }

        /// <summary>Waits for the visible window of this name, then clicks it.</summary>
        public void Click(string name)
        {
            Until(() => Shows(name));
            Run("xdotool", "mousemove --window " + Windows(name)[0] + " 5 5 click 1");
        }

        /// <summary>
        /// Answers each new dialog with OK, after the action given for it, until the condition
        /// holds.
        /// </summary>
        public void Until(Func<bool> done, Action beforeAnswer = null)
        {
            for (DateTime end = DateTime.Now.AddSeconds(60); StartedAgain() || !done(); Thread.Sleep(300))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("PM did not finish; dialogs: " + string.Join("|", Dialogs));
                foreach (string ok in Windows("OK"))
                {
                    if (!answered.Add(ok))
                        continue;
                    Dialogs.Add(Shows("Application Error") ? "Application Error" : "");
                    if (beforeAnswer != null)
                        beforeAnswer();
                    Run("xdotool", "mousemove --window " + ok + " 5 5 click 1");
                }
            }
        }

        /// <summary>Clicks the button, and answers dialogs until the refresh is logged.</summary>
        public void Refresh(string button, Action beforeAnswer = null)
        {
            Click(button);
            Until(() => Logged("trans.log") || Logged("error.log"), beforeAnswer);
        }

        public bool HasExited
        {
            get { return !StartedAgain() && process.HasExited; }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }
}
