/*
 * Drives the ECG holter helper dialogs, each on a thread-pool task that returns a HolterResult
 * mirroring the helper status. InitializeAsync fills the helper's patient XML template and hands
 * the resulting file to the init dialog. GetHolterFileAsync has the read dialog write an NHD
 * recording and a patient XML, then packs the recording into a zip named from that XML. Temp files
 * under .\temp are named from the local time to the second.
 */
using LiveCapture.Helpers;
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Xml;

namespace LiveCapture.Domain
{
    public class ECGMACHolterDevice : BaseHolterDevice
    {
        public ECGMACHolterDevice() : base("Live Capture Direct Holter ECG",
            HolterDeviceType.LiveCaptureDirectHolterEcg,
            "/Resources/ic_lc_direct_ecg_holter_device.png")
        { }

        public override Task<HolterResult> InitializeAsync(User patient)
        {
            return Task.Run(() =>
            {
                var result = new HolterResult();
                // Two calls within the same second for the same username produce the same path.
                var patientInfoXml = $@".\temp\{DateTime.Now:yyyy-MM-dd HH-mm-ss}_{patient.Username}.xml";
                Logger.Debug("Patient info xml file path: {0}", patientInfoXml);

                // generate patient data xml for holter
                var doc = new XmlDocument();
                doc.LoadXml(EcgmacHolterHelper.HOLTER_PATIENT_INFO_XML);
                // A missing node makes SelectSingleNode return null, and the InnerText assignment
                // then throws NullReferenceException; the name is written as last name, then first
                // name.
                doc.DocumentElement.SelectSingleNode("/Holter/Patient/ID").InnerText = patient.Id;
                doc.DocumentElement.SelectSingleNode("/Holter/Patient/Name").InnerText = patient.LastName + " " + patient.FirstName;
                doc.DocumentElement.SelectSingleNode("/Holter/Patient/Age").InnerText = $"{patient.GetAge()}";
                doc.DocumentElement.SelectSingleNode("/Holter/Patient/Gender").InnerText = $"{patient.UserInfo.Sex}";

                // Save the document to a file.
                var writer = XmlWriter.Create(patientInfoXml);
                doc.WriteTo(writer);
                writer.Close();

                var holterInitResponse = EcgmacHolterHelper.HolterInitDialog(patientInfoXml);
                if (holterInitResponse == EcgmacHolterHelper.HOLTER_SUCCESS)
                {
                    // The patient XML is deleted only on success; after a cancel or error it stays
                    // in .\temp.
                    Logger.Debug("DELETE patient info xml - Path: {0}", patientInfoXml);
                    // delete patient info xml
                    File.Delete(patientInfoXml);

                    result.Code = HolterResult.Codes.Ok;
                }
                else
                {
                    // Any status other than cancel is an error.
                    result.Code = holterInitResponse == EcgmacHolterHelper.HOLTER_CANCEL ? HolterResult.Codes.Cancelled : HolterResult.Codes.Error;
                }

                return result;
            });
        }

        public override Task<HolterResult> GetHolterFileAsync()
        {
            return Task.Run(() =>
            {
                Logger.Info("Enter");

                var result = new HolterResult();
                // path to FILEs
                var nhdFullPath = $@".\temp\{DateTime.Now:yyyy-MM-dd HH-mm-ss}_temp_nhd.nhd";
                var patientInfoXmlFullPath = $@".\temp\{DateTime.Now:yyyy-MM-dd HH-mm-ss}_temp_patient_info.xml";

                var readDataResponse = EcgmacHolterHelper.HolterReadDataDialog(nhdFullPath, patientInfoXmlFullPath,
                    EcgmacHolterHelper.FILTER_HP_067HZ, EcgmacHolterHelper.FILTER_LP_30HZ, EcgmacHolterHelper.FILTER_NOTCH_50HZ);
                if (readDataResponse == EcgmacHolterHelper.HOLTER_SUCCESS)
                {
                    // read patient info from xml
                    var doc = new XmlDocument();
                    doc.Load(patientInfoXmlFullPath);
                    result.PatientId = doc.DocumentElement.SelectSingleNode("/Holter/Patient/ID").InnerText;
                    result.PatientName = doc.DocumentElement.SelectSingleNode("/Holter/Patient/Name").InnerText;
                    var recordTime = doc.DocumentElement.SelectSingleNode("/Holter/Patient/record_time").InnerText;
                    // DateTime.Parse uses the current culture, so record_time must be in a format
                    // that culture accepts, or this throws.
                    result.RecordingDate = DateTime.Parse(recordTime);

                    // create the zip file path
                    var resultZipFullPath = $@".\temp\ECG_HOLTER_{result.PatientName?.Replace("?", "-").Replace("*", "-")}_{result.RecordingDate:yyyy-MM-dd HH-mm-ss}.zip";
                    // ZipFile.CreateFromDirectory throws if the destination exists, so an earlier
                    // zip for the same patient and recording time is removed first.
                    if (File.Exists(resultZipFullPath))
                    {
                        File.Delete(resultZipFullPath);
                    }

                    // create temp dir
                    var zippingDirPath = $@".\temp\{result.RecordingDate:yyyy-MM-dd HH-mm-ss}";
                    if (Directory.Exists(zippingDirPath))
                    {
                        Directory.Delete(zippingDirPath, true);
                    }
                    Directory.CreateDirectory(zippingDirPath);

                    // move the nhd into the temp dir as patient id
                    new FileInfo(nhdFullPath).MoveTo(Path.Combine(zippingDirPath, result.PatientId + ".nhd"));

                    // create zip
                    ZipFile.CreateFromDirectory(zippingDirPath, resultZipFullPath);

                    // delete temp dir
                    Directory.Delete(zippingDirPath, true);

                    // delete temp xml
                    File.Delete(patientInfoXmlFullPath);

                    result.FilePath = resultZipFullPath;

                    // FilePath is set either way, but Ok is returned only if the zip is on disk
                    // after cleanup.
                    result.Code = File.Exists(resultZipFullPath) ? HolterResult.Codes.Ok : HolterResult.Codes.Error;
                }
                else
                {
                    result.Code = readDataResponse == EcgmacHolterHelper.HOLTER_CANCEL ? HolterResult.Codes.Cancelled : HolterResult.Codes.Error;
                }

                return result;
            });
        }
    }
}
