/*
 * Runs saves end to end against StubServer. OpenInFirstInstance starts the first instance and
 * waits until the recording xdg-open has logged the document's local path. Each test then writes
 * that file as an editor would and checks two things: what reached the server and which message
 * events were recorded.
 */
using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Endpoint.Events;
using Rennotia.Notification.Office.Framework.FileSystems;
using System.IO;

namespace Rennotia.Notification.Office.Tests;

public class SaveTests
{
    [Fact]
    public void SavesInPlaceAndByARenamedTempFileReachTheServer()
    {
        using var server = new StubServer();
        server.Seed("1", "opened");
        using var run = new ProgramRun(server.Link("ticket", "1"));
        var fullPath = OpenInFirstInstance(run);

        File.WriteAllText(fullPath, "saved in place");
        // Waits for folder.ver to match the server's version as well as the content. The second
        // save then starts from a settled version file.
        Assert.True(ProgramRun.Eventually(() => server.Content("1") == "saved in place" && Version(fullPath) == server.Version("1")));
        // The name starts with ~ and ends in .tmp, so the monitor skips the temp file. Only the
        // replace of fullPath counts as a save.
        var temp = Path.Combine(Path.GetDirectoryName(fullPath), "~WRL0001.tmp");
        File.WriteAllText(temp, "saved by rename");
        File.Replace(temp, fullPath, null);
        Assert.True(ProgramRun.Eventually(() => server.Content("1") == "saved by rename" && Version(fullPath) == server.Version("1")));
        // Two saves after the seed must have moved the version past "1".
        Assert.NotEqual("1", server.Version("1"));
        Assert.Empty(run.Shown);
    }

    [Fact]
    public void AfterTheSessionExpiresTheNextLaunchsTokenCarriesTheSave()
    {
        using var server = new StubServer();
        server.Seed("1", "opened");
        server.Seed("2", "other");
        using var run = new ProgramRun(server.Link("first", "1"));
        var fullPath = OpenInFirstInstance(run);
        // Sessions live in the server's memory, so the next save is refused and the content stays
        // "opened".
        server.Restart();

        File.WriteAllText(fullPath, "refused");
        Assert.True(run.WasShown<UnauthorizedResponseExceptionHandled>());
        Assert.Equal("opened", server.Content("1"));

        // Needs a fresh ticket, since the server accepts each ticket once. This launch stores its
        // sign-in under the same server address, and the running instance's next save takes that
        // token.
        using (var later = new ProgramRun(server.Link("later", "2"), later: true))
        {
            later.RunStartup();
        }
        File.WriteAllText(fullPath, "handed over");
        Assert.True(ProgramRun.Eventually(() => server.Content("1") == "handed over"));
    }

    [Fact]
    public void WithoutTheStoreFileTheUserIsToldAndTheSaveGoesOn()
    {
        using var server = new StubServer();
        server.Seed("1", "opened");
        using var run = new ProgramRun(server.Link("ticket", "1"));
        var fullPath = OpenInFirstInstance(run);
        // Deletes memory.json beside RootPath, where FileKeyValueStore keeps it. RefreshToken then
        // reports the miss and keeps the current token, so the save still goes through.
        File.Delete(Path.Combine(Directory.GetParent(run.Get<LocalFileSystemSettings>().RootPath).FullName, "memory.json"));

        File.WriteAllText(fullPath, "saved anyway");

        Assert.True(run.WasShown<MemoryFileNotFoundExceptionHandled>());
        Assert.True(ProgramRun.Eventually(() => server.Content("1") == "saved anyway"));
    }

    [Fact]
    public void AFileTheEditorKeepsLockedEndsInReadingSavedFileFailed()
    {
        using var server = new StubServer();
        server.Seed("1", "opened");
        using var run = new ProgramRun(server.Link("ticket", "1"));
        var fullPath = OpenInFirstInstance(run);

        // FileShare.None keeps ReadToBase64 out on every try. Once its tries run out, the test
        // expects ReadingSavedFileFailed, and the server keeps the seeded content.
        using (var editor = new FileStream(fullPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
            editor.Write(new byte[] { 65 }, 0, 1);
            editor.Flush();
            Assert.True(run.WasShown<ReadingSavedFileFailed>());
            Assert.Equal("opened", server.Content("1"));
        }
    }

    private static string OpenInFirstInstance(ProgramRun run)
    {
        run.RunStartup();
        var fullPath = run.Get<LocalPathBuilder>().BuildFullPath();
        Assert.True(ProgramRun.Eventually(() => ProgramRun.Opened(fullPath)));
        return fullPath;
    }

    /// <summary>
    /// After an upload, folder.ver is expected to hold the same version text as the server's
    /// version file.
    /// </summary>
    private static string Version(string fullPath) => StubServer.Read(Path.Combine(Path.GetDirectoryName(fullPath), "folder.ver"));
}
