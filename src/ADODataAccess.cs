using System.Data;
using System.Data.OleDb;

namespace PM
{
    /// <summary>
    /// Data access over OLE DB to the database of the given connection string.
    /// </summary>
    public class ADODataAccess
    {
        private string connString;

        /// <summary>
        /// The connection that OpenConn opens and CloseConn closes.
        /// </summary>
        private OleDbConnection conn;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADODataAccess"/> class.
        /// </summary>
        /// <param name="connString">The conn string.</param>
        public ADODataAccess(string connString)
        {
            this.connString = connString;
        }

        /// <summary>
        /// Runs the select on a connection of its own.
        /// </summary>
        /// <param name="CommandName">The command text.</param>
        /// <param name="cmdType">The command type.</param>
        /// <returns>The rows selected.</returns>
        public DataTable ExecuteSelectCommand(string CommandName, CommandType cmdType)
        {
            OleDbConnection selconn = new OleDbConnection(connString);
            OleDbCommand cmd = new OleDbCommand(CommandName, selconn);
            cmd.CommandType = cmdType;
            DataTable table = new DataTable();
            selconn.Open();
            try
            {
                OleDbDataAdapter da = new OleDbDataAdapter(cmd);
                da.Fill(table);
            }
            finally
            {
                selconn.Close();
            }
            return table;
        }

        /// <summary>
        /// Opens the connection that ExecuteNonQueryNC runs on.
        /// </summary>
        public void OpenConn()
        {
            conn = new OleDbConnection(connString);
            conn.Open();
        }

        /// <summary>
        /// Runs the command on the open connection, which it neither opens nor closes.
        /// </summary>
        /// <param name="CommandName">The command text.</param>
        /// <param name="cmdType">The command type.</param>
        /// <param name="param">The parameters, or null.</param>
        /// <returns>The number of rows affected.</returns>
        public int ExecuteNonQueryNC(string CommandName, CommandType cmdType, OleDbParameter[] param)
        {
            OleDbCommand cmd = new OleDbCommand(CommandName, conn);
            cmd.CommandType = cmdType;
            if (param != null)
            {
                cmd.Parameters.AddRange(param);
            }
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Closes the connection that OpenConn opened.
        /// </summary>
        public void CloseConn()
        {
            conn.Close();
        }
    }
}
