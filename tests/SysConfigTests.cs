using IxteLix.SystemFramework;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class SysConfigTests
    {
        [Fact]
        public void B4_ConnStr_ReadReg_WriteRegValue()
        {
            Registry.LocalMachine.DeleteSubKeyTree("Software\\IxteLix", false);
            Assert.Equal("", SysConfig.GetConnStr());
            Assert.Equal("", SysConfig.ReadReg("Software\\IxteLixAbsent", "DB"));
            SysConfig.WriteRegValue("Software\\IxteLixAbsent", "DB", "X");
            Assert.Null(Registry.LocalMachine.OpenSubKey("Software\\IxteLixAbsent"));

            RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\IxteLix");
            key.SetValue("DB", "SQLSERVER");
            key.SetValue("SERVER", "127.0.0.1");
            key.SetValue("UID", "sa");
            key.SetValue("PWD", "pw");
            key.Close();
            Assert.Equal("database=CIDAuthDB;uid=sa;pwd=pw;server=127.0.0.1;Connect Timeout=5", SysConfig.GetConnStr());
            SysConfig.WriteRegValue("Software\\IxteLix\\", "DB", "access");
            Assert.Equal("access", SysConfig.ReadReg("Software\\IxteLix\\", "DB"));
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=127.0.0.1;Persist Security Info=False;User Id=sa;Jet OLEDB:Database Password=pw", SysConfig.GetConnStr());
        }
    }
}
