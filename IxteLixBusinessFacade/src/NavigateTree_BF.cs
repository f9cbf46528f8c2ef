/*
 * Returns the child modules of a module for a navigation tree, filtered by the user's rights.
 * Administrators, as decided by SysRight_BF.JudgeUserIsAdmin, get the data-access table unchanged.
 * Other users get a new table that holds only the rows whose sModuleRightId appears in their
 * comma-wrapped right string from SysRight_BF.GetUserModuleRight.
 */
using System;
using System.Data;

using IxteLix.DataAccess;

namespace IxteLix.BusinessFacade
{
	public class NavigateTree_BF
	{
		#region 查询指定模块下所对应的子模块
        public DataTable SelectSubModuleByModuleId(string moduleId,string userName)
		{
            SysRight_BF rightBF = new SysRight_BF();
            if (!rightBF.JudgeUserIsAdmin(userName))
            {
                // Columns added by name alone are string columns. This table has the same eleven
                // column names as the data-access result, but every value is copied as text, so
                // for non-admins callers cannot rely on the original column types.
                DataTable dtSubModule = new DataTable("dtModule");
                dtSubModule.Columns.Add("iModuleId");
                dtSubModule.Columns.Add("sModuleText");
                dtSubModule.Columns.Add("sModuleImageUrl");
                dtSubModule.Columns.Add("sModuleNavigate");
                dtSubModule.Columns.Add("sModuleTarget");
                dtSubModule.Columns.Add("sFillTreeDelegate");
                dtSubModule.Columns.Add("iParentId");
                dtSubModule.Columns.Add("sModuleImageUrl2");
                dtSubModule.Columns.Add("iOrder");
                dtSubModule.Columns.Add("sNavigateParam");
                dtSubModule.Columns.Add("sModuleRightId");

                // The string is comma-wrapped, for example ",3,5,7,", and no rows yields just ",",
                // which matches nothing below.
                string strModuleRight = rightBF.GetUserModuleRight(userName);

                NavigateTree_DA tree = new NavigateTree_DA();
                DataTable dt = tree.SelectSubModuleByModuleId(moduleId);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow tempDR = dt.Rows[i];
                    // Searching for the id with commas on both sides keeps id "5" from matching
                    // "15": in ",3,15," the search for ",5," fails.
                    if (strModuleRight.IndexOf("," + tempDR["sModuleRightId"].ToString() + ",") >= 0)
                    {
                        dtSubModule.Rows.Add(new object[]{ tempDR["iModuleId"].ToString(),
                                                      tempDR["sModuleText"].ToString(),
                                                      tempDR["sModuleImageUrl"].ToString(),
                                                      tempDR["sModuleNavigate"].ToString(),
                                                      tempDR["sModuleTarget"].ToString(),
                                                      tempDR["sFillTreeDelegate"].ToString(),
                                                      tempDR["iParentId"].ToString(),
                                                      tempDR["sModuleImageUrl2"].ToString(),
                                                      tempDR["iOrder"].ToString(),
                                                      tempDR["sNavigateParam"].ToString(),
                                                      tempDR["sModuleRightId"].ToString()});
                    }
                }
                return dtSubModule;
            }
            else
            {
                NavigateTree_DA tree = new NavigateTree_DA();
                return tree.SelectSubModuleByModuleId(moduleId);
            }
		}
		#endregion
	}
}
