using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Npgsql;
using NpgsqlTypes;

namespace IxteLix.Common
{
	/// <summary>
	/// 数据库操作类: runs the DA classes' SQL on CIDAuthDB, which is PostgreSQL here (Npgsql).
	/// It takes SysConfig's SQLSERVER string (database, uid, pwd, server[,port], Connect Timeout).
	/// Parameters added by AddParams go with the next Exec call only. On success the message
	/// comes back empty; on failure the error text is appended to what the caller put there.
	/// </summary>
	public class DataCtr
	{
		private int _ConnectionTimeout=30;
		private ArrayList _Params=new ArrayList();

		public DataCtr()
		{
		}

		/// <summary>
		/// 命令超时(秒); the connect timeout comes from the connection string.
		/// </summary>
		public int ConnectionTimeout
		{
			set { this._ConnectionTimeout=value; }
		}

		/// <summary>
		/// 添加参数 ("@name"); strings go untyped, so the server converts them as the column needs.
		/// </summary>
		public void AddParams(string paramName,object paramValue)
		{
			NpgsqlParameter p=new NpgsqlParameter(paramName,paramValue==null?DBNull.Value:paramValue);
			if(paramValue is string)
				p.NpgsqlDbType=NpgsqlDbType.Unknown;
			this._Params.Add(p);
		}

		/// <summary>
		/// 执行查询,返回结果表
		/// </summary>
		public DataTable ExecSelectCmd(string connStr,string sqlStr,CommandType cmdType,string tableName,ref string errorMessage)
		{
			DataTable dt=new DataTable(tableName);
			try
			{
				using(NpgsqlConnection conn=new NpgsqlConnection(ToNpgsql(connStr)))
				using(NpgsqlCommand cmd=this.CreateCmd(conn,cmdType,sqlStr))
				using(NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
					da.Fill(dt);
				errorMessage="";
			}
			catch(Exception ex)
			{
				errorMessage+=ex.Message;
			}
			return dt;
		}

		/// <summary>
		/// 执行存储过程,返回结果表
		/// </summary>
		public DataTable ExecSelectCmd(string connStr,string procName,string tableName,ref string errorMessage)
		{
			return this.ExecSelectCmd(connStr,procName,CommandType.StoredProcedure,tableName,ref errorMessage);
		}

		/// <summary>
		/// 执行命令,返回第一行第一列
		/// </summary>
		public object ExecCmdAndBackValue(string connStr,CommandType cmdType,string sqlStr,ref string errorMessage)
		{
			object obj=null;
			try
			{
				using(NpgsqlConnection conn=new NpgsqlConnection(ToNpgsql(connStr)))
				using(NpgsqlCommand cmd=this.CreateCmd(conn,cmdType,sqlStr))
				{
					conn.Open();
					obj=cmd.ExecuteScalar();
				}
				errorMessage="";
			}
			catch(Exception ex)
			{
				errorMessage+=ex.Message;
			}
			return obj;
		}

		/// <summary>
		/// 执行命令,返回影响行数
		/// </summary>
		public int ExecCmd(string connStr,CommandType cmdType,string sqlStr,ref string errorMessage)
		{
			int i=0;
			try
			{
				using(NpgsqlConnection conn=new NpgsqlConnection(ToNpgsql(connStr)))
				using(NpgsqlCommand cmd=this.CreateCmd(conn,cmdType,sqlStr))
				{
					conn.Open();
					i=cmd.ExecuteNonQuery();
				}
				errorMessage="";
			}
			catch(Exception ex)
			{
				errorMessage+=ex.Message;
			}
			return i;
		}

		private NpgsqlCommand CreateCmd(NpgsqlConnection conn,CommandType cmdType,string sqlStr)
		{
			NpgsqlCommand cmd=new NpgsqlCommand(sqlStr,conn);
			cmd.CommandType=cmdType;
			cmd.CommandTimeout=this._ConnectionTimeout;
			foreach(NpgsqlParameter p in this._Params)
				cmd.Parameters.Add(p);
			this._Params.Clear();
			return cmd;
		}

		/// <summary>
		/// SQL Server 连接串 -> Npgsql 连接串 (server may be "host,port" as in SQL Server)
		/// </summary>
		private static string ToNpgsql(string connStr)
		{
			DbConnectionStringBuilder sql=new DbConnectionStringBuilder();
			sql.ConnectionString=connStr;
			NpgsqlConnectionStringBuilder pg=new NpgsqlConnectionStringBuilder();
			string[] server=((string)sql["server"]).Split(',');
			pg.Host=server[0];
			if(server.Length>1)
				pg.Port=int.Parse(server[1]);
			pg.Database=(string)sql["database"];
			pg.Username=(string)sql["uid"];
			pg.Password=(string)sql["pwd"];
			if(sql.ContainsKey("Connect Timeout"))
				pg.Timeout=int.Parse((string)sql["Connect Timeout"]);
			return pg.ConnectionString;
		}
	}
}
