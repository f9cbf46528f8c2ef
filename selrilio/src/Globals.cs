using System;
using System.Data.SqlServerCe;

namespace selrilio
{
    /// <summary>
    /// The terminal's settings and state, shared by the forms. Program.Main fills the settings
    /// from HKLM\Drivers\BuiltIn\Touch when that key exists; these defaults let it start without.
    /// </summary>
    public static class Globals
    {
        public static string DatabaseFileName = "\\Flash Disk\\sfcxdb.sdf";
        public static SqlCeConnection gl_conn;
        public static int gl_ConflictMode = 0;
        public static string gl_ver = "1.0";

        // 注册表中的设置
        public static int gl_chksave = 1;
        public static int gl_savecount = 100;
        public static int gl_ReadCardBeep = 0;
        public static int gl_InputNewAddr = 0;
        public static int gl_InputIDInfo = 0;
        public static int gl_SelectBusiness = 1;
        public static int gl_PoliceCut = 0;
        public static int gl_PoliceCount = 0;
        public static int gl_AutoChkPrint = 0;
        public static int gl_autologouttotaltimeout = 0;
        public static int gl_autologoutcounttimeout = 0;
        public static string gl_NodeSvrAddr = "";
        public static string gl_updatehttpaddr = "";
        public static string gl_autoupdatetime = "18:00:01";
        public static string gl_UpdateDate = DateTime.Parse("2008-09-14").ToLongDateString();
        public static string gl_PrtCorpTitle = "示例银行第二代居民身份证信息打印";

        // 读卡器
        public static byte gl_readerport = 2;
        public static string gl_readerport_net = "";
        public static uint gl_readerled = 0;
        public static string gl_samnumber = "";

        // 登录用户
        public static string gl_usercode = "";
        public static string gl_usercname = "";
        public static string gl_userpwd = "";
        public static string gl_orgcode = "";

        // 核查与记录
        public static int gl_BusinessCode = 0;
        public static int gl_WindowResult = 0;
        public static int gl_LocalSequenceno = 0;
        public static int gl_currsavecount = 0;
        public static string gl_chkresult = "";
        public static string gl_resultcode = "";
        public static string gl_NewAddress = "";
        public static string gl_nodesequenceno = "";
        public static string gl_sequenceno = "";
        public static string gl_querydate = "";
        public static string gl_querydatetime = "";
        public static string gl_cardno = "";

        // 打印服务器
        public static string prtserverip = "";
        public static int prtserverport = 9080;
    }
}
