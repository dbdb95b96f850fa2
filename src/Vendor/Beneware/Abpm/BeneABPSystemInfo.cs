/*
 * Managed mirror of the device's system-info block in sequential layout: record count, six time
 * bytes, patient details and sampling settings. ConvertFromByte marshals raw bytes from a device
 * buffer into the struct, and ConvertToByte does the reverse. Both go through a temporary
 * unmanaged block that is freed in finally either way. ToString prints every field and decodes the
 * name and ID arrays as text.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace LiveCapture.Vendor.Beneware.Abpm
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BeneABPSystemInfo
    {
        public ushort nRecordNum;
        public byte cYear;
        public byte cMonth;
        public byte cDate;
        public byte cHour;
        public byte cMin;
        public byte cSec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] cPatientName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] cPatientID;
        public byte cGender;
        public byte cAge;
        public ushort nHeight;
        public ushort nWeight;
        public byte cSampleMode;
        public byte cSampleInterval;
        public ushort cDayTimeStart;
        public ushort cDayTimeEnd;
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] cSampleConfig;

        public static BeneABPSystemInfo ConvertFromByte(byte[] buffer, int offset, int size)
        {
            // Starts from a default value so info is assigned; on success it is replaced by the
            // marshalled copy with its arrays filled.
            BeneABPSystemInfo info = new BeneABPSystemInfo();
            IntPtr pin = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buffer, offset, pin, size);
                info = (BeneABPSystemInfo)Marshal.PtrToStructure(pin, typeof(BeneABPSystemInfo));
            }
            finally
            {
                Marshal.FreeHGlobal(pin);
            }
            return info;
        }

        public static byte[] ConvertToByte(BeneABPSystemInfo sysInfo)
        {
            // Marshal.SizeOf gives the unmanaged size, in which the three ByValArray fields count
            // as 16, 16 and 10 bytes.
            int size = Marshal.SizeOf(sysInfo);
            byte[] buffer = new byte[size];
            IntPtr pin = Marshal.AllocHGlobal(size);
            try
            {
                // false because the freshly allocated block holds no earlier structure whose
                // contents would need releasing.
                Marshal.StructureToPtr(sysInfo, pin, false);
                Marshal.Copy(pin, buffer, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(pin);
            }

            return buffer;
        }

        public override string ToString()
        {
            // Reads cSampleConfig[0] to [9] directly, so it needs the ten-element array that
            // marshalling provides.
            return string.Format("nRecordNum: {0}, cYear: {1}, cMonth: {2}, cDate: {3}, ", nRecordNum, cYear, cMonth, cDate) +
                string.Format("cHour: {0}, cMin: {1}, cSec: {2}, cPatientName: {3}, ", cHour, cMin, cSec, GetString(cPatientName)) +
                string.Format("cPatientID: {0}, cGender: {1}, cAge: {2}, nHeight: {3}, ", GetString(cPatientID), cGender, cAge, nHeight) +
                string.Format("nWeight: {0}, cSampleMode: {1}, cSampleInterval: {2}, ", nWeight, cSampleMode, cSampleInterval) +
                string.Format("cDayTimeStart: {0}, cDayTimeEnd: {1}, cSampleConfig: [{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}]", cDayTimeStart, cDayTimeEnd, cSampleConfig[0], cSampleConfig[1], cSampleConfig[2], cSampleConfig[3], cSampleConfig[4], cSampleConfig[5], cSampleConfig[6], cSampleConfig[7], cSampleConfig[8], cSampleConfig[9]);
        }

        #region private method
        private static string GetString(byte[] byteArray)
        {
            // Decodes every byte as UTF-8 and turns NUL padding into spaces, so an ASCII 16-byte
            // field stays 16 characters instead of stopping at the first NUL.
            return Encoding.UTF8.GetString(byteArray).Replace('\0', ' ');
        }
        #endregion
    }
}
