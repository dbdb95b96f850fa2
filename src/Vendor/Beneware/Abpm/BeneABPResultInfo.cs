/*
 * Managed mirror of one stored measurement record in sequential layout, six date-time bytes, then
 * pressures, heart rate and status bytes. ConvertFromByte copies raw bytes into a temporary
 * unmanaged block and marshals them back into the struct.
 */
using System;
using System.Runtime.InteropServices;

namespace LiveCapture.Vendor.Beneware.Abpm
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BeneABPResultInfo
    {
        public byte cYear;
        public byte cMonth;
        public byte cDate;
        public byte cHour;
        public byte cMin;
        public byte cSec;
        public ushort SBP;
        public ushort DBP;
        public ushort MBP;
        public ushort HR;
        public byte Voltage;
        public byte Quality;
        public byte Code;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] cReserve;

        public static BeneABPResultInfo ConvertFromByte(byte[] buffer, int offset, int size)
        {
            BeneABPResultInfo strInfo;
            // The block is freed in finally even if copying or marshalling throws; size must fit
            // within buffer after offset, or Marshal.Copy throws.
            IntPtr pin = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buffer, offset, pin, size);
                strInfo = (BeneABPResultInfo)Marshal.PtrToStructure(pin, typeof(BeneABPResultInfo));
            }
            finally
            {
                Marshal.FreeHGlobal(pin);
            }
            return strInfo;
        }
    }
}
