/*
 * Reads visible module rows from tSysModule to build a navigation tree, optionally only the
 * children of one parent module. Each instance fixes its connection string and timeout in a
 * constructor. Each query builds a fresh DataCtr, runs the SQL and turns any returned error text
 * into an ApplicationException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IxteLix.Common;

namespace IxteLix.DataAccess
{
	/// <summary>
	/// 导航树_DA的摘要说明。
	/// </summary>
	public class NavigateTree_DA
	{
		private int _ConnectionTimeOut;
		private string _ConnStr;

		public NavigateTree_DA()
		{
			this._ConnStr="";
			this._ConnectionTimeOut=30;
			
			this._ConnStr=SystemFramework.SysConfig.GetConnStr();
			this._ConnectionTimeOut=SystemFramework.SysConfig.CONNECTION_TIMEOUT;
		}
		
		public NavigateTree_DA(string connStr)
		{
			this._ConnStr="";
			this._ConnectionTimeOut=30;
			// Only the exact empty string falls back to the configured connection string; null is
			// not equal to "" and is stored as given.
			if(connStr=="")
				this._ConnStr=SystemFramework.SysConfig.GetConnStr();
			else
				this._ConnStr=connStr;
			this._ConnectionTimeOut=SystemFramework.SysConfig.CONNECTION_TIMEOUT;
		}
		
		/// <summary>
		/// 根据模块编号查询子模块
		/// </summary>
		public DataTable SelectSubModuleByModuleId(string moduleId)
		{
			string errorMessage="根据模块编号查询子模块_DA_";
			DataCtr dc=new DataCtr();
			dc.ConnectionTimeout=this._ConnectionTimeOut;
			
			string sqlStr="select iModuleId,sModuleText,sModuleImageUrl,sModuleNavigate,sModuleTarget,sFillTreeDelegate,iParentId,sModuleImageUrl2,iOrder,sNavigateParam,sModuleRightId from tSysModule where bIsShow=1";
			// An empty moduleId returns every visible module under all parents, still sorted by
			// iOrder.
			if(moduleId!="")
				sqlStr+=" and iParentID=@moduleId";
			sqlStr+=" order by iOrder";
			dc.AddParams("@moduleId",moduleId);
			DataTable dt= dc.ExecSelectCmd(this._ConnStr,sqlStr,CommandType.Text,"Module",ref errorMessage);
			if(errorMessage!="")
				throw new ApplicationException(errorMessage);
			return dt;
		}
		

	}
}
