/*
 * Checks the server calls of the desktop program against the shared test server: the update check
 * and installer download, the lookups behind the registration form, adding a patient to a second
 * group, an ABPM upload, putting unfinished uploads back in the queue from disk, and ECG long
 * decoding. Most tests first sign in through LoginDoctorAsync, which sets
 * DoctorHelper.CurrentDoctor; the group lookups that follow read it. Every server call goes
 * through the single HttpServices.Instance. The "server" collection keeps these tests from running
 * in parallel with the other classes in that collection.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using System.Net;
using Xunit;

namespace LiveCapture.Tests;

/// <summary>The server calls that the desktop windows make, in the order the windows make them.</summary>
[Collection("server")]
public class DesktopJobsTests
{
    /// <summary>
    /// Asserting Ok here makes a failed sign-in stop the test at this line, not at a later call
    /// that needs the session.
    /// </summary>
    private static async Task LoginDoctorAsync() =>
        Assert.Equal(LoginResult.Ok, await DoctorHelper.LoginAsync("doctor", "doctor", false));

    [Fact]
    public async Task StartWithoutUpdateFileAsksTheServerForTheLatestBuild()
    {
        // The test expects the server to answer 404 for updates_info.xml, and
        // GetContentStringAsync to raise that as an HttpWebException that carries the status code.
        var ex = await Assert.ThrowsAsync<HttpWebException>(() =>
            HttpServices.Instance.GetContentStringAsync(Domain.Constants.DEFAULT_REST_URL + "updates_info.xml"));
        Assert.Equal(HttpStatusCode.NotFound, ex.HttpStatusCode);

        // Build 1 must get None and build 0 must get Available, so the server's answer depends on
        // the build number sent.
        var update = await HttpServices.Instance.GetObjectAsync<AppUpdate>(string.Format("version/app?build={0}&platform={1}", 1, "WINDOWS"));
        Assert.Equal(AppUpdateStatus.None, update.Status);

        update = await HttpServices.Instance.GetObjectAsync<AppUpdate>(string.Format("version/app?build={0}&platform={1}", 0, "WINDOWS"));
        Assert.Equal(AppUpdateStatus.Available, update.Status);
        Assert.StartsWith(Domain.Constants.DEFAULT_REST_URL, update.Url);
        // A separate HttpClient fetches the returned URL, and the bytes must equal the installer
        // file that the fixture serves.
        using var download = new HttpClient();
        Assert.Equal(File.ReadAllBytes(ServerFixture.InstallerPath), await download.GetByteArrayAsync(update.Url));
    }

    [Fact]
    public async Task RegistrationFormGetsStatesCitiesAndAFreeUsername()
    {
        await LoginDoctorAsync();
        Assert.NotEmpty(await HttpServices.Instance.GetListAsync<State>("states"));
        // The prefix "ro" must match exactly one city, named with a capital R, so the lookup
        // ignores case and the server data holds only one city starting with those letters.
        var cities = await HttpServices.Instance.GetListAsync<City>("cities/by-name-starts-with?name=ro");
        Assert.Equal("Roma", Assert.Single(cities).Name);
        // Only a non-empty suggestion is required; the test does not check its form.
        var username = await HttpServices.Instance.GetObjectAsync<string>("systemUsers/available-username?firstName=Mario&lastName=Rossi&year=1970");
        Assert.False(string.IsNullOrEmpty(username));
    }

    [Fact]
    public async Task PatientImportedIntoAnotherGroupStaysInBoth()
    {
        await LoginDoctorAsync();
        var patient = await HttpServices.Instance.PostObjectAsync<User>("patients",
            new User { FirstName = "Paolo", LastName = "Gialli", TaxCode = "GLLPLA80A01H501Z", UserGroups = new List<UserGroup> { DoctorHelper.CurrentDoctor.UserGroups[0] } });

        // The patient is created in the doctor's first group, then saved again with the second
        // group added.
        patient.UserGroups.Add(DoctorHelper.CurrentDoctor.UserGroups[1]);
        await HttpServices.Instance.PutObjectAsync<User>("patients", patient);

        // The assertion compares the whole group list with CurrentDoctor.UserGroups, so the doctor
        // must have exactly these two groups, in this order.
        var found = await HttpServices.Instance.GetPagedListAsync<User>("patients/inter-groups?taxCode=GLLPLA80A01H501Z");
        Assert.Equal(DoctorHelper.CurrentDoctor.UserGroups, Assert.Single(found).UserGroups);
    }

    [Fact]
    public async Task AbpmRecordingIsUploadedAsAMeasurementOfItsPatient()
    {
        await LoginDoctorAsync();
        var patient = Assert.Single(await HttpServices.Instance.GetPagedListAsync<User>("patients/inter-groups?taxCode=RSSMRA80A01H501U"));
        var group = DoctorHelper.CurrentDoctor.UserGroups[1];
        // The nested Measurement carries only the group. The server must fill in the patient, keep
        // the device id and assign the category named "Holter pressorio".
        var metadata = new AbpmMeasurementMetadata { DeviceId = "ABX_ABPM_HOLTER_DEVICE", PatientId = patient.Id, RecordingDateTime = DateTime.Now, Notes = "abpm", Measurement = new Measurement { UserGroup = group } };

        var measurement = await HttpServices.Instance.PostObjectAsync<Measurement>("abpmholtermeasurements/upload", metadata);

        Assert.Equal(patient, measurement.Patient);
        Assert.Equal(group, measurement.UserGroup);
        Assert.Equal("ABX_ABPM_HOLTER_DEVICE", measurement.Metadata.DeviceId);
        Assert.Equal("Holter pressorio", measurement.MeasurementCategory.Name);
    }

    [Fact]
    public async Task UnfinishedUploadsAreQueuedAgainAfterARestart()
    {
        // The record is saved as a .obj file in the relative temp folder, with state UploadError.
        // AddFilesUnfinished is expected to load it and set it back to Queue.
        Directory.CreateDirectory(".\\temp\\");
        var saved = Path.Combine(".\\temp\\", Guid.NewGuid() + ".obj");
        SerializationHelper.SerializeObject(saved, new HolterFile { PatientId = "p5", FilePath = saved.Replace(".obj", ".zip"), State = Domain.Constants.UploadState.UploadError });
        var manager = FileUploaderManager.Instance;
        // The manager is a shared singleton, so it is cleared first. The finally block clears it
        // again and deletes the file even when an assertion fails.
        manager.Clear();
        try
        {
            await manager.AddFilesUnfinished();
            var file = Assert.Single(manager.Files, f => f.PatientId == "p5");
            Assert.Equal(Domain.Constants.UploadState.Queue, file.State);
        }
        finally
        {
            manager.Clear();
            File.Delete(saved);
        }
    }

    [Fact]
    public async Task EcgLongKeepsOnlyChannelZeroAsTwelveBitMillivoltsCentredOnZero()
    {
        var samples = await EcgHelper.CalculateEcgLongDataAsync(new byte[] { 0x0A, 0x10, 0x1F, 0xFF, 0x00, 0x00, 0x05 });
        Assert.Equal(2, samples.Count);
        Assert.Equal(2576 * 0.00365f, samples[0], 6);

        // Normalising must shift the samples so they sum to zero. With two samples that are not
        // equal, one then lies above zero and the other below.
        EcgHelper.NormalizeMillivolts(samples);
        Assert.Equal(0, samples.Sum(), 6);
        Assert.True(samples[0] > 0 && samples[1] < 0);
    }
}
