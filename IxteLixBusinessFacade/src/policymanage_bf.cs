/*
 * Supplies a fixed table that maps keyword values to text for a service type. The table is built
 * in memory from the service type string, not read from a store.
 */
using System.Data;
using System.Data.SqlClient;
using IxteLix.DataAccess;

namespace IxteLix.BusinessFacade
{
	class PolicyManage_BF
	{
        /// <summary>
        /// 根据事件信息获取短信关键字3(内容参数)
        /// </summary>
        public DataTable PolicyGetKeyword3(string serviceType)
        {
            DataTable dt = new DataTable("keyword");
            dt.Columns.Add("keywordValue");
            dt.Columns.Add("keywordContent");

            // Only the first character selects the branch, and an empty serviceType makes
            // Substring throw. Under "0", "0001" gets GET and POST, "0002" to "0007" get 登录 and
            // 退出, and any other code gets an empty table. The "1" and "2" prefixes add 联络 as value
            // 3, and any other prefix returns the empty table.
            switch (serviceType.Substring(0, 1))
            {
                case "0":
                    {
                        if (serviceType == "0001")
                        {
                            dt.Rows.Add(new object[] { "1", "GET" });
                            dt.Rows.Add(new object[] { "2", "POST" });
                            return dt;
                        }
                        else if (serviceType == "0002" || serviceType == "0003" || serviceType == "0004" || serviceType == "0005" || serviceType == "0006" || serviceType == "0007")
                        {
                            dt.Rows.Add(new object[] { "1", "登录" });
                            dt.Rows.Add(new object[] { "2", "退出" });
                        }
                        return dt;
                    }
                case "1":
                    {
                        dt.Rows.Add(new object[] { "1", "登录" });
                        dt.Rows.Add(new object[] { "2", "退出" });
                        dt.Rows.Add(new object[] { "3", "联络" });
                        return dt;
                    }
                case "2":
                    {
                        dt.Rows.Add(new object[] { "1", "登录" });
                        dt.Rows.Add(new object[] { "2", "退出" });
                        dt.Rows.Add(new object[] { "3", "联络" });
                        return dt;
                    }
            }
            return dt;
        }


	}
}
