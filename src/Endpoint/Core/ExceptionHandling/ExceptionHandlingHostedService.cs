/*
 * Hosted service that subscribes the registered IExceptionHandling when the host starts; stopping
 * does nothing, so the handlers stay attached until the process ends.
 */
using Microsoft.Extensions.Hosting;
using System.Threading;
using System.Threading.Tasks;

namespace Rennotia.Notification.Office.Endpoint.Core.ExceptionHandling;

public class ExceptionHandlingHostedService : IHostedService
{
    private readonly IExceptionHandling exceptionHandling;

    public ExceptionHandlingHostedService(IExceptionHandling exceptionHandling)
    {
        this.exceptionHandling = exceptionHandling;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        // Subscription happens only on start, so exceptions thrown before the host runs are not
        // routed.
        exceptionHandling.Subscribe();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
