namespace Rennotia.Notification.Office.Framework.FileSystems;

public class WaitRetry
{
    /// <summary>
    /// Tries in all, the first one included.
    /// </summary>
    public int Retry { get; set; }
    public TimeSpan Wait { get; set; } = TimeSpan.FromSeconds(1);
}
