/*
 * Reads dictionary entries for a dictionary code, using a connection string and timeout fixed at
 * construction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IxteLix.Common;

namespace IxteLix.DataAccess
{
	/// <summary>
	/// 系统配置_DA的摘要说明。
	/// </summary>
	public class System_DA
	{
		private int _ConnectionTimeOut;
		private string _ConnStr;

		public System_DA()
		{
			this._ConnStr="";
			this._ConnectionTimeOut=30;
			
			this._ConnStr=SystemFramework.SysConfig.GetConnStr();
			this._ConnectionTimeOut=SystemFramework.SysConfig.CONNECTION_TIMEOUT;
		}
		
		public System_DA(string connStr)
		{
			this._ConnStr="";
			this._ConnectionTimeOut=30;
			if(connStr=="")
				this._ConnStr=SystemFramework.SysConfig.GetConnStr();
			else
				this._ConnStr=connStr;
			this._ConnectionTimeOut=SystemFramework.SysConfig.CONNECTION_TIMEOUT;
		}
		
		/// <summary>
		/// 根据字典表编号查询字典表内容
		/// </summary>
		public DataTable SelectDic(string dicCode)
		{
			string errorMessage="根据字典表编号查询字典表内容_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			
			// The code is passed to the table-valued function Func_Sys_SelectDicValueByCode, which
			// is selected from like a table. The rows come back in a table named comGroup, and any
			// non-empty error text after the call is thrown as an ApplicationException.
			string sqlStr="select * from Func_Sys_SelectDicValueByCode(@dicCode)";
			dc.AddParams("@dicCode",dicCode);
			DataTable dt=dc.ExecSelectCmd(this._ConnStr,sqlStr,CommandType.Text,"comGroup",ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			return dt; 
		}


	}
}
