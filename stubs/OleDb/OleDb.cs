// Stand-in for System.Data.OleDb, whose Mono build throws "OleDb is not implemented". Compiled
// into the program, these classes take the place of Mono's and hand the work to SQLite through
// Mono.Data.Sqlite: the connection string's Data Source names the database file, and
// parameters bind by position to the ? marks of the SQL, as in OLE DB. Only the members that
// OLEDBHelper calls are here.
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private string connectionString;
        internal SqliteConnection connection;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public ConnectionState State
        {
            get { return connection == null ? ConnectionState.Closed : connection.State; }
        }

        /// <summary>
        /// Opens the database file named by Data Source; a missing file fails, as Access does.
        /// </summary>
        public void Open()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            string file = builder.ContainsKey("Data Source") ? Convert.ToString(builder["Data Source"]) : "";
            if(!File.Exists(file))
                throw new FileNotFoundException("Could not find file '" + Path.GetFullPath(file) + "'.", file);
            // WAL journaling lets IndexDB write through one connection while it reads through
            // another, as Access allows.
            connection = new SqliteConnection("Data Source=" + file + ";Journal Mode=WAL");
            connection.Open();
        }

        public void Close()
        {
            if(connection != null)
                connection.Close();
        }
    }

    public class OleDbParameterCollection
    {
        internal ArrayList values = new ArrayList();

        /// <summary>
        /// The name is kept for the reader of the code only: values bind in the order added.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            values.Add(value);
        }

        public void Clear()
        {
            values.Clear();
        }
    }

    public class OleDbCommand
    {
        private OleDbParameterCollection parameters = new OleDbParameterCollection();
        public OleDbConnection Connection;
        public string CommandText;

        public OleDbCommand()
        {
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.CommandText = commandText;
            this.Connection = connection;
        }

        public OleDbParameterCollection Parameters
        {
            get { return parameters; }
        }

        internal SqliteCommand Prepare()
        {
            SqliteCommand command = new SqliteCommand(CommandText, Connection.connection);
            foreach(object value in parameters.values)
                command.Parameters.Add(new SqliteParameter(DbType.Object, value));
            return command;
        }

        public object ExecuteScalar()
        {
            using(SqliteCommand command = Prepare())
            {
                return command.ExecuteScalar();
            }
        }

        public int ExecuteNonQuery()
        {
            using(SqliteCommand command = Prepare())
            {
                return command.ExecuteNonQuery();
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Prepare().ExecuteReader());
        }
    }

    public class OleDbDataReader
    {
        private SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        public int GetInt32(int ordinal)
        {
            return reader.GetInt32(ordinal);
        }

        public string GetString(int ordinal)
        {
            return reader.GetString(ordinal);
        }
    }

    public class OleDbDataAdapter
    {
        private OleDbCommand selectCommand;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            selectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public int Fill(DataSet dataSet)
        {
            using(SqliteDataAdapter adapter = new SqliteDataAdapter(selectCommand.Prepare()))
            {
                return adapter.Fill(dataSet);
            }
        }
    }
}
