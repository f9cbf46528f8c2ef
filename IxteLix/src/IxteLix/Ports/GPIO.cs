/*
 * Declares private native entry points in I2Clib.dll for GPIO pins, each taking a pin index: set a
 * pin as input or as clock output, read its level, or drive it high or low.
 */
using System.Runtime.InteropServices;

namespace IxteLix.Ports
{
    /// <summary>
    /// GPIO类，GPIO操作类
    /// </summary>
    public sealed class GPIO
    {
        [DllImport("I2Clib.dll", EntryPoint = "setgpioinput", SetLastError = true)]
        private extern static void setgpioinput(uint dwgpioindex);
        [DllImport("I2Clib.dll", EntryPoint = "setgpioasoutclk", SetLastError = true)]
        private extern static void setgpioasoutclk(uint dwgpioindex);
        [DllImport("I2Clib.dll", EntryPoint = "readgpio", SetLastError = true)]
        private extern static int readgpio(uint dwgpioindex);
        [DllImport("I2Clib.dll", EntryPoint = "setgpiohigh", SetLastError = true)]
        private extern static void setgpiohigh(uint dwgpioindex);
        [DllImport("I2Clib.dll", EntryPoint = "setgpiolow", SetLastError = true)]
        private extern static void setgpiolow(uint dwgpioindex);

    }
}
