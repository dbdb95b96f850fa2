/*
 * Uploads one recording with its patient and device metadata as a multipart POST and records the
 * outcome in the file's State. Start runs the upload, and Stop cancels it through the cancellation
 * source that the current run shares with Stop and Delete. Delete cancels and then removes both
 * the zip and its companion .obj file from disk. A successful upload removes only the .obj file
 * and leaves the zip.
 */
using LiveCapture.Domain;
using LiveCapture.Network;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// Sends one queued recording with its metadata to the server and keeps the file's state.
    /// </summary>
    public class HolterFileUploader
    {
        private readonly HolterFile _file;
        private CancellationTokenSource _cancellation;

        public HolterFileUploader(HolterFile file)
        {
            _file = file;
        }

        /// <summary>
        /// The companion file sits beside the recording, so "rec.zip" gives "rec.obj"; every ".zip"
        /// in the path is replaced.
        /// </summary>
        private string ObjectPath => _file.FilePath.Replace(".zip", ".obj");

        public async Task Start()
        {
            Logger.Info("Enter");
            // A file that is already uploading or already uploaded is left alone, so repeated
            // calls don't send it twice.
            if (_file.State == Constants.UploadState.Uploading || _file.State == Constants.UploadState.UploadCompleted)
                return;
            // Each run gets a new source; Stop and Delete cancel whichever run is current.
            _cancellation = new CancellationTokenSource();
            _file.State = Constants.UploadState.Uploading;
            try
            {
                var metadata = new MeasurementMetadata
                {
                    PatientId = _file.PatientId,
                    DeviceId = _file.DeviceType.ToString(),
                    RecordingDateTime = _file.RecordingDateTime,
                    Measurement = new Measurement { Date = _file.RecordingDateTime, UserGroup = DoctorHelper.CurrentWorkingGroup }
                };
                await HttpServices.Instance.PostMultiPartAsync("holtermeasurements/upload", File.ReadAllBytes(_file.FilePath),
                    metadata.ToJson(), "file", "measurementMetadata", LcIniHelper.ReadUploadTimeoutInMilliseconds(30), _cancellation.Token);
                _file.State = Constants.UploadState.UploadCompleted;
                if (File.Exists(ObjectPath)) File.Delete(ObjectPath);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Upload failed");
                // A run cancelled through Stop or Delete ends as Stopped; any other failure, such
                // as an unreadable file or a non-2xx reply, ends as UploadError.
                _file.State = _cancellation.IsCancellationRequested ? Constants.UploadState.Stopped : Constants.UploadState.UploadError;
            }
        }

        public Task Stop()
        {
            Logger.Info("Enter");
            _cancellation?.Cancel();
            return Task.CompletedTask;
        }

        public void Delete()
        {
            Logger.Info("Enter");
            _cancellation?.Cancel();
            if (File.Exists(ObjectPath)) File.Delete(ObjectPath);
            if (File.Exists(_file.FilePath)) File.Delete(_file.FilePath);
        }
    }
}
