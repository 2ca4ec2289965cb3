using Microsoft.Extensions.Logging;
using Polly;
using System.Net;

namespace Rennotia.Notification.Office.Framework.Clients;

public static class HttpRetryUtilExtensions
{
    /// <summary>
    /// Blocks the caller until the call finishes. Thrown exceptions and 500, 408, 502, 503 or 504
    /// responses are retried up to 3 times with no delay, each by sending the request anew. Other
    /// statuses return at once.
    /// </summary>
    public static HttpResponseMessage ExecuteWithRetry(this Func<Task<HttpResponseMessage>> request, ILogger logger)
    {
        return Policy
          .Handle<Exception>()
          .OrResult<HttpResponseMessage>(r =>
          {
              return r.StatusCode is HttpStatusCode.InternalServerError
              or HttpStatusCode.RequestTimeout
              or HttpStatusCode.BadGateway
              or HttpStatusCode.ServiceUnavailable
              or HttpStatusCode.GatewayTimeout;
          })
          .WaitAndRetryAsync(3, attempt => TimeSpan.Zero,
              (outcome, timespan, retryAttempt, context) =>
              {
                  logger.LogInformation($"Retrying... Attempt {retryAttempt}");
              })
              .ExecuteAsync(request).GetAwaiter().GetResult();
    }
}
