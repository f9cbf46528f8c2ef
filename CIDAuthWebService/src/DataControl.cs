using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Data.OracleClient;
using IxteLix.BusinessFacade;

public class DataControl
{
    public static string ServerPath = "";
    public static string StrConn = "";
    public static string StrLastError = "";
    public static string StrServer = "";
    public static string StrPort = "";
    public static string StrDatabase = "";
    public static string StrUser = "";
    public static string StrPassword = "";
    public static int iListenPort = 8999;
    public static OracleConnection DSConn = new OracleConnection();

    public DataControl()
    {
    }

    public string ReplaceValue(string Value)
    {
        return Value;
    }

    //用户登录进行初始化
    public static bool IniSystem()
    {
        bool Result = true;

        //从数据库配置文件中获得参数
        System.Configuration.Configuration conf = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
        System.Configuration.AppSettingsSection s = conf.AppSettings;

        StrServer = s.Settings["OracleServer"].Value.ToString();
        StrPort = s.Settings["OraclePort"].Value.ToString();
        StrDatabase = s.Settings["OracleDatabase"].Value.ToString();
        StrUser = s.Settings["OracleUser"].Value.ToString();
        StrPassword = s.Settings["OraclePassword"].Value.ToString();
        iListenPort = Int32.Parse(s.Settings["ListenPort"].Value.ToString());

        if (StrServer == "" || StrPort == "" || StrUser == "" || StrPassword == "" || StrDatabase == "")
            StrConn = "";
        else
        {
            StrConn = "Data Source=" + StrServer + ":"
                + StrPort + "/" + "orcl;"
                + "Persist Security Info=True;User ID=" + StrUser + ";Password=" + StrPassword;
        }

        try
        {
            DSConn.Dispose();
            DSConn.ConnectionString = StrConn;
            DSConn.Open();
        }
        catch (System.Exception e)
        {
            StrLastError = StrLastError + e.Message;
            Result = false;
        }


        return Result;
    }

    public static OracleParameter SQLParam(string Name, object Value)
    {
        return new OracleParameter(Name, Value ?? DBNull.Value);
    }

    public static DataSet OpenSQL(string StrSQL)
    {
        DataSet DSData;

        OracleDataAdapter DA1 = null;
        OracleCommandBuilder CB1 = null;

        try
        {
            DA1 = new OracleDataAdapter();
            DA1.SelectCommand = new OracleCommand(StrSQL, DSConn);
            CB1 = new OracleCommandBuilder(DA1);

            DSData = new DataSet();
            DA1.Fill(DSData);
        }

        catch (System.Exception e)
        {
            StrLastError = StrLastError + e.Message;
            DSData = null;
        }

        if (CB1 != null)
            CB1.Dispose();

        if (DA1 != null)
            DA1.Dispose();

        return DSData;
    }

    public static DataSet OpenSQL(string StrSQL, params OracleParameter[] Params)
    {
        DataSet DSData;

        OracleDataAdapter DA1 = null;

        try
        {
            DA1 = new OracleDataAdapter();
            DA1.SelectCommand = new OracleCommand(StrSQL, DSConn);
            foreach (OracleParameter Param in Params)
                DA1.SelectCommand.Parameters.Add(Param);

            DSData = new DataSet();
            DA1.Fill(DSData);
        }

        catch (System.Exception e)
        {
            StrLastError = StrLastError + e.Message;
            DSData = null;
        }

        if (DA1 != null)
            DA1.Dispose();

        return DSData;
    }


