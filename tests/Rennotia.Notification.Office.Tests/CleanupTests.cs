/*
 * Tests FileSystemCleanup inside a full ProgramRun. Each test stops the monitor first, so the
 * planted copies raise no saves. Copy plants a folder holding letter.txt and folder.ver, both
 * dated as given. The timer test shortens the interval through the environment and restores it
 * afterwards.
 */
using Rennotia.Notification.Office.Endpoint.Events;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.FileSystems;
using System.IO;

namespace Rennotia.Notification.Office.Tests;

public class CleanupTests
{
    [Fact]
    public void WhileRunningExpiredCopiesAreRemovedOnTheTimer()
    {
        // Set before the run's host is built, so its cleanup timer fires every 0.2 s. The finally
        // block restores the hour that ProgramRun's static constructor sets, so later runs keep
        // it.
        Environment.SetEnvironmentVariable("FileSystemCleanupSettings__Interval", "00:00:00.2");
        try
        {
            using var server = new StubServer();
            using var run = new ProgramRun(server.Link("ticket", "1"));
            run.Get<FileSystemMonitor>().Stop();
            var root = run.Get<LocalFileSystemSettings>().RootPath;

            // ExpireAfter is one day, set in ProgramRun's static constructor. Files dated two days
            // back therefore count as expired, while files written now do not.
            var expired = Copy(root, "expired", DateTime.UtcNow.AddDays(-2));
            var fresh = Copy(root, "fresh", DateTime.UtcNow);

            Assert.True(ProgramRun.Eventually(() => !Directory.Exists(expired)));
            Assert.True(Directory.Exists(fresh));
        }
        finally
        {
            Environment.SetEnvironmentVariable("FileSystemCleanupSettings__Interval", ProgramRun.CleanupInterval);
        }
    }

    [Fact]
    public void ExitKeepsACopyInUseAndAsksToCloseIt()
    {
        using var server = new StubServer();
        using var run = new ProgramRun(server.Link("ticket", "1"));
        run.Get<FileSystemMonitor>().Stop();
        var root = run.Get<LocalFileSystemSettings>().RootPath;
        var inUse = Copy(root, "in use", DateTime.UtcNow);
        var closed = Copy(root, "closed", DateTime.UtcNow);

        using (new FileStream(Path.Combine(inUse, "letter.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
            // Exit cleans folders of any age. letter.txt is held with FileShare.None, so IsFree
            // fails for "in use", and the test expects CleanupForExitFailed to be shown.
            run.Get<IEventDispatcher>().Dispatch(new ExitFormRequested());
            Assert.True(run.WasShown<CleanupForExitFailed>());
        }

        Assert.True(Directory.Exists(inUse));
        // "closed" is removed although its files are fresh, because exit ignores their age.
        Assert.False(Directory.Exists(closed));
        // With the lock released, Cleanup(true) can delete the folder and returns true.
        Assert.True(run.Get<FileSystemCleanup>().Cleanup(true));
        Assert.False(Directory.Exists(inUse));
    }

    private static string Copy(string root, string name, DateTime written)
    {
        var folder = Directory.CreateDirectory(Path.Combine(root, "copies", name)).FullName;
        foreach (var file in new[] { "letter.txt", "folder.ver" })
        {
            File.WriteAllText(Path.Combine(folder, file), name);
            File.SetLastWriteTimeUtc(Path.Combine(folder, file), written);
        }
        return folder;
    }
}
