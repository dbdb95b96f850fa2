/*
 * Prepares and reads a Holter recorder that shows up as a ready drive labelled "ABX".
 * InitializeAsync looks for the drive and checks for a hidden .DownloadStatus marker left by an
 * earlier initialization, asking the user to confirm if it is still there. It then writes the
 * recorder's setup, patient and recording files and a new marker, and opens an instruction window.
 * GetHolterFileAsync reads the patient name, id and recording time back from PATIENT.0, zips the
 * .DAT, .INF and .0 files into a temp folder, and removes the marker once the zip exists. The
 * marker links the two calls: initialization sets it and only a successful download clears it.
 * Both methods do their work on a pool thread through Task.Run.
 */
using LiveCapture.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LiveCapture.Domain
{
    public class SELNEZOHolterDevice : BaseHolterDevice
    {
        /// <summary>
        /// Tag and version are the first two 4-wide fields written to PATIENT.0.
        /// </summary>
        private const string PATIENT_0_FILE_TAG = "CSZB";
        private const string PATIENT_0_FILE_VER = "001";
               
        public SELNEZOHolterDevice() : base("Live Capture Multi ECG", HolterDeviceType.LiveCaptureMultiEcg, "/Resources/ic_live_capture_multi_ecg.png")
        {
        }

        /// <summary>
        /// If the user does not confirm the warning, nothing is written and Code is not set in this
        /// method.
        /// </summary>
        public override Task<HolterResult> InitializeAsync(User patient)
        {
            return Task.Run(() =>
            {
                Logger.Info("Enter");
                var result = new HolterResult();
                if (IsConnected())
                {
                    var rootPath = GetRootPath();
                    if (PreviousHolterDownloaded(rootPath))
                    {
                        DoInitialize(rootPath, patient);
                        result.Code = HolterResult.Codes.Ok;
                    }
                    else
                    {
                        // The marker is still present, so the last recording was never downloaded.
                        // On OK the marker is deleted before DoInitialize writes a new one.
                        if (UiHelper.ShowWarningMessage(Properties.Resources.PreviousEcgNotSaved) == System.Windows.MessageBoxResult.OK)
                        {
                            DeleteDownloadStatusFile(rootPath);
                            DoInitialize(rootPath, patient);
                            result.Code = HolterResult.Codes.Ok;
                        }
                    }
                }
                else
                {
                    result.Code = HolterResult.Codes.NotConneted;
                }
                return result;
            });
        }

        /// <summary>
        /// Writes CSCOUT.INI, PATIENT.0 and REC.INF, then the marker last. The window is built
        /// through RunOnUiThread because this code runs inside Task.Run. The same auto-start
        /// setting chooses both the CSCOUT.INI flag and which window opens.
        /// </summary>
        private void DoInitialize(string rootPath, User patient)
        {
            Logger.Info("Enter");
            WriteCScoutFile(rootPath, LcIniHelper.HolterAutoStart(), 5);
            WritePatientInfoFile(rootPath, patient);
            WriteRecInfoFile(rootPath, patient);
            WriteDownloadStatusFile(rootPath);
            UiHelper.RunOnUiThread(() =>
            {
                if (!LcIniHelper.HolterAutoStart())
                {
                    // The title is the last name, a space, then the first name, all upper-cased.
                    StartRecordingInstructionsWindow window = new StartRecordingInstructionsWindow(($"{patient.LastName} {patient.FirstName}").ToUpperInvariant());
                    window.Show();
                }
                else
                {
                    ElectrodePlacementWindow window = new ElectrodePlacementWindow();
                    window.Show();
                }
            });
        }

        /// <summary>
        /// Any exception from reading, copying or zipping escapes the Task.Run delegate and faults
        /// the returned task rather than setting an error code.
        /// </summary>
        public override Task<HolterResult> GetHolterFileAsync()
        {
            return Task.Run(() =>
            {
                Logger.Info("Enter");
                var result = new HolterResult();
                if (IsConnected())
                {
                    var rootPath = GetRootPath();
                    using var br = BinaryHelper.GetReader(Path.Combine(rootPath, "PATIENT.0"));
                    // The first name is read straight after the last name, with no skip between
                    // them. Trailing NUL padding is trimmed from each string.
                    var patientLastName = BinaryHelper.ReadString(41, br, 10, SeekOrigin.Current).Trim('\0');
                    var patientFirstName = BinaryHelper.ReadString(41, br, 0, SeekOrigin.Current).Trim('\0');
                    result.PatientName = (patientLastName + " " + patientFirstName);
                    // The id is read at an absolute position from the start of the file, so it
                    // does not depend on where the name reads stopped.
                    result.PatientId = BinaryHelper.ReadString(36, br, 183, SeekOrigin.Begin).Trim('\0');
                    // Date parts are read from offset 120, each read skipping one byte first. The
                    // day and time parts are parsed with int.Parse, so a blank or non-numeric
                    // field throws; the reader is closed all the same.
                    int year = int.Parse(BinaryHelper.ReadString(4, br, 120, SeekOrigin.Begin).Trim('\0'));
                    int month = int.Parse(BinaryHelper.ReadString(2, br, 1, SeekOrigin.Current).Trim('\0'));
                    int day = int.Parse(BinaryHelper.ReadString(2, br, 1, SeekOrigin.Current).Trim('\0'));
                    int hour = int.Parse(BinaryHelper.ReadString(2, br, 1, SeekOrigin.Current).Trim('\0'));
                    int min = int.Parse(BinaryHelper.ReadString(2, br, 1, SeekOrigin.Current).Trim('\0'));
                    int sec = int.Parse(BinaryHelper.ReadString(2, br, 1, SeekOrigin.Current).Trim('\0'));
                    // The DateTime constructor throws if any part is out of range, for example
                    // month 13.
                    result.RecordingDate = new DateTime(year, month, day, hour, min, sec);
                    br.Close();
                    // The path is relative to the working directory. ? and * cannot appear in
                    // Windows file names, so they become '-'. The time uses hyphens instead of
                    // colons for the same reason.
                    String zipFile = $@".\temp\ECG_HOLTER_{result.PatientName?.Replace("?","-").Replace("*", "-")}_{result.RecordingDate:yyyy-MM-dd HH-mm-ss}.zip";
                    // ZipFile.CreateFromDirectory throws if the destination file already exists,
                    // so a zip left by an earlier run is removed first.
                    if (File.Exists(zipFile))
                    {
                        File.Delete(zipFile);
                    }
                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    // The staging folder has the zip's name without .zip. It is recreated empty so
                    // no stale files from an earlier run end up in the archive.
                    var tempDirName = Path.Combine(Path.GetDirectoryName(zipFile), Path.GetFileNameWithoutExtension(zipFile));
                    if (Directory.Exists(tempDirName))
                    {
                        Directory.Delete(tempDirName, true);
                    }
                    Directory.CreateDirectory(tempDirName);
                    // ToArray takes a snapshot of the matching files before any attributes are
                    // changed.
                    foreach (var item in new DirectoryInfo(rootPath).GetFilesByExtensions(".DAT", ".INF", ".0").ToArray())
                    {
                        // The attributes are removed for the copy and set back on the device file
                        // afterwards; Refresh then reloads the FileInfo state.
                        item.RemoveAttributes(FileAttributes.System, FileAttributes.Hidden);
                        item.CopyTo(Path.Combine(tempDirName, item.Name), true);
                        item.AddAttributes(FileAttributes.System, FileAttributes.Hidden);
                        item.Refresh();
                    }
                    // Integer division truncates, so the log shows whole seconds; 1999 ms is
                    // logged as 1.
                    Logger.Debug("Copy files to temp zip folder elapsed time (s): {0}", (watch.ElapsedMilliseconds / 1000));
                    watch.Restart();
                    System.IO.Compression.ZipFile.CreateFromDirectory(tempDirName, zipFile);
                    Logger.Debug("Zip process elapsed time (s): {0}", (watch.ElapsedMilliseconds / 1000));
                    // Only the staging folder is removed; the zip stays on disk and its path is
                    // returned in FilePath.
                    Directory.Delete(tempDirName, true);
                    result.FilePath = zipFile;
                    // When the zip is missing the marker stays, so the next InitializeAsync shows
                    // the not-saved warning again.
                    var success = File.Exists(zipFile);
                    if (success)
                    {
                        DeleteDownloadStatusFile(rootPath);
                    }
                    result.Code = success ? HolterResult.Codes.Ok : HolterResult.Codes.Error;
                }
                else
                {
                    result.Code = HolterResult.Codes.NotConneted;
                }
                return result;
            });
        }

        private bool IsConnected()
        {
            Logger.Info("Enter");
            // A drive counts as the recorder only if it is ready and its volume label is exactly
            // "ABX".
            return DriveInfo.GetDrives().Where(it => it.IsReady && "ABX".Equals(it.VolumeLabel)).Count() > 0;
        }

        private string GetRootPath()
        {
            // First throws InvalidOperationException if the drive went away after IsConnected
            // returned true.
            return DriveInfo.GetDrives().Where(it => it.IsReady && "ABX".Equals(it.VolumeLabel)).First().RootDirectory.FullName;
        }

        /// <summary>
        /// Check for download status file: if it exists the previous holter was not downloaded from device
        /// </summary>
        /// <param name="rootPath"></param>
        /// <returns></returns>
        private bool PreviousHolterDownloaded(string rootPath)
        {
            Logger.Info("Enter");
            return !File.Exists(Path.Combine(rootPath, ".DownloadStatus"));
        }

        /// <summary>
        /// Delete the previous holter download status file 
        /// </summary>
        /// <param name="rootPath"></param>
        private void DeleteDownloadStatusFile(string rootPath)
        {
            Logger.Info("Enter");
            File.Delete(Path.Combine(rootPath, ".DownloadStatus"));
        }

        /// <summary>
        /// Skips offset 0 and writes the mode byte at offset 1: 0x0F when auto-start is on, 0x0D
        /// otherwise. The Bluetooth time then goes at offset 4.
        /// </summary>
        private void WriteCScoutFile(string rootPath, bool autostart = false, int bluetoothEnableMinutes = 5)
        {
            Logger.Info("Enter");
            var writer = BinaryHelper.GetWriter(Path.Combine(rootPath, "CSCOUT.INI"));
            BinaryHelper.Seek(1, writer, SeekOrigin.Current);
            if (autostart)
            {
                BinaryHelper.WriteByte(0x0F, writer);
            }
            else
            {
                BinaryHelper.WriteByte(0x0D, writer);
            }
            BinaryHelper.Seek(4, writer, SeekOrigin.Begin);
            // The time is stored as a count of 0.064 s ticks. For 5 minutes: 300 / 0.064 = 4687.5,
            // and the short cast truncates this to 4687. A short holds at most 32767 ticks, about
            // 2097 s, so only up to about 34 minutes fits. BitConverter uses machine byte order,
            // which puts the low byte first on x86/x64.
            byte[] data = BitConverter.GetBytes((short)((bluetoothEnableMinutes * 60) / 0.064)); //Convert to 0.064 seconds intervals
            BinaryHelper.WriteByte(data[0], writer);
            BinaryHelper.WriteByte(data[1], writer);
            writer.Close();
        }

        /// <summary>
        /// Fields are written in a fixed order with the widths given here; the widths add up to
        /// 193. A null BirthDate passes null strings for the three date parts. Substring(0,14)
        /// requires an Id of at least 14 characters, otherwise it throws. The full Id is written
        /// again in the final 36-wide field.
        /// </summary>
        private void WritePatientInfoFile(string rootPath, User patient)
        {
            Logger.Info("Enter");
            using var writer = BinaryHelper.GetWriter(Path.Combine(rootPath, "PATIENT.0"));            
            BinaryHelper.WriteStringFilled(PATIENT_0_FILE_TAG, 4, writer);
            BinaryHelper.WriteStringFilled(PATIENT_0_FILE_VER, 4, writer);
            BinaryHelper.WriteStringFilled(patient.LastName, 40, writer);
            BinaryHelper.WriteStringFilled(patient.FirstName, 40, writer);
            BinaryHelper.WriteStringFilled(GetSex(patient.UserInfo.Sex), 1, writer);
            BinaryHelper.WriteStringFilled(patient.BirthDate?.Year.ToString(), 4, writer);
            BinaryHelper.WriteStringFilled(patient.BirthDate?.Month.ToString(), 2, writer);
            BinaryHelper.WriteStringFilled(patient.BirthDate?.Day.ToString(), 2, writer);
            BinaryHelper.WriteStringFilled(patient.Id.Substring(0,14), 14, writer);
            DateTime now = DateTime.Now;
            BinaryHelper.WriteStringFilled(now.Year.ToString(), 4, writer);
            BinaryHelper.WriteStringFilled(now.Month.ToString(), 2, writer);
            BinaryHelper.WriteStringFilled(now.Day.ToString(), 2, writer);
            BinaryHelper.WriteStringFilled(now.Hour.ToString(), 2, writer);
            BinaryHelper.WriteStringFilled(now.Minute.ToString(), 2, writer);
            BinaryHelper.WriteStringFilled(now.Second.ToString(), 2, writer);
            // Decimal height and weight are truncated to int, so 172.6 becomes 172. A null value
            // becomes 0.
            BinaryHelper.WriteStringFilled(((int?)patient.UserInfo.Height).GetValueOrDefault(0).ToString(), 3, writer);
            BinaryHelper.WriteStringFilled(((int?)patient.UserInfo.Weight).GetValueOrDefault(0).ToString(), 3, writer);
            BinaryHelper.WriteStringFilled("0", 5, writer); //ECG offset 
            BinaryHelper.WriteStringFilled("0", 1, writer); //Pacemakared
            BinaryHelper.WriteStringFilled("0", 1, writer); //Medications
            BinaryHelper.WriteStringFilled("0", 9, writer); //Unused
            BinaryHelper.WriteStringFilled("500", 4, writer); //Sample rate
            BinaryHelper.WriteStringFilled("0", 1, writer); //Acquisition config (2 - single lead, 0 - 12 lead, plus internal holter leads)
            BinaryHelper.WriteStringFilled("0", 2, writer); //ECG mask
            BinaryHelper.WriteStringFilled("0", 2, writer); //Trigger mask
            BinaryHelper.WriteStringFilled("0", 1, writer); //Holter active
            BinaryHelper.WriteStringFilled(patient.Id, 36, writer);
            writer.Close();
        }

        /// <summary>
        /// Seek calls step over fields without writing them. The unsigned shorts and the date bytes
        /// are binary values, unlike PATIENT.0, where dates are written as digit strings.
        /// </summary>
        private void WriteRecInfoFile(string rootPath, User patient)
        {
            Logger.Info("Enter");
            using var writer = BinaryHelper.GetWriter(Path.Combine(rootPath, "REC.INF"));            
            BinaryHelper.WriteStringFilled(patient.LastName, 40, writer, false);
            BinaryHelper.WriteStringFilled(patient.FirstName, 40, writer, false);
            BinaryHelper.WriteStringFilled(patient.Id.Substring(0,14), 14, writer, false);
            BinaryHelper.Seek(7, writer, SeekOrigin.Current);
            BinaryHelper.Seek(2, writer, SeekOrigin.Current);
            BinaryHelper.Seek(2, writer, SeekOrigin.Current);
            BinaryHelper.Seek(2, writer, SeekOrigin.Current);
            BinaryHelper.WriteUshort(1, writer);
            BinaryHelper.WriteUshort(1, writer);
            BinaryHelper.Seek(2, writer, SeekOrigin.Current);
            BinaryHelper.WriteUshort(0, writer);
            BinaryHelper.Seek(2, writer, SeekOrigin.Current);
            BinaryHelper.Seek(2, writer, SeekOrigin.Current);
            BinaryHelper.WriteUshort(0, writer);
            BinaryHelper.WriteUshort(0, writer);
            BinaryHelper.WriteUshort(0, writer);
            DateTime now = DateTime.Now;
            BinaryHelper.WriteUshort((ushort)now.Year, writer);
            BinaryHelper.WriteByte((byte)now.Month, writer);
            BinaryHelper.WriteByte((byte)now.Day, writer);
            BinaryHelper.WriteByte((byte)now.Hour, writer);
            BinaryHelper.WriteByte((byte)now.Minute, writer);
            BinaryHelper.WriteByte((byte)now.Second, writer);
            writer.Close();
        }

        private void WriteDownloadStatusFile(string rootPath)
        {
            Logger.Info("Enter");
            var filePath = Path.Combine(rootPath, ".DownloadStatus");
            // The empty marker is closed right away so the handle is released before its
            // attributes are set to Hidden and System.
            File.Create(filePath).Close();
            File.SetAttributes(filePath, FileAttributes.Hidden | FileAttributes.System);
        }

        /// <summary>
        /// Female maps to "1" and Other to "2". Any other Sex value maps to "0".
        /// </summary>
        private string GetSex(Sex sex)
        {
            var val = "0";
            if (Sex.Female == sex)
            {
                val = "1";
            } else if (Sex.Other == sex)
            {
                val = "2";
            }
            return val;
        }
    }
}
