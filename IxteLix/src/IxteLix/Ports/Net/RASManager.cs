/*
 * Wraps Windows RAS calls to create a GPRS dial-up entry, dial and hang it up, read its status,
 * and list connections, devices and phonebook entries. Every member is static, and DialUp,
 * GetStatus and the parameterless HangUp share one session handle, pRasSession: DialUp fills it
 * through RasDial, GetStatus queries it, and HangUp clears it. DialUp dials an entry that already
 * exists, such as one written by CreateRasEntry together with its connection-manager registry
 * keys. The three enumerators share one pattern: allocate unmanaged memory, write the struct size
 * into its first four bytes, call RAS, copy the results into a managed array, and free the buffer.
 */
using System;
using System.Runtime.InteropServices;
using IxteLix.Interopt;
using static IxteLix.Interopt.API;
using Microsoft.Win32;

namespace IxteLix.Ports.Net
{
    public class RASManager
    {
        /// <summary>
        /// Handle of the one session this class tracks; zero means no session, and GetStatus
        /// returns 1 in that case.
        /// </summary>
        static nint pRasSession = IntPtr.Zero;
        public RASManager()
        { }

        /// <summary>
        /// 创建拨号
        /// </summary>
        public static bool CreateRasEntry(string entryName, string apn)
        {
            // RAS reads dwSize to check the struct layout, so it must hold the marshalled size of
            // RASENTRY before either RAS call; the device-info buffer is 44 * 4 + 260 = 436 bytes.
            RASENTRY rasEntry = new RASENTRY();
            int dwEntryInfoSize = Marshal.SizeOf(rasEntry);
            byte[] lpbDeviceInfo = new byte[44 * 4 + 260];
            int lpdwDeviceInfoSize = lpbDeviceInfo.Length;
            rasEntry.dwSize = dwEntryInfoSize;

            //////获取实例拨号属性
            RasGetEntryProperties(null, "我的连接 2", ref rasEntry, ref dwEntryInfoSize, lpbDeviceInfo, ref lpdwDeviceInfoSize);

            // These assignments replace values loaded from the template entry just above; any
            // field not set here keeps the template's value in the new entry.
            rasEntry.szDeviceName = "Cellular Line";		//连接设备名称
            rasEntry.szDeviceType = "modem";
            // The phone number is the APN behind the "~GPRS!" prefix, so apn "internet" gives
            // "~GPRS!internet".
            rasEntry.szLocalPhoneNumber = string.Format("{0}{1}", "~GPRS!", apn);
            rasEntry.dwfOptions = 4194304u;			//无密码保存
            rasEntry.dwfNetProtocols = 4;									//网络协议
            rasEntry.dwFramingProtocol = 1;									//网络协议封装类型

            lpbDeviceInfo[0] = 180;
            lpbDeviceInfo[1] = 1;
            lpbDeviceInfo[4] = 180;
            lpbDeviceInfo[5] = 1;
            lpbDeviceInfo[8] = 180;
            lpbDeviceInfo[9] = 1;

            lpbDeviceInfo[12] = 1;
            lpbDeviceInfo[16] = 15;
            lpbDeviceInfo[20] = 1;
            lpbDeviceInfo[24] = 2;
            lpbDeviceInfo[24 + 52] = 1;
            lpbDeviceInfo[24 + 56] = 2;
            lpbDeviceInfo[24 + 60] = 2;
            // The APN goes in as two-byte characters starting at offset 88: each char's low byte
            // lands on an even offset and the odd byte stays zero, since the cast keeps only the
            // low 8 bits. In the 436-byte buffer the last even offset is 434, so an APN longer
            // than 174 characters throws IndexOutOfRangeException.
            for (int i = 0, j = 0; i < apn.Length; i++, j = j + 2)
            {
                lpbDeviceInfo[24 + 64 + j] = (byte)apn[i];
            }
            lpbDeviceInfo[360 - 16] = 1;
            lpbDeviceInfo[364 - 16] = 1;
            //////在注册表里创建一个连接实例，如果名字与它的一样，它将会覆盖它。
            int hr = RasSetEntryProperties(null, entryName, ref rasEntry, rasEntry.dwSize, lpbDeviceInfo, lpdwDeviceInfoSize);
            // A nonzero RAS error returns here, before any registry key is written.
            if (hr != 0)
                return false;

            // Registers the entry with the connection manager. CreateSubKey opens keys that
            // already exist, so calling again with the same name rewrites the values rather than
            // failing.
            RegistryKey provider = Registry.LocalMachine.CreateSubKey(@"Comm\ConnMgr\Providers\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}");
            RegistryKey connections = provider.CreateSubKey("Connections");
            provider.Close();
            // CreateSubKey opens the key if it exists, so calling it twice is harmless; the key
            // from the first call is closed at once.
            connections.CreateSubKey(entryName).Close();
            RegistryKey reg = connections.CreateSubKey(entryName);
            connections.Close();
            reg.SetValue("EntryType", 2, RegistryValueKind.DWord);
            reg.SetValue("Enabled", 1, RegistryValueKind.DWord);
            reg.SetValue("RequirePW", 0, RegistryValueKind.DWord);
            reg.SetValue("DestId", @"{ADB0B001-10B5-3F39-27C6-9742E785FCD4}", RegistryValueKind.String);
            // A new GUID is generated on every call, so re-creating an entry changes its
            // ConnectionGUID; if CoCreateGuid fails, NewGUID stores an empty string.
            reg.SetValue("ConnectionGUID", NewGUID(), RegistryValueKind.String);
            reg.Close();
            return true;
        }

