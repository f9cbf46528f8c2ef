/*
 * Stateless static helpers share no fields, so callers can invoke them in any order; LocalFree
 * passes a native pointer to Marshal.FreeHGlobal for release.
 */
namespace Microsoft.WindowsMobile.Status {
    using System;
    using System.Text;

    public static class Win32Utilities{
	
        public static System.DateTime LocalFileTimeToLocalDateTime(byte[] byteArray) {
            return default(System.DateTime);
        }

        public static System.DateTime UtcFileTimeToLocalDateTime(byte[] byteArray) {
            return default(System.DateTime);
        }

        /// <summary>
        /// The pointer must come from an HGlobal or LocalAlloc allocation and be freed only once;
        /// IntPtr.Zero is ignored.
        /// </summary>
        public static void LocalFree(IntPtr ptr) {
            // Marshal.FreeHGlobal calls LocalFree on Windows and Windows CE.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
        }

        public static string GetCurrentExecutablePath() {
            StringBuilder sb = new StringBuilder(260);			
	        return sb.ToString();
        }
    };
}
