// Stand-in for SQL Server Compact's System.Data.SqlServerCe, which exists only on Windows (CE).
// It keeps the names and members the terminal calls and hands the work on to SQLite through
// Mono.Data.Sqlite: the .sdf database file is a SQLite file here.
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    [Flags]
    public enum ResultSetOptions
    {
        None = 0,
        Updatable = 2,
        Scrollable = 4,
        Sensitive = 8,
        Insensitive = 16
    }

    public sealed class SqlCeConnection : IDisposable
    {
        internal SqliteConnection conn;

        /// <summary>
        /// Takes "data source = FILE". A device path such as \Flash Disk\x.sdf is given to SQLite
        /// with forward slashes. As with SQL CE, opening a file that does not exist fails.
        /// </summary>
        public SqlCeConnection(string connectionString)
        {
            string file = connectionString.Substring(connectionString.IndexOf('=') + 1).Trim();
            SqliteConnectionStringBuilder b = new SqliteConnectionStringBuilder();
            b.DataSource = file.Replace('\\', '/');
            b.FailIfMissing = true;
            conn = new SqliteConnection(b.ConnectionString);
        }

        public void Open() { conn.Open(); }

        public void Close() { conn.Close(); }

        public SqlCeCommand CreateCommand() { return new SqlCeCommand(this); }

        public void Dispose() { conn.Dispose(); }
    }

    public sealed class SqlCeParameterCollection
    {
        readonly SqliteCommand cmd;

        internal SqlCeParameterCollection(SqliteCommand cmd) { this.cmd = cmd; }

        public void AddWithValue(string parameterName, object value)
        {
            cmd.Parameters.AddWithValue(parameterName, value);
        }

        public void Clear() { cmd.Parameters.Clear(); }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        readonly SqliteCommand cmd;

        internal SqlCeCommand(SqlCeConnection connection)
        {
            cmd = connection.conn.CreateCommand();
            Parameters = new SqlCeParameterCollection(cmd);
        }

        public string CommandText
        {
            get { return cmd.CommandText; }
            set { cmd.CommandText = value; }
        }

        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery() { return cmd.ExecuteNonQuery(); }

        /// <summary>
        /// Runs the query and keeps its rows, so that the result set can go back to its first
        /// row. Changes made through it are not written back.
        /// </summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            SqlCeResultSet rs = new SqlCeResultSet();
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                for (int i = 0; i < r.FieldCount; i++)
                    rs.columns[r.GetName(i)] = i;
                while (r.Read())
                {
                    object[] row = new object[r.FieldCount];
                    r.GetValues(row);
                    rs.rows.Add(row);
                }
            }
            return rs;
        }

        public void Dispose() { cmd.Dispose(); }
    }

    public sealed class SqlCeResultSet : IDisposable
    {
        internal readonly Dictionary<string, int> columns =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<object[]> rows = new List<object[]>();
        int pos = -1;

        public bool Read()
        {
            if (pos < rows.Count) pos++;
            return pos < rows.Count;
        }

        public bool ReadFirst()
        {
            pos = 0;
            return rows.Count > 0;
        }

        public object this[string name]
        {
            get { return rows[pos][columns[name]]; }
        }

        public void Dispose() { rows.Clear(); }
    }
}
