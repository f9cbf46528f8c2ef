using System;
using System.Data;
using IxteLix.BusinessFacade;
using Microsoft.Win32;

namespace BizStackExample
{
    /// <summary>
    /// Example of the business stack: logs a user in against CIDAuthDB (PostgreSQL on 127.0.0.1,
    /// user cidauth/cidauth as tests/run.sh sets it up), shows the user's rights and sub-modules,
    /// checks a device's SAM code, and writes the operation log.
    /// Usage: mono out/BizStackExample.exe USER PASSWORD [SAMCODE]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: BizStackExample USER PASSWORD [SAMCODE]");
                return 2;
            }
            RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\IxteLix\\");
            key.SetValue("DB", "SQLSERVER");
            key.SetValue("SERVER", "127.0.0.1");
            key.SetValue("UID", "cidauth");
            key.SetValue("PWD", "cidauth");
            key.Close();

            SysRight_BF bf = new SysRight_BF();
            bool ok = bf.UserLogin(args[0], args[1]);
            SysRight_BF.WriteSysOpLog(args[0], "BizStackExample", "1", "登录", DateTime.Now, ok ? "1" : "0", "127.0.0.1", "000000000000");
            Console.WriteLine("login: " + new DataGridFunc().FormatbAction(new System.Collections.ArrayList { ok ? "1" : "0" }));
            if (!ok)
                return 1;
            Console.WriteLine("administrator: " + bf.JudgeUserIsAdmin(args[0]));
            Console.WriteLine("module rights: " + bf.GetUserModuleRight(args[0]));
            Console.WriteLine("resource rights: " + bf.GetUserResourceRight(args[0]));
            foreach (DataRow r in new NavigateTree_BF().SelectSubModuleByModuleId("1", args[0]).Rows)
                Console.WriteLine("module " + r["iModuleId"] + " " + r["sModuleText"] + " -> " + r["sModuleNavigate"]);
            if (args.Length > 2)
                Console.WriteLine("device " + args[2] + ": " + (bf.CheckDeviceRight(args[2]) ? "registered" : "unknown"));
            return 0;
        }
    }
}
