/*
 * Wraps the queries for users, devices, the operation log and permissions. Each instance keeps a
 * connection string and timeout set once in a constructor. Every method creates its own DataCtr,
 * applies that timeout, binds named parameters and runs either plain SQL or a stored procedure. It
 * throws an ApplicationException when the error text passed by ref comes back non-empty. The
 * methods share no state beyond those two fields, so they can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IxteLix.Common;


namespace IxteLix.DataAccess
{
	/// <summary>
	/// 系统功能权限_DA的摘要说明。
	/// </summary>
	public class SysRight_DA
	{
		private int _ConnectionTimeOut;
		private string _ConnStr;

		public SysRight_DA()
		{
			this._ConnStr="";
			this._ConnectionTimeOut=30;
			
			this._ConnStr=SystemFramework.SysConfig.GetConnStr();
			this._ConnectionTimeOut=SystemFramework.SysConfig.CONNECTION_TIMEOUT;
		}
		
		public SysRight_DA(string connStr)
		{
			this._ConnStr="";
			this._ConnectionTimeOut=30;
			// An empty string selects the configured connection; any other value, null included,
			// is used unchanged.
			if(connStr=="")
				this._ConnStr=SystemFramework.SysConfig.GetConnStr();
			else
				this._ConnStr=connStr;
			this._ConnectionTimeOut=SystemFramework.SysConfig.CONNECTION_TIMEOUT;
		}
		
		/// <summary>
		/// 获取系统用户详细信息
		/// </summary>
		public DataTable GetUserInfo(string LogName)
		{
			string errorMessage="获取系统用户详细信息_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			string sqlStr="select * from tSysUser where sLogName=@LogName";
			dc.AddParams("@LogName",LogName);
			DataTable dt=dc.ExecSelectCmd(this._ConnStr,sqlStr,CommandType.Text,"UserInfo",ref errorMessage);
			// errorMessage starts with an operation prefix and is passed by ref. Only an empty
			// value after the call counts as success; otherwise the returned text becomes the
			// exception message.
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			return dt;
		}
		
		public string GetUserPwd(string userName)
		{
			string errorMessage="根据用户登录名获取用户密码_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			string sqlStr="select sPassword from tSysUser where sLogName=@userName";
			dc.AddParams("@userName",userName);
			// Returns the single sPassword value for the login name rather than a table.
			object pwd=dc.ExecCmdAndBackValue(this._ConnStr,CommandType.Text,sqlStr,ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			// The cast yields null if the call returns null; any non-string value, such as DBNull,
			// throws InvalidCastException.
			return (string)pwd;			
		}
		
		/// <summary>
		/// 获取设备详细信息
		/// </summary>
		public DataTable GetDeviceInfo(string deviceSAMCode)
		{
			string errorMessage="获取设备详细信息_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			string sqlStr="select * from tSysDevice where sDeviceSAMCode=@DeviceSAMCode";
			dc.AddParams("@DeviceSAMCode",deviceSAMCode);
			DataTable dt=dc.ExecSelectCmd(this._ConnStr,sqlStr,CommandType.Text,"DeviceInfo",ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			return dt;
		}


		public  int WriteSysOpLog(string sysUser,string opTarget,string opType,string opDesc,DateTime opDateTime,
			string opResult,string opIp,string sOpMac)
		{
			string errorMessage="记录系统用户操作日志_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;

			#region Sql
			string sqlStr="insert into tSysUserLog(sLogName,sObject,dtOpTime,sOpCode,sOpResult,sOpMac,sOpIp,sOpDesc)";
			sqlStr+=" values(@sLogName,@sObject,@dtOpTime,@sOpCode,@sOpResult,@sOpMac,@sOpIp,@sOpDesc)";
			#endregion

			// Parameters are bound by column name, not argument order: opType goes to sOpCode and
			// opTarget to sObject. A change to the insert column list must keep these names
			// matched.
			dc.AddParams("@sLogName",sysUser);
			dc.AddParams("@sObject",opTarget);
			dc.AddParams("@dtOpTime",opDateTime);
			dc.AddParams("@sOpCode",opType);
			dc.AddParams("@sOpResult",opResult);
			dc.AddParams("@sOpMac",sOpMac);
			dc.AddParams("@sOpIp",opIp);
			dc.AddParams("@sOpDesc",opDesc);
			int i=dc.ExecCmd(this._ConnStr,CommandType.Text,sqlStr,ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			// Returns whatever count ExecCmd reports for the insert.
			return i;
		}

		
		/// <summary>
		/// 获取用户功能点权限
		/// </summary>
		/// <param name="userName">用户名</param>
		/// <returns>结果集:权限功能编号,功能ID,功能编码,功能名称</returns>
		public DataTable SelectSysUserModuleRight(string userName)
		{
			string errorMessage="获取用户功能点权限_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			dc.AddParams("@UserName",userName);
			// This overload takes no CommandType and is given a procedure name instead of SQL
			// text; the result table is named userModuleRight.
			DataTable dt=dc.ExecSelectCmd(this._ConnStr,"Proc_SysRight_SelectUserModuleRight","userModuleRight",ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			return dt;
		}

		/// <summary>
		/// 获取用户资源权限
		/// </summary>
		/// <param name="userName">用户名</param>
		/// <returns>结果集:权限编号,功能ID,功能编码,功能名称</returns>
		public DataTable GetSysUserResourceRight(string userName)
		{
			string errorMessage="获取用户资源权限_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			dc.AddParams("@UserName",userName);
			// The result table carries the same name, userModuleRight, as the one from
			// SelectSysUserModuleRight.
			DataTable dt=dc.ExecSelectCmd(this._ConnStr,"Proc_SysRight_SelectUserResourcRight","userModuleRight",ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			return dt;
		}

		/// <summary>
		/// 获取用户所属用户组
		/// </summary>
		/// <param name="userName">用户名</param>
		/// <returns>结果集:用户所属用户组</returns>
		public DataTable GetSysUserRole(string userName)
		{
			string errorMessage="获取用户所属用户组_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			dc.AddParams("@UserName",userName);
			// Returns the groups the user belongs to in a table named userRole.
			DataTable dt=dc.ExecSelectCmd(this._ConnStr,"Proc_SysRight_SelectRoleByUserName","userRole",ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			return dt;
		}



	}
}
