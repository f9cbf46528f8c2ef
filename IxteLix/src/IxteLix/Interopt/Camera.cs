/*
 * Exposes a native camera library to managed code through static methods, each forwarding to one
 * LibCamera.dll export and returning its success flag. Image size and the crop window travel in
 * two sequential structs whose field order must match the native layout. Most wrappers catch any
 * exception, such as a missing library or entry point, and return false instead. Start, Stop,
 * SetFlashlight and GetVersion catch nothing, so those failures reach the caller. No state is kept
 * between calls on the managed side.
 */
using System;
using System.Runtime.InteropServices;


namespace IxteLix.Interopt
{
    public sealed class Camera
    {
        /// <summary>
        /// Width, height and bits per pixel as three 32-bit unsigned fields in declared order, 12
        /// bytes in all; reordering or retyping a field changes what the native side reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ImageParam
        {
            public UInt32 dwWidth;
            public UInt32 dwHeight;
            public UInt32 dwBpp;
        }

        /// <summary>
        /// Four 32-bit unsigned edges, 16 bytes, laid out in left, top, right, bottom order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ImageRect
        {
            public UInt32 left;
            public UInt32 top;
            public UInt32 right;
            public UInt32 bottom;
        }

        #region Interopt DllImport

        /// <summary>
        /// Each import binds by method name, so the C# name must equal the export name; the native
        /// bool result is marshaled as a 4-byte Win32 BOOL, where any non-zero value means true.
        /// </summary>
        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool StartCameraAPI();

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool StopCameraAPI();

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool SetCameraFlashlight(bool isOn);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool GetCameraVersion(ref UInt16 pusVerion);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool SetCameraRegister(byte ucRegAddr, byte ucData);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool GetCameraRegister(byte ucRegAddr, ref byte pucData);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool GetCameraImageInfo(ref ImageParam pImageInfo);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool SetCameraImageInfo(ref ImageParam pImageInfo);

        /// <summary>
        /// The rectangle goes by value here but by reference in the getter below, so the native
        /// setter works on a copy and cannot change the caller's struct.
        /// </summary>
        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool SetCameraImageRect(ImageRect rect);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool GetCameraImageRect(ref ImageRect pRect);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool GetCameraImage(IntPtr lpBuff, uint dwNumberOfBytesToGet);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool RawToBmp(String bmpfile, IntPtr bmpbuf, UInt16 bmpwidth, UInt16 bmpheight);

        [DllImport("LibCamera.dll", CharSet = CharSet.Auto)]
        private static extern bool SnapShot(String bmpfile);

        #endregion

        
        private static string errorMsg;
        private Camera()
        { 
        }
        /// <summary>
        /// No try/catch here, so a DllNotFoundException or EntryPointNotFoundException from the
        /// first native call propagates to the caller.
        /// </summary>
        public static bool Start()
        {
            return StartCameraAPI();
        }
        public static bool Stop()
        {
            return StopCameraAPI();
        }
        public static bool SetFlashlight(bool isOn)
        {
            return SetCameraFlashlight(isOn);
        }

        /// <summary>
        /// The version is written back through the ref argument, so the caller passes its own
        /// variable and reads it after a true result.
        /// </summary>
        public static bool GetVersion(ref UInt16 cameraVersion)
        {
            return GetCameraVersion(ref cameraVersion);
        }

        /// <summary>
        /// The if/else returns the native flag unchanged; the only added behaviour is that an
        /// exception from the call becomes false.
        /// </summary>
        public static bool SetRegister(byte regAddr, byte regData)
        {
            try
            {
                bool res = SetCameraRegister(regAddr, regData);
                if (res == false)
                {
                    return false;

                }
                else
                {
                    return true;

                }

            }
            catch
            {
                return false;

            }


        }

        public static bool GetRegister(byte regAddr, ref byte regData)
        {
            try
            {
                bool res = GetCameraRegister(regAddr, ref  regData);
                if (res == false)
                {
                    return false;

                }
                else
                {
                    return true;

                }

            }
            catch
            {
                return false;

            }

        }

        public static bool GetImageInfo(ref ImageParam ImageInfo)
        {
            try
            {
                bool res = GetCameraImageInfo(ref ImageInfo);
                if (res == false)
                {
                    return false;

                }
                else
                {
                    return true;

                }

            }
            catch
            {
                return false;

            }

        }

        /// <summary>
        /// ImageInfo is a by-value copy, so values the native call writes back through its ref
        /// parameter stay in this local and never reach the caller.
        /// </summary>
        public static bool SetImageInfo(ImageParam ImageInfo)
        {
            try
            {
                bool res = SetCameraImageInfo(ref ImageInfo);
                if (res == false)
                {
                    return false;

                }
                else
                {
                    return true;

                }

            }
            catch
            {
                return false;

            }

        }

        public static bool SetImageRect(ImageRect imageRect)
        {
            try
            {
                bool res = SetCameraImageRect(imageRect);
                if (res == false)
                {
                    return false;

                }
                else
                {
                    return true;

                }

            }
            catch
            {
                return false;

            }

        }

        public static bool GetImageRect(ref ImageRect imageRect)
        {
            try
            {
                bool res = GetCameraImageRect(ref imageRect);
                if (res == false)
                {
                    return false;

                }
                else
                {
                    return true;

                }
            }
            catch
            {
                return false;

            }

        }

        /// <summary>
        /// The pointer is passed through unchanged; this method neither allocates, pins nor frees
        /// the unmanaged buffer, which stays the caller's.
        /// </summary>
        public static bool GetImage(IntPtr ptrBuffer, int dwNumberOfBytesToGet)
        {
            try
            {
                // Convert.ToUInt32 throws OverflowException for a negative count, and the catch
                // turns it into false; for example, -1 returns false without reaching the native
                // call, while 307200 is passed on as 307200u.
                bool res = GetCameraImage(ptrBuffer, Convert.ToUInt32(dwNumberOfBytesToGet));
                if (res == false)
                {
                    return false;

                }
                else
                {
                    return true;

                }

            }
            catch
            {
                return false;

            }

        }

        /// <summary>
        /// An exception from the native snapshot is swallowed by the empty catch, and control falls
        /// through to the false below.
        /// </summary>
        public static bool Capture(string bmpFileName)
        {
            try
            {
                return SnapShot(bmpFileName);

            }
            catch
            {
            }
            return false;

        }


        /// <summary>
        /// 获得最后一次错误信息
        /// </summary>
        public static string GetLastError()
        {
            return errorMsg;

        }
    }
}
