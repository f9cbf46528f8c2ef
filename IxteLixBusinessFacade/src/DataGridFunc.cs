/*
 * Turns raw field values into display text. Each public method takes an ArrayList whose first
 * element is the value, and the lookup methods also take a second element as the key to match.
 * FormatbAction and FormatDateTime work on the value alone. PolicyGetKeyword3Content and
 * SysDicConvert fetch a key/description table through PolicyManage_BF or System_BF and map the key
 * to its text. Every call creates its own helper, so no state is kept between calls.
 */
using System;
using System.Collections;


namespace IxteLix.BusinessFacade
{

    #region 列表字段转换成一般字符串
    /// <summary>
    /// 此类主要用于列表字段转换成一般字符串
    /// </summary>
    public  class DataGridFunc
    {
        #region 解密身份证号码
        public  string DecryptsIdNo(ArrayList paramList)
        {
            return string.Empty;
        }
        #endregion

        #region 解密用户名
        public  string DecryptUserName(ArrayList paramList)
        {
            return string.Empty;
        }
        #endregion

        #region 将操作成功字段返回为文字形式
        /// <summary>
        /// Only the exact string "1" gives "成功"; any other value, such as "01" or "true", gives
        /// "不成功", and a null first element throws.
        /// </summary>
        public  string FormatbAction(System.Collections.ArrayList paramList)
        {
            if ((paramList[0].ToString() == "1"))
            {
                return  "成功";
            }
            else
            {
                return  "不成功";
            }
        }
        #endregion

        #region 日期对象格式化
        public  string FormatDateTime(ArrayList paramList)
        {
            // Any failure is caught and gives an empty string, including an unparsable string, a
            // null element or an empty list. Parsing follows the current culture, and the output
            // is always 24-hour time with seconds.
            try
            {
                return  System.Convert.ToDateTime(paramList[0].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch
            {
                return  "";
            }
        }
        #endregion

        #region 获得明文
        private  string GetPlainText()
        {
            return null;
        }
        #endregion

        #region  根据事件信息获取短信关键字3(内容参数)
        public  string PolicyGetKeyword3Content(ArrayList paramList)
        {
            string strReturn = "";
            System.Data.DataTable dt;
            PolicyManage_BF bf = new PolicyManage_BF();
            dt = bf.PolicyGetKeyword3(paramList[0].ToString());

            // The loop has no break, so when several rows share the key the last one's content
            // wins; with no match the result stays empty.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (paramList[1].ToString() == dt.Rows[i]["keywordValue"].ToString())
                {
                    strReturn = dt.Rows[i]["keywordContent"].ToString();
                }
            }
            return strReturn;
        }
        #endregion

        #region 查询系统字典
        public string SysDicConvert(ArrayList paramList)
        {
            System_BF bf = new System_BF();

            System.Data.DataTable dt = bf.SelectDic(paramList[0].ToString());

            // Returns on the first row whose sDicValue equals paramList[1]; with no match the
            // result is an empty string.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (paramList[1].ToString() == dt.Rows[i]["sDicValue"].ToString())
                {
                    return dt.Rows[i]["sDicValueDesc"].ToString();

                }
            }
            return "";
        }
        #endregion
    }
    #endregion


}
