using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Net;
using IxteLix.BusinessFacade;

[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]


public class Service : System.Web.Services.WebService
{
    #region 服务器参数
    private string serverip;
    private string serverport;

    private string serverpara;//得到地址信息
    #endregion

    //构造请求web对象   
    private HttpWebRequest m_req;
    private HttpWebRequest m_req_bak;
    private HttpWebRequest m_req2;
    private string value0;     //HttpWebRsponse.Headers.Get(i)   
    private string value1;
    private string value2;
    private string value3;
    private string value4;
    private string key0;       //HttpWebRsponse.Headers.Get(i)   
    private string key1;
    private string key2;
    private string key3;
    private string key4;
    private HttpWebResponse m_resp;

    public static CheckResult[] CR = new CheckResult[] {
    new CheckResult( "00" ,"公民身份号码与姓名一致，且存在照片" ),
    new CheckResult( "01" ,"公民身份号码与姓名一致，但不存在照片" ),
    new CheckResult( "02" ,"公民身份号码存在，但与姓名不匹配" ),
    new CheckResult( "03" ,"公民身份号码不存在" ),
    new CheckResult( "04" ,"其他错误" ),
    new CheckResult( "05" ,"输入的参数错误" ),
    new CheckResult( "06" ,"认证码错误" ),
    new CheckResult( "07" ,"通讯错误或未处理" )
  };

    //查询核查结果代码
    public string GetResultCode(string name)
    {
        CheckResult cr = new CheckResult("", "");
        for (int i = 0; i < CR.Length; i++)
        {
            cr = CR[i];
            if (cr.name.Equals(name))
            {
                return CR[i].code;
            }
        }

        return "";
    }
    public class CheckResult
    {
        public string code;
        public string name;
        public CheckResult(String cod, String nam)
        {
            code = cod;
            name = nam;
        }
    }

    public Service()
    {
    }

    private bool GetPic(string pictname, string cook, out byte[] output)
    {
        string resultpost;
        resultpost = Server.MapPath("~/App_Data/" + pictname);

        try
        {//通过post调用服务器，获得核查照片
            string url = "http://" + serverip + "/idquery/idimage/" + pictname;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Headers.Add("Cookie", cook);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                MemoryStream ms = new MemoryStream();
                response.GetResponseStream().CopyTo(ms);
                output = ms.ToArray();
                //记录照片到服务器目录                
                if (File.Exists(resultpost)) File.Delete(resultpost);
                FileStream FS = new FileStream(resultpost, FileMode.Create);
                FS.Write(output, 0, output.Length);
                FS.Close();
                return true;
            }
        }

