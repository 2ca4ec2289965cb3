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
        // T.Run has returned: the hosted services stop and the host lets go of what it holds.
        host.StopAsync().GetAwaiter().GetResult();
        host.Dispose();
    }
}