    public static bool ExecuteSQL(string StrSQL)
    {
        try
        {
            OracleCommand cmd = DSConn.CreateCommand();
            cmd.CommandText = StrSQL;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    public static bool ExecuteSQL(string StrSQL, params OracleParameter[] Params)
    {
        try
        {
            OracleCommand cmd = DSConn.CreateCommand();
            cmd.CommandText = StrSQL;
            foreach (OracleParameter Param in Params)
                cmd.Parameters.Add(Param);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    //看设备是否有权限
    public static string CheckDeviceRight(string SamID)
    {
        string Result = "";
        string SQL = "SELECT * FROM T_EQUIPMENT WHERE EQUIPID = :SamID";

        DataSet dsTemp;

        dsTemp = OpenSQL(SQL, SQLParam("SamID", SamID));
        if (dsTemp == null)
            return Result;

        if (dsTemp.Tables.Count == 0)
            return Result;

        if (dsTemp.Tables[0].Rows.Count == 0)
            return Result;

        Result = dsTemp.Tables[0].Rows[0][0].ToString();

        dsTemp.Dispose();

        return Result;
    }
    
    public static string CheckInstituRight(string organiid)
    {
        string Result = "";

        String SQL = "SELECT * FROM T_ORGANIZATION WHERE ORGANIID = :OrganiID";

        DataSet dsTemp;

        dsTemp = OpenSQL(SQL, SQLParam("OrganiID", organiid));
        if (dsTemp == null)
            return Result;

        if (dsTemp.Tables.Count == 0)
            return Result;

        if (dsTemp.Tables[0].Rows.Count == 0)
            return Result;

        Result = dsTemp.Tables[0].Rows[0][1].ToString();

        dsTemp.Dispose();

        return Result;
    
    }
    public string[] GetServerPara()
    {
        string SQL = "SELECT * FROM T_SETTING ";
        string[] Serverpara = null;
        DataSet dsTemp;

        dsTemp = OpenSQL(SQL);
        if (dsTemp == null)
            return Serverpara;

        if (dsTemp.Tables.Count == 0)
            return Serverpara;

        if (dsTemp.Tables[0].Rows.Count == 0)
            return Serverpara;

        string SettingID = dsTemp.Tables[0].Rows[0][1].ToString();
        string SettingValue = dsTemp.Tables[0].Rows[0][3].ToString();
        string ParaName = dsTemp.Tables[0].Rows[0][2].ToString();
        string Description = dsTemp.Tables[0].Rows[0][4].ToString();
        Serverpara = new string[4] { SettingID, SettingValue, ParaName, Description };
        dsTemp.Dispose();

        return Serverpara;
    }
    //核查记录入库
    public bool WriteCheckInfo(string CheckID, string CheckType, string CheckName, string CheckCardID
        , string CheckTime, string CheckDate, string CheckInisti
        , byte[] CheckPict, string CheckResultID, string CheckResult
        , string CheckOperator, string CheckInsti)
    {
        if (!IniSystem())
            return false;

        string strSQL;
        strSQL = "INSERT INTO T_SINGLECHECK (CHECKID, CHECKTYPE, CHECKNAME, CHECKCARDID, CHECKTIME, CHECKDATE,CHECKINISTI,CHECKPICT,CHECKRESULTID,CHECKRESULT,CHECKOPERATOR,CHECKINSTI) "
            + "VALUES (:CheckID,:CheckType,:CheckName,:CheckCardID,"
             + ":CheckTime,:CheckDate,:CheckInisti,'" + CheckPict + "',:CheckResultID"
             + ",:CheckResult,:CheckOperator,:CheckInsti)";
        ExecuteSQL(strSQL, SQLParam("CheckID", CheckID), SQLParam("CheckType", CheckType), SQLParam("CheckName", CheckName)
            , SQLParam("CheckCardID", CheckCardID), SQLParam("CheckTime", CheckTime), SQLParam("CheckDate", CheckDate)
            , SQLParam("CheckInisti", CheckInisti), SQLParam("CheckResultID", CheckResultID), SQLParam("CheckResult", CheckResult)
            , SQLParam("CheckOperator", CheckOperator), SQLParam("CheckInsti", CheckInsti));
        DSConn.Dispose();

        return true;
    }

    public void WriteSingleResult(SingleResult sr)
    {
        string strSQL;
        strSQL = "insert into T_SINGLECHECK (CHECKID,CHECKTYPE,CHECKNAME,CHECKCARDID,CHECKTIME,CHECKDATE,CHECKRESULTID,CHECKRESULT,CHECKOPERATOR,CHECKINSTI,CHECKINISTI,CHECKPICT)"
            + "values(:CheckID,:CheckType,:CheckName,:CheckCardID,:CheckTime"
            + ",:CheckDate,:CheckResultID,:CheckResult,:CheckOperator"
            + ",:CheckInsti,:CheckInisti,:CheckPict)";
        ExecuteSQL(strSQL, SQLParam("CheckID", sr.CHECKID), SQLParam("CheckType", sr.CHECKTYPE), SQLParam("CheckName", sr.CHECKNAME)
            , SQLParam("CheckCardID", sr.CHECKCARDID), SQLParam("CheckTime", sr.CHECKTIME), SQLParam("CheckDate", sr.CHECKDATE)
            , SQLParam("CheckResultID", sr.CHECKRESULTID), SQLParam("CheckResult", sr.CHECKRESULT), SQLParam("CheckOperator", sr.CHECKOPERATOR)
            , SQLParam("CheckInsti", sr.CHECKINSTI), SQLParam("CheckInisti", sr.CHECKINISTI), SQLParam("CheckPict", sr.pic));
    }

    //核查批量记录入库
    public bool WriteBatchCheckInfo(string IdenID, string FarmerId, string FarmerCode, string FarmerName
        , string CitId, string CheckInsit, byte[] CheckPublic, string CheckResultID, string CheckResult)
    {
       
        if (!IniSystem())
            return false;

        string strSQL;
        strSQL = "INSERT INTO SUBT_BATCHCHECK (IDENID, FARMERID, FARMERCODE, FARMERNAME, CITID, CHECKINSIT,CHECKPUBLIC,CHECKRESULTID,CHECKRESULT) "
            + "VALUES (:IdenID,:FarmerId,:FarmerCode,:FarmerName,"
             + ":CitId,:CheckInsit,:CheckPublic,:CheckResultID"
             + ",:CheckResult)";
        ExecuteSQL(strSQL, SQLParam("IdenID", IdenID), SQLParam("FarmerId", FarmerId), SQLParam("FarmerCode", FarmerCode)
            , SQLParam("FarmerName", FarmerName), SQLParam("CitId", CitId), SQLParam("CheckInsit", CheckInsit), SQLParam("CheckPublic", CheckPublic)
            , SQLParam("CheckResultID", CheckResultID), SQLParam("CheckResult", CheckResult));
        DSConn.Dispose();

        return true;
    }
    





    //日志记录
    public void WriteLogin(Login login)
    {

        string strSQL;

        strSQL = "insert into T_OPERATELOG values(:SystemUser,:OrganiID,:OpName,:OpDate,:OpType,:MacAddr,:IpAddr)";

        ExecuteSQL(strSQL, SQLParam("SystemUser", ReplaceValue(login.SystemUser)), SQLParam("OrganiID", ReplaceValue(login.ORGANIID))
            , SQLParam("OpName", ReplaceValue(login.OPERATOR)), SQLParam("OpDate", ReplaceValue(login.OPERATEDATE))
            , SQLParam("OpType", ReplaceValue(login.OPERATETYPE)), SQLParam("MacAddr", ReplaceValue(login.MACADDRESS))
            , SQLParam("IpAddr", ReplaceValue(login.IPADDRESS)));

    }
    //获得系统时间
    public static DateTime GetServerDateTime()
    {
        string commandText = "SELECT SYSDATE FROM DUAL";
        try
        {

            using (OracleCommand command = new OracleCommand(commandText, DSConn))
            {
                using (OracleDataReader dataReader = command.ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        return (DateTime)dataReader["SYSDATE"];
                    }
                }
            }
        }
        catch
        { }
        return DateTime.Now;        
    }
}
public class Login
{
    public string SystemUser;
    public string ORGANIID;
    public string OPERATOR;
    public string OPERATEDATE;
    public string OPERATETYPE;
    public string MACADDRESS;
    public string IPADDRESS;
    public string REMARK;
}

public class SingleResult
{
    public string ID;
    public string CHECKID;
    public string CHECKTYPE;
    public string CHECKNAME;
    public string CHECKCARDID;
    public string CHECKTIME;
    public string CHECKDATE;
    public string CHECKRESULTID;
    public string CHECKRESULT;
    public string CHECKOPERATOR;
    public string CHECKINSTI;
    public string CHECKINISTI;
    public byte[] pic;
}
