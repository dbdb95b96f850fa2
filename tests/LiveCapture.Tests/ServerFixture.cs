using LiveCapture.Domain;
using LiveCapture.StandInServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace LiveCapture.Tests;

/// <summary>
/// Starts the local stand-in server on a free port of this machine and points the program's REST
/// address at it, as the Local environment does; its latest build is 1, with an installer. The
/// program reads its INI file under the Windows relative name, which is written here in the
/// working directory.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    public static readonly string IniPath = Path.GetFullPath(".\\LiveCapture.INI");

    /// <summary>The installer of the latest build, which the update link serves.</summary>
    public static readonly string InstallerPath = Path.GetFullPath("LiveCaptureSetup.exe");

    private WebApplication app;

    public async Task InitializeAsync()
    {
        File.WriteAllText(IniPath, "[LC]\nEnvironment=Local\n");
        File.WriteAllBytes(InstallerPath, new byte[] { 0x4D, 0x5A });
        app = StandInApp.Create(new[] { "--urls", "http://127.0.0.1:0", "--StandIn:LatestBuild=1", "--StandIn:Installer=" + InstallerPath });
        await app.StartAsync();
        Domain.Constants.DEFAULT_REST_URL = app.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await app.DisposeAsync();
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }
