/*
 * Composes and runs a tray-resident Windows Forms program on the generic host. CreateHostBuilder
 * registers singletons, takes the protocol argument from the command line, and lets one
 * ProgramMutex decide at registration time whether the monitor, cleanup, hosted services and
 * notification form exist. Main builds the host and passes control to Startup through
 * HostExtensions.Run, which stops and disposes the host when Startup.Run returns.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Endpoint;
using Rennotia.Notification.Office.Endpoint.Core.Extensions;
using Rennotia.Notification.Office.Endpoint.ExceptionHandling;
using Rennotia.Notification.Office.Endpoint.Extensions;
using Rennotia.Notification.Office.Framework.Clients;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.FileSystems;
using Rennotia.Notification.Office.Framework.Processes;
using Rennotia.Notification.Office.Framework.Processes.Shells;
using Rennotia.Notification.Office.Framework.Servers;

namespace Rennotia.Notification.Office.Edge;

static class Program
{
    /// <summary>
    /// Windows Forms requires a single-threaded apartment on the thread that runs the message loop,
    /// and that thread is this main thread.
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
    {
        var host = CreateHostBuilder(args).Build();
        host.Run<Startup>();
    }

    public static IHostBuilder CreateHostBuilder(string[] args)
    {
        return Host.CreateDefaultBuilder(args)
            .ConfigureWindowsFormCurrentDirectory()
            .UseHostedExceptionHandling<WindowsFormExceptionHandling>()
            .ConfigureServices((hostContext, services) =>
            {
                // The factory runs on first resolution, so a launch without arguments fails only
                // then, with IndexOutOfRangeException from args[0].
                services.AddSingleton(_ => new SgOfficeOpenDocumentProtocol(args[0]));
                services.AddSettings();
                services.AddSingleton<FileKeyValueStore>();
                services.AddSingleton<KeyValueStoreHandler>();
                // Created directly because its answer is needed while registrations are still
                // being made; the same instance is then registered, so later readers share its
                // cached result.
                ProgramMutex programMutex = new ProgramMutex();
                services.AddSingleton(programMutex);
                services.AddSingleton<ServerAddressBuilder>();
                services.AddSingleton<AuthenticationClient>();
                // Authentication runs the first time the type Authenticate returns is resolved,
                // and it uses the protocol's t value.
                services.AddSingleton(sp =>
                {
                    SgOfficeOpenDocumentProtocol sgProtocol = sp.GetRequiredService<SgOfficeOpenDocumentProtocol>();
                    return sp.GetRequiredService<AuthenticationClient>().Authenticate(sgProtocol.t);
                });
                services.AddSingleton<ContentClient>();
                services.AddSingleton<LocalPathBuilder>();
                services.AddSingleton<LocalFileSystem>();
                services.AddSingleton<IFileProcess, ShellProcess>();
                services.AddEventHandlers();
                // A second concurrent instance registers none of these, so it gets no monitor, no
                // cleanup and no tray form.
                if (programMutex.IsFirstProgramInstance)
                {
                    services.AddSingleton<FileSystemMonitor>();
                    services.AddSingleton<FileSystemCleanup>();
                    services.AddHostedService<Endpoint.HostedServices.FileSystemMonitorHostedService>();
                    services.AddHostedService<Endpoint.HostedServices.FileSystemCleanupHostedService>();
                    services.AddSingletonWindowsForm<Endpoint.Presentations.NotificationForm>();
                }
                services.AddSingleton<IEventDispatcher, EventDispatcher>();
                services.AddSingleton<Startup>();
            })
            .UseSerilog(
            (HostBuilderContext hostingContext, IServiceProvider serviceProvider, LoggerConfiguration loggerConfiguration) =>
            {
                var fileSystemSettings = serviceProvider.GetRequiredService<LocalFileSystemSettings>();
                loggerConfiguration.ReadFrom.Configuration(hostingContext.Configuration)
                .WriteTo.Logger(x => x.WriteTo.File(fileSystemSettings.LogPath, rollingInterval: RollingInterval.Day))
                .WriteTo.Logger(x => x.Filter.ByIncludingOnly(e => e.Level is Serilog.Events.LogEventLevel.Error).WriteTo.File(fileSystemSettings.ErrorLogPath, rollingInterval: RollingInterval.Day))
                .WriteTo.Logger(x => x.Filter.ByIncludingOnly(e => e.Level is Serilog.Events.LogEventLevel.Debug).WriteTo.File(fileSystemSettings.DebugLogPath, rollingInterval: RollingInterval.Day));
            });
    }
}
