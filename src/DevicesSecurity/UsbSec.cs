/*
 * Identifies removable drives that act as licence keys. GetDriveLetters asks WMI for removable
 * logical disks, and GetDrives keeps those that carry the key file. IsValidDrive reads that file's
 * text and the drive's USB serial and passes both to the native Chk routine. GetHardwareSerial
 * finds the serial by walking WMI from drive letter to partition to physical disk. The class keeps
 * no per-drive state, and the shared instance is created lazily on first access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

namespace DevicesSecurity
{
    public class UsbSec
    {
        protected const int HASH_SIZE = 32;
        protected const int BUFFER_SIZE = 1024;
        protected const string FILENAME = ".abx";
        public const int RESULT_FAILED = 0;
        public const int RESULT_SUCCESS = 1;
        protected static UsbSec instance;

        /// <summary>
        /// Chk is bound from UsbSec.dll with the cdecl convention. Only a return equal to
        /// RESULT_SUCCESS counts as a match; any other value is a failure.
        /// </summary>
        [DllImport("UsbSec.dll", EntryPoint = "Chk", CallingConvention = CallingConvention.Cdecl)]
        protected static extern int Chk(string k, string s);
        protected bool Check(string k, string s)
        {
            return Chk(k, s) == RESULT_SUCCESS;
        }


        /// <summary>
        /// The constructor is protected, so callers go through Instance while subclasses can still
        /// construct.
        /// </summary>
        protected UsbSec()
        {
        }

        public static UsbSec Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UsbSec();
                }
                return instance;
            }
        }

        public bool IsValidDrive(string drive)
        {

            string hardwareSerial = GetHardwareSerial(drive);
            string cryptedSerial = GetCryptedSerial(drive);
            //drive is not a valid USB driver 
            if (String.IsNullOrEmpty(cryptedSerial))
            {
                return false;
            }


            // The hardware serial is null when no USB disk backs the drive, and it is passed to
            // Chk as it is.
            return Chk(hardwareSerial, cryptedSerial) == RESULT_SUCCESS;
        }

        /// <summary>
        /// Get the crypted serial stored on the drive
        /// Null if failed
        /// </summary>
        /// <returns></returns>
        public string GetCryptedSerial(string drive)
        {
            // Any failure while reading, such as a missing file or a removed drive, becomes null,
            // which IsValidDrive treats as an invalid drive.
            try
            {
                string hardwareSerial = GetHardwareSerial(drive);
                string file = GetFileName(drive);
                string content = null;

                using(StreamReader reader = File.OpenText(file))
                {
                    content = reader.ReadToEnd();
                }
                return content;                
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Return the file which contains the crypted serial
        /// </summary>
        /// <returns></returns>
        public string GetFileName(string drive)
        {
            // For "E:" this gives "E:\.abx", the key file at the root of the drive.
            return string.Format("{0}\\{1}", drive, FILENAME);
        }    

        public string[] GetDrives()
        {
            List<string> drives = new List<string>();
            foreach(string drive in GetDriveLetters())
            {
                if (File.Exists(GetFileName(drive)))
                {
                    drives.Add(drive);
                }
            }
            return drives.ToArray();
        }

        public string[] GetDriveLetters()
        {
            List<string> drives = new List<string>();

            ManagementObjectSearcher theSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk");

            foreach (ManagementObject currentObject in theSearcher.Get())
            {
                // DriveType 2 marks a removable disk in Win32_LogicalDisk. Caption holds the
                // letter with its colon, such as "E:", which is the form GetFileName and
                // GetHardwareSerial expect.
                if (currentObject["DriveType"].ToString() == "2")
                {
                    drives.Add(currentObject["Caption"].ToString());
                }
            }
            return drives.ToArray();
        }

        public string GetHardwareSerial(string drive)
        {
            string logicalDiskToPartitionQuery = "SELECT * FROM Win32_LogicalDiskToPartition";
            string driveLetter;
            string driveNumber;
            ManagementObjectSearcher logicalDiskToPartitionSearcher = new ManagementObjectSearcher(logicalDiskToPartitionQuery);
            foreach (ManagementObject logDiskToPartitionMO in logicalDiskToPartitionSearcher.Get())
            {
                driveLetter = getValueBetweenQuotes(logDiskToPartitionMO["Dependent"].ToString());
                // Antecedent names a partition such as Disk #1, Partition #0. The text before the
                // comma is "Disk #1", and dropping its six leading characters leaves the disk
                // number "1".
                driveNumber = getValueBetweenQuotes(logDiskToPartitionMO["Antecedent"].ToString()).Split(',')[0].Remove(0, 6).Trim();
                //found our drive
                if (driveLetter == drive)
                {
                    string diskDriveQuery = "SELECT * FROM Win32_DiskDrive";
                    ManagementObjectSearcher diskDriveSearcher = new ManagementObjectSearcher(diskDriveQuery);
                    foreach (ManagementObject diskDriveMO in diskDriveSearcher.Get())
                    {
                        // Only a USB physical disk with the matching index qualifies, so a letter
                        // on a non-USB disk falls through to the null result.
                        if (diskDriveMO["Name"].ToString() == (@"\\.\PHYSICALDRIVE" + driveNumber) && diskDriveMO["InterfaceType"].ToString() == "USB")
                        {
                            return parseHardwareSerial(diskDriveMO["PNPDeviceID"].ToString());
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Parse the serial info from the deviceId
        /// </summary>
        /// <returns></returns>
        protected string parseHardwareSerial(string deviceId)
        {
            string[] splittedDeviceId = deviceId.Split('\\');

            // For a device ID ending in \ABC123&0, the last segment "ABC123&0" is cut at the first
            // ampersand, giving "ABC123".
            int arrayLength = splittedDeviceId.Length;
            //serial is always stored in the last value of the array
            return splittedDeviceId[arrayLength - 1].Split('&')[0];
        }

        /// <summary>
        /// Get the value between two quotes
        /// </summary>
        protected string getValueBetweenQuotes(string inValue)
        {
            int pFrom = 0;
            int pTo = 0;

            // For Win32_LogicalDisk.DeviceID="E:" the search starts just after the first quote and
            // ends at the next quote, returning E:.
            pFrom = inValue.IndexOf("\"") + 1;
            pTo = inValue.IndexOf("\"", pFrom);
            return inValue.Substring(pFrom, pTo - pFrom);
        }
    }
}
