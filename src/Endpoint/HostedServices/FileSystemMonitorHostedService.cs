/*
 * Hosted-service wrapper that starts FileSystemMonitor with the host, but only in the first
 * program instance, and stops it with the host. It reads the same shared ProgramMutex that decided
 * its registration, so the check gives the answer already cached there.
 */
using Microsoft.Extensions.Hosting;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.FileSystems;

namespace Rennotia.Notification.Office.Endpoint.HostedServices;

public class FileSystemMonitorHostedService : IHostedService
{
    private readonly FileSystemMonitor fileSystemMonitor;
    private readonly IEventDispatcher eventDispatcher;
    private readonly ProgramMutex programMutex;

    public FileSystemMonitorHostedService(FileSystemMonitor fileSystemMonitor, IEventDispatcher eventDispatcher, ProgramMutex programMutex)
    {
        this.fileSystemMonitor = fileSystemMonitor;
        this.eventDispatcher = eventDispatcher;
        this.programMutex = programMutex;
    }
    public Task StartAsync(CancellationToken cancellationToken)
    {
        if (programMutex.IsFirstProgramInstance)
        {
            fileSystemMonitor.Start();
        }
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        // Called when the host stops, whether or not Start ran.
        fileSystemMonitor.Stop();

        return Task.CompletedTask;
    }
}