        /// <summary>
        /// 创建拨号
        /// </summary>
        public static uint DialUp(string pEntryName)
        {
            #region  退出上一次建立的连接
            // Returns 1 if the tracked session is still in a connecting or connected state, and 2
            // if the status query fails with any code other than 6. Otherwise it hangs the old
            // session up, which releases its connection and port, and dials again.
            if (pRasSession != IntPtr.Zero)
            {
                // The starting value is only a placeholder; GetStatus overwrites it only when it
                // returns 0.
                RASCONNSTATE lRasState1 = RASCONNSTATE.RASCS_OpenPort;
                uint retCode = GetStatus(ref lRasState1);
                if (retCode == 0)
                {
                    switch (lRasState1)
                    {
                        case RASCONNSTATE.RASCS_PortOpened:
                        case RASCONNSTATE.RASCS_DeviceConnected:
                        case RASCONNSTATE.RASCS_AllDevicesConnected:
                        case RASCONNSTATE.RASCS_Authenticate:
                        case RASCONNSTATE.RASCS_AuthAck:
                        case RASCONNSTATE.RASCS_Authenticated:
                        case RASCONNSTATE.RASCS_Connected:
                            {
                                return 1;
                            }
                    }
                }
                else if (retCode != ERROR_INVALID_HANDLE)
                {
                    return 2;
                }
                // Reached for any state outside the listed cases and for an invalid handle.
                HangUp();
            }

            #endregion

            RASDIALPARAMS rasDialParams = new RASDIALPARAMS();

            // A nonzero code here returns before dialing, and pRasSession keeps whatever value the
            // block above left.
            uint retVal = GetEntryDialParams(pEntryName, ref rasDialParams);
            if (retVal != 0) return retVal;
            // A timeout of UInt32.MaxValue with no notifier; pRasSession is written by reference
            // with the new session.
            return RasDial(IntPtr.Zero, IntPtr.Zero, RASDIALPARAMS.ToBytes(rasDialParams), UInt32.MaxValue, IntPtr.Zero, ref pRasSession);
        }

        /// <summary>
        /// RasGetEntryDialParams reads size and entryName to find the entry, so both are set before
        /// the call; its return code is the method's result.
        /// </summary>
        public static uint GetEntryDialParams(string EntryName, ref RASDIALPARAMS rasDialParams)
        {
            rasDialParams.size = (uint)Marshal.SizeOf(rasDialParams);
            rasDialParams.entryName = EntryName;
            bool password = false;
            uint retVal = RasGetEntryDialParams(string.Empty, ref rasDialParams, ref password);

            RASENTRY rasEntry = new RASENTRY();
            rasEntry.dwSize = Marshal.SizeOf(rasEntry);//注意，此值是结构体的大小，不是lpbDeviceInfo的大小
            int infoSize = 0;
            int deviceInfo = 0;
            byte[] lpbDeviceInfo = null;
            RasGetEntryProperties(string.Empty, EntryName, ref rasEntry, ref infoSize, lpbDeviceInfo, ref deviceInfo);
            return retVal;
        }

