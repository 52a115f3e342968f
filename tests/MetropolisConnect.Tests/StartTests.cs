using System;
using System.Collections.Generic;
using System.IO;
using Servers;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The start (examples/Start) against the licence stand-in: the program's own login flow ends in the licence
/// refusal prompt for any e-mail and password.
/// </summary>
public class StartTests : IDisposable
{
    private readonly string dataFolder;
    private readonly ServerApp server;

    public StartTests()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "metropolis-start-" + Guid.NewGuid().ToString("N"));
        server = ServerApp.Start("http://127.0.0.1:0");
    }

    public void Dispose()
    {
        server.Stop();
        if (Directory.Exists(dataFolder))
        {
            Directory.Delete(dataFolder, true);
        }
    }

    [Fact]
    public void StartAgainstLicenceStandInEndsInLicenceRefusalPrompt()
    {
        List<string> printed = Start.Program.Run(server.Url, "kullanici@example.com", "parola", dataFolder, null);

        Assert.Equal(new[] { "Dialog: " + STR.Confirm_AccountPage_AcquireLicense }, printed);
        Assert.False(Player.QuitRequested);
        Assert.False(FileWizard.IsLoggedIn);
    }
}
