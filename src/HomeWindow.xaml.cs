/*
 * Main window after login. It lists the last six months of recordings, drives holter devices
 * (initialize, download into the upload queue, direct analysis), opens recordings in external
 * analysis programs, downloads and uploads medical reports, and controls the upload queue. State
 * is shared through DoctorHelper's current doctor and working group, through
 * FileUploaderManager.Instance.Files (bound to uploaderList), and through the single busy
 * indicator that SetLoading switches. Analysis takes one of two paths: an ECG archive is extracted
 * to a timestamped temp folder and opened with the configured viewer, and any other archive is
 * extracted onto a newly attached virtual disk before SCOUT.EXE starts. The async menu handlers
 * catch their own exceptions and show an error message.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCapture.Properties;
using LiveCapture.Utility;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Constants = LiveCapture.Domain.Constants;

namespace LiveCapture
{
    public partial class HomeWindow : Window
    {
        /// <summary>
        /// Builds the maximized, centred window and binds its own properties as the data context.
        /// </summary>
        public HomeWindow()
        {
            // Must run before Initialize, which uses the named controls (menu item, lists, busy
            // indicator) that this call creates.
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WindowState = WindowState.Maximized;
            DataContext = this;
            Initialize();
        }

        /// <summary>
        /// P/Invoke into the Windows print spooler; CharSet.Auto selects the Unicode entry point on
        /// Windows, and SetLastError lets the caller read the Win32 error after a false return.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetDefaultPrinter(string Name);

        public string UploaderTitle { get; set; }

        public string CurrentDoctorName { get; set; }

        /// <summary>
        /// Read from the ini helper on every get; nothing is cached.
        /// </summary>
        public string AppVersion => LcIniHelper.ReadAppVersion();

        /// <summary>
        /// A property initializer, so it reads the current doctor once, when the window object is
        /// created, before the constructor body runs.
        /// </summary>
        public bool IsDoctor { get; private set; } = DoctorHelper.CurrentDoctor.IsDoctor;

        /// <summary>
        /// Fills the header name, chooses whether the working-group menu is visible, starts loading
        /// recordings and binds the upload queue.
        /// </summary>
        private void Initialize()
        {
            Logger.Info("Enter");
            User doctor = DoctorHelper.CurrentDoctor;
            CurrentDoctorName = string.Format("{0} {1}", doctor.FirstName, doctor.LastName);
            // The change-group item shows only when the group is not picked later
            // (ChooseWorkingGroupAfter is false) and the doctor belongs to more than one group.
            changeWorkingGroupMenuItem.Visibility =
                DoctorHelper.ChooseWorkingGroupAfter == false && DoctorHelper.CurrentDoctor.UserGroups.Count > 1
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            // Not awaited. The method catches its own failures and sets the busy indicator itself,
            // so Initialize carries on at its first await.
            LoadMeasurementsAsync();
            uploaderList.ItemsSource = FileUploaderManager.Instance.Files;
            // This must run before any other thread touches Files, otherwise changes from those
            // threads can break the bound ListBox. WPF takes the manager's own lock, so the list
            // can be changed off the UI thread while it is bound.
            BindingOperations.EnableCollectionSynchronization(FileUploaderManager.Instance.Files, FileUploaderManager.locker);
            // The title resource is assigned only when the queue starts empty.
            if (FileUploaderManager.Instance.Files.Count == 0) UploaderTitle = Properties.Resources.UploaderTitle;
            // Called only after synchronization is enabled, so the files it adds from other
            // threads reach the bound list safely.
            FileUploaderManager.Instance.AddFilesUnfinished();
        }

        /// <summary>
        /// Loads every page of recordings from the last six months for the current working group.
        /// On an authorization failure it logs out, tries an automatic login and loads again, once.
        /// </summary>
        private async Task LoadMeasurementsAsync(bool retry = true)
        {
            Logger.Info("Enter");
            try
            {
                SetLoading(true);
                // The "K" specifier appends the local offset, for example "+01:00". Escaping turns
                // the '+' and ':' into percent codes so a query parser does not read the '+' as a
                // space.
                string from = Uri.EscapeDataString(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd'T'HH:mm:ss.fffK"));
                string to = Uri.EscapeDataString(DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK"));
                // The fixed category ids are sent as the JSON body of each page request.
                List<DomainBase> measurementIds =
                    new List<DomainBase>
                    {
                        new DomainBase { Id = "ccdc69a4-37b6-4276-905c-c752ab476027" },
                        new DomainBase { Id = "f04b8a96-0d86-494b-897a-c23a327c197c" },
                        new DomainBase { Id = "da2d2125-6139-420f-bf94-bd5bcc538aa6" }
                    };
                List<Measurement> measurements = new List<Measurement>();
                // A fresh list is the loop's starting point: its Number plus one gives the first
                // page requested, and its Last flag keeps the loop running until a page comes back
                // marked as last.
                var list = new PagedList<Measurement>();
                while (!list.Last)
                {
                    // The working-group id is null when no group is selected, and that value is
                    // handed to the URL helper as is.
                    string url = HttpServicesHelper.RemoveNullsFromGetApi(
                        "measurements/by-categories?from={0}&to={1}&page={2}&userGroupId={3}&sort=date,desc",
                        from, to, list.Number + 1, DoctorHelper.CurrentWorkingGroup?.Id);
                    list = await HttpServices.Instance.GetPagedListWithPostAsync<Measurement>(
                        url, JsonHelper.ToJson(measurementIds), -1);
                    // Pages are appended in arrival order; the server's date-descending sort
                    // decides the order of the final list.
                    measurements.AddRange(list);
                }

                Logger.Info("Measurements cout: {0}", measurements.Count);
                // The list source is replaced only after every page has loaded, so a failure on
                // any page leaves the previous list on screen.
                measurementList.ItemsSource = measurements;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(LoadMeasurementsAsync));
                // The retry runs the whole method again, including this handler, and does not retry
                // itself. Its inner finally clears the busy state before this one does.
                if (retry && (DoctorHelper.IsUnauthorized(ex) || HttpServicesHelper.IsForbidden(ex)))
                {
                    // Only an unauthorized or forbidden failure on the first attempt reaches here;
                    // with retry false, the second attempt falls through to the message branches.
                    DoctorHelper.Logout(false, false);
                    var autologged = await DoctorHelper.AutoLoginAsync();
                    if (autologged == LoginResult.Ok)
                    {
                        await LoadMeasurementsAsync(false);
                    }
                    else
                    {
                        // Automatic login did not succeed, so every window closes and the login
                        // screen opens.
                        UiHelper.ShowLoginClosingAllWindows();
                    }
                }
                else if (ex is HolterException)
                {
                    UiHelper.ShowErrorMessage(ex.Message);
                }
                else
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
            }
            finally
            {
                SetLoading(false);
            }
        }

        /// <summary>
        /// Device choice, patient search, confirmation, then device initialization. Cancelling the
        /// device dialog does nothing; cancelling a later step only clears the busy indicator.
        /// </summary>
        private async void InitializeHolterDeviceItem_Click(object sender, RoutedEventArgs e)
        {
            SelectHolterDeviceWindow selectHolterDevice = new SelectHolterDeviceWindow();
            if (selectHolterDevice.ShowDialog() == true)
                try
                {
                    // Busy is set before the patient dialog opens, so the indicator stays on while
                    // that dialog is open.
                    SetLoading(true);
                    BaseHolterDevice holterDevice = selectHolterDevice.SelectedDevice;

                    SearchPatientWindow searchPatientWindow = new SearchPatientWindow();
                    if (searchPatientWindow.ShowDialog() == true)
                    {
                        User selectedPatient = searchPatientWindow.SelectedPatient;

                        if (ShowConfirmPatient(selectedPatient))
                        {
                            HolterResult result = await holterDevice.InitializeAsync(selectedPatient);
                            if (result.Code == HolterResult.Codes.Ok)
                            {
                                // Only the direct ECG holter gets the completion message and the
                                // electrode placement guide; other devices finish silently on Ok.
                                if (holterDevice.Type == HolterDeviceType.LiveCaptureDirectHolterEcg)
                                {
                                    MessageBoxResult messageBoxResult =
                                        MessageBox.Show(Properties.Resources.HolterEcgInitializationCompleted, string.Empty,
                                            MessageBoxButton.OK);
                                    // An OK-only box can return OK, or Cancel when dismissed, so
                                    // either one leads to the placement window.
                                    if (messageBoxResult == MessageBoxResult.OK || messageBoxResult == MessageBoxResult.Cancel)
                                    {
                                        ElectrodePlacementWindow electrodePlacementWindow =
                                            new ElectrodePlacementWindow();
                                        electrodePlacementWindow.Show();
                                    }
                                }
                            }
                            else if (result.Code == HolterResult.Codes.NotConneted)
                            {
                                // Result codes other than Ok and NotConneted show nothing.
                                UiHelper.ShowWarningMessage(Properties.Resources.ConnectUsbDevice);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, string.Empty);
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
                finally
                {
                    SetLoading(false);
                }
        }

        /// <summary>
        /// Reads the recording from the chosen device and queues it for upload under the current
        /// doctor.
        /// </summary>
        private async void DownloadHolterDeviceItem_Click(object sender, RoutedEventArgs e)
        {
            SelectHolterDeviceWindow selectHolterDevice = new SelectHolterDeviceWindow();
            if (selectHolterDevice.ShowDialog() == true)
                try
                {
                    SetLoading(true);
                    BaseHolterDevice holterDevice = selectHolterDevice.SelectedDevice;

                    HolterResult result = await holterDevice.GetHolterFileAsync();
                    if (result.Code == HolterResult.Codes.Ok)
                    {
                        // The FileInfo gives the bare name, the full path and the length; the
                        // length becomes a label such as 12.345 MB shown as "12.35 MB" or 12 MB
                        // shown as "12 MB" by the "0.##" format.
                        FileInfo fileInfo = new FileInfo(result.FilePath);
                        HolterFile holterFile = new HolterFile
                        {
                            PatientId = result.PatientId,
                            RecordingDateTime = result.RecordingDate,
                            Name = fileInfo.Name,
                            State = Constants.UploadState.Queue,
                            FilePath = fileInfo.FullName,
                            FileLengthString = $"{BytesHelper.BytesToMegabytes(fileInfo.Length):0.##} MB",
                            User = DoctorHelper.CurrentDoctor,
                            DeviceType = holterDevice.Type
                        };
                        // The file enters the queue first; the record written next has the same
                        // content.
                        FileUploaderManager.Instance.AddFile(holterFile);
                        // The record is written beside the archive. Replace changes every ".zip"
                        // in the path, so C:\data\rec.zip becomes C:\data\rec.obj.
                        SerializationHelper.SerializeObject(holterFile.FilePath.Replace(".zip", ".obj"), holterFile);
                        SetLoading(false);
                    }
                    else if (result.Code == HolterResult.Codes.NotConneted)
                    {
                        UiHelper.ShowWarningMessage(Properties.Resources.ConnectUsbDevice);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, string.Empty);
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
                finally
                {
                    SetLoading(false);
                }
        }

        /// <summary>
        /// Returns true only when the user answers Yes; closing the box or answering No gives
        /// false.
        /// </summary>
        private bool ShowConfirmPatient(User user)
        {
            Logger.Info("Enter");
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Properties.Resources.QuestionConfirmPatientRecording);
            sb.Append(Environment.NewLine);
            sb.Append(Properties.Resources.FirstName).Append(": ").Append(user.FirstName).Append(Environment.NewLine);
            sb.Append(Properties.Resources.LastName).Append(": ").Append(user.LastName).Append(Environment.NewLine);
            // A null birth date appends nothing. The '/' in a custom format is replaced by the
            // current culture's date separator, so the shown separator can differ from '/'.
            sb.Append(Properties.Resources.BirthDate).Append(": ")
                .Append(user.BirthDate?.ToString("dd/MM/yyyy")).Append(Environment.NewLine);
            sb.Append(Properties.Resources.TaxCode).Append(": ").Append(user.TaxCode);
            MessageBoxResult result =
                MessageBox.Show(sb.ToString(), Properties.Resources.ConfirmPatientTitle, MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
            Logger.Debug("Result =  {0}", result == MessageBoxResult.Yes);
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Doctors only. Reads the recording straight from the device and opens it in the analysis
        /// program that matches the device type, without queueing an upload.
        /// </summary>
        private async void StartDirectAnalysisFromDevice_Click(object sender, RoutedEventArgs e)
        {
            if (!DoctorHelper.CurrentDoctor.IsDoctor)
            {
                UiHelper.ShowErrorMessage(Properties.Resources.AccessDenied);
                return;
            }
            SelectHolterDeviceWindow selectHolterDevice = new SelectHolterDeviceWindow();
            if (selectHolterDevice.ShowDialog() == true)
                try
                {
                    SetLoading(true);
                    BaseHolterDevice holterDevice = selectHolterDevice.SelectedDevice;

                    // The return inside the try still runs the finally, so the busy indicator is
                    // cleared.
                    if (holterDevice.Type == HolterDeviceType.LiveCaptureABPMHolter)
                    {
                        UiHelper.ShowWarningMessage("Questo dispositivo non supporta l'acquisizione diretta");
                        return;
                    }

                    HolterResult result = await holterDevice.GetHolterFileAsync();
                    if (result.Code == HolterResult.Codes.Ok)
                    {
                        // Direct ECG holters use the extracted-viewer path; every other device
                        // type that gets this far uses the virtual-disk path.
                        if (holterDevice.Type == HolterDeviceType.LiveCaptureDirectHolterEcg)
                            await StartECGMACHolterAnalysisAsync(result.FilePath);
                        else
                        {
                            await StartSELNEZOHolterAnalysisAsync(result.FilePath);
                        }
                    }
                    else if (result.Code == HolterResult.Codes.NotConneted)
                    {
                        UiHelper.ShowWarningMessage(Properties.Resources.ConnectUsbDevice);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, string.Empty);
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
                finally
                {
                    SetLoading(false);
                }
        }

        /// <summary>
        /// Doctors only. Downloads the first value's holter archive for the clicked recording into
        /// a temp folder and opens it in the matching analysis program.
        /// </summary>
        private async void StartHolterAnalysisFromMeasurementItem(object sender, RoutedEventArgs e)
        {
            Logger.Info("Enter");
            try
            {
                if (!DoctorHelper.CurrentDoctor.IsDoctor)
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.AccessDenied);
                    return;
                }
                SetLoading(true);
                if (sender is MenuItem menuItem)
                {
                    // The menu item's data context is the recording row it was opened from.
                    Measurement measurement = menuItem.DataContext as Measurement;
                    string measurementValueId = measurement.MeasurementValues[0].Id;
                    string url = $"holtermeasurements/download?measurementValueId={measurementValueId}";
                    using Stream holterZipStream = await HttpServices.Instance.GetStreamAsync(url, LcIniHelper.ReadDownloadTimeoutInMilliseconds(10));
                    // The time uses dots because ':' is not allowed in Windows file names; any
                    // other invalid characters in the patient names become underscores.
                    string fileName = ToValidFileName($"{measurement.Patient.LastName}_{measurement.Patient.FirstName}_{measurement.Date:yyyy-MM-dd HH.mm.ss}.zip");
                    // A relative path, so it resolves against the process's current working
                    // directory.
                    string filePath = Path.Combine(".\\temp\\holterAnalysis", fileName);
                    Logger.Debug("File path: {0}", filePath);
                    if (!Directory.Exists(".\\temp\\holterAnalysis"))
                    {
                        Logger.Debug(".\\temp\\holterAnalysis not exists. Create");
                        Directory.CreateDirectory(".\\temp\\holterAnalysis");
                    }

                    // Both streams are also closed when the copy fails.
                    using FileStream fs = new FileStream(filePath, FileMode.Create);
                    await holterZipStream.CopyToAsync(fs);
                    // Closed explicitly, so the archive is no longer held open when extraction
                    // reads it while the using variables are still in scope.
                    fs.Close();
                    holterZipStream.Close();
                    // An exact, case-sensitive match between the enum member's name and the
                    // recording's device id chooses the ECG viewer; anything else uses the virtual
                    // disk.
                    if (HolterDeviceType.LiveCaptureDirectHolterEcg.ToString().Equals(measurement.Metadata.DeviceId))
                    {                        
                        await StartECGMACHolterAnalysisAsync(filePath);
                    }
                    else
                    {
                        await StartSELNEZOHolterAnalysisAsync(filePath);
                    }
                    // Runs only when the analysis call returns without throwing. File.Delete does
                    // not throw for a missing file, which is the case after the ECG path has
                    // already deleted it.
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Empty);
                if (ex is HolterException)
                {
                    UiHelper.ShowErrorMessage(ex.Message);
                }
                else
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
            }
            finally
            {
                SetLoading(false);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The archive is extracted to a folder named after the
        /// current second, the first .nhd file found opens in the configured viewer, and the
        /// archive is then deleted.
        /// </summary>
        private Task StartECGMACHolterAnalysisAsync(string filePath)
        {
            return Task.Run(() =>
            {
                Logger.Info("Enter");
                string destPath = $@".\temp\holterAnalysis\{DateTime.Now:yyyy-MM-dd HH.mm.ss}";
                // The two-argument overload throws if a file it would write already exists, so a
                // second extraction in the same second into the same folder can fail.
                ZipFile.ExtractToDirectory(filePath, destPath);
                if (Directory.Exists(destPath))
                {
                    string[] files = Directory.GetFiles(destPath, "*.nhd");
                    if (files.Length > 0)
                    {
                        // When several .nhd files are present, only the first one returned is
                        // opened.
                        string file = files[0];
                        // The path is quoted so a folder name with spaces stays one argument.
                        Process processAnalysis = new Process
                        {
                            StartInfo =
                            {
                                FileName = LcIniHelper.ReadHolterExpertPath(),
                                Arguments = $"\"{file}\"",
                                UseShellExecute = true
                            }
                        };
                        processAnalysis.Start();
                        // Needed for Exited to be raised. The handler deletes the extracted
                        // folder, recursively, on a thread-pool thread once the viewer exits.
                        processAnalysis.EnableRaisingEvents = true;
                        processAnalysis.Exited += (s, e) => { Directory.Delete(destPath, true); };
                    }
                }

                // Deleted right after launch; the viewer reads the extracted copy, not the
                // archive.
                File.Delete(filePath);
            });
        }

        /// <summary>
        /// Doctors only. Sets the default printer, remounts the virtual disk, clears its root and
        /// extracts the archive onto it, then restarts SCOUT.EXE.
        /// </summary>
        private async Task StartSELNEZOHolterAnalysisAsync(string filePath)
        {
            Logger.Info("Enter");
            try
            {
                if (!DoctorHelper.CurrentDoctor.IsDoctor)
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.AccessDenied);
                    return;
                }
                // Makes the named printer the Windows default; the return value is not checked.
                SetDefaultPrinter("Microsoft Print to PDF");
                // This sets a busy flag that callers may have set already; the finally below
                // clears it before the caller's own finally runs.
                SetLoading(true);
                // Detach virtual disk and clean directory
                await Task.Run(() =>
                {
                    Logger.Debug("Detaching old virtual disk");
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    VirtualDriveHelper.DetachVirtualDisk();
                    Logger.Debug("Elapsed time (ms): {0}", stopwatch.ElapsedMilliseconds);
                });

                // Attach and root lookup run together off the UI thread; an empty or null root
                // means no mounted disk was found.
                string virtualCardioScoutRoot = await Task.Run(() =>
                {
                    VirtualDriveHelper.AttachVirtualDisk();
                    return VirtualDriveHelper.GetMountedVhdRootPath();
                });

                if (!string.IsNullOrEmpty(virtualCardioScoutRoot))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(virtualCardioScoutRoot);
                    await Task.Run(() =>
                    {
                        // Only files at the top of the root are deleted; subfolders and their
                        // contents stay.
                        foreach (FileInfo file in dirInfo.GetFiles()) file.Delete();
                    });

                    // Runs on the UI thread after the await. It throws if a file to be written
                    // already exists, for example one left in a subfolder.
                    ZipFile.ExtractToDirectory(filePath, virtualCardioScoutRoot);
                    File.Delete(filePath);
                    OpenCardioExplorerAnalysisSoftware();
                }
                else
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
            }
            catch (Exception ex)
            {
                // The caller shows the error and keeps the archive.
                Logger.Error(ex, "StartAnalysisAsync");
                throw;
            }
            finally
            {
                SetLoading(false);
            }
        }

        /// <summary>
        /// Downloads the newest report of the clicked recording and shows the message of any
        /// failure.
        /// </summary>
        private async void DownloadMedicalReportItem(object sender, RoutedEventArgs e)
        {
            Logger.Info("Enter");
            try
            {
                if (sender is MenuItem menuItem)
                {
                    Measurement measurement = menuItem.DataContext as Measurement;
                    // Awaited, so every failure of the download reaches this catch.
                    await DoDownloadMedicalReportAsync(measurement);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, nameof(DownloadMedicalReportItem));
                if (ex is HolterException)
                {
                    UiHelper.ShowErrorMessage(ex.Message);
                }
                else
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
            }
        }

        /// <summary>
        /// Doctors only. Uploads a chosen PDF as the report of the clicked recording, after adding
        /// a cover page when that is configured, then reloads the list.
        /// </summary>
        private async void UploadMedicalReportItem(object sender, RoutedEventArgs e)
        {
            Logger.Info("Enter");
            try
            {
                if (!DoctorHelper.CurrentDoctor.IsDoctor)
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.AccessDenied);
                    return;
                }
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = $"{Properties.Resources.MedicalReport}|*.pdf",
                    Title = Properties.Resources.SelectMedicalReportFile
                };
                if (openFileDialog.ShowDialog() == true)
                {
                    SetLoading(true);
                    string path = openFileDialog.FileName;
                    Measurement measurement = (sender as MenuItem).DataContext as Measurement;
                    bool generateCoverPage = LcIniHelper.UserMedicalReportCoverPage();


                    // Short-circuit: when no cover page is configured the PDF helper is not
                    // called, and on false nothing is uploaded.
                    if (!generateCoverPage || PdfHelper.CreateCoverPageAndMergeReport(path, measurement, DoctorHelper.CurrentDoctor))
                    {
                        MedicalReport medicalReport =
                            new MedicalReport { Date = DateTime.Now, Notes = "Holter ECG", Doctor = DoctorHelper.CurrentDoctor, Measurement = measurement };
                        // The bytes are read from the same path after the cover-page step, so they
                        // are whatever that step left at the path.
                        byte[] file = File.ReadAllBytes(path);
                        string response = await HttpServices.Instance.PostMultiPartAsync("holtermedicalreports/upload", file, medicalReport.ToJson(), "file", "medicalReport", -1);
                        // Success needs a non-empty response that parses into a report object;
                        // anything else shows the upload error.
                        if (!string.IsNullOrEmpty(response) && JsonHelper.FromJson<MedicalReport>(response) != null)
                        {
                            MessageBox.Show(Properties.Resources.UploadMedicaReportCompleted, string.Empty, MessageBoxButton.OK);
                        }
                        else
                        {
                            UiHelper.ShowErrorMessage(Properties.Resources.UploadMedicaReportError);
                        }
                    }
                    else
                    {
                        UiHelper.ShowErrorMessage(Properties.Resources.UploadMedicaReportError);
                    }

                    // Runs after both success and failure messages; that reload clears the busy
                    // indicator in its own finally before this method's finally does.
                    await LoadMeasurementsAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Empty);
                if (ex is HolterException)
                {
                    UiHelper.ShowErrorMessage(ex.Message);
                }
                else
                {
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                }
            }
            finally
            {
                SetLoading(false);
            }
        }

        /// <summary>
        /// Takes the newest report by date, opens its download stream, then lets the user choose
        /// where to save it as a PDF.
        /// </summary>
        private async Task DoDownloadMedicalReportAsync(Measurement measurement)
        {
            Logger.Info("Enter");
            try
            {
                SetLoading(true);
                // Sorting writes back to the recording, so its list stays newest-first afterwards.
                // With no reports, the index below throws and the caller shows the generic error.
                measurement.MedicalReports = measurement.MedicalReports.OrderByDescending(i => i.Date).ToList();
                string url = $"holtermedicalreports/download?medicalReportId={measurement.MedicalReports[0].Id}";
                using Stream stream = await HttpServices.Instance.GetStreamAsync(url, -1);
                string fileName = ToValidFileName(
                    $"{measurement.Patient.LastName}_{measurement.Patient.FirstName}_{measurement.Date:yyyy-MM-dd HH.mm.ss}");
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    FileName = fileName,
                    Filter = "PDF File|*.pdf",
                    Title = Properties.Resources.MedicalReport
                };

                bool? saved = saveFileDialog.ShowDialog();
                if (saved == true && !string.IsNullOrEmpty(saveFileDialog.FileName))
                {
                    // The dialog's OpenFile creates or overwrites the chosen file; both streams are
                    // also closed when the copy fails.
                    using FileStream fs = (FileStream)saveFileDialog.OpenFile();
                    // A synchronous copy on the UI thread; the window does not respond until the
                    // whole report is written.
                    stream.CopyTo(fs);
                    fs.Close();
                    stream.Close();
                    if (MessageBox.Show(Properties.Resources.MedicalReportDownloaded, string.Empty,
                            MessageBoxButton.OKCancel,
                            MessageBoxImage.None) == MessageBoxResult.OK)
                        Process.Start(saveFileDialog.FileName);
                }
                else
                {
                    // Cancelling the dialog still closes the download stream.
                    stream.Close();
                }
            }
            finally
            {
                SetLoading(false);
            }
        }

        /// <summary>
        /// Replaces each character Windows rejects in file names with '_', so "a/b:c" becomes
        /// "a_b_c".
        /// </summary>
        private static string ToValidFileName(string name)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name)
                sb.Append(invalidChars.Contains(c) ? '_' : c);
            string result = sb.ToString();
            // A name made only of dots is not usable, so ".." becomes "__"; an empty name stays
            // empty.
            return result.Trim('.').Length == 0 ? result.Replace('.', '_') : result;
        }

        /// <summary>
        /// Shows the clicked recording's notes in a plain message box.
        /// </summary>
        private void ReadNotesItem(object sender, RoutedEventArgs e)
        {
            Measurement measurement = (sender as MenuItem).DataContext as Measurement;
            MessageBox.Show(measurement.Notes);
        }

        /// <summary>
        /// Stops a copy of SCOUT.EXE running from the configured folder, then starts a new one
        /// there.
        /// </summary>
        private void OpenCardioExplorerAnalysisSoftware()
        {
            Logger.Info("Enter");
            KillCardioExplorerIfRunning();
            string rootPath = LcIniHelper.ReadCardioExplorerRootPath();
            // With shell execute, WorkingDirectory is also the folder where SCOUT.EXE is looked
            // up.
            Process processAnalysis = new Process
            {
                StartInfo =
                {
                    FileName = "SCOUT.EXE",
                    WorkingDirectory = rootPath,
                    UseShellExecute = true
                }
            };
            processAnalysis.Start();
        }

        /// <summary>
        /// Kills the first process named "scout" whose executable path starts with the configured
        /// root; processes started elsewhere are left alone.
        /// </summary>
        private void KillCardioExplorerIfRunning()
        {
            Logger.Info("Enter");
            string rootPath = LcIniHelper.ReadCardioExplorerRootPath();
            Process[] processes =
                Process.GetProcessesByName(Path.GetFileNameWithoutExtension("\\SCOUT.EXE").ToLower());
            foreach (Process p in processes)
                if (p.MainModule.FileName.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.Debug("Is running!");
                    p.Kill();
                    Logger.Info("Process killed");
                    // Only the first match is killed; other instances under the same root keep
                    // running.
                    break;
                }
        }

        private void ItemStart_Click(object sender, RoutedEventArgs e)
        {
            // The queue position comes from the row that holds the clicked button, not from the
            // list's selection.
            int index = GetListBoxSelectedItem(sender);
            FileUploaderManager.Instance.StartFile(index);
        }

        private void ItemStop_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Properties.Resources.QuestionConfirmStopUpload, Properties.Resources.Attention,
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // The index is taken after the confirmation, so it reflects the list at the moment
                // the user answers.
                int index = GetListBoxSelectedItem(sender);
                FileUploaderManager.Instance.StopFile(index);
            }
        }

        private void ItemDelete_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Properties.Resources.QuestionConfirmDeleteUpload, Properties.Resources.Attention,
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                int index = GetListBoxSelectedItem(sender);
                FileUploaderManager.Instance.DeleteFile(index);
            }
        }

        /// <summary>
        /// Walks up from the button to its ListBoxItem and returns the position of that row's file
        /// in the list, or -1 when the row's content is not a HolterFile.
        /// </summary>
        private int GetListBoxSelectedItem(object sender)
        {
            int index = -1;
            ListBoxItem container = (ListBoxItem)uploaderList.ContainerFromElement((Button)sender);
            if (container.Content is HolterFile holterfile)
            {
                index = uploaderList.Items.IndexOf(holterfile);
            }
            return index;
        }


        /// <summary>
        /// The upload queue is cleared before logout, and Close then raises OnClosing for this
        /// window.
        /// </summary>
        private void LogoutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            FileUploaderManager.Instance.Clear();
            DoctorHelper.Logout(true, true);
            LoginWindow loginWindow = new LoginWindow();
            loginWindow.Show();
            Close();
        }

        private void InstructionsInfo_Click(object sender, RoutedEventArgs e)
        {
            ElectrodePlacementWindow electrodePlacementWindow = new ElectrodePlacementWindow();
            electrodePlacementWindow.Show();
        }

        /// <summary>
        /// Not awaited; the load shows its own errors and busy state.
        /// </summary>
        private void RefreshMeasurements_Click(object sender, RoutedEventArgs e)
        {
            LoadMeasurementsAsync();
        }

        private void ChangeWorkingGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Reloads only when a working group was actually chosen.
            if (DoctorHelper.SelectWorkingGroup()) LoadMeasurementsAsync();
        }

        /// <summary>
        /// A single flag, not a count: the first call with false clears the indicator even if
        /// another operation that set it is still running.
        /// </summary>
        private void SetLoading(bool loading)
        {
            Logger.Info("Enter - {0}", loading);
            busyIndicator.IsBusy = loading;
        }

        /// <summary>
        /// Only while uploads are in progress does closing ask for confirmation; Cancel keeps the
        /// window open and OK lets it close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (FileUploaderManager.Instance.AreFilesInProgress() &&
                MessageBox.Show(Properties.Resources.PendingUploadOnClosing, string.Empty, MessageBoxButton.OKCancel) ==
                MessageBoxResult.Cancel) e.Cancel = true;

            base.OnClosing(e);
        }
    }
}
