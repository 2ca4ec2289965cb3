/*
 * Fluent helpers that set an HttpClient's base address and replace its default headers with a
 * token, a cookie and a JSON Accept header.
 */
using Rennotia.Notification.Office.Actor;
using System.Net.Http.Headers;

namespace Rennotia.Notification.Office.Framework.Clients;

public static class HttpClientExtensions
{
    public static HttpClient ConfigureAddress(this HttpClient httpClient, string baseAddress)
    {
        // Needs an absolute URI string; HttpClient rejects a BaseAddress change after it has sent
        // its first request.
        httpClient.BaseAddress = new Uri(baseAddress);
        return httpClient;
    }

    public static HttpClient ConfigureToken(this HttpClient httpClient, SgToken sgToken)
    {
        // Clearing first makes repeated calls replace the previous token and cookie instead of
        // adding duplicates; it also clears Accept, which is why Accept is added again below.
        httpClient.DefaultRequestHeaders.Clear();
        httpClient.DefaultRequestHeaders.Add("x-xsrf-token", sgToken.Token);
        httpClient.DefaultRequestHeaders.Add("Cookie", sgToken.Cookies);
        httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(
            System.Net.Http.Formatting.JsonMediaTypeFormatter.DefaultMediaType.MediaType)
        );

        return httpClient;
    }
}
