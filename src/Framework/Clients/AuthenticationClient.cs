/*
 * Signs in to the server by posting the link's ticket to its login endpoint and turns the cookies
 * the server sets into an SgToken. Failures are reported through the event dispatcher instead of
 * being thrown. Each call builds its own HttpClient and cookie container, so calls share no state.
 */
using Microsoft.Extensions.Logging;
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.Servers;
using System.Net;

namespace Rennotia.Notification.Office.Framework.Clients;

public class AuthenticationClient
{
    private const string LoginAddress = "api/account/login";
    /// <summary>
    /// When the server sets no cookie of this name, the token's Token is null while its Cookies may
    /// still be filled.
    /// </summary>
    private const string XsrfTokenCookieName = "XSRF-TOKEN";

    private readonly ServerAddressBuilder addressBuilder;
    private readonly IEventDispatcher eventDispatcher;
    private readonly ILogger<AuthenticationClient> logger;

    public AuthenticationClient(ServerAddressBuilder addressBuilder, IEventDispatcher eventDispatcher, ILogger<AuthenticationClient> logger)
    {
        this.addressBuilder = addressBuilder;
        this.eventDispatcher = eventDispatcher;
        this.logger = logger;
    }

    /// <summary>
    /// Signs in with the link's one-time ticket. The server's cookies become the token's Cookie
    /// header and its XSRF-TOKEN cookie the token. A refused sign-in reaches the user as an error
    /// event and gives an empty token, so the requests that follow are refused too.
    /// </summary>
    public SgToken Authenticate(string ticket)
    {
        // A fresh container per call means the token holds only the cookies this sign-in received.
        var cookies = new CookieContainer();
        using (var httpClient = new HttpClient(new HttpClientHandler { CookieContainer = cookies }))
        {
            try
            {
                var response = HttpRetryUtilExtensions.ExecuteWithRetry(() => httpClient.PostAsJsonAsync(addressBuilder.BaseAddress + LoginAddress, new LoginInfo { Token = ticket }), logger);
                if (!response.IsSuccessStatusCode)
                {
                    // Thrown here so the catch below handles a refused status.
                    throw new UnsuccessfulResponseException(response);
                }
            }
            catch (UnsuccessfulResponseException ex)
            {
                eventDispatcher.Dispatch(new UnsuccessfulResponseExceptionReceived { Exception = ex });
                return new SgToken();
            }
            catch (HttpRequestException ex)
            {
                eventDispatcher.Dispatch(new HttpRequestExceptionReceived { Exception = ex });
                return new SgToken();
            }
            // Cookies are read for the base address, not the login address.
            var serverAddress = new Uri(addressBuilder.BaseAddress);
            return new SgToken
            {
                Cookies = cookies.GetCookieHeader(serverAddress),
                Token = cookies.GetCookies(serverAddress)[XsrfTokenCookieName]?.Value
            };
        }
    }
}