        /// <summary>
        /// 获取RAS连接信息
        /// </summary>
        /// <returns>MSDN:If the function succeeds, the return value is zero. If the function fails, the return value is a nonzero error code defined in Ras.h.</returns>
        public static uint GetRASConnections(out RASCONN[] RASConn)
        {
            // RASConn stays null when the call fails or no connection exists.
            RASConn = null;
            uint lpRetVal;
            int nSize = Marshal.SizeOf(typeof(RASCONN));
            IntPtr lpRASConn = IntPtr.Zero;
            int nLen = nSize;
            int nNumber = 0;
            try
            {
                do
                {
                    // The first pass allocates room for one struct. On ERROR_BUFFER_TOO_SMALL, RAS
                    // writes the required byte count into nLen, and the loop allocates that much
                    // and calls again.
                    lpRASConn = Marshal.AllocHGlobal(nLen);
                    // The first four bytes are the dwSize of the first struct, which RAS checks
                    // against the struct version it expects.
                    Marshal.Copy(BitConverter.GetBytes(nSize), 0, lpRASConn, 4);
                    lpRetVal = RasEnumConnections(lpRASConn, ref nLen, ref nNumber);
                    if ((lpRetVal == 0) && (nSize > 0) && (nNumber > 0))
                    {
                        // With nNumber = 3, three RASCONN structs are copied at offsets 0, nSize
                        // and 2 * nSize.
                        RASConn = CreateArrayOfType<RASCONN>(lpRASConn, nSize, nNumber);
                    }
                    // The buffer is freed on every pass; zeroing the pointer stops the finally
                    // block from freeing it a second time.
                    Marshal.FreeHGlobal(lpRASConn);
                    lpRASConn = IntPtr.Zero;
                } while (lpRetVal == (uint)RASError.ERROR_BUFFER_TOO_SMALL);
            }
            finally
            {
                // Only non-zero when an exception left a buffer allocated inside the loop.
                if (lpRASConn != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpRASConn);
                    lpRASConn = IntPtr.Zero;
                }
            }
            return lpRetVal;
        }

