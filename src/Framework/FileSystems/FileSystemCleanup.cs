using System.IO;

namespace Rennotia.Notification.Office.Framework.FileSystems;

/// <summary>
/// Removes the document folders under RootPath: on a timer those whose files have expired, on exit
/// all of them. A folder with a file that another program holds stays.
/// </summary>
public class FileSystemCleanup
{
    private readonly LocalFileSystemSettings fileSystemSettings;
    private readonly FileSystemCleanupSettings cleanupSettings;
    private Timer timer;

    public FileSystemCleanup(LocalFileSystemSettings fileSystemSettings, FileSystemCleanupSettings cleanupSettings)
    {
        this.fileSystemSettings = fileSystemSettings;
        this.cleanupSettings = cleanupSettings;
    }

    public void Start()
    {
        timer = new Timer(_ => Cleanup(false), null, cleanupSettings.Interval, cleanupSettings.Interval);
    }

    public void Stop()
    {
        timer?.Dispose();
    }

    /// <summary>
    /// Returns false when a folder had to stay because one of its files is in use.
    /// </summary>
    public bool Cleanup(bool all)
    {
        var cleaned = true;
        var expiredBefore = DateTime.UtcNow - cleanupSettings.ExpireAfter;
        foreach (var folder in Directory.GetDirectories(fileSystemSettings.RootPath, "*", SearchOption.AllDirectories))
        {
            var files = Directory.GetFiles(folder);
            if (files.Length == 0 || (!all && files.Any(file => File.GetLastWriteTimeUtc(file) > expiredBefore)))
            {
                continue;
            }
            if (files.All(IsFree))
            {
                Directory.Delete(folder, true);
            }
            else
            {
                cleaned = false;
            }
        }
        return cleaned;
    }

    private static bool IsFree(string file)
    {
        try
        {
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                return true;
            }
        }
        catch (IOException)
        {
            return false;
        }
    }
}
