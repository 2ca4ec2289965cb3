using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Rennotia.Notification.Office.Endpoint.Extensions;

public static class HostExtensions
{
    public static void Run<T>(this IHost host) where T : IStartup
    {
        // Unlike Run, Start returns once the hosted services have started, so T.Run follows.
        host.Start();
        host.Services.GetRequiredService<T>().Run();
    }
}
