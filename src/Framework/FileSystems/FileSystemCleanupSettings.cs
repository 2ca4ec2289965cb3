/*
 * Period of FileSystemCleanup's timer, and the age every file of a folder must pass.
 */
namespace Rennotia.Notification.Office.Framework.FileSystems;

public class FileSystemCleanupSettings
{
    public TimeSpan Interval { get; set; }
    public TimeSpan ExpireAfter { get; set; }
}
