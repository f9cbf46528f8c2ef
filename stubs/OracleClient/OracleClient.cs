// Stands in for Oracle's ADO.NET client (System.Data.OracleClient), which needs Oracle's native
// client and server: only the members the web service's DataControl calls, handing on to SQLite through
// Mono.Data.Sqlite. The connection string's Data Source "host:port/service" names the database
// file <service>.db in the folder set by the appSetting OracleDataDir (relative to the
// application, default App_Data). Binds are ":name" in the SQL, parameters named without ":".
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OracleClient
{
    public sealed class OracleConnection : IDisposable
    {
        internal SqliteConnection Inner;
        string connStr = "";

        public string ConnectionString
        {
            get { return connStr; }
            set { connStr = value ?? ""; }
        }

        public void Open()
        {
            string source = null;
            foreach (string part in connStr.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    source = part.Substring(eq + 1).Trim();
            }
            if (string.IsNullOrEmpty(source))
                throw new InvalidOperationException("ConnectionString has no Data Source");
            string service = source.Substring(source.LastIndexOf('/') + 1);
            string dir = ConfigurationManager.AppSettings["OracleDataDir"] ?? "App_Data";
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir, service + ".db");
            if (!File.Exists(file))
                throw new InvalidOperationException("ORA-12514: no database " + file);
            if (Inner != null)
                Inner.Dispose();
            Inner = new SqliteConnection("Data Source=" + file);
            Inner.Open();
        }

        internal bool IsOpen
        {
            get { return Inner != null && Inner.State == ConnectionState.Open; }
        }

        public void Dispose()
        {
            if (Inner != null)
                Inner.Dispose();
            Inner = null;
            connStr = "";
        }

        public OracleCommand CreateCommand()
        {
            return new OracleCommand(null, this);
        }
    }

    public sealed class OracleParameter
    {
        internal string ParameterName;
        internal object Value;

        public OracleParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }
    }

    public sealed class OracleParameterCollection
    {
        internal readonly System.Collections.Generic.List<OracleParameter> List = new System.Collections.Generic.List<OracleParameter>();

        public OracleParameter Add(OracleParameter value)
        {
            List.Add(value);
            return value;
        }
    }

    public sealed class OracleCommand : IDisposable
    {
        public string CommandText;
        internal OracleConnection Connection;
        public OracleParameterCollection Parameters = new OracleParameterCollection();

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        internal SqliteCommand Build()
        {
            if (Connection == null || !Connection.IsOpen)
                throw new InvalidOperationException("Connection must be open");
            SqliteCommand cmd = Connection.Inner.CreateCommand();
            cmd.CommandText = CommandText;
            foreach (OracleParameter p in Parameters.List)
                cmd.Parameters.Add(new SqliteParameter(":" + p.ParameterName, p.Value));
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Build())
                return cmd.ExecuteNonQuery();
        }

        public OracleDataReader ExecuteReader()
        {
            return new OracleDataReader(Build());
        }

        public void Dispose()
        {
        }
    }

    public sealed class OracleDataReader : IDisposable
    {
        readonly SqliteCommand cmd;
        readonly SqliteDataReader reader;

        internal OracleDataReader(SqliteCommand command)
        {
            cmd = command;
            reader = command.ExecuteReader();
        }

        public bool Read()
        {
            return reader.Read();
        }

        // A column without a declared type (an expression, such as DUAL's SYSDATE) holding
        // SQLite's date-time text comes back as a DateTime, as Oracle's DATE does.
        public object this[string name]
        {
            get
            {
                object v = reader[name];
                DateTime d;
                if (v is string && reader.GetDataTypeName(reader.GetOrdinal(name)) == ""
                    && DateTime.TryParseExact((string)v, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    return d;
                return v;
            }
        }

        public void Dispose()
        {
            reader.Dispose();
            cmd.Dispose();
        }
    }

    public sealed class OracleDataAdapter : IDisposable
    {
        public OracleCommand SelectCommand;

        // Opens a closed connection for the fill and closes it after, as DbDataAdapter does.
        public int Fill(DataSet dataSet)
        {
            OracleConnection conn = SelectCommand.Connection;
            bool opened = false;
            if (!conn.IsOpen)
            {
                conn.Open();
                opened = true;
            }
            try
            {
                using (SqliteCommand cmd = SelectCommand.Build())
                using (SqliteDataAdapter da = new SqliteDataAdapter(cmd))
                    return da.Fill(dataSet);
            }
            finally
            {
                if (opened)
                    conn.Inner.Close();
            }
        }

        public void Dispose()
        {
        }
    }

    public sealed class OracleCommandBuilder : IDisposable
    {
        public OracleCommandBuilder(OracleDataAdapter adapter)
        {
        }

        public void Dispose()
        {
        }
    }
}
