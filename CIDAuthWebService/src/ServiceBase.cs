using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Runtime.InteropServices;
using System.Text;
using IxteLix.BusinessFacade;

/// <summary>
/// Summary description for ServiceBase
/// </summary>
public class ServiceBase : System.Web.Services.WebService
{
    [DllImport("Ws2_32.dll")]
    private static extern Int32 inet_addr(string ip);

    [DllImport("Iphlpapi.dll")]
    private static extern Int32 SendARP(Int32 dest, Int32 host, ref Int32 mac, ref Int32 length);

    public ServiceBase()
    {
    }

    /// <summary>
    /// IP地址
    /// </summary>
    public string RemoteIPAddr
    {
        get
        {
            string strIP = HttpContext.Current.Request.UserHostAddress;
            return ConvertIpAddr(strIP);
        }

    }

    /// <summary>
    /// Mac地址
    /// </summary>
    public string RemoteMacAddr
    {
        get
        {
            string strIP = HttpContext.Current.Request.UserHostAddress;
            return GetMACFromIP(strIP);
        }
    }

    //写操作日志
    public void WriteOpLog(string sysUser, string opTarget, string opType, string opDesc,
        DateTime opDateTime, string opResult, string opIp, string sOpMac)
    {
        SysRight_BF.WriteSysOpLog(sysUser, opTarget, opType, opDesc, opDateTime, opResult, opIp, sOpMac);
    }

    public string ReplaceValue(string Value)
    {
        return Value;
    }

    /// <summary>
    /// 把IP (192.168.1.1)地址转化IP --(192.168.001.001)
    /// </summary>
    /// <param name="ipAddr"></param>
    /// <returns></returns>
    private string ConvertIpAddr(string ipAddr)
    {
        string[] strAddr = ipAddr.Split('.');
        string temp = "";
        for (int i = 0; i < strAddr.Length; i++)
        {
            // Parts already three or more characters long stay as they are. An IPv6 address
            // contains no dots, so it comes back unchanged.
            strAddr[i] = strAddr[i].PadLeft(3, '0');
            temp = temp + strAddr[i] + ".";
        }
        return temp.Substring(0, temp.Length - 1);
    }



    private string GetMACFromIP(string A_strIP)
    {
        string MAC = "Unknown";        //返回MAC地址字符串
        string ipPattern = @"^\d+\.\d+\.\d+\.\d+$";
        System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(ipPattern);
        // Only dotted IPv4 text is looked up. Anything else, IPv6 included, returns "Unknown"
        // without calling SendARP.
        if (!r.IsMatch(A_strIP))        //判断输入的IP格式是否正确
        {
            return MAC;
        }

        Int32 ldest = inet_addr(A_strIP);        //目的ip地址

        // Two Int32 values give eight bytes of buffer, enough for the six-byte address that
        // SendARP writes starting at macAddr[0].
        Int32[] macAddr = new Int32[2];
        Int32 macLen = 6;
        // SendARP returns 0 on success and any other code on failure. In both failure cases the
        // method returns "Unknown".
        Int32 shr = SendARP(ldest, 0, ref macAddr[0], ref macLen);        //调用ipHelp类库中的功能,获取mac地址
        if (shr != 0)        //判断获取是否成功
        {
            return MAC;
        }

        byte[] macBytes = new byte[8];
        // The bytes are taken from the two integers lowest byte first, so they come out in the
        // order they were stored.
        macBytes[5] = (byte)(macAddr[1] >> 8);
        macBytes[4] = (byte)macAddr[1];
        macBytes[3] = (byte)(macAddr[0] >> 24);
        macBytes[2] = (byte)(macAddr[0] >> 16);
        macBytes[1] = (byte)(macAddr[0] >> 8);
        macBytes[0] = (byte)macAddr[0];
        System.Text.StringBuilder sb = new StringBuilder();
        for (int i = 0; i < 6; i++)        //将获取的Mac地址转化成字符串类型返回
        {
            // Six bytes give twelve upper-case hex digits with no separators, for example
            // "001A2B3C4D5E".
            sb.Append(macBytes[i].ToString("X2"));
        }
        return sb.ToString();
    }

    #region 基类WebService中的自定义属性/方法


    /// <summary>
    /// 会话唯一ID
    /// </summary>
    [WebMethod(EnableSession = true)]
    private String getClientID()
    {
        // The cast returns null when no value has been stored for this session yet.
        return (String)Session["ClientID"];
    }

    [WebMethod(EnableSession = true)]
    private void setClientID(String value)
    {
        Session["ClientID"] = value;
    }

    public string SClientID
    {
        get { return getClientID(); }
        set { setClientID(value); }
    }

    public string SOpName
    {
        get { return (string)Session["OpName"]; }
        set { Session["OpName"] = value; }
    }

    public string SInstituID
    {
        get { return (string)Session["SInstituID"]; }
        set { Session["SInstituID"] = value; }
    }

    /// <summary>
    /// 授权码
    /// </summary>
    [WebMethod(EnableSession = true)]
    private String getLogin()
    {
        return (String)Session["Login"];
    }

    [WebMethod(EnableSession = true)]
    private void setLogin(String value)
    {
        Session["Login"] = value;
    }

    /// <summary>
    /// 授权码
    /// </summary>
    public string Login
    {
        get { return getLogin(); }
        set { setLogin(value); }
    }

    #endregion

}
