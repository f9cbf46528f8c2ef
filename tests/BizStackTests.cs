using System;
using System.Collections;
using System.Data;
using IxteLix.BusinessFacade;
using IxteLix.BusinessFacade.Tree;
using IxteLix.Common;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The business stack (IxteLixBusinessFacade, IxteLixDataAccess, IxteLixSystemFramework) on
    /// CIDAuthDB in PostgreSQL, as tests/run.sh sets it up from IxteLixDataAccess/db/cidauthdb.sql
    /// (user cidauth/cidauth).
    /// </summary>
    public class BizStackTests : IDisposable
    {
        // The path string SysConfig opens: Mono caches a key per path string.
        const string KeyPath = "Software\\IxteLix\\";

        public BizStackTests()
        {
            SetServer("127.0.0.1");
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath, false);
        }

        static void SetServer(string server)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath);
            key.SetValue("DB", "SQLSERVER");
            key.SetValue("SERVER", server);
            key.SetValue("UID", "cidauth");
            key.SetValue("PWD", "cidauth");
            key.Close();
        }

        [Fact]
        public void B1_SysRight_BF()
        {
            SysRight_BF bf = new SysRight_BF();
            Assert.True(bf.UserLogin("operator", "op123"));
            Assert.False(bf.UserLogin("operator", "admin"));
            Assert.False(bf.UserLogin("nobody", "op123"));
            Assert.Equal("操作员", bf.GetUserInfo("operator").Rows[0]["sUserName"]);
            Assert.True(bf.JudgeUserIsAdmin("Admin"));
            Assert.True(bf.JudgeUserIsAdmin("manager"));
            Assert.False(bf.JudgeUserIsAdmin("operator"));
            Assert.True(bf.CheckDeviceRight("05.01-20091118-0000001-4290937522"));
            Assert.False(bf.CheckDeviceRight("05.01-20091118-0000002-4290937522"));

            string obj = "B1 " + Guid.NewGuid();
            Assert.Equal(1, SysRight_BF.WriteSysOpLog("operator", obj, "1", "登录", new DateTime(2026, 1, 2, 3, 4, 5), "1", "127.0.0.1", "001122334455"));
            DataCtr dc = new DataCtr();
            string err = "";
            dc.AddParams("@o", obj);
            object when = dc.ExecCmdAndBackValue(IxteLix.SystemFramework.SysConfig.GetConnStr(), CommandType.Text,
                "select dtOpTime from tSysUserLog where sObject=@o and sLogName='operator' and sOpCode='1' and sOpMac='001122334455'", ref err);
            Assert.Equal("", err);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), when);
        }

        [Fact]
        public void B1_RightLists_KeepFirstId()
        {
            SysRight_BF bf = new SysRight_BF();
            // operator is in two roles: ",1,2," and ",4,"
            Assert.Equal(",1,2,4,", bf.GetUserModuleRight("operator"));
            Assert.True(bf.CheckUserModuleRight("operator", "1"));
            Assert.True(bf.CheckUserModuleRight("operator", "4"));
            Assert.False(bf.CheckUserModuleRight("operator", "3"));
            Assert.True(bf.CheckUserModuleRight("manager", "3"));
            Assert.Equal(",1,3,", bf.GetUserResourceRight("operator"));
        }

        [Fact]
        public void B1_DatabaseDown_RaisesDAException()
        {
            SetServer("127.0.0.1," + TestEnv.FreePort());
            ApplicationException ex = Assert.Throws<ApplicationException>(() => new SysRight_BF().UserLogin("operator", "op123"));
            Assert.StartsWith("根据用户登录名获取用户密码_DA_", ex.Message);
            Assert.NotEqual("根据用户登录名获取用户密码_DA_", ex.Message);
            Assert.Throws<ApplicationException>(() => new NavigateTree_BF().SelectSubModuleByModuleId("1", "admin"));
        }

        [Fact]
        public void B2_SubModules_And_TreeNodes()
        {
            NavigateTree_BF bf = new NavigateTree_BF();
            DataTable all = bf.SelectSubModuleByModuleId("1", "admin");
            Assert.Equal(new[] { "3", "2", "4" }, Rows(all, "iModuleId"));
            Assert.Equal(4, bf.SelectSubModuleByModuleId("", "manager").Rows.Count);
            DataTable mine = bf.SelectSubModuleByModuleId("1", "operator");
            Assert.Equal(new[] { "2", "4" }, Rows(mine, "iModuleId"));

            DataRow r = mine.Rows[1];
            Node node = new Node();
            node.NodeId = int.Parse(r["iModuleId"].ToString());
            node.NodeText = r["sModuleText"].ToString();
            node.NodeNavigate = r["sModuleNavigate"].ToString();
            node.NodeNavigateParam = r["sNavigateParam"].ToString();
            node.FillTreeDelegate = r["sFillTreeDelegate"].ToString();
            node.NodeData = "20260102";
            node.NodeState = "open";
            Node[] nodes = new TreeNodeConfig("operator").GetNodes(node);
            Assert.Single(nodes);
            Assert.NotSame(node, nodes[0]);
            Assert.Equal("日志查询", nodes[0].NodeText);
            Assert.Equal("id=20260102&state=open", nodes[0].NodeNavigateParam);
            // a placeholder of another name stays as written
            node.NodeNavigateParam = "page={pageNo}";
            Assert.Equal("page={pageNo}", new TreeNodeConfig("operator").GetNodes(node)[0].NodeNavigateParam);
        }

        [Fact]
        public void B3_DataGridFunc()
        {
            DataGridFunc f = new DataGridFunc();
            Assert.Equal("成功", f.FormatbAction(new ArrayList { "1" }));
            Assert.Equal("不成功", f.FormatbAction(new ArrayList { "0" }));
            Assert.Equal("2026-01-02 13:04:05", f.FormatDateTime(new ArrayList { new DateTime(2026, 1, 2, 13, 4, 5) }));
            Assert.Equal("", f.FormatDateTime(new ArrayList { "no date" }));
            Assert.Equal("核查", f.SysDicConvert(new ArrayList { "OpType", "3" }));
            Assert.Equal("", f.SysDicConvert(new ArrayList { "OpType", "9" }));
            Assert.Equal("POST", f.PolicyGetKeyword3Content(new ArrayList { "0001", "2" }));
            Assert.Equal("联络", f.PolicyGetKeyword3Content(new ArrayList { "2001", "3" }));
        }

        static string[] Rows(DataTable dt, string col)
        {
            string[] s = new string[dt.Rows.Count];
            for (int i = 0; i < s.Length; i++)
                s[i] = dt.Rows[i][col].ToString();
            return s;
        }
    }
}
