/*
 * Host builder helpers for a Windows Forms app: one pins the working directory and the
 * configuration base path to the executable's folder, the others register an IExceptionHandling
 * singleton and, optionally, a hosted service that subscribes it at startup.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Rennotia.Notification.Office.Endpoint.Core.ExceptionHandling;
using System.Windows.Forms;
using static System.IO.Directory;

namespace Rennotia.Notification.Office.Endpoint.Core.Extensions;

public static class HostBuilderExtensions
{
    public static IHostBuilder ConfigureWindowsFormCurrentDirectory(this IHostBuilder hostBuilder)
    {
        // Set at call time, before the host builds, so the configuration base path and any
        // relative file paths resolve from Application.StartupPath rather than the launch
        // directory.
        SetCurrentDirectory(Application.StartupPath);
        hostBuilder.ConfigureAppConfiguration(configurationBuilder =>
        {
            configurationBuilder.SetBasePath(GetCurrentDirectory());
        });
        return hostBuilder;
    }

    public static IHostBuilder UseExceptionHandling<T>(this IHostBuilder hostBuilder) where T : class, IExceptionHandling
    {
        hostBuilder.ConfigureServices(sc =>
        {
            sc.AddSingleton<IExceptionHandling, T>();
        });
        return hostBuilder;
    }

    public static IHostBuilder UseHostedExceptionHandling<T>(this IHostBuilder hostBuilder) where T : class, IExceptionHandling
    {
        hostBuilder.UseExceptionHandling<T>();
        hostBuilder.ConfigureServices(sc =>
        {
            sc.AddHostedService<ExceptionHandlingHostedService>();
        });
        return hostBuilder;
    }
}
