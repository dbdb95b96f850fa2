/*
 * Console walk-through of the BeneABPDevice calls. It lists attached devices, takes a port and
 * device type from the listed entries, syncs time, and reads the system and OEM info. That
 * open-and-read cycle repeats while a firmware download succeeds. It then prints each stored
 * measurement with a quality label and reads one raw result set. GetSystemInfo_json shows the JSON
 * form of the system info. Most failed calls are only printed and the steps go on, while any
 * exception ends Test with its message.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace LiveCapture.Vendor.Beneware.Abpm
{
    class BeneABPDeviceTest
    {
        static void Test()
        {
            try
            {
                string[] qualityGrade = { "Idle", "Light artifact", "Low artifact", "Moderate artifact", "High artifact",
                   "Heavy artifact", " or arrhythmia" };
                byte[] callBuffer = new byte[8192];
				Console.WriteLine(BeneABPDevice.BeneABP_GetVersionCode());
				// devinfo holds pairs of port number and connection type, so 32 ints leave room
				// for the 16 devices passed as the second argument.
				int[] devinfo = new int[32];
				int devCount = BeneABPDevice.BeneABP_EnumDevice(devinfo, devinfo.Length / 2, -1);
				// Both stay 0 when no USB or HID entry is listed; a USB entry sets both, a HID
				// entry only the type, and later entries overwrite earlier ones.
				int port = 0;
				int deviceType = 0;
				for (int i = 0; i < devCount; i++)
				{
					string type = "";
					// Entry i occupies devinfo[2i] for the port and devinfo[2i+1] for the type, so
					// for i = 2 that is slots 4 and 5.
					var infotype = devinfo[i * 2 + 1];
					switch (infotype)
					{
						case 0:
							type = "Unknown";
							break;
						case 1:
							type = "USB";
							deviceType = 1;
							port = devinfo[i * 2];
							break;
						case 2:
							type = "IrDA";
							break;
						case 3:
							type = "Bluetooth";
							break;
						case 4:
							type = "HID";
							deviceType = 4;
							break;
					}

					Console.WriteLine("ComNum: {0} DeviceType: {1}[{2}]", devinfo[i * 2], type, devinfo[i * 2 + 1]);
				}
                //Keep reading until firmware is up to date.
                BeneABPSystemInfo sysInfo;
                int len;
                byte[] fileName;
                int ready;
                // Each pass reopens the device and rereads its info, so after a successful
                // firmware download the values printed come from the device again.
                do
                {
                    if (!BeneABPDevice.BeneABP_OpenDevice(port, deviceType))
                        Console.WriteLine("BeneABP_OpenDevice failed");

                    Console.WriteLine("BeneABP_SyncTime");
                    if (!BeneABPDevice.BeneABP_SyncTime())
                        Console.WriteLine("BeneABP_SyncTime failed");

                    BeneABPDevice.BeneABP_SetOemActiveCode("YOUR_OEM_ACTIVE_CODE");
                    Console.WriteLine("BeneABP_GetSystemInfo");
                    if (!BeneABPDevice.BeneABP_GetSystemInfo(callBuffer))
                        Console.WriteLine("BeneABP_GetSystemInfo failed");

                    // The structure is read from the start of callBuffer, taking exactly its
                    // marshalled size.
                    sysInfo = BeneABPSystemInfo.ConvertFromByte(callBuffer, 0, Marshal.SizeOf(typeof(BeneABPSystemInfo)));
                    // Stored years are an offset that is added to 2000 for display.
                    Console.WriteLine(string.Format("RecordNum:{0} - InitTime: {1:D4}-{2:D2}-{3:D2} {4:D2}:{5:D2}:{6:D2}",
                        sysInfo.nRecordNum, (int)sysInfo.cYear + 2000, (int)sysInfo.cMonth, (int)sysInfo.cDate, (int)sysInfo.cHour, (int)sysInfo.cMin, (int)sysInfo.cSec));
                    Console.WriteLine(sysInfo);
                    len = BeneABPDevice.BeneABP_GetOemInfo(callBuffer, callBuffer.Length);
                    // Only a positive length is decoded, and only that many bytes, as UTF-8.
                    if (len > 0)
                    {
                        Console.WriteLine(Encoding.UTF8.GetString(callBuffer, 0, len));
                    }
                    int result = BeneABPDevice.BeneABP_UpdateOemInfo("YOUR_OEM_ACTIVE_CODE");
                    Console.WriteLine("BeneABP_UpdateOemInfo: " + result.ToString());
                    // The null, zero-length call is printed as the device version and the call
                    // with the BW_ABPM.bin name as the firmware version; the two are compared just
                    // below.
                    int device_ver = BeneABPDevice.BeneABP_GetFirmwareVer(null, 0);
                    Console.WriteLine("device version: " + device_ver.ToString());
                    fileName = Encoding.UTF8.GetBytes("BW_ABPM.bin");
                    int dllfw_ver = BeneABPDevice.BeneABP_GetFirmwareVer(fileName, fileName.Length);
                    Console.WriteLine("firmware version: " + dllfw_ver.ToString());

                    //Firmware Upgrade,if need to upgrade.
                    if (device_ver >= dllfw_ver || BeneABPDevice.BeneABP_ReadyToUpgrade("YOUR_OEM_ACTIVE_CODE") <= 0)
                        break;

                    // Reached only when the file version is newer and ReadyToUpgrade returned a
                    // positive value. Readiness is polled once a second for at most 300 more
                    // checks, about five minutes. The outer loop repeats only if ready ends
                    // positive and the download returns 1.
                    ready = BeneABPDevice.BeneABP_IsDeviceReady();
                    int count = 0;
                    while (ready == 0)
                    {
                        if (++count > 300)
                            break;
                        ready = BeneABPDevice.BeneABP_IsDeviceReady();
                        System.Threading.Thread.Sleep(1000);
                    }

                } while (ready > 0 && BeneABPDevice.BeneABP_DownloadFirmware(fileName, fileName.Length) == 1);

                //Get All Data.
                for (int i = 0; i < sysInfo.nRecordNum; i++)
                {
                    // Records are numbered from 1, so index i asks for record i + 1, and the first
                    // failed read ends the listing.
                    if (BeneABPDevice.BeneABP_GetResultInfo(callBuffer, i + 1) == false)
                    {
                        Console.WriteLine("BeneABP_GetResultInfo failed: " + (i + 1).ToString());
                        break;
                    }
                    BeneABPResultInfo resultInfo = BeneABPResultInfo.ConvertFromByte(callBuffer, 0, Marshal.SizeOf(typeof(BeneABPResultInfo)));
                    int qualityGradeRet = BeneABPDevice.BeneABP_GetQualityCode(resultInfo.Quality);
                    // The low four bits pick the label from qualityGrade. For example, a code of
                    // 0x43 selects "Moderate artifact", and because bit 0x40 is set, the
                    // arrhythmia text is appended.
                    String qualityGradeStr = qualityGrade[qualityGradeRet & 0x0F];
                    if ((qualityGradeRet & 0x40) > 0)
                    {
                        qualityGradeStr += "or arrhythmia";
                    }
                    // The low seven bits of Code are an error number that replaces the quality
                    // label, so Code 0x85 prints Err_5; bit 0x80 is shown separately as the Manual
                    // flag, 1 for 0x85.
                    if ((resultInfo.Code & 0x7F) > 0)
                        qualityGradeStr = "Err_" + (resultInfo.Code & 0x7F).ToString();

                    Console.WriteLine(string.Format("[{0}] Time: {1:D4}-{2:D2}-{3:D2} {4:D2}:{5:D2}:{6:D2} BP: {7}/{8}({9}) HR: {10} Manual: {11} Quality: {12})",
                        i + 1, (int)resultInfo.cYear + 2000, (int)resultInfo.cMonth, (int)resultInfo.cDate, (int)resultInfo.cHour, (int)resultInfo.cMin, (int)resultInfo.cSec,
                        resultInfo.SBP, resultInfo.DBP, resultInfo.MBP, resultInfo.HR, (resultInfo.Code & 0x80) >> 7, qualityGradeStr));
                }

                short[] callBuffer2 = new short[4096];
                len = BeneABPDevice.BeneABP_GetResultData(callBuffer2, callBuffer2.Length, 7);
                Console.WriteLine("BeneABP_GetResultData[7]: " + (len / 2).ToString());
                BeneABPDevice.BeneABP_SetFlag(1, 0);

                Console.WriteLine("BeneABP_Init");

                BeneABPSystemInfo.ConvertToByte(sysInfo);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static void GetSystemInfo_json()
        {
            Console.WriteLine("BeneABP_GetSystemInfo_json");
            byte[] sysInfoData = new byte[8192];
            // A return of 0 is only reported; the buffer is printed anyway, and TrimEnd drops the
            // zero padding left after the text.
            if (BeneABPDevice.BeneABP_GetSystemInfo_json(sysInfoData, sysInfoData.Length) == 0)
                Console.WriteLine("BeneABP_GetSystemInfo failed");

            // The system info comes back as JSON text, not as the binary structure.
            Console.WriteLine(System.Text.Encoding.UTF8.GetString(sysInfoData).TrimEnd('\0'));
        }
    }
}
