/*
 * Checks client rules that need no server call: tax-code validation, filling URL templates,
 * equality of domain objects by id, age from a birth date, the upload timeout read from the INI
 * file, the upload manager's in-progress check, reading a broken saved upload, the UTC conversion
 * of minute counts, and byte-offset parsing of ABPM recorder buffers. Joining the "server"
 * collection makes ServerFixture write the INI file with Environment=Local first, and it keeps
 * these tests serial with ServerJobsTests, which shares the INI file and the FileUploaderManager
 * singleton.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCapture.Vendor.Beneware.Abpm;
using Xunit;

namespace LiveCapture.Tests;

[Collection("server")]
public class RulesTests
{
    /// <summary>
    /// The cases are: upper and lower case accepted alike, a wrong final control letter, one
    /// changed letter inside the layout, a string one character short, and null, which must give
    /// false rather than throw.
    /// </summary>
    [Theory]
    [InlineData("RSSMRA80A01H501U", true)]
    [InlineData("rssmra80a01h501u", true)]
    [InlineData("VRDLCU85M10F2LSR", true)]
    [InlineData("RSSMRA80A01H501X", false)]
    [InlineData("RSSMRA80Z01H501U", false)]
    [InlineData("RSSMRA80A01H501", false)]
    [InlineData(null, false)]
    public void TaxCodeNeedsItsLayoutAndControlLetter(string taxCode, bool valid)
    {
        Assert.Equal(valid, new TaxCodeUtils.TaxCodeVerify().IsValidTaxCode(taxCode));
    }

    [Fact]
    public void NullQueryArgumentsAreDroppedAndLiteralsKept()
    {
        // The placeholders take the arguments in order, and the null third argument removes the
        // whole "&userGroupId={2}" pair, so the result is
        // "measurements?from=a&page=3&sort=date,desc" with the literal comma kept.
        var url = HttpServicesHelper.RemoveNullsFromGetApi("measurements?from={0}&page={1}&userGroupId={2}&sort=date,desc", "a", 3, null);
        Assert.Equal("measurements?from=a&page=3&sort=date,desc", url);
    }

    [Fact]
    public void DomainObjectsAreEqualByIdOnlyWhenBothHaveOne()
    {
        // Two instances with Id "x" are equal, but two without an Id are not, so an object that
        // was never saved equals only itself.
        Assert.Equal(new User { Id = "x" }, new User { Id = "x" });
        Assert.NotEqual(new User(), new User());
        // The set keeps one element, so GetHashCode must agree with Equals on the Id.
        Assert.Single(new HashSet<User> { new User { Id = "x" }, new User { Id = "x" } });
    }

    [Fact]
    public void AgeCountsOnlyBirthdaysAlreadyReached()
    {
        // A birth date exactly 30 years ago today gives 30; one day later, the 30th birthday falls
        // tomorrow, so the result is 29.
        Assert.Equal(30, DoctorHelper.CalculateAge(DateTime.Today.AddYears(-30)));
        Assert.Equal(29, DoctorHelper.CalculateAge(DateTime.Today.AddYears(-30).AddDays(1)));
    }

    [Fact]
    public void UploadTimeoutIsReadInMinutesWithDefault()
    {
        // With no UploadTimeout key, the default of 30 minutes gives 30*60*1000 = 1,800,000 ms.
        Assert.Equal(30 * 60 * 1000, LcIniHelper.ReadUploadTimeoutInMilliseconds(30));
        // The shared INI text is saved and restored in finally, so later tests again see only
        // Environment=Local.
        var original = File.ReadAllText(ServerFixture.IniPath);
        try
        {
            IniConfigHelper.WriteValue(ServerFixture.IniPath, "LC", "UploadTimeout", "2");
            // The stored value 2 is read as minutes and overrides the default: 2*60*1000 = 120000
            // ms.
            Assert.Equal(120000, LcIniHelper.ReadUploadTimeoutInMilliseconds(30));
            // Writing the new key must leave the existing Environment entry in the LC section
            // intact.
            Assert.Equal("Local", LcIniHelper.ReadEnvironment());
        }
        finally
        {
            File.WriteAllText(ServerFixture.IniPath, original);
        }
    }

    [Fact]
    public void UploadsInProgressAreThoseNotCompleted()
    {
        // The singleton is shared with ServerJobsTests, so it is cleared before the list is
        // counted.
        var manager = FileUploaderManager.Instance;
        manager.Clear();
        Assert.False(manager.AreFilesInProgress());
        manager.AddFile(new HolterFile { State = Domain.Constants.UploadState.UploadCompleted });
        Assert.False(manager.AreFilesInProgress());
        manager.AddFile(new HolterFile { State = Domain.Constants.UploadState.Queue });
        Assert.True(manager.AreFilesInProgress());
        // The file is kept through Clear; changing its state afterwards must raise no
        // CollectionChanged on the manager's list.
        var cleared = manager.Files[0];
        manager.Clear();
        var events = 0;
        manager.Files.CollectionChanged += (sender, e) => events++;
        cleared.State = Domain.Constants.UploadState.Uploading;
        Assert.Equal(0, events);
    }

    [Fact]
    public void CorruptSavedUploadThrowsAndLeavesTheFileUnlocked()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "<HolterFile");
        // A truncated opening tag makes deserialization throw; opening the file with
        // FileShare.None afterwards works only if the helper closed its stream despite the
        // exception.
        Assert.ThrowsAny<Exception>(() => SerializationHelper.DeserializeObject<HolterFile>(path));
        using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        File.Delete(path);
    }

    [Fact]
    public void AbpmDayTimesBeforeTheUtcOffsetBecomeThePreviousEveningInUtc()
    {
        // The method is found by type and method name through reflection, so renaming either one
        // breaks this lookup.
        var minutesToUtc = typeof(HttpServicesHelper).Assembly.GetType("LiveCapture.Helpers.DateHelper").GetMethod("MinutesToUtcTime");
        var zone = Environment.GetEnvironmentVariable("TZ");
        // In Etc names, GMT-1 means UTC+1; ClearCachedData makes TimeZoneInfo.Local pick up the
        // new TZ value.
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT-1");
        TimeZoneInfo.ClearCachedData();
        try
        {
            // 90 minutes (01:30 local) minus one hour gives 00:30 UTC.
            Assert.Equal(new TimeSpan(0, 30, 0), minutesToUtc.Invoke(null, new object[] { 90 }));
            // 30 minutes (00:30 local) minus one hour wraps to 23:30 of the previous day instead
            // of giving a negative span.
            Assert.Equal(new TimeSpan(23, 30, 0), minutesToUtc.Invoke(null, new object[] { 30 }));
        }
        finally
        {
            // The caller's TZ is restored and the cache is cleared again, so later tests use the
            // machine's own zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void AbpmRecorderBuffersAreReadAtTheirByteOffsets()
    {
        // In the 62-byte system block, byte 0 is nRecordNum, byte 2 is cYear, byte 47 is
        // cSampleInterval, bytes 48-49 hold cDayTimeStart in BitConverter order, and byte 53 is
        // cSampleConfig[1].
        var system = new byte[62];
        system[0] = 3;
        system[2] = 24;
        system[8] = (byte)'R';
        system[47] = 30;
        BitConverter.GetBytes((ushort)420).CopyTo(system, 48);
        system[53] = 15;
        var info = BeneABPSystemInfo.ConvertFromByte(system, 0, system.Length);
        Assert.Equal((3, 24, 30, 420, 15), (info.nRecordNum, info.cYear, info.cSampleInterval, info.cDayTimeStart, info.cSampleConfig[1]));
        // Converting back must give all 62 bytes, including the 'R' at byte 8 that no assertion
        // reads.
        Assert.Equal(system, BeneABPSystemInfo.ConvertToByte(info));

        var result = new byte[24];
        // The record starts at offset 4 of a larger buffer, with SBP 6 bytes and HR 12 bytes into
        // it, so the parser must add the start offset.
        BitConverter.GetBytes((ushort)128).CopyTo(result, 4 + 6);
        BitConverter.GetBytes((ushort)72).CopyTo(result, 4 + 12);
        var reading = BeneABPResultInfo.ConvertFromByte(result, 4, 20);
        Assert.Equal((128, 72), (reading.SBP, reading.HR));
    }
}
