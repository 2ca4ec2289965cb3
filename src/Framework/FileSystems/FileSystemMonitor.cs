using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Framework.Core;
using System.IO;

namespace Rennotia.Notification.Office.Framework.FileSystems;

/// <summary>
/// Raises FileSaved when a document under RootPath is written in place or replaced by a rename, as
/// Word does. Windows reports that rename as Renamed, Mono as Created.
/// </summary>
public class FileSystemMonitor
{
    private const string VersionFileName = "folder.ver";

    private readonly FileSystemWatcher watcher;
    private readonly IEventDispatcher eventDispatcher;

    public FileSystemMonitor(LocalFileSystemSettings fileSystemSettings, IEventDispatcher eventDispatcher)
    {
        this.eventDispatcher = eventDispatcher;
        watcher = new FileSystemWatcher(fileSystemSettings.RootPath) { IncludeSubdirectories = true };
        watcher.Changed += (sender, e) => OnWritten(e.FullPath);
        watcher.Created += (sender, e) => OnWritten(e.FullPath);
        watcher.Renamed += (sender, e) => OnWritten(e.FullPath);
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
    /// Skips the version file, the editor's lock and temp files, folders, and a document whose
    /// version file is not written yet, since its download is still going on.
    /// </summary>
    private void OnWritten(string fullPath)
    {
        var name = Path.GetFileName(fullPath);
        if (name == VersionFileName || name.StartsWith("~") || name.EndsWith(".tmp") || Directory.Exists(fullPath)
            || !File.Exists(Path.Combine(Path.GetDirectoryName(fullPath), VersionFileName)))
        {
            return;
        }
        eventDispatcher.Dispatch(new FileSaved { FullPath = fullPath });
    }
}
