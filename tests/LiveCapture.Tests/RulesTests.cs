using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using Xunit;

namespace LiveCapture.Tests;

[Collection("server")]
public class RulesTests
{
    [Fact]
    public void NullQueryArgumentsAreDroppedAndLiteralsKept()
    {
        var url = HttpServicesHelper.RemoveNullsFromGetApi("measurements?from={0}&page={1}&userGroupId={2}&sort=date,desc", "a", 3, null);
        Assert.Equal("measurements?from=a&page=3&sort=date,desc", url);
    }

    [Fact]
    public void DomainObjectsAreEqualByIdOnlyWhenBothHaveOne()
    {
        Assert.Equal(new User { Id = "x" }, new User { Id = "x" });
        Assert.NotEqual(new User(), new User());
    }

    [Fact]
    public void AgeCountsOnlyBirthdaysAlreadyReached()
    {
        Assert.Equal(30, DoctorHelper.CalculateAge(DateTime.Today.AddYears(-30)));
        Assert.Equal(29, DoctorHelper.CalculateAge(DateTime.Today.AddYears(-30).AddDays(1)));
    }

    [Fact]
    public void UploadTimeoutIsReadInMinutesWithDefault()
    {
        Assert.Equal(30 * 60 * 1000, LcIniHelper.ReadUploadTimeoutInMilliseconds(30));
        var original = File.ReadAllText(ServerFixture.IniPath);
        try
        {
            IniConfigHelper.WriteValue(ServerFixture.IniPath, "LC", "UploadTimeout", "2");
            Assert.Equal(120000, LcIniHelper.ReadUploadTimeoutInMilliseconds(30));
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
        var manager = FileUploaderManager.Instance;
        manager.Clear();
        Assert.False(manager.AreFilesInProgress());
        manager.AddFile(new HolterFile { State = Constants.UploadState.UploadCompleted });
        Assert.False(manager.AreFilesInProgress());
        manager.AddFile(new HolterFile { State = Constants.UploadState.Queue });
        Assert.True(manager.AreFilesInProgress());
        manager.Clear();
    }
}