        catch
        {
            output = new byte[0];
            return false;
        }
    }

    #region 结果解析
    public struct CheckInfo
    {
        public string cResult;
        public string cardId;
        public string name;
        public string cinsit;
        public byte[] pic;

    }

    public CheckInfo PaseResult(string instr, string cook)//解析核查结果
    {
        int startpos;
        int endpos;
        int endpos1;

        CheckInfo cInfo;
        cInfo = new CheckInfo();
        string picname = "";

        //处理核查结果
        int pa = instr.IndexOf("核查结果", 0);
        if (pa > 0)
        {
            startpos = instr.IndexOf("<td>", pa);
            endpos1 = instr.IndexOf("\n", startpos);
            endpos = instr.IndexOf("<", endpos1);
            cInfo.cResult = instr.Substring(endpos1, endpos - endpos1).Trim();

            //处理照片
            pa = instr.IndexOf("src=", endpos);
            startpos = instr.IndexOf(" ", pa);
            picname = instr.Substring(pa + 4, startpos - pa - 4).Trim('"', '\'');
            if (!GetPic(picname, cook, out cInfo.pic))
                return cInfo;

            //处理姓名
            pa = instr.IndexOf("姓名", startpos);
            endpos = instr.IndexOf("<td", pa);
            pa = instr.IndexOf(">", endpos);
            endpos1 = instr.IndexOf("<input", pa);
            cInfo.name = instr.Substring(pa + 1, endpos1 - pa - 1).Trim();

            //处理签发机关
            pa = instr.IndexOf("签发机关", endpos1);
            endpos = instr.IndexOf("<td", pa);
            endpos1 = instr.IndexOf(">", endpos);
            pa = instr.IndexOf("<", endpos1);
            cInfo.cinsit = instr.Substring(endpos1 + 1, pa - endpos1 - 1).Trim();

            //处理身份证号
            pa = instr.IndexOf("身份证号码", pa);
            endpos = instr.IndexOf("<td", pa);
            pa = instr.IndexOf(">", endpos);
            startpos = instr.IndexOf("<input", endpos);
            cInfo.cardId = instr.Substring(pa + 1, startpos - pa - 1).Trim();

            return cInfo;
        }
        else
            return cInfo;
    }
    #endregion

    #region login_functions
    public string LoginPage()
    {
        string res;
        string url = "http://" + serverip + "/idquery/";
        m_req = (HttpWebRequest)WebRequest.Create(url);
        m_resp = (HttpWebResponse)m_req.GetResponse();
        Stream str = m_resp.GetResponseStream();
        Encoding enc = Encoding.GetEncoding("GB2312");
        StreamReader sr = new StreamReader(str, enc);
        m_resp.Close();
        for (int i = 0; i < m_resp.Headers.Count; i++)
        {
            if (m_resp.Headers.AllKeys[i].Equals("Set-Cookie"))
            {
                key0 = m_resp.Headers.AllKeys[i];
                value0 = m_resp.Headers.Get(i);

                res = value0.Substring(0, 75);//从URL页得到Cookie值

                return res;
            }
        }
        return null;
    }

    public bool LOGIN(string InstituID, string cook)
    {
        string url = " http://" + serverip + "/idquery/LoginAction.do?op=login";//服务器地址URL
         string postData = "BranchCode=" + InstituID
              + "&BizChType=01&Submit=%E7%A1%AE%E5%AE%9A";

        Encoding postEncode = Encoding.GetEncoding("gb2312");
        byte[] postBytes = Encoding.ASCII.GetBytes(postData);

        m_req2 = (HttpWebRequest)WebRequest.Create(url);

        m_req2.Headers = new WebHeaderCollection();
        m_req2.Method = "POST";
        m_req2.Headers.Add("Cookie", cook);
        m_req2.ContentType = "application/x-www-form-urlencoded;charset=gb2312";//“application/x-www-form-urlencoded”表示内容类型
        m_req2.ContentLength = postBytes.Length;


        using (Stream newStream = m_req2.GetRequestStream())
        {
            //将postData写入Stream   
            newStream.Write(postBytes, 0, postBytes.Length);
        }

        using (m_resp = (HttpWebResponse)m_req2.GetResponse())//接受服务器返回
        {
            Stream str;
            Encoding enc;
            StreamReader SR;
            String returninfo;

            str = m_resp.GetResponseStream();//得到请求页返回值
            enc = Encoding.GetEncoding("GB2312");
            SR = new StreamReader(str, enc);
            returninfo = SR.ReadToEnd();
            int pa = returninfo.IndexOf("错误提示");
            if (pa >= 0)
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    #region 核查函数
    public void CHECK(string instituid, string chkname, string chkcardno, string cook, out string result)
    {//核查
        Encoding UNICODE = Encoding.Unicode;
        Encoding GB = Encoding.GetEncoding(936);
        Byte[] bytes;
        Byte[] returnBytes;
        bytes = UNICODE.GetBytes(chkname);
        returnBytes = Encoding.Convert(UNICODE, GB, bytes);
        string chkName = "";
        string chkCardNO = "";
        if (chkname.Length > 0)
        {
            for (int i = 0; i < returnBytes.Length; i++)
            {
                if (returnBytes[i] != 32)
                {
                    chkName = chkName + String.Format("%{0:X}", returnBytes[i]);
                }
            }
        }
        if (chkcardno.Length > 0)
        {
            chkCardNO = "";
            for (int i = 0; i < chkcardno.Length; i++)
            {
                if (chkcardno[i] != 32)
                {
                    chkCardNO = chkCardNO + chkcardno.Substring(i, 1);
                }
            }

        }
        string url2 = " http://" + serverip + "/idquery/TuxSingleCheckAction.do?op=select";//服务器地址URL
        string postdata = "PlatType=02&HavePhoto=1&ID1=" + chkCardNO + "&Name1=" + chkName + "&ID2=&Name2=&ID3=&Name3=&ID4=&Name4=&ID5=&Name5=";
        Encoding postEncode = Encoding.GetEncoding("gb2312");
        byte[] postbytes = Encoding.ASCII.GetBytes(postdata);

        m_req2 = (HttpWebRequest)WebRequest.Create(url2);
        m_req2.Headers = new WebHeaderCollection();
        m_req2.Method = "POST";
        m_req2.Headers.Add("Cookie", cook);
        m_req2.ContentType = "application/x-www-form-urlencoded;charset=gb2312";//“application/x-www-form-urlencoded”表示内容类型
        m_req2.ContentLength = postbytes.Length;
        using (Stream newStream = m_req2.GetRequestStream())
        {
            //将postData写入Stream  
            newStream.Write(postbytes, 0, postbytes.Length);
        }

        using (m_resp = (HttpWebResponse)m_req2.GetResponse())//接受服务器返回
        {
            Stream str;
            Encoding enc;
            StreamReader SR;
            str = m_resp.GetResponseStream();//读取返回结果
            enc = Encoding.GetEncoding("GB2312");
            SR = new StreamReader(str, enc);

            result = SR.ReadToEnd();
        }
    }

    public object[] CheckCardInfo(string url, string cook)
    {
        string strXML = "";
        object[] oResult = new object[2];
        StringBuilder strHTML = new StringBuilder();
        CheckInfo cInfo;
        cInfo = new CheckInfo();
        try
        {
            System.Net.HttpWebRequest objRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            objRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; Maxthon; .NET CLR 1.1.4322; .NET CLR 2.0.50727; Alexa Toolbar)";
            objRequest.ContentType = "application/x-www-form-urlencoded";
            HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
            StreamReader objReader = new StreamReader(objResponse.GetResponseStream(), Encoding.Default);
            strXML = objReader.ReadToEnd();

            MemoryStream xmlStream = new MemoryStream();
            XmlTextWriter Writer = new XmlTextWriter(xmlStream, Encoding.Default);
            Writer.WriteStartDocument();
            Writer.WriteElementString("cResult", cInfo.cResult);
            Writer.WriteElementString("cName", cInfo.name);
            Writer.WriteElementString("cID", cInfo.cardId);
            Writer.WriteElementString("cinsit", cInfo.cinsit);
            Writer.WriteElementString("cPic", System.Text.Encoding.Default.GetString(cInfo.pic));
            Writer.WriteEndDocument();
            Writer.Flush();
            xmlStream.Position = 0;
            Writer.Close();
            strXML = System.Text.Encoding.Default.GetString(xmlStream.GetBuffer());
            oResult[0] = strXML;
            oResult[1] = cInfo;
            return oResult;
        }

        catch (Exception ex)
        {
            strXML = "";
        }
        return oResult;
    }


    public static string PostHtml(string postData, Encoding enc)
    {
        string retHtml = "";
        try
        {
            System.Net.HttpWebRequest objRequest = (HttpWebRequest)HttpWebRequest.Create(postData);
            objRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; Maxthon; .NET CLR 1.1.4322; .NET CLR 2.0.50727; Alexa Toolbar)";
            objRequest.ContentType = "application/x-www-form-urlencoded";
            HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
            StreamReader objReader = new StreamReader(objResponse.GetResponseStream(), enc);
            retHtml = objReader.ReadToEnd();
            objReader.Close();
            objResponse.Close();
        }

        catch (Exception ex)
        {
            retHtml = "";
        }
        return retHtml;
    }
    #endregion

    #region web方法
    [WebMethod(EnableSession = true)]
    public string HelloWorld()
    {
        return "Hello World";
    }

    //设备登陆
    [WebMethod(EnableSession = true)]
    public bool DeviceLogin(string SamID, string OpName, string OpPwd, string InstituID)
    {
        Login lOpLog = new Login();

        ServiceBase sbase = new ServiceBase();

        DataControl dataNeed = new DataControl();
        //判断SamID是否为空
        if (SamID.Trim().Length == 0)
            return false;
        if (!DataControl.IniSystem())
            return false;
        string rsSam = DataControl.CheckDeviceRight(SamID);
        if (rsSam.Length <= 0)
        {
            lOpLog.IPADDRESS = sbase.RemoteIPAddr;
            lOpLog.MACADDRESS = sbase.RemoteMacAddr;
            lOpLog.OPERATEDATE = DataControl.GetServerDateTime().ToString();
            lOpLog.OPERATETYPE = "终端登陆";
            lOpLog.OPERATOR = OpName;
            lOpLog.ORGANIID = InstituID;
            lOpLog.REMARK = "登录失败，非法用户";
            dataNeed.WriteLogin(lOpLog);
            return false;
        }
        //判断注册卡权限是否为空
        string rsInsti = DataControl.CheckInstituRight(InstituID);
        if (rsInsti.Length <= 0)
        {
            lOpLog.IPADDRESS = sbase.RemoteIPAddr;
            lOpLog.MACADDRESS = sbase.RemoteMacAddr;
            lOpLog.OPERATEDATE = DataControl.GetServerDateTime().ToString();
            lOpLog.OPERATETYPE = "终端登陆";
            lOpLog.OPERATOR = OpName;
            lOpLog.ORGANIID = InstituID;
            lOpLog.REMARK = "登录失败，非法用户";
            dataNeed.WriteLogin(lOpLog);
            return false;
        }
        //初始化服务器参数
        string[] strGetServerPara = dataNeed.GetServerPara();
        serverip = strGetServerPara[1];
        serverport = strGetServerPara[3];
        serverpara = strGetServerPara[2];

        string loginpage =LoginPage();
        string loginpara = "BranchCode=" + InstituID + ";" + loginpage;

        if (!LOGIN(InstituID, loginpara))
        {
            lOpLog.IPADDRESS = sbase.RemoteIPAddr;
            lOpLog.MACADDRESS = sbase.RemoteMacAddr;
            lOpLog.OPERATEDATE = DataControl.GetServerDateTime().ToString();
            lOpLog.OPERATETYPE = "终端登陆";
            lOpLog.OPERATOR = OpName;
            lOpLog.ORGANIID = InstituID;
            lOpLog.REMARK = "登录失败";
            dataNeed.WriteLogin(lOpLog);


            return false;
        }
        
        //保存设置,以SAMID为KEY进行保存
        Session.Add(SamID, loginpara);
        sbase.SClientID = SamID;
        sbase.SInstituID = InstituID;
        sbase.SOpName = OpName;

        DataControl.DSConn.Dispose();

        return true;
    }

    //单笔核查
    [WebMethod(EnableSession = true)]
    public XmlDataDocument SingleCheck(string SamID, string OpName, string InstituID
        , string CheckDate, string CheckTime, string CheckName, string CheckCardID)
    {
        XmlDataDocument oResult = new XmlDataDocument();
        string result = "";
        CheckInfo cInfo;
        cInfo = new CheckInfo();

        ServiceBase sbase = new ServiceBase();

        //中心访问核查
        DataControl dataNeed = new DataControl();

        string cook = (string)Session[SamID];
        DataControl.IniSystem();
        string[] strGetServerPara = dataNeed.GetServerPara();
        MemoryStream xmlStream = new MemoryStream();
        XmlTextWriter Writer = new XmlTextWriter(xmlStream, Encoding.Default);

        serverip = strGetServerPara[1];
        serverport = strGetServerPara[3];
        serverpara = strGetServerPara[2];



        CHECK(InstituID,CheckName, CheckCardID, cook, out result);
        cInfo = PaseResult(result, cook);

        Writer.WriteStartDocument();
        Writer.WriteStartElement("CheckInfo");
        Writer.WriteElementString("核查结果", cInfo.cResult);
        Writer.WriteElementString("姓名", cInfo.name);
        Writer.WriteElementString("身份证号", cInfo.cardId);
        Writer.WriteElementString("签发机关", cInfo.cinsit);
        Writer.WriteElementString("照片", Convert.ToBase64String(cInfo.pic));
        Writer.WriteEndDocument();
        Writer.Flush();
        xmlStream.Position = 0;
        Writer.Close();
        result = System.Text.Encoding.Default.GetString(xmlStream.ToArray()).TrimStart('\uFEFF');


        oResult.LoadXml(result);


        SingleResult sResult = new SingleResult();
        Login lOpLog = new Login();
        sResult.CHECKID = SamID;
        sResult.CHECKINISTI = InstituID;
        sResult.CHECKINSTI = cInfo.cinsit;

       
        sResult.CHECKNAME = cInfo.name;
        sResult.CHECKOPERATOR = OpName;
        sResult.CHECKRESULT = cInfo.cResult;
        sResult.CHECKTIME = CheckTime;
        sResult.CHECKDATE = CheckDate;
        sResult.CHECKTYPE = "单笔核查";
        sResult.CHECKCARDID = cInfo.cardId;
        sResult.CHECKRESULTID = GetResultCode(cInfo.cResult);

        sResult.pic = new byte[cInfo.pic.Length];
        cInfo.pic.CopyTo(sResult.pic, 0);
        dataNeed.WriteSingleResult(sResult);


        //将信息进入数据库
        lOpLog.IPADDRESS = sbase.RemoteIPAddr;
        lOpLog.MACADDRESS = sbase.RemoteMacAddr;
        lOpLog.OPERATEDATE = CheckDate;
        lOpLog.OPERATETYPE = "单笔核查";
        lOpLog.OPERATOR = OpName;
        lOpLog.ORGANIID = InstituID;
        lOpLog.REMARK = "核查成功";
        dataNeed.WriteLogin(lOpLog);

        return oResult;
    }

    //批量核查保存表头信息
    [WebMethod(EnableSession = true)]
    public bool BatchCheckHead(string BatchID, string OpName, string InstituID, string AreaID, string RecordCount)
    {
        if (!DataControl.IniSystem())
            return false;

        string strSQL;


        strSQL = "INSERT INTO T_BATCHCHECK (BATCHID, BATCHNAME, OPERATOR, INSTI,BATCHCOUNT) "
            + "VALUES (:BatchID,:AreaID,:OpName,:InstituID,"
             + ":RecordCount)";
        DataControl.ExecuteSQL(strSQL, DataControl.SQLParam("BatchID", BatchID), DataControl.SQLParam("AreaID", AreaID)
            , DataControl.SQLParam("OpName", OpName), DataControl.SQLParam("InstituID", InstituID)
            , DataControl.SQLParam("RecordCount", RecordCount));
        DataControl.DSConn.Dispose();

        return true;
    }

    //批量核查处理
    [WebMethod(EnableSession = true)]
    public XmlDataDocument BatchCheck(string BatchID, string OpName, string InstituID
        , string CheckDate, string CheckTime, string CheckName, string CheckCardID,string framid,string framname)
    {

        XmlDataDocument oResult = new XmlDataDocument();
        string result = "";
        string CheckResultID = "";
        CheckInfo cInfo;
        cInfo = new CheckInfo();

        ServiceBase sbase = new ServiceBase();

        //中心访问核查

        DataControl dataNeed = new DataControl();

        string cook = (string)Session[sbase.SClientID];
        DataControl.IniSystem();
        string[] strGetServerPara = dataNeed.GetServerPara();
        MemoryStream xmlStream = new MemoryStream();
        XmlTextWriter Writer = new XmlTextWriter(xmlStream, Encoding.Default);

        serverip = strGetServerPara[1];
        serverport = strGetServerPara[3];
        serverpara = strGetServerPara[2];

        //取得核查请求信息
        CHECK(InstituID,CheckName, CheckCardID, cook, out result);
        //解析核查结果
        cInfo = PaseResult(result, cook);
        Writer.WriteStartDocument();
        Writer.WriteStartElement("CheckInfo");
        Writer.WriteElementString("核查结果", cInfo.cResult);
        Writer.WriteElementString("姓名", cInfo.name);
        Writer.WriteElementString("身份证号", cInfo.cardId);
        Writer.WriteElementString("签发机关", cInfo.cinsit);
        Writer.WriteElementString("照片", Convert.ToBase64String(cInfo.pic));
        CheckResultID = GetResultCode(cInfo.cResult);
            Writer.WriteEndDocument();
            Writer.Flush();
            xmlStream.Position = 0;
            Writer.Close();
            result = System.Text.Encoding.Default.GetString(xmlStream.ToArray()).TrimStart('\uFEFF');

            oResult.LoadXml(result);
         
            SingleResult sResult = new SingleResult();
            Login lOpLog = new Login();

            dataNeed.WriteBatchCheckInfo(BatchID, framid, framname, CheckName, CheckCardID, cInfo.cinsit, cInfo.pic, CheckResultID, cInfo.cResult);           
            DataControl.IniSystem();

            //将信息进入数据库
            lOpLog.IPADDRESS = sbase.RemoteIPAddr;
            lOpLog.MACADDRESS = sbase.RemoteMacAddr;
            lOpLog.OPERATEDATE = CheckDate;
            lOpLog.OPERATETYPE = "批量核查";
            lOpLog.OPERATOR = OpName;
            lOpLog.ORGANIID = InstituID;
            lOpLog.REMARK = "核查成功";
            dataNeed.WriteLogin(lOpLog);
        

        return oResult;
    }
    #region 经办人行政许可接口
    //经办人行政许可接口
    [WebMethod(EnableSession = true)]
    public bool BatchSend(string IdenName, string IdenCardID, string IdenNation
       ,string IdenSex,string IdenBirthDate,string IdenAddress,string IdenOffice,
        string IdenVialDate,string IdenNewAddress,byte[] IdenPublic)
    {

        if (!DataControl.IniSystem())
            return false;

        string strSQL;


        strSQL = "INSERT INTO T_IDENAUTH ( IDENNAME, IDENCARDID, IDENNATION, IDENSEX, IDENBIRTHDATE,IDENADDRESS,IDENOFFICE,IDENVIALDATE,IDENNEWADDRESS,IDENPUBLIC) "
            + "VALUES (:IdenName,:IdenCardID,:IdenNation,:IdenSex,"
             + ":IdenBirthDate,:IdenAddress,:IdenOffice,:IdenVialDate"
             + ",:IdenNewAddress,:IdenPublic)";
        DataControl.ExecuteSQL(strSQL, DataControl.SQLParam("IdenName", IdenName), DataControl.SQLParam("IdenCardID", IdenCardID)
            , DataControl.SQLParam("IdenNation", IdenNation), DataControl.SQLParam("IdenSex", IdenSex)
            , DataControl.SQLParam("IdenBirthDate", IdenBirthDate), DataControl.SQLParam("IdenAddress", IdenAddress)
            , DataControl.SQLParam("IdenOffice", IdenOffice), DataControl.SQLParam("IdenVialDate", IdenVialDate)
            , DataControl.SQLParam("IdenNewAddress", IdenNewAddress), DataControl.SQLParam("IdenPublic", IdenPublic));
        DataControl.DSConn.Dispose();

        return true;
    }
    #endregion
    #endregion
}
