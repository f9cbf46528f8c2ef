/*
 * Answers rights questions for a user: password login, admin detection, module and resource right
 * strings, device checks and operation logging. Every method creates its own SysRight_DA, and no
 * state is held between calls. JudgeUserIsAdmin short-circuits the module check. Right strings are
 * comma-delimited lists such as ",3,5,7,", so an id is found by searching for it with commas on
 * both sides.
 */
using System;
using System.Data;

using IxteLix.Common.Log;
using IxteLix.DataAccess;

namespace IxteLix.BusinessFacade
{
	public class SysRight_BF
	{
		#region 构造器
		public SysRight_BF()
		{
		}
		#endregion


		#region 函数
		/// <summary>
		/// 验证用户是否有指定模块的使用权
		/// </summary>
		public bool CheckUserModuleRight(string userName,string moduleId)
		{
            // Administrators pass for any module without their rights being read.
            if (!JudgeUserIsAdmin(userName))
            {
                SysRight_DA da = new SysRight_DA();

                string strModuleRights = ",";
                DataTable dt = da.SelectSysUserModuleRight(userName);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each moduleRight is taken as comma-wrapped. Dropping its leading comma
                    // before appending keeps one comma between ids, so rows ",3,5," and ",7," give
                    // ",3,5,7,". An empty moduleRight makes Substring throw.
                    strModuleRights += dt.Rows[i]["moduleRight"].ToString().Substring(1, dt.Rows[i]["moduleRight"].ToString().Length - 1);
                }
                // With no rows the string is just ",", so every module check is false.
                if (strModuleRights.IndexOf("," + moduleId.ToString() + ",") >= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return true;
		}



        /// <summary>
        /// 验证设备是否为合法设备（用于启用设备控制中）
        /// </summary>
        public bool CheckDeviceRight(string deviceSAMID)
        {
            IxteLix.Common.Encrypt encrypt = new IxteLix.Common.Encrypt();
            // The SAM id is encrypted before the lookup, so devices are matched on encrypted
            // values; any matching row makes the device pass.
            string strEncryptSAMID = encrypt.Encryption(deviceSAMID);

            SysRight_DA da = new SysRight_DA();
            DataTable dt = da.GetDeviceInfo(strEncryptSAMID);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 根据登录名获取用户信息
        /// </summary>
        public DataTable GetUserInfo(string LogName)
        {
             SysRight_DA da = new SysRight_DA();
            return da.GetUserInfo(LogName);
        }


		/// <summary>
		/// 获取用户的模块集合
		/// </summary>
        public string GetUserModuleRight(string userName)
		{
			SysRight_DA da = new SysRight_DA();

			string strModuleRights = "";
            DataTable dt = da.SelectSysUserModuleRight(userName);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				// Here the trailing comma is dropped and one is appended at the end. Rows ",3,5,"
				// and ",7," give ",3,5" plus ",7" plus ",", which is ",3,5,7,". No rows yields
				// ",", and an empty moduleRight throws.
				strModuleRights +=  dt.Rows[i]["moduleRight"].ToString().Substring(0,dt.Rows[i]["moduleRight"].ToString().Length-1);
			}

			return  strModuleRights + ",";
		}


		/// <summary>
		/// 获取用户的资源集合
		/// </summary>
        public string GetUserResourceRight(string userName)
		{
			SysRight_DA da = new SysRight_DA();

			string strResourceRights = ",";
            DataTable dt = da.GetSysUserResourceRight(userName);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				// Built like CheckUserModuleRight: a leading comma, then each row without its
				// first character.
				strResourceRights +=  dt.Rows[i]["resourceRight"].ToString().Substring(1,dt.Rows[i]["resourceRight"].ToString().Length-1);
			}

			return strResourceRights;
		}

        /// <summary>
        /// 判断用户是否为系统管理员
        /// </summary>
        public bool JudgeUserIsAdmin(string userName)
        {
            // The name "admin" in any letter case counts as an administrator with no database
            // query; a null userName throws here.
            if (userName.ToLower() == "admin")
            {
                return true;
            }
            else
            {
                SysRight_DA da = new SysRight_DA();
                DataTable dt = da.GetSysUserRole(userName);


                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // One role named "administrators", in any case, is enough.
                    if (dt.Rows[i]["sRoleName"].ToString().ToLower() == "administrators")
                    {
                        return true;
                    }
                }
                return false;
            }
        }



        /// <summary>
        /// 用户登录
        /// </summary>
        public bool UserLogin(string userName,string password)
        {
            SysRight_DA da = new SysRight_DA();
            // The given password is compared with the stored value as an exact, case-sensitive
            // string, and any difference rejects the login.
            string dbPassword = da.GetUserPwd(userName);

            //验证密码是否相等
            if (dbPassword != password)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
		/// 写操作日志
		/// </summary>
		/// <returns>写入信息数目</returns>
        public static int WriteSysOpLog(string sysUser, string opTarget, string opType, 
                                        string opDesc, DateTime opDateTime, string opResult, 
                                        string opIp, string sOpMac)
		{
			SysRight_DA da = new SysRight_DA();
		    // Static, so callers can log without an instance; the returned count comes straight
		    // from the data-access layer.
		    return da.WriteSysOpLog(sysUser, opTarget, opType, opDesc, opDateTime, opResult, opIp, sOpMac);
			
		}
		#endregion
	}
}
