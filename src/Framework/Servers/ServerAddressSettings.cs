namespace Rennotia.Notification.Office.Framework.Servers;

public class ServerAddressSettings
{
    /// <summary>
    /// The server's address, ending with '/'.
    /// </summary>
    public string BaseAddress { get; set; }
}
