using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The web service as a client calls it: CIDAuthWebService/start.sh serves a copy of the application
    /// (web.config, the .asmx files, bin/) through nginx and fastcgi-mono-server4 with the centre
    /// stand-in, all on free ports; the tests post SOAP requests and read the Oracle stand-in's file.
    /// </summary>
    public sealed class WebServiceHost : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
        public readonly string App = Path.Combine(Path.GetTempPath(), "websvc-" + Guid.NewGuid().ToString("N"));
        public readonly int Port = TestEnv.FreePort();
        readonly Process proc;

        public WebServiceHost()
        {
            Directory.CreateDirectory(App);
            foreach (string f in new[] { "web.config", "Service.asmx", "WebService.asmx", "bin" })
                Process.Start("ln", "-s \"" + Path.Combine(Root, "CIDAuthWebService", f) + "\" \"" + App + "\"").WaitForExit();
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(Root, "CIDAuthWebService", "start.sh") + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            psi.EnvironmentVariables["APP_DIR"] = App;
            psi.EnvironmentVariables["HTTP_PORT"] = Port.ToString();
            psi.EnvironmentVariables["FCGI_PORT"] = TestEnv.FreePort().ToString();
            psi.EnvironmentVariables["CENTER_PORT"] = TestEnv.FreePort().ToString();
            proc = Process.Start(psi);
            proc.OutputDataReceived += (s, e) => { };
            proc.ErrorDataReceived += (s, e) => { };
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            DateTime until = DateTime.Now.AddSeconds(90);
            while (true)
            {
                try
                {
                    Call("WebService.asmx", "HelloWorld", "", null);
                    break;
                }
                catch (Exception) when (DateTime.Now < until)
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        /// <summary>Posts a SOAP 1.1 request and returns the method's Result element.</summary>
        public XElement Call(string asmx, string method, string args, CookieContainer session)
        {
            XNamespace tns = "http://tempuri.org/";
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + "/" + asmx);
            req.Method = "POST";
            req.ContentType = "text/xml; charset=utf-8";
            req.Headers["SOAPAction"] = "\"http://tempuri.org/" + method + "\"";
            req.CookieContainer = session;
            req.Timeout = 60000;
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
                + method + " xmlns=\"http://tempuri.org/\">" + args + "</" + method + "></soap:Body></soap:Envelope>");
            using (Stream s = req.GetRequestStream())
                s.Write(body, 0, body.Length);
            using (WebResponse resp = req.GetResponse())
                return XDocument.Load(resp.GetResponseStream()).Descendants(tns + (method + "Result")).Single();
        }

        public object[][] Query(string sql)
        {
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(App, "App_Data", "orcl.db")))
            {
                c.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, c))
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    var rows = new System.Collections.Generic.List<object[]>();
                    while (r.Read())
                    {
                        object[] row = new object[r.FieldCount];
                        r.GetValues(row);
                        rows.Add(row);
                    }
                    return rows.ToArray();
                }
            }
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + proc.Id).WaitForExit();
            proc.WaitForExit(20000);
            Directory.Delete(App, true);
        }
    }

    public class WebServiceTests : IClassFixture<WebServiceHost>
    {
        const string Sam = "12345678901234567890", Org = "0001";
        readonly WebServiceHost host;

        public WebServiceTests(WebServiceHost host)
        {
            this.host = host;
        }

        static string Login(string sam, string org)
        {
            return "<SamID>" + sam + "</SamID><OpName>op1</OpName><OpPwd>pw</OpPwd><InstituID>" + org + "</InstituID>";
        }

        static string Check(string first, string time, string name, string id)
        {
            return first + "<OpName>op1</OpName><InstituID>" + Org + "</InstituID><CheckDate>20261218</CheckDate><CheckTime>" + time
                + "</CheckTime><CheckName>" + name + "</CheckName><CheckCardID>" + id + "</CheckCardID>";
        }

        static byte[] Photo(string id)
        {
            return File.ReadAllBytes(Path.Combine(WebServiceHost.Root, "stubs", "center", "data", "p" + id + ".jpg"));
        }

        static void AssertCheckXml(XElement result, string name, string id, string office)
        {
            XElement info = result.Element("CheckInfo");
            Assert.Equal("公民身份号码与姓名一致，且存在照片", (string)info.Element("核查结果"));
            Assert.Equal(name, (string)info.Element("姓名"));
            Assert.Equal(id, (string)info.Element("身份证号"));
            Assert.Equal(office, (string)info.Element("签发机关"));
            Assert.Equal(Photo(id), Convert.FromBase64String((string)info.Element("照片")));
        }

        [Fact]
        public void W1_HelloWorld()
        {
            Assert.Equal("Hello World", host.Call("Service.asmx", "HelloWorld", "", null).Value);
            Assert.Equal("Hello World", host.Call("WebService.asmx", "HelloWorld", "", null).Value);
        }

        [Fact]
        public void W2_DeviceLogin()
        {
            int logs = host.Query("SELECT * FROM T_OPERATELOG").Length;
            Assert.Equal("true", host.Call("Service.asmx", "DeviceLogin", Login(Sam, Org), new CookieContainer()).Value);
            Assert.Equal(logs, host.Query("SELECT * FROM T_OPERATELOG").Length);

            // Refused: unknown device, unknown organisation, a branch the centre refuses; each logged
            // at the database's SYSDATE.
            host.Query("DROP VIEW DUAL; CREATE VIEW DUAL AS SELECT '2001-02-03 04:05:06' AS SYSDATE;"
                + "INSERT OR IGNORE INTO T_ORGANIZATION VALUES ('0003', 'not a centre branch')");
            try
            {
                Assert.Equal("false", host.Call("Service.asmx", "DeviceLogin", Login("UNKNOWN-SAM", Org), new CookieContainer()).Value);
                Assert.Equal("false", host.Call("Service.asmx", "DeviceLogin", Login(Sam, "9999"), new CookieContainer()).Value);
                Assert.Equal("false", host.Call("Service.asmx", "DeviceLogin", Login(Sam, "0003"), new CookieContainer()).Value);
            }
            finally
            {
                host.Query("DROP VIEW DUAL; CREATE VIEW DUAL AS SELECT datetime('now', 'localtime') AS SYSDATE");
            }
            object[][] rows = host.Query("SELECT * FROM T_OPERATELOG WHERE OPERATEDATE LIKE '%2001%' ORDER BY ORGANIID");
            Assert.Equal(3, rows.Length);
            Assert.Equal(new object[] { DBNull.Value, Org, "op1", new DateTime(2001, 2, 3, 4, 5, 6).ToString(), "终端登陆" }, rows[0].Take(5));
            Assert.Equal(new[] { "0003", "9999" }, rows.Skip(1).Select(r => (string)r[1]));
            Assert.Equal("127.000.000.001", rows[0][6]);
        }

        [Fact]
        public void W3_SingleCheck()
        {
            CookieContainer session = new CookieContainer();
            Assert.Equal("true", host.Call("Service.asmx", "DeviceLogin", Login(Sam, Org), session).Value);
            XElement result = host.Call("Service.asmx", "SingleCheck", Check("<SamID>" + Sam + "</SamID>", "W3", "张三", "110101198001010010"), session);
            AssertCheckXml(result, "张三", "110101198001010010", "北京市公安局东城分局");

            object[] row = host.Query("SELECT CHECKID, CHECKTYPE, CHECKNAME, CHECKCARDID, CHECKDATE, CHECKINISTI, CHECKRESULTID, CHECKRESULT, CHECKOPERATOR, CHECKINSTI, CHECKPICT FROM T_SINGLECHECK WHERE CHECKTIME = 'W3'").Single();
            Assert.Equal(new object[] { Sam, "单笔核查", "张三", "110101198001010010", "20261218", Org, "00", "公民身份号码与姓名一致，且存在照片", "op1", "北京市公安局东城分局" }, row.Take(10));
            Assert.Equal(Photo("110101198001010010"), row[10]);

            // A person the centre knows without a photo: answered and recorded with an empty photo.
            result = host.Call("Service.asmx", "SingleCheck", Check("<SamID>" + Sam + "</SamID>", "W3b", "李四", "110101199002020020"), session);
            Assert.Equal("公民身份号码与姓名一致，但不存在照片", (string)result.Element("CheckInfo").Element("核查结果"));
            Assert.Equal("", (string)result.Element("CheckInfo").Element("照片"));
            row = host.Query("SELECT CHECKRESULTID, CHECKPICT FROM T_SINGLECHECK WHERE CHECKTIME = 'W3b'").Single();
            Assert.Equal(new object[] { "01", new byte[0] }, row);
        }

        [Fact]
        public void W4_BatchCheckHead()
        {
            Assert.Equal("true", host.Call("Service.asmx", "BatchCheckHead", "<BatchID>W4</BatchID><OpName>op1</OpName><InstituID>" + Org
                + "</InstituID><AreaID>area1</AreaID><RecordCount>3</RecordCount>", null).Value);
            Assert.Equal(new object[] { "W4", "area1", "op1", Org, "3" }, host.Query("SELECT * FROM T_BATCHCHECK WHERE BATCHID = 'W4'").Single());
        }

        [Fact]
        public void W5_BatchCheck()
        {
            CookieContainer session = new CookieContainer();
            Assert.Equal("true", host.Call("Service.asmx", "DeviceLogin", Login(Sam, Org), session).Value);
            XElement result = host.Call("Service.asmx", "BatchCheck", Check("<BatchID>W5</BatchID>", "W5", "王芳", "350102198505050033")
                + "<framid>F01</framid><framname>farm1</framname>", session);
            AssertCheckXml(result, "王芳", "350102198505050033", "福州市公安局鼓楼分局");

            object[] row = host.Query("SELECT * FROM SUBT_BATCHCHECK WHERE IDENID = 'W5'").Single();
            Assert.Equal(new object[] { "W5", "F01", "farm1", "王芳", "350102198505050033", "福州市公安局鼓楼分局" }, row.Take(6));
            Assert.Equal(Photo("350102198505050033"), row[6]);
            Assert.Equal(new object[] { "00", "公民身份号码与姓名一致，且存在照片" }, row.Skip(7));
            Assert.Single(host.Query("SELECT * FROM T_OPERATELOG WHERE OPERATETYPE = '批量核查'"));
        }

        [Fact]
        public void W6_BatchSend()
        {
            byte[] pub = { 0, 1, 2, 0x27, 0xFF, 0 };
            Assert.Equal("true", host.Call("Service.asmx", "BatchSend", "<IdenName>张三</IdenName><IdenCardID>W6</IdenCardID><IdenNation>01</IdenNation>"
                + "<IdenSex>1</IdenSex><IdenBirthDate>19800101</IdenBirthDate><IdenAddress>北京市东城区示例大街1号</IdenAddress><IdenOffice>北京市公安局东城分局</IdenOffice>"
                + "<IdenVialDate>20300101</IdenVialDate><IdenNewAddress>新址</IdenNewAddress><IdenPublic>" + Convert.ToBase64String(pub) + "</IdenPublic>", null).Value);
            Assert.Equal(new object[] { "张三", "W6", "01", "1", "19800101", "北京市东城区示例大街1号", "北京市公安局东城分局", "20300101", "新址", pub },
                host.Query("SELECT * FROM T_IDENAUTH WHERE IDENCARDID = 'W6'").Single());
        }
    }
}
