/*
 * Carries server address settings inside the decoded open-document protocol payload.
 */
using Rennotia.Notification.Office.Framework.Servers;

namespace Rennotia.Notification.Office.Actor;

public class ArgSettings
{
    public ServerAddressSettings ServerAddressSettings { get; set; }
}
