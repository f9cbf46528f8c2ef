/*
 * Holds fixed limits for grids and connections, and builds a database connection string from
 * settings stored under HKEY_LOCAL_MACHINE. ReadReg and WriteRegValue read or set one string value
 * under a given HKLM subkey path.
 */
using System;
using Microsoft.Win32;

namespace IxteLix.SystemFramework
{
    public class SysConfig
    {
        public const int CONNECTION_TIMEOUT = 60;
        public const int GRID_PAGE_RECORD_COUNT = 50;
        public const int GRID_RECORD_MAXCOUNT = 200000;
        public const int POLICY_PREP = 100000;

        #region 注册表项

        private const string userKey = "UID";
        private const string pwdKey = "PWD";
        private const string serverKey = "SERVER";
        private const string serverTypeKey = "DB";
        #endregion

        #region 数据库连接字符串
        public static String GetConnStr()
        {
            Microsoft.Win32.RegistryKey Key;
            // Slots 0 to 3 hold the user, password, server and database type read from the
            // registry, and slot 4 receives the built connection string.
            string[] str = new String[5];

            // The key is opened read-only. A missing key gives an empty string, unlike the null
            // returned for an unknown database type.
            Key = Registry.LocalMachine.OpenSubKey("Software\\IxteLix\\", false);
            if (Key != null)
            {
                // Each absent value falls back to its default, so an empty key yields a Jet string
                // for CAUTHDB.mdb with user ADMIN.
                str[0] = (String)(Key.GetValue(userKey, "ADMIN"));
                str[1] = (String)(Key.GetValue(pwdKey, "ADMIN"));
                str[2] = (String)(Key.GetValue(serverKey, ".\\CAUTHDB.mdb")); ;
                str[3] = (String)(Key.GetValue(serverTypeKey, "ACCESS"));
                // The type match ignores case; a type other than ACCESS or SQLSERVER returns null.
                if (str[3].ToUpper().Equals("ACCESS"))
                {
                    str[4] = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + str[2] + ";";
                    str[4] += "Persist Security Info=False;User Id=" + str[0] + ";";
                    str[4] += "Jet OLEDB:Database Password=" + str[1];
                }
                if (str[3].ToUpper().Equals("SQLSERVER"))
                    str[4] = @"database=CIDAuthDB;uid=" + str[0] + ";pwd=" + str[1] + ";server=" + str[2] + ";Connect Timeout=5";
                return str[4];
            }
            else
                return String.Empty;
        }
        #endregion

        #region 读注册表&写

        /// <summary>
        /// 读指定注册表值
        /// </summary>
        /// <param name="sKeyPatch">注册表路径</param>
        /// <param name="sValueName">注册表值</param>
        /// <returns></returns>
        public static String ReadReg(String sKeyPatch, String sValueName)
        {
            Microsoft.Win32.RegistryKey Key;

            // GetValue with no default gives null for a missing value name, so callers get null
            // there but an empty string for a missing key.
            Key = Registry.LocalMachine.OpenSubKey(sKeyPatch, false);
            if (Key != null)
                return (String)(Key.GetValue(sValueName));
            else
                return String.Empty;
        }

        /// <summary>
        /// 写指定注册表值
        /// </summary>
        /// <param name="sKeyPatch">注册表路径</param>
        /// <param name="sValueName">注册表值</param>
        /// <param name="sValue">注册表值</param>
        /// <returns></returns>
        public static void WriteRegValue(String sKeyPatch, String sValueName, String sValue)
        {
            Microsoft.Win32.RegistryKey Key;

            // The key is opened writable but is not created, so the write is skipped when the key
            // is absent.
            Key = Registry.LocalMachine.OpenSubKey(sKeyPatch, true);
            if (Key != null)
                Key.SetValue(sValueName, sValue);
        }
        #endregion
    }
}
