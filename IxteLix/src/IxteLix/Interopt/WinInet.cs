/*
 * Static wrappers that read and write registry values, plus a connected-state check through the
 * native wininet call. The values are Ethernet TCP/IP settings under a fixed LocalMachine key, the
 * adapter's network address one level above it, and a start page value under CurrentUser. Each
 * helper opens its key, acts on it and closes it in finally. The RegistryKey overloads instead
 * take a key the caller already opened. Property setters discard the helpers' bool result, so a
 * failed write is silent to anyone using the properties.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace IxteLix.Interopt
{
    /// <summary>
    /// Static helpers for the connected state, the Ethernet TCP/IP registry values and the browser
    /// start page.
    /// </summary>
    public sealed class Wininet
    {
        /// <summary>
        /// Flag values of the bit mask that InternetGetConnectedState writes; only OFFLINE is
        /// tested here.
        /// </summary>
        enum ConnectedState
        {
            INTERNET_CONNECTION_MODEM = 1,
            INTERNET_CONNECTION_LAN = 2,
            INTERNET_CONNECTION_PROXY = 4,
            INTERNET_CONNECTION_MODEM_BUSY = 8,
            INTERNET_RAS_INSTALLED = 16,
            INTERNET_CONNECTION_OFFLINE = 32,
            INTERNET_CONNECTION_CONFIGURED = 64
        }
        /// <summary>
        /// 判断是否连接互联网
        /// </summary>
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        /// <summary>
        /// Reads under CurrentUser; only HomePage uses this overload.
        /// </summary>
        static string GetRegStringKey(string subKey, string keyName)
        {
            // Returns an empty string when the key is missing or the value is not a string. A
            // missing value returns null, because the cast of null succeeds.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(subKey);
            if (key == null)
                return string.Empty;
            try
            {
                return (string)key.GetValue(keyName);
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
                key.Close();
            }
        }
        /// <summary>
        /// Opens subKey writable under CurrentUser; only the HomePage setter uses it.
        /// </summary>
        static bool SetRegStringKey(string subKey, string keyName, string keyValue)
        {
            // A missing key gives null, and SetValue then throws, so this returns false. Close may
            // run twice on success.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(subKey, true);
            try
            {
                key.SetValue(keyName, keyValue, RegistryValueKind.String);
                key.Flush();
                key.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        /// <summary>
        /// Takes ownership of key and always closes it.
        /// </summary>
        static string GetRegStringKey(RegistryKey key, string keyName)
        {
            if (key == null)
                return string.Empty;
            try
            {
                return (string)key.GetValue(keyName);
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                key.Close();
            }
        }
        /// <summary>
        /// Takes ownership of key and closes it; a null key returns false.
        /// </summary>
        static bool SetRegStringKey(RegistryKey key, string keyName, string keyValue)
        {
            try
            {
                key.SetValue(keyName, keyValue, RegistryValueKind.String);
                key.Flush();
                key.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        /// <summary>
        /// Reads a string from the TcpIp key under LocalMachine; the IP, mask, gateway and DNS
        /// getters share it.
        /// </summary>
        static string GetRegStringKey(string keyName)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Comm\JZ47MAC\Parms\TcpIp");
            if (key == null)
                return string.Empty;
            try
            {
                return (string)key.GetValue(keyName);
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                key.Close();
            }
        }
        /// <summary>
        /// Writes a string to the same TcpIp key, opened writable. Returns false when the key
        /// cannot be opened or written.
        /// </summary>
        static bool SetRegStringKey(string keyName, string keyValue)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Comm\JZ47MAC\Parms\TcpIp", true);
            try
            {
                key.SetValue(keyName, keyValue, RegistryValueKind.String);
                key.Flush();
                key.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        /// <summary>
        /// Returns -1 when the key is missing, the value is missing or the value is not a DWORD.
        /// </summary>
        static int GetRegIntKey(string keyName)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Comm\JZ47MAC\Parms\TcpIp");
            if (key == null)
                return -1;
            try
            {
                return (int)key.GetValue(keyName);
            }
            catch
            {
                return -1;
            }
            finally
            {
                key.Close();
            }
        }
        /// <summary>
        /// Stores the value as a DWORD in the TcpIp key; only EnableDHCP uses this.
        /// </summary>
        static bool SetRegIntKey(string keyName, int keyValue)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Comm\JZ47MAC\Parms\TcpIp", true);
            try
            {
                key.SetValue(keyName, keyValue, RegistryValueKind.DWord);
                key.Flush();
                key.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }
        /// <summary>
        /// 以太网卡MAC
        /// </summary>
        public static string MACAddress
        {
            get
            {
                // The getter and setter open the Parms key themselves and hand it to the
                // RegistryKey overloads, which close it.
                return GetRegStringKey(Registry.LocalMachine.OpenSubKey(@"Comm\JZ47MAC\Parms"), "NetworkAddress");
            }
            set
            {
                SetRegStringKey(Registry.LocalMachine.OpenSubKey(@"Comm\JZ47MAC\Parms", true), "NetworkAddress", value);
            }
        }
        /// <summary>
        /// 静态IP设置
        /// </summary>
        public static string IPAddress
        {
            get
            {
                return GetRegStringKey("IpAddress");
            }
            set
            {
                // Only the registry value is written; nothing here tells the adapter about the
                // change.
                SetRegStringKey("IpAddress", value);
            }
        }
        /// <summary>
        /// 子网掩码
        /// </summary>
        public static string SubnetMask
        {
            get
            {
                return GetRegStringKey("Subnetmask");
            }
            set
            {
                SetRegStringKey("Subnetmask", value);
            }
        }
        /// <summary>
        /// 网关IP
        /// </summary>
        public static string DefaultGateWay
        {
            get
            {
                return GetRegStringKey("DefaultGateway");
            }
            set
            {
                SetRegStringKey("DefaultGateway", value);
            }
        }
        /// <summary>
        /// DNS服务器-1
        /// </summary>
        public static string NetworkDNS1
        {
            get
            {
                return GetRegStringKey("DNS");
            }
            set
            {
                SetRegStringKey("DNS", value);
            }
        }
        /// <summary>
        /// DNS服务器-2
        /// </summary>
        public static string NetworkDNS2
        {
            get
            {
                return GetRegStringKey("DNS2");
            }
            set
            {
                SetRegStringKey("DNS2", value);
            }
        }
        /// <summary>
        /// 是否自动获取IP
        /// </summary>
        public static int EnableDHCP
        {
            get
            {
                // A result of -1 means the value could not be read. Any other result is the stored
                // DWORD as it is.
                return GetRegIntKey("EnableDHCP");
            }
            set
            {
                SetRegIntKey("EnableDHCP", value);
            }
        }
        /// <summary>
        /// 默认首页
        /// </summary>
        public static string HomePage
        {
            get
            {
                // Read from CurrentUser, so each Windows user has a separate value.
                return GetRegStringKey(@"Software\Microsoft\Internet Explorer\Main", "Start Page");
            }
            set
            {
                SetRegStringKey(@"Software\Microsoft\Internet Explorer\Main", "Start Page", value);
            }
        }

        /// <summary>
        /// 判断是否已建立连接
        /// </summary>
        public static bool IsConnected()
        {
            int state = 0;
            // state is a bit mask. Offline is a failed call or the exact value OFFLINE alone.
            if (!Wininet.InternetGetConnectedState(out state, 0) || state == (int)ConnectedState.INTERNET_CONNECTION_OFFLINE)
                return false;

            // A mask of 34 (OFFLINE plus LAN) still reaches here and returns true, since only the
            // exact value 32 counts as offline.
            return true;
        }
    }
}
