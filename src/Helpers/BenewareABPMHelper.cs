/*
 * Drives an ABPM blood-pressure recorder through the BeneABPDevice native calls and moves its data
 * to the server. There are two entry flows. HolterInitDialog opens the device, collects settings
 * through a modal dialog and writes them with InitDevice. ReadDataDialog opens the device, reads
 * its system header and every stored record, finds the patient whose tax code was written at init
 * time, and hands the converted measurements to UploadMeasurement. OpenDevice runs before any
 * other device call in both flows, and failures travel as the nested exception types that each
 * flow's catch blocks turn into Italian message boxes, so both flows return only SUCCESS or
 * CANCEL.
 */
using LiveCapture.Domain;
using LiveCapture.Network;
using LiveCapture.Vendor.Beneware.Abpm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace LiveCapture.Helpers
{
    public class BenewareABPMHelper
    {
        /// <summary>
        /// Runs the whole read-and-upload flow in a fixed order. A missing device, an unreadable
        /// header or zero records stop it before any server call. The patient lookup runs before
        /// the records are read, so an unknown tax code stops the flow before the per-record
        /// transfer starts.
        /// </summary>
        public static async Task<ReadDataStatus> ReadDataDialog()
        {
            try
            {
                OpenDevice();

                var sysInfo = GetDeviceSystemInfo();

                // nRecordNum also bounds the record loop in GetDeviceResultInfos; a zero or
                // negative count is reported as an empty device.
                if (sysInfo.nRecordNum <= 0)
                {
                    throw new NoRecordsFoundException("Device does not contain any record");
                }

                // cPatientID holds the tax code that InitDevice wrote as UTF-8, so the same
                // encoding reads it back; a PatientNotRecognizedException from the lookup surfaces
                // at this await.
                User patient = await GetPatientByTaxCodeAsync(Encoding.UTF8.GetString(sysInfo.cPatientID));

                // Records are fetched from the device one by one, then mapped to domain
                // measurements numbered from 1.
                List<AbpmHolterMeasurement> beneABPResultInfoList = ToAbpmHolterMeasurementList(GetDeviceResultInfos(sysInfo));

                AbpmHolterValue data = new AbpmHolterValue
                {
                    RecordingDateTime = DateTime.Now,
                    AbpmHolterMeasurements = beneABPResultInfoList,
                    DayStartTime = DateHelper.MinutesToUtcTime(sysInfo.cDayTimeStart),
                    DayEndTime = DateHelper.MinutesToUtcTime(sysInfo.cDayTimeEnd)
                };

                // The dialogs run on the UI thread; the upload is awaited, so its exceptions reach
                // the catch blocks below.
                Task<UploadMeasurementStatus> upload = null;
                UiHelper.RunOnUiThread(() =>
                {
                    upload = UploadMeasurement(data, patient.Id);
                });
                // Only an explicit CANCEL from the dialogs returns CANCEL here. A completed upload
                // falls through to SUCCESS, and a failed one throws from this await into the
                // handlers below.
                if (await upload == UploadMeasurementStatus.CANCEL) return ReadDataStatus.CANCEL;
            }
            catch (CannotOpenDeviceException)
            {
                ShowCannotOpenDeviceDialog();
                return ReadDataStatus.CANCEL;
            }
            catch (ReadFromDeviceFailedException)
            {
                ShowReadFromDeviceFailedDialog();
                return ReadDataStatus.CANCEL;
            }
            catch (NoRecordsFoundException)
            {
                ShowNoRecordsFoundDialog();
                return ReadDataStatus.CANCEL;
            }
            catch (PatientNotRecognizedException)
            {
                ShowPatientNotRecognizedDialog();
                return ReadDataStatus.CANCEL;
            }
            catch (MeasurementUploadFailedException)
            {
                ShowMeasurementUploadFailedDialog();
                return ReadDataStatus.CANCEL;
            }
            catch (UserGroupSelectionErrorException)
            {
                ShowGenericErrorDialog();
                return ReadDataStatus.CANCEL;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                ShowGenericErrorDialog();
                return ReadDataStatus.CANCEL;
            }
            return ReadDataStatus.SUCCESS;
        }

        /// <summary>
        /// Italian labels for the three sampling modes. InitDevice maps FIXED, AUTO and SLEEP to
        /// device codes 0, 1 and 2 by string comparison with InitInfo.Mode, so Mode has to hold one
        /// of these exact strings.
        /// </summary>
        public static class InitMode
        {
            public static readonly string FIXED = "Fissa";
            public static readonly string AUTO = "Auto";
            public static readonly string SLEEP = "Sonno";

            private static readonly string AUTO_GUIDE = "In modalità automatica, il dispositivo ABPM eseguirà le misurazioni " +
                                                        "ciclicamente secondo gli intervalli selezionati per i periodi 'giorno' e 'notte'. Il dispositivo cambierà automaticamente " +
                                                        "la durata dell'intervallo di campionamento a seconda del periodo corrente. La durata dei periodi 'giorno' e 'notte' è definita come di seguito. " +
                                                        "Il display LCD del dispositivo mostrerà a sinistra l'icona 'sole' durante l'intervallo diurno e l'icona 'luna' durante quello notturno.";
            private static readonly string FIXED_GUIDE = "In modalità fissa, il dispositivo ABPM eseguirà le misurazioni " +
                                                        "ciclicamente secondo l'unico intervallo di tempo impostato per entrambi i periodi 'giorno' e 'notte'. " +
                                                        "La durata dei periodi 'giorno' e 'notte' è definita come di seguito. Per questa impostazione il display LCD del dispositivo mostrerà a sinistra l'icona 'sole e luna'.";
            private static readonly string SLEEP_GUIDE = "In modalità sonno, il dispositivo ABPM eseguità le misurazioni " +
                                                        "ciclicamente secondo gli intervalli selezionati per i periodi 'giorno' e 'notte'. " +
                                                        "Prima di andare a letto, l'utente dovrà selezionare manualmente il momento di passaggio tra 'giorno' e 'notte' premendo " +
                                                        "il pulsante 'sole e luna' sul dispositivo ABPM. Il display LCD del dispositivo mostrerà a sinistra l'icona 'sole' durante " +
                                                        "l'intervallo diurno e l'icona 'luna' durante quello notturno.";

            /// <summary>
            /// Matches the mode label by string equality and returns its Italian explanation, or an
            /// empty string for any other value.
            /// </summary>
            public static string getGuide(string mode)
            {
                if (mode == FIXED)
                {
                    return FIXED_GUIDE;
                }
                else if (mode == AUTO)
                {
                    return AUTO_GUIDE;
                }
                else if (mode == SLEEP)
                {
                    return SLEEP_GUIDE;
                }
                return "";
            }
        }

        /// <summary>
        /// Passed to ABPMInitDialog and then consumed by InitDevice. The day times become minutes
        /// after midnight, DayInterval and NightInterval go into cSampleConfig, CommonInterval goes
        /// into cSampleInterval, and the two bool settings go into device flags 2 and 3.
        /// </summary>
        public class InitInfo
        {
            public User Patient { get; set; }
            public string Mode { get; set; }
            public int DayInterval { get; set; }
            public int NightInterval { get; set; }
            public int CommonInterval { get; set; }
            public ushort DayStartHour { get; set; }
            public ushort DayStartMinute { get; set; }
            public ushort DayEndHour { get; set; }
            public ushort DayEndMinute { get; set; }
            public bool NoResultsMode { get; set; }
            public bool SilenceMode { get; set; }
        }

        /// <summary>
        /// Opens the device before showing any form, so a missing recorder is reported before the
        /// user enters settings. The settings dialog runs on the UI thread, and only a true result
        /// continues to InitDevice; false or null returns CANCEL without writing to the device.
        /// </summary>
        public static InitStatus HolterInitDialog(User patient)
        {
            try
            {
                OpenDevice();

                var initInfo = new InitInfo()
                {
                    Patient = patient
                };

                bool? ok = false;

                UiHelper.RunOnUiThread(() =>
                {
                    var dialog = new ABPMInitDialog(initInfo);
                    ok = dialog.ShowDialog();
                });

                if (ok != true)
                {
                    return InitStatus.CANCEL;
                }

                // On failure InitDevice shows its own failure box and then throws. The general
                // handler below catches that exception, logs it and shows the generic error box as
                // well.
                InitDevice(initInfo);
            }
            catch (CannotOpenDeviceException)
            {
                ShowCannotOpenDeviceDialog();
                return InitStatus.CANCEL;
            }
            catch (DeviceClockSyncFailedException)
            {
                ShowDeviceSyncFailedDialog();
                return InitStatus.CANCEL;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                ShowGenericErrorDialog();
                return InitStatus.CANCEL;
            }
            return InitStatus.SUCCESS;
        }

        /// <summary>
        /// Enumerates attached recorders and opens one. devinfo holds (port, type) pairs, so the
        /// 32-int buffer has room for the 16 devices passed as capacity. Only USB (type 1) supplies
        /// a port number, while HID (type 4) sets the type and leaves the port as it was. When
        /// several entries match, the last one wins; when none does, the open call receives port 0
        /// and type 0 and its result decides.
        /// </summary>
        public static void OpenDevice()
        {
            int[] devinfo = new int[32];

            int devnum = BeneABPDevice.BeneABP_EnumDevice(devinfo, devinfo.Length / 2, -1);

            int comnum = 0;
            int devtype = 0;

            for (int i = 0; i < devnum; i++)
            {
                string type = "";

                switch (devinfo[i * 2 + 1])
                {
                    case 0:
                        type = "Unknown";
                        break;
                    case 1:
                        type = "USB";
                        devtype = 1;
                        comnum = devinfo[i * 2];
                        break;
                    case 2:
                        type = "IrDA";
                        break;
                    case 3:
                        type = "Bluetooth";
                        break;
                    case 4:
                        type = "HID";
                        devtype = 4;
                        break;
                }

                // Logged for every entry, including type codes outside 0 to 4, which leave type as
                // an empty string.
                Logger.Debug("ComNum: {0} DeviceType: {1}[{2}]", devinfo[i * 2], type, devinfo[i * 2 + 1]);
            }

            // A false result is the only failure signal; it becomes CannotOpenDeviceException for
            // the callers' catch blocks.
            if (!BeneABPDevice.BeneABP_OpenDevice(comnum, devtype))
            {
                throw new CannotOpenDeviceException("Error while opening the device");
            }
        }

        /// <summary>
        /// Reads the device's system header into an 8192-byte buffer and decodes only its first
        /// Marshal.SizeOf(BeneABPSystemInfo) bytes. InitDevice uses the result as the base it
        /// modifies and writes back, so fields it does not set keep the device's current values.
        /// </summary>
        public static BeneABPSystemInfo GetDeviceSystemInfo()
        {
            var buffer = new byte[8192];

            if (!BeneABPDevice.BeneABP_GetSystemInfo(buffer))
            {
                throw new ReadFromDeviceFailedException("Error reading from the device");
            }

            return BeneABPSystemInfo.ConvertFromByte(buffer, 0, Marshal.SizeOf(typeof(BeneABPSystemInfo)));
        }

        /// <summary>
        /// InitDevice calls this first, before reading the header it rewrites.
        /// </summary>
        public static void SyncDeviceClock()
        {
            if (!BeneABPDevice.BeneABP_SyncTime())
            {
                throw new DeviceClockSyncFailedException("Error while syncing the device clock");
            }
        }

        /// <summary>
        /// Writes a new configuration in steps. It syncs the clock, reads the current header,
        /// overwrites the patient and sampling fields, sets flags 1 to 7, and finally sends the
        /// whole header back with BeneABP_Init.
        /// </summary>
        public static void InitDevice(InitInfo initInfo)
        {
            SyncDeviceClock();

            var sysInfo = GetDeviceSystemInfo();

            var cPatientName = "";
            var cPatientNameTruncated = cPatientName.Truncate(16);
            sysInfo.cPatientName = new byte[16];
            Encoding.UTF8.GetBytes(cPatientNameTruncated, 0, cPatientNameTruncated.Length, sysInfo.cPatientName, 0);

            // The patient tax code is stored as the device ID. It is cut to 16 characters and
            // copied as UTF-8 from byte 0 of a new 16-byte array, so unused bytes stay zero;
            // ReadDataDialog later decodes this field to find the patient.
            var cPatientID = initInfo.Patient.TaxCode;
            var cPatientIDTruncated = cPatientID.Truncate(16);
            sysInfo.cPatientID = new byte[16];
            Encoding.UTF8.GetBytes(cPatientIDTruncated, 0, cPatientIDTruncated.Length, sysInfo.cPatientID, 0);

            // Gender code: 0 for the default Sex value, 1 for Female, 2 for any other value.
            sysInfo.cGender = (byte)(initInfo.Patient.UserInfo.Sex == default(Sex) ? 0
                              : initInfo.Patient.UserInfo.Sex == Sex.Female ? 1
                              : 2);
            sysInfo.cAge = (byte)initInfo.Patient.GetAge();
            // A missing height or weight is sent as 0; the values present are narrowed to ushort
            // by cast.
            sysInfo.nHeight = initInfo.Patient.UserInfo.Height == null ? (ushort)0 : (ushort)initInfo.Patient.UserInfo.Height;
            sysInfo.nWeight = initInfo.Patient.UserInfo.Weight == null ? (ushort)0 : (ushort)initInfo.Patient.UserInfo.Weight;
            // Mode code: FIXED gives 0, AUTO 1 and SLEEP 2, and any other string falls back to 1,
            // the same as AUTO.
            sysInfo.cSampleMode = (byte)(initInfo.Mode == InitMode.FIXED ? 0
                                        : initInfo.Mode == InitMode.AUTO ? 1
                                        : initInfo.Mode == InitMode.SLEEP ? 2
                                        : 1);
            sysInfo.cSampleInterval = (byte)initInfo.CommonInterval;
            // Ten configuration bytes, with the day interval at index 1, the night interval at
            // index 3 and every other byte zero.
            sysInfo.cSampleConfig = new byte[10] { 0, (byte)initInfo.DayInterval, 0, (byte)initInfo.NightInterval, 0, 0, 0, 0, 0, 0 };
            // Minutes after midnight: 22:15 gives 22 * 60 + 15 = 1335, which MinutesToUtcTime
            // reads back in ReadDataDialog.
            sysInfo.cDayTimeStart = (ushort)(initInfo.DayStartHour * 60 + initInfo.DayStartMinute);
            sysInfo.cDayTimeEnd = (ushort)(initInfo.DayEndHour * 60 + initInfo.DayEndMinute);

            // Flags 2 and 3 follow NoResultsMode and SilenceMode; flags 1 and 4 to 7 are always
            // set to 0.
            BeneABPDevice.BeneABP_SetFlag(1, 0);
            BeneABPDevice.BeneABP_SetFlag(2, initInfo.NoResultsMode ? 1 : 0);
            BeneABPDevice.BeneABP_SetFlag(3, initInfo.SilenceMode ? 1 : 0);
            BeneABPDevice.BeneABP_SetFlag(4, 0);
            BeneABPDevice.BeneABP_SetFlag(5, 0);
            BeneABPDevice.BeneABP_SetFlag(6, 0);
            BeneABPDevice.BeneABP_SetFlag(7, 0);

            // The header is serialized with ConvertToByte. On a false result the failure box is
            // shown here before the throw, so the user sees it even when a caller catches the
            // exception.
            if (!BeneABPDevice.BeneABP_Init(BeneABPSystemInfo.ConvertToByte(sysInfo), 0xFF))
            {
                ShowInitializationFailedDialog();
                throw new InitializationFailedException("An error occurred during initialization");
            }

            Logger.Debug("Initialization completed");

            // The success box is shown here, so HolterInitDialog only returns SUCCESS afterwards.
            ShowInitializationSuccessDialog();
        }

        /// <summary>
        /// Fetches records by 1-based index, from 1 to nRecordNum, into one reused 8192-byte
        /// buffer, and decodes each record before the next call overwrites it. The first failed
        /// read aborts the whole list with ReadFromDeviceFailedException. The quality text built in
        /// the loop serves only the debug log.
        /// </summary>
        public static List<BeneABPResultInfo> GetDeviceResultInfos(BeneABPSystemInfo sysInfo)
        {
            List<BeneABPResultInfo> beneABPResultInfoList = new List<BeneABPResultInfo>();
            byte[] buffer = new byte[8192];


            string[] qualityTexts = { "Idle", "Light artifact", "Low artifact", "Moderate artifact", "High artifact", "Heavy artifact", " or arrhythmia" };
            for (int i = 0; i < sysInfo.nRecordNum; i++)
            {
                if (!BeneABPDevice.BeneABP_GetResultInfo(buffer, i + 1))
                {
                    throw new ReadFromDeviceFailedException("An error occurred while reading record " + (i + 1) + " from the device");
                }

                BeneABPResultInfo resultInfo = BeneABPResultInfo.ConvertFromByte(buffer, 0, Marshal.SizeOf(typeof(BeneABPResultInfo)));
                beneABPResultInfoList.Add(resultInfo);

                // The low four bits of the quality code select the base text, and bit 0x40 appends
                // the arrhythmia note. Any nonzero low seven bits of Code replace the whole text
                // with an error label: Code 0x85 gives Err_5, and its bit 0x80 logs Manual as 1.
                int qualityCode = BeneABPDevice.BeneABP_GetQualityCode(resultInfo.Quality);
                string qualityText = qualityTexts[qualityCode & 0xf];

                if ((qualityCode & 0x40) > 0)
                {
                    qualityText += "or arrhythmia";
                }

                if ((resultInfo.Code & 0x7f) > 0)
                {
                    qualityText = "Err_" + (resultInfo.Code & 0x7f);
                }

                Logger.Debug($"[{i + 1}] " +
                    $"Time: {resultInfo.cYear + 2000:D4}-{resultInfo.cMonth:D2}-{resultInfo.cDate:D2} {resultInfo.cHour:D2}:{resultInfo.cMin:D2}:{resultInfo.cSec:D2} " +
                    $"BP: {resultInfo.SBP}/{resultInfo.DBP}({resultInfo.MBP}) " +
                    $"HR: {resultInfo.HR} " +
                    $"Manual: {(resultInfo.Code & 0x80) >> 0x7} " +
                    $"Quality: {qualityText}");
            }

            return beneABPResultInfoList;
        }

        /// <summary>
        /// Maps device records one to one in list order, with SequenceNumber counting from 1. Mode
        /// is 0 when bit 0x80 of Code is set and 1 otherwise, and ErrorCode keeps the low seven
        /// bits. The timestamp is rebuilt as text, with cYear offset by 2000, and read by
        /// DateTime.Parse, so a date the device reports that cannot exist throws here.
        /// </summary>
        public static List<AbpmHolterMeasurement> ToAbpmHolterMeasurementList(List<BeneABPResultInfo> beneABPResultInfos)
        {
            List<AbpmHolterMeasurement> abpmHolterMeasurementList = new List<AbpmHolterMeasurement>();

            for (int i = 0; i < beneABPResultInfos.Count; i++)
            {
                BeneABPResultInfo beneABPResultInfo = beneABPResultInfos[i];
                abpmHolterMeasurementList.Add(new AbpmHolterMeasurement()
                {
                    SequenceNumber = (short)(i + 1),
                    Systolic = (short)beneABPResultInfo.SBP,
                    Diastolic = (short)beneABPResultInfo.DBP,
                    HeartRate = (short)beneABPResultInfo.HR,
                    Mode = (short)((beneABPResultInfo.Code & 0x80) > 0 ? 0 : 1),
                    RecordingDateTime = DateTime.Parse($"{beneABPResultInfo.cYear + 2000:D4}-{beneABPResultInfo.cMonth:D2}-{beneABPResultInfo.cDate:D2} {beneABPResultInfo.cHour:D2}:{beneABPResultInfo.cMin:D2}:{beneABPResultInfo.cSec:D2}"),
                    ErrorCode = (short)(beneABPResultInfo.Code & 0x7f)
                });
            }

            return abpmHolterMeasurementList;
        }

        /// <summary>
        /// Runs the lookup inside Task.Run, so exceptions are stored in the returned task and
        /// surface where it is awaited. The loop sends the same request until a returned page
        /// reports Last and collects every row. Only the first collected match is returned, and no
        /// match throws PatientNotRecognizedException.
        /// </summary>
        public static Task<User> GetPatientByTaxCodeAsync(string taxCode)
        {
            return Task.Run(async () =>
            {
                var patients = new List<User>();

                var page = new PagedList<User>();

                while (!page.Last)
                {
                    string url = $"patients/inter-groups?taxCode={taxCode}";
                    page = await HttpServices.Instance.GetPagedListAsync<User>(url, -1);
                    patients.AddRange(page);
                }

                if (patients.Count > 0)
                {
                    return patients[0];
                }

                throw new PatientNotRecognizedException("Patient not recognized");
            });
        }

        /// <summary>
        /// Shows up to three modal dialogs on the calling thread, in this order: working-group
        /// choice (only when ChooseWorkingGroupAfter is set), notes, then morning start time.
        /// Cancelling the group choice throws UserGroupSelectionErrorException; cancelling either
        /// later dialog returns an already completed CANCEL task and nothing is sent. Otherwise it
        /// sets data.MorningStartTime on the passed object and starts the upload on the thread
        /// pool, which shows the result box from there.
        /// </summary>
        public static Task<UploadMeasurementStatus> UploadMeasurement(AbpmHolterValue data, string patientId)
        {
            UserGroup userGroup = null;

            if (DoctorHelper.ChooseWorkingGroupAfter)
            {
                SelectWorkingGroupWindowNew selectWorkingGroupPopup = new SelectWorkingGroupWindowNew(null, SelectWorkingGroupWindowNew.ChooseType.Select);
                bool? result = selectWorkingGroupPopup.ShowDialog();

                if (result == true)
                {
                    userGroup = selectWorkingGroupPopup.SelectedUserGroup;
                }
                else
                {
                    throw new UserGroupSelectionErrorException("An error occurred while selecting UserGroup");
                }
            }
            else
            {
                userGroup = DoctorHelper.CurrentWorkingGroup;
            }

            string notes = null;
            var notesPopup = new InsertNotesWindow();
            bool? dialogResult = notesPopup.ShowDialog();
            if (dialogResult == true)
            {
                notes = notesPopup.Notes;
            }
            else
            {
                return Task.FromResult(UploadMeasurementStatus.CANCEL);
            }

            var morningStartTimePopup = new ABPMMorningStartTimeInputDialog();
            bool? morningStartTimeDialogResult = morningStartTimePopup.ShowDialog();
            if (morningStartTimeDialogResult == true)
            {
                // The entered local time is stored in UTC, as the day start and end times are.
                data.MorningStartTime = DateHelper.LocalTimeToUtcTime(morningStartTimePopup.MorningStartTime);
            }
            else
            {
                return Task.FromResult(UploadMeasurementStatus.CANCEL);
            }

            // DeviceId is a fixed identifier sent with every upload from this helper; the chosen
            // group travels inside Measurement.
            AbpmMeasurementMetadata measurementMetadata = new AbpmMeasurementMetadata
            {
                DeviceId = "ABX_ABPM_HOLTER_DEVICE",
                PatientId = patientId,
                RecordingDateTime = DateTime.Now,
                AbpmHolterValue = data,
                Notes = notes,
                Measurement = new Measurement { UserGroup = userGroup }
            };

            // An exception from UploadStart leaves this lambda before either box is shown and
            // faults the returned task.
            return Task.Run(async () =>
            {
                var result = await UploadStart(measurementMetadata);
                if (result == UploadMeasurementStatus.SUCCESS)
                {
                    ShowUploadSuccessDialog();
                }
                else
                {
                    ShowUploadFailedDialog();
                }

                return result;
            });
        }

        /// <summary>
        /// On a 401 or 403 the session is dropped and an auto login is tried. On success the upload
        /// is retried once, and its result is returned. If login fails, the
        /// application restarts itself and kills the current process.
        /// </summary>
        private static async Task<UploadMeasurementStatus> UploadStart(AbpmMeasurementMetadata measurementMetadata, bool retry = true)
        {
            try
            {
                Logger.Debug("Upload start");
                // The timeout comes from the INI UploadTimeout key in minutes and is 30 when that
                // key is absent or not an integer, which gives 1,800,000 ms.
                var result = await HttpServices.Instance.PostObjectAsync<Measurement>("abpmholtermeasurements/upload", measurementMetadata, LcIniHelper.ReadUploadTimeoutInMilliseconds(30));

                // A null response counts as failure. The throw is caught by the handler below,
                // logged, and rethrown as a new MeasurementUploadFailedException unless the
                // authorization checks match it.
                if (result != null)
                {
                    return UploadMeasurementStatus.SUCCESS;
                }
                else
                {
                    throw new MeasurementUploadFailedException("An error occurred while uploading the ABPM measurement");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Upload error");
                // retry is false on the recursive call, so each upload gets at most one re-login
                // and one second attempt.
                if (retry && (DoctorHelper.IsUnauthorized(ex) || Network.HttpServicesHelper.IsForbidden(ex)))
                {
                    DoctorHelper.Logout(false, false);
                    var result = await DoctorHelper.AutoLoginAsync();
                    if (result == LoginResult.Ok)
                    {
                        return await UploadStart(measurementMetadata, false);
                    }
                    else
                    {
                        //Login fail. Restart the application
                        Process thisProcess = Process.GetCurrentProcess();
                        Process.Start(Application.ResourceAssembly.Location);
                        thisProcess.Kill();
                    }
                }
                else
                {
                    throw new MeasurementUploadFailedException("An error occurred while uploading the ABPM measurement");
                }
            }
            // This is reached only after the re-login branch failed and the process restart began.
            return UploadMeasurementStatus.SUCCESS;
        }

        /// <summary>
        /// These exception types carry only a message; the entry flows choose which message box to
        /// show from the exception type.
        /// </summary>
        [Serializable]
        public class CannotOpenDeviceException : Exception
        {
            public CannotOpenDeviceException(string message) : base(message) { }
        }

        [Serializable]
        public class ReadFromDeviceFailedException : Exception
        {
            public ReadFromDeviceFailedException(string message) : base(message) { }
        }

        [Serializable]
        public class DeviceClockSyncFailedException : Exception
        {
            public DeviceClockSyncFailedException(string message) : base(message) { }
        }

        [Serializable]
        public class NoRecordsFoundException : Exception
        {
            public NoRecordsFoundException(string message) : base(message) { }
        }

        [Serializable]
        public class PatientNotRecognizedException : Exception
        {
            public PatientNotRecognizedException(string message) : base(message) { }
        }

        [Serializable]
        public class InitializationFailedException : Exception
        {
            public InitializationFailedException(string message) : base(message) { }
        }

        [Serializable]
        public class MeasurementUploadFailedException : Exception
        {
            public MeasurementUploadFailedException(string message) : base(message) { }
        }

        [Serializable]
        public class UserGroupSelectionErrorException : Exception
        {
            public UserGroupSelectionErrorException(string message) : base(message) { }
        }

        public enum ReadDataStatus
        {
            SUCCESS,
            CANCEL,
            UNKNOWN,
            DLL_ERROR
        }

        public enum InitStatus
        {
            SUCCESS,
            CANCEL,
            UNKNOWN,
            DLL_ERROR
        }

        /// <summary>
        /// UploadMeasurement returns CANCEL when the notes or morning-time dialog is dismissed;
        /// errors travel as exceptions instead of as a status.
        /// </summary>
        public enum UploadMeasurementStatus
        {
            SUCCESS,
            CANCEL
        }

        /// <summary>
        /// Each Show helper opens a modal MessageBox with fixed Italian text: a warning icon for
        /// errors and an information icon for the two success messages.
        /// </summary>
        public static void ShowCannotOpenDeviceDialog()
        {
            MessageBox.Show("Assicurarsi di aver collegato il dispositivo ABPM ad una porta USB del PC e riprovare", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowReadFromDeviceFailedDialog()
        {
            MessageBox.Show("Errore di lettura device", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowNoRecordsFoundDialog()
        {
            MessageBox.Show("Il dispositivo ABPM non contiene alcuna registrazione", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowPatientNotRecognizedDialog()
        {
            MessageBox.Show("Paziente non riconosciuto", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowGenericErrorDialog()
        {
            MessageBox.Show("Errore inaspettato", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowDeviceSyncFailedDialog()
        {
            MessageBox.Show("Errore di sincronizzazione", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowInitializationFailedDialog()
        {
            MessageBox.Show("Si è verificato un errore durante l'inizializzazione. Si prega di riprovare.", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowMeasurementUploadFailedDialog()
        {
            MessageBox.Show("Si è verificato un errore durante il caricamento della misurazione. Si prega di riprovare.", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowInitializationSuccessDialog()
        {
            MessageBox.Show("Inizializzazione completata con successo", "Inizializzazione completata", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void ShowUploadSuccessDialog()
        {
            MessageBox.Show("Esame caricato con successo", "Fatto", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void ShowUploadFailedDialog()
        {
            MessageBox.Show("Errore durante il caricamento dell'esame", "Errore", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