        /// <summary>
        /// 获取RAS设备信息
        /// </summary>
        /// <returns>MSDN:If the function succeeds, the return value is zero. If the function fails, the return value is a nonzero error code defined in Ras.h.</returns>
        public static uint GetRASDevices(out RASDEVINFO[] returnRASDevice)
        {
            returnRASDevice = null;
            uint lpRetVal;
            int nSize = Marshal.SizeOf(typeof(RASDEVINFO));
            IntPtr lpRasDevice = IntPtr.Zero;
            int nLen = nSize;
            int nNumber = 0;
            try
            {
                do
                {
                    // Same grow-and-retry loop as GetRASConnections, applied to RasEnumDevices.
                    lpRasDevice = Marshal.AllocHGlobal(nLen);
                    Marshal.Copy(BitConverter.GetBytes(nSize), 0, lpRasDevice, 4);
                    lpRetVal = RasEnumDevices(lpRasDevice, ref nLen, ref nNumber);
                    if ((lpRetVal == 0) && (nNumber > 0))
                    {
                        returnRASDevice = CreateArrayOfType<RASDEVINFO>(lpRasDevice, nSize, nNumber);
                    }
                    Marshal.FreeHGlobal(lpRasDevice);
                    lpRasDevice = IntPtr.Zero;
                } while (lpRetVal == (uint)RASError.ERROR_BUFFER_TOO_SMALL);
            }
            finally
            {
                if (lpRasDevice != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpRasDevice);
                    lpRasDevice = IntPtr.Zero;
                }
            }
            return lpRetVal;
        }

        /// <summary>
        /// 获取RAS项入口
        /// </summary>
        /// <returns>MSDN:If the function succeeds, the return value is zero. If the function fails, the return value is a nonzero error code defined in Ras.h.</returns>
        public static uint GetRASEntries(out RASENTRYNAME[] resultRASEntr)
        {
            resultRASEntr = null;
            uint lpRetVal;
            int nSize = Marshal.SizeOf(typeof(RASENTRYNAME));
            IntPtr lpRASEntr = IntPtr.Zero;
            int nLen = nSize;
            int nNumber = 0;
            try
            {
                do
                {
                    lpRASEntr = Marshal.AllocHGlobal(nLen);
                    Marshal.Copy(BitConverter.GetBytes(nSize), 0, lpRASEntr, 4);
                    // The first argument is reserved, and a null phonebook selects the default
                    // one.
                    lpRetVal = RasEnumEntries(IntPtr.Zero, IntPtr.Zero, lpRASEntr, ref nLen, ref nNumber);
                    if ((lpRetVal == 0) && (nNumber > 0))
                    {
                        // resultRASEntr stays null when the call fails or no entry exists.
                        resultRASEntr = CreateArrayOfType<RASENTRYNAME>(lpRASEntr, nSize, nNumber);
                    }
                    Marshal.FreeHGlobal(lpRASEntr);
                    lpRASEntr = IntPtr.Zero;
                } while (lpRetVal == (uint)RASError.ERROR_BUFFER_TOO_SMALL);
            }
            finally
            {
                if (lpRASEntr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(lpRASEntr);
                    lpRASEntr = IntPtr.Zero;
                }
            }
            return lpRetVal;
        }

        /// <summary>
        /// 获取拨号状态
        /// </summary>
        public static uint GetStatus(ref RASCONNSTATE lRasState)
        {
            // Returns 1 with lRasState left as passed in when no session is tracked.
            if (pRasSession == IntPtr.Zero)
                return 1;
            RASCONNSTATUS lpRasConnStatus = new RASCONNSTATUS();
            uint lpRetVal = RasGetConnectStatus(pRasSession, ref lpRasConnStatus);
            if (lpRetVal == 0)
            {
                // The state is written only on success, so on error the caller's value is kept.
                lRasState = (RASCONNSTATE)lpRasConnStatus.rasconnstate;
            }
            return lpRetVal;
        }

        /// <summary>
        /// 断开拨号
        /// </summary>
        public static uint HangUp()
        {
            // Clears the tracked handle on success and on ERROR_INVALID_PARAMETER. On other errors
            // the handle is kept, so GetStatus and DialUp still see a session.
            uint retVal = HangUp(pRasSession);
            switch (retVal)
            {
                case 0://拨号断开成功
                case ERROR_INVALID_PARAMETER://拨号断开未成功
                    pRasSession = IntPtr.Zero;
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// RAS连接挂断方法。
        /// </summary>
        public static uint HangUp(nint hSession)
        {
            // Hangs up whatever handle is given; unlike the parameterless overload it never
            // changes pRasSession.
            uint retVal = RasHangUp(hSession);
            if (retVal == 0)
                hSession = IntPtr.Zero;
            return retVal;
        }

        //创建GUID
        static string NewGUID()
        {
            GUID guid = new GUID();
            string stringGuid = string.Empty;
            // Produces the braced, upper-case hex form, for example
            // {1A2B3C4D-0001-0002-0A0B-0C0D0E0F1011}. The string stays empty if CoCreateGuid
            // returns nonzero.
            if (0 == CoCreateGuid(ref guid))
            {
                stringGuid = "{" + String.Format("{0:X8}-{1:X4}-{2:X4}-{3:X2}{4:X2}-{5:X2}{6:X2}{7:X2}{8:X2}{9:X2}{10:X2}", guid.Data1, guid.Data2, guid.Data3,
                guid.Data4[0], guid.Data4[1], guid.Data4[2], guid.Data4[3], guid.Data4[4], guid.Data4[5], guid.Data4[6], guid.Data4[7]) + "}";
            }
            return stringGuid;
        }

        /// <summary>
        /// Reads count structs laid back to back from ptr; element i starts at ptr + i * size, so
        /// with size 32 the element at i = 2 is at ptr + 64. The ToInt64 arithmetic keeps the
        /// address from being cut to 32 bits.
        /// </summary>
        static T[] CreateArrayOfType<T>(IntPtr ptr, int size, int count)
        {
            T[] ret = new T[count];
            for (int i = 0; i < count; ++i)
            {
                IntPtr p = new IntPtr(ptr.ToInt64() + (i * size));
                ret[i] = (T)Marshal.PtrToStructure(p, typeof(T));
            }
            return ret;
        }
    }
}
