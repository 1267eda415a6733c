// Stand-in for the Jet OLE DB provider, which runs on Windows only and which Mono does not
// implement. It holds just the System.Data.OleDb members that PM calls and hands them on to
// SQLite through Mono.Data.Sqlite: the connection string's Data Source is the SQLite file.
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            // Backslashes in the path are read as path separators. Like Jet, a missing file is an
            // error rather than a new database.
            string file = Regex.Match(connectionString, @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            Sqlite = new SqliteConnection("Data Source=" + file.Trim().Replace('\\', '/') + ";FailIfMissing=True");
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    public class OleDbCommand
    {
        internal readonly SqliteCommand Sqlite;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            // Jet's "DELETE * from" is SQLite's "DELETE from".
            Sqlite = new SqliteCommand(Regex.Replace(cmdText, @"^\s*DELETE\s+\*", "DELETE", RegexOptions.IgnoreCase), connection.Sqlite);
            Parameters = new OleDbParameterCollection(Sqlite);
        }

        public CommandType CommandType
        {
            get { return Sqlite.CommandType; }
            set { Sqlite.CommandType = value; }
        }

        public OleDbParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return Sqlite.ExecuteNonQuery();
        }
    }

    public class OleDbParameter
    {
        public object Value { get; set; }
    }

    public class OleDbParameterCollection
    {
        private readonly SqliteCommand command;

        internal OleDbParameterCollection(SqliteCommand command)
        {
            this.command = command;
        }

        // The parameters are left unnamed, so that SQLite binds them to the ? markers by position,
        // as OLE DB does, whatever their names.
        public void AddWithValue(string parameterName, object value)
        {
            command.Parameters.Add(new SqliteParameter { Value = value });
        }

        public void AddRange(OleDbParameter[] values)
        {
            foreach (OleDbParameter parameter in values)
            {
                AddWithValue(null, parameter.Value);
            }
        }
    }

    public class OleDbDataAdapter : IDisposable
    {
        private readonly SqliteDataAdapter sqlite;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            sqlite = new SqliteDataAdapter(selectCommandText, selectConnection.Sqlite);
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            sqlite = new SqliteDataAdapter(selectCommand.Sqlite);
        }

        public OleDbCommand InsertCommand { get; set; }

        public OleDbCommand UpdateCommand { get; set; }

        public OleDbCommand DeleteCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            return sqlite.Fill(dataSet);
        }

        public int Fill(DataTable dataTable)
        {
            return sqlite.Fill(dataTable);
        }

        public void Dispose()
        {
            sqlite.Dispose();
        }
    }
}
