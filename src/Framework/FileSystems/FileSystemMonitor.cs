using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Framework.Core;
using System.Collections.Concurrent;
using System.IO;

namespace Rennotia.Notification.Office.Framework.FileSystems;

/// <summary>
/// Raises FileSaved when a document under RootPath is written in place or replaced by a rename, as
/// Word does. Windows reports that rename as Renamed, Mono as Created.
/// </summary>
public class FileSystemMonitor
{
    private const string VersionFileName = "folder.ver";
    private static readonly TimeSpan SettleTime = TimeSpan.FromMilliseconds(300);

    private readonly FileSystemWatcher watcher;
    private readonly IEventDispatcher eventDispatcher;
    private readonly BlockingCollection<string> writes = new BlockingCollection<string>();

    /// <summary>
    /// Mono raises the watcher's events on pool threads all at once; one thread of its own takes
    /// them in turn, so each sees the version file of the save before it.
    /// </summary>
    public FileSystemMonitor(LocalFileSystemSettings fileSystemSettings, IEventDispatcher eventDispatcher)
    {
        this.eventDispatcher = eventDispatcher;
        watcher = new FileSystemWatcher(fileSystemSettings.RootPath) { IncludeSubdirectories = true };
        watcher.Changed += (sender, e) => writes.Add(e.FullPath);
        watcher.Created += (sender, e) => writes.Add(e.FullPath);
        watcher.Renamed += (sender, e) => writes.Add(e.FullPath);
        new Thread(() =>
        {
            foreach (var fullPath in writes.GetConsumingEnumerable())
            {
                OnWritten(fullPath);
            }
        }) { IsBackground = true }.Start();
    }

    public void Start()
    {
        watcher.EnableRaisingEvents = true;
    }

    public void Stop()
    {
        watcher.EnableRaisingEvents = false;
    }

    /// <summary>
    /// Skips the version file, the editor's lock and temp files, folders, and a document that is
    /// not newer than its version file (or has none yet): its download wrote it, or an upload read it.
    /// </summary>
    private void OnWritten(string fullPath)
    {
        var name = Path.GetFileName(fullPath);
        if (name == VersionFileName || name.StartsWith("~") || name.EndsWith(".tmp") || Directory.Exists(fullPath))
        {
            return;
        }
        // A write raises events before it ends: the file is read once it has settled.
        while (DateTime.UtcNow - File.GetLastWriteTimeUtc(fullPath) < SettleTime)
        {
            Thread.Sleep(SettleTime);
        }
        var versionPath = Path.Combine(Path.GetDirectoryName(fullPath), VersionFileName);
        var written = File.GetLastWriteTimeUtc(fullPath);
        if (File.Exists(versionPath) && written > File.GetLastWriteTimeUtc(versionPath))
        {
            eventDispatcher.Dispatch(new FileSaved { FullPath = fullPath });
            // This write is handled; one that came during the upload stays newer.
            File.SetLastWriteTimeUtc(versionPath, written);
        }
    }
}
