/*
 * Runs the program's data-server request classes and file controller against an in-process
 * ServerApp on loopback, advancing player frames until each request answers. Each test first
 * registers a user session with the server's store and fills in the login data, server address and
 * logged-in flag that a licence login would have set. The requests then run one after another
 * against that session. The server is started per test instance and stopped in Dispose.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using DataServer;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The program's data-server and licence-server clients against the servers of stubs/Servers, started
/// in-process on a free loopback port. Behind the licence check a test registers its session with the
/// data server and sets what a successful login would have left.
/// </summary>
public class ServerJobsTests : IDisposable
{
    private readonly string dataFolder;
    private readonly ServerApp server;

    public ServerJobsTests()
    {
        // A GUID in the name gives each test instance its own folder, so no two runs share stored
        // data.
        dataFolder = Path.Combine(Path.GetTempPath(), "metropolis-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataFolder);
        Player.Reset(dataFolder);
        // Port 0 lets the system choose a free port; server.Url then carries the real address used
        // by SignInBehindLicenceCheck.
        server = ServerApp.Start("http://127.0.0.1:0");
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void PresentationIsAddedListedRenamedFetchedBackEqualAndRemoved()
    {
        // The session must exist in the store before the first request, or the server refuses it.
        SignInBehindLicenceCheck(5, "session-5");
        var web = new PresentDataWeb { Name = "Sunum", UserId = 5, Version = 3, Properties = "{\"obj\":{}}" };
        web.RootGroup.Scenes.Add(new SceneDataWeb { Id = 11, Name = "Sahne", Description = "Açıklama", MapData = "{}", UserId = 5 });

        var add = new DataServer_AddPresent(web);
        Run(add);
        Assert.False(add.Failed, add.Message);
        PresentInfoWeb info = add.Response.PresentInfo;
        Assert.True(info.Id > 0);

        var list = new DataServer_GetAllGroupPresents();
        Run(list);
        // The account has exactly one main group, and a new presentation is filed under it.
        GroupPresent mainGroup = Assert.Single(list.Response.GroupPresents, g => g.IsMainGroup);
        PresentInfoWeb listed = Assert.Single(list.Response.Presents);
        // Comparing tuples checks id, name and group in one assertion and shows all three on
        // failure.
        Assert.Equal((info.Id, "Sunum", mainGroup.GroupPresentId), (listed.Id, listed.Name, listed.GroupPresentId));

        var rename = new DataServer_RenamePresent(info.Id, "Yeni Ad");
        Run(rename);
        Assert.False(rename.Failed, rename.Message);

        var get = new DataServer_GetPresent(info.Id);
        Run(get);
        PresentDataWeb fetched = get.Response.Present;
        // The rename moves the stored date forward, so the fetched date is later than the one
        // returned by the add.
        Assert.True(fetched.Date > info.Date);
        // The fields assigned by the server are copied into the sent object, so the JSON
        // comparison then requires every other field, scenes included, to come back unchanged.
        web.Id = info.Id;
        web.Name = "Yeni Ad";
        web.Date = fetched.Date;
        web.GroupPresentId = mainGroup.GroupPresentId;
        Assert.Equal(JsonUtility.ToJson(web), JsonUtility.ToJson(fetched));

        var remove = new DataServer_RemovePresent(info.Id);
        Run(remove);
        Assert.False(remove.Failed, remove.Message);
        var getRemoved = new DataServer_GetPresent(info.Id);
        Run(getRemoved);
        // Once removed, the presentation can no longer be fetched.
        Assert.True(getRemoved.Failed);
    }

    [Fact]
    public void FileUploadsThroughFileControllerAndDownloadsBackByteEqual()
    {
        SignInBehindLicenceCheck(6, "session-6");
        // A fixed seed gives the same bytes on every run.
        var random = new System.Random(7);
        byte[] data = new byte[20000];
        byte[] preview = new byte[300];
        random.NextBytes(data);
        random.NextBytes(preview);
        var xFile = new XFile { Format = FileFormat.png, Name = "resim.png", Description = "açıklama", DataBytes = data, PreviewBytes = preview };
        var controller = new GameObject("DataServerFileController").AddComponent<DataServerFileController>();

        var uploaded = new DataHolder<UploadFileResponse>();
        bool done = false;
        // Then sets done only after the upload coroutine has finished, so RunUntil waits for the
        // whole upload.
        controller.StartCoroutine(Then(controller.UploadFileCoroutine(xFile, uploaded), () => done = true));
        Assert.True(Player.RunUntil(() => done));
        Assert.Equal(OperationStatus.COMPLETED, uploaded.Status);
        // The upload writes the server's id back into xFile, which the download then uses.
        Assert.True(xFile.Id > 0);

        var download = new DataServer_GetFile(xFile.Id);
        Run(download);
        Assert.False(download.Failed, download.Message);
        Assert.Equal(FileFormat.png, download.Response.FileFormat);
        // The response carries both byte arrays as Base64, so they are decoded before comparing.
        Assert.Equal(data, Convert.FromBase64String(download.Response.Data));
        Assert.Equal(preview, Convert.FromBase64String(download.Response.PreviewData));
    }

    [Fact]
    public void RequestWithUnknownSessionFailsWith3003()
    {
        SignInBehindLicenceCheck(8, "session-8");
        // The token is swapped after registration, so the server sees a session it does not know.
        ApplicationContainer.LicenseLoginData.session_token = "signed-in-elsewhere";

        var list = new DataServer_GetAllGroupPresents();
        Run(list);

        Assert.True(list.Failed);
        Assert.Equal(3003, list.Response.Error.Number);
    }

    /// <summary>What a successful licence login would have left; the licence stand-in never gives it.</summary>
    private void SignInBehindLicenceCheck(int userId, string sessionToken)
    {
        // Registering in the server's store is what makes the token valid on that server.
        server.Store.RegisterSession(userId, sessionToken);
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = userId, session_token = sessionToken, TeamID = -1 };
        // LAN and WAN both point at the test server, so either address type reaches it.
        DataServerController.DataServerConfig = new DataServerConfig { LAN = server.Url, WAN = server.Url, UsedAdressType = DataServerAddressType.LAN };
        DataServerController.DataServerAdress = server.Url;
        FileWizard.IsLoggedIn = true;
    }

    /// <summary>Sends the request as the program does and runs frames until it has answered.</summary>
    private static void Run<TResponse>(DataServerRequest<TResponse> request) where TResponse : DataServerResponse
    {
        bool answered = false;
        // Both callbacks set the flag, so a failed request also ends the wait; callers then read
        // Failed and Response.
        request.Send(response => answered = true, error => answered = true);
        Assert.True(Player.RunUntil(() => answered), "no answer from " + request.EndPoint);
    }

    private static IEnumerator Then(IEnumerator coroutine, Action after)
    {
        // Yielding the inner coroutine waits for it to finish before after runs.
        yield return coroutine;
        after();
    }
}
