/*
 * Plain holder for one settable Token string.
 */
namespace Rennotia.Notification.Office.Framework.Clients;

public class LoginInfo
{
    public string Token { get; set; }
}
