/*
 * RootPath holds the document folders; FileKeyValueStore keeps memory.json in its parent folder.
 */
namespace Rennotia.Notification.Office.Framework.FileSystems;

public class LocalFileSystemSettings
{
    public string RootPath { get; set; }
    public string LogPath { get; set; }
    public string DebugLogPath { get; set; }
    public string ErrorLogPath { get; set; }
}
