/*
 * Hosted-service wrapper that starts FileSystemCleanup when the host starts, but only in the first
 * program instance, and stops it when the host stops.
 */
using Microsoft.Extensions.Hosting;
using Rennotia.Notification.Office.Framework.FileSystems;

namespace Rennotia.Notification.Office.Endpoint.HostedServices;

public class FileSystemCleanupHostedService : IHostedService
{
    private readonly FileSystemCleanup fileSystemCleanup;
    private readonly ProgramMutex programMutex;

    public FileSystemCleanupHostedService(FileSystemCleanup fileSystemCleanup, ProgramMutex programMutex)
    {
        this.fileSystemCleanup = fileSystemCleanup;
        this.programMutex = programMutex;
    }
    public Task StartAsync(CancellationToken cancellationToken)
    {

        if (programMutex.IsFirstProgramInstance)
        {
            fileSystemCleanup.Start();
        }
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        // Called unconditionally, even when StartAsync skipped Start; the host reaches this once
        // Startup.Run returns.
        fileSystemCleanup.Stop();

        return Task.CompletedTask;
    }
}
