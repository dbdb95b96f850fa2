/*
 * Runs client calls end to end against the local HTTP server that ServerFixture starts and writes
 * into DEFAULT_REST_URL. Most tests first log in as the doctor account, so that
 * HttpServices.Instance holds a token for later requests. The session, the current doctor and the
 * working group live in static DoctorHelper state, and the upload manager is a singleton, so any
 * test that depends on them sets them itself. The flows cover refused and accepted logins,
 * registering and finding a patient, a queued Holter upload that is then listed and downloaded, an
 * upload without a session, and attaching a medical report to a measurement.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using Xunit;

namespace LiveCapture.Tests;

/// <summary>
/// Sharing the collection with RulesTests keeps these tests serial with the tests that clear
/// FileUploaderManager and rewrite the INI file.
/// </summary>
[Collection("server")]
public class ServerJobsTests
{
    /// <summary>
    /// This list is the only category id posted as the body of the by-categories query, and the
    /// measurement found through it reports the category "Holter ECG".
    /// </summary>
    private static readonly List<DomainBase> HolterCategories = new() { new DomainBase { Id = "ccdc69a4-37b6-4276-905c-c752ab476027" } };

    /// <summary>
    /// Fails at once if the doctor can't log in, so that later failures point at the step under
    /// test.
    /// </summary>
    private static async Task LoginDoctorAsync() =>
        Assert.Equal(LoginResult.Ok, await DoctorHelper.LoginAsync("doctor", "doctor", false));

    [Fact]
    public async Task LoginLetsDoctorsInAndAnswersEveryRefusal()
    {
        // A wrong password and a valid account without doctor access give different results, and
        // neither leaves a token behind.
        Assert.Equal(LoginResult.WrongCredentials, await DoctorHelper.LoginAsync("doctor", "wrong", false));
        Assert.Equal(LoginResult.AccessDenied, await DoctorHelper.LoginAsync("patient", "patient", false));
        Assert.Null(HttpServices.Instance.Token);

        await LoginDoctorAsync();
        Assert.Equal("Bianchi", DoctorHelper.CurrentDoctor.LastName);
        // The doctor profile carries two user groups; the upload test below picks the second one.
        Assert.Equal(2, DoctorHelper.CurrentDoctor.UserGroups.Count);

        // After logout, an authenticated GET must throw an HttpWebException that IsUnauthorized
        // accepts and IsForbidden rejects, which keeps the two status checks apart.
        DoctorHelper.Logout(false, true);
        Assert.Null(DoctorHelper.CurrentDoctor);
        var ex = await Assert.ThrowsAsync<HttpWebException>(() => HttpServices.Instance.GetObjectAsync<HateoasUser>("user"));
        Assert.True(DoctorHelper.IsUnauthorized(ex));
        Assert.False(HttpServicesHelper.IsForbidden(ex));
    }

    [Fact]
    public async Task RegisteredPatientIsFoundByTaxCode()
    {
        await LoginDoctorAsync();
        var saved = await HttpServices.Instance.PostObjectAsync<User>("patients",
            new User { FirstName = "Giulia", LastName = "Neri", TaxCode = "NREGLI90B41F205X", BirthDate = new DateTime(1990, 2, 1) });

        // The search uses the tax code with empty name filters on page 0.
        var found = await HttpServices.Instance.GetPagedListAsync<User>("patients/inter-groups?taxCode=NREGLI90B41F205X&firstName=&lastName=&page=0");

        // Last marks the only page; the found user equals the saved one by Id, and the birth date
        // survives the round trip.
        Assert.True(found.Last);
        Assert.Equal(saved, Assert.Single(found));
        Assert.Equal(new DateTime(1990, 2, 1), found[0].BirthDate);
    }

    [Fact]
    public async Task QueuedHolterFileIsUploadedAndListedAmongMeasurements()
    {
        await LoginDoctorAsync();
        var patient = Assert.Single(await HttpServices.Instance.GetPagedListAsync<User>("patients/inter-groups?taxCode=RSSMRA80A01H501U"));
        // The recording is 40 MiB (41,943,040 bytes) with a non-zero last byte, so a download that
        // is truncated or padded fails the byte comparison.
        var recording = new byte[40 * 1024 * 1024];
        recording[^1] = 7;
        var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
        File.WriteAllBytes(zip, recording);
        // The .obj file next to the zip is the saved queue entry, and a completed upload must
        // delete it.
        File.WriteAllText(zip.Replace(".zip", ".obj"), "queued");
        // A recording date ten days back lets the listing below pick this measurement out by an
        // age of more than five days.
        var file = new HolterFile { PatientId = patient.Id, FilePath = zip, RecordingDateTime = DateTime.Now.AddDays(-10), DeviceType = HolterDeviceType.LiveCaptureDirectHolterEcg };
        FileUploaderManager.Instance.AddFile(file);

        // The upload runs under the second user group, and finally resets it so later tests don't
        // inherit it; the listing below queries userGroupId g2.
        DoctorHelper.CurrentWorkingGroup = DoctorHelper.CurrentDoctor.UserGroups[1];
        try
        {
            // StartFile takes the file's index in the manager's list, and awaiting it lets the
            // state be checked right afterwards.
            await FileUploaderManager.Instance.StartFile(FileUploaderManager.Instance.Files.IndexOf(file));
        }
        finally
        {
            DoctorHelper.CurrentWorkingGroup = null;
        }

        Assert.Equal(Domain.Constants.UploadState.UploadCompleted, file.State);
        Assert.False(File.Exists(zip.Replace(".zip", ".obj")));
        // The range runs from six months back to now, with milliseconds and offset, escaped so
        // that characters in the offset reach the server intact.
        var from = Uri.EscapeDataString(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd'T'HH:mm:ss.fffK"));
        var to = Uri.EscapeDataString(DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK"));
        var url = HttpServicesHelper.RemoveNullsFromGetApi("measurements/by-categories?from={0}&to={1}&page={2}&userGroupId={3}&sort=date,desc", from, to, 0, "g2");
        var list = await HttpServices.Instance.GetPagedListWithPostAsync<Measurement>(url, JsonHelper.ToJson(HolterCategories), -1);
        // The one measurement older than five days must be the upload above, and patient equality
        // is by Id.
        var measurement = Assert.Single(list, m => (DateTime.Now - m.Date.ToLocalTime()).TotalDays > 5);
        Assert.Equal(patient, measurement.Patient);
        Assert.Equal(Sex.Male, measurement.Patient.UserInfo.Sex);
        Assert.Equal(HolterDeviceType.LiveCaptureDirectHolterEcg.ToString(), measurement.Metadata.DeviceId);
        Assert.Equal("Holter ECG", measurement.MeasurementCategory.Name);

        // Downloading by the first value's id must return exactly the uploaded 40 MiB.
        var valueId = measurement.MeasurementValues[0].Id;
        using var download = await HttpServices.Instance.GetStreamAsync($"holtermeasurements/download?measurementValueId={valueId}");
        using var copy = new MemoryStream();
        await download.CopyToAsync(copy);
        Assert.Equal(recording, copy.ToArray());
    }

    [Fact]
    public async Task UploadWithoutSessionEndsInErrorAndKeepsTheQueuedFile()
    {
        // With no session the upload request fails, so the state must end as UploadError and the
        // zip must stay on disk.
        DoctorHelper.Logout(false, false);
        var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
        File.WriteAllBytes(zip, new byte[] { 9 });
        var file = new HolterFile { PatientId = "p0", FilePath = zip };

        // The uploader is started directly on the file, without adding it to FileUploaderManager.
        await file.Uploader.Start();

        Assert.Equal(Domain.Constants.UploadState.UploadError, file.State);
        Assert.True(File.Exists(zip));
    }

    [Fact]
    public async Task MedicalReportIsAttachedToItsMeasurement()
    {
        await LoginDoctorAsync();
        var metadata = new MeasurementMetadata { PatientId = "p0", RecordingDateTime = DateTime.Now.AddHours(-2) };
        // A one-byte measurement is uploaded, and its returned JSON is parsed so that the report
        // can point at it.
        var json = await HttpServices.Instance.PostMultiPartAsync("holtermeasurements/upload", new byte[] { 4 }, metadata.ToJson(), "file", "measurementMetadata");
        var measurement = JsonHelper.FromJson<Measurement>(json);

        var report = new MedicalReport { Date = DateTime.Now, Notes = "Holter ECG", Doctor = DoctorHelper.CurrentDoctor, Measurement = measurement };
        var response = await HttpServices.Instance.PostMultiPartAsync("holtermedicalreports/upload", new byte[] { 37, 80 }, report.ToJson(), "file", "medicalReport", -1);

        var saved = JsonHelper.FromJson<MedicalReport>(response);
        using var pdf = await HttpServices.Instance.GetStreamAsync($"holtermedicalreports/download?medicalReportId={saved.Id}");
        // Downloading by the saved report's id must return the uploaded bytes, checked here on the
        // first byte, 37.
        Assert.Equal(37, pdf.ReadByte());
    }
}
