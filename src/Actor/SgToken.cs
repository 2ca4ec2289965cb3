/*
 * Holds a token and cookie pair; RefreshToken copies a new pair only when either value differs,
 * and reports whether anything changed.
 */
namespace Rennotia.Notification.Office.Actor;

public class SgToken
{
    public string Cookies { get; set; }
    public string Token { get; set; }

    public bool RefreshToken(SgToken token)
    {
        if (Token == token.Token && Cookies == token.Cookies)
        {
            return false;
        }
        else
        {
            Token = token.Token;
            Cookies = token.Cookies;
            return true;
        }
    }
}
