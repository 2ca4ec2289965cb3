/*
 * Runs after the host has started. It configures the key-value store handler, then dispatches the
 * open-file request in every instance and the form-run request only in the first instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Endpoint.Events;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.Processes;

namespace Rennotia.Notification.Office.Endpoint;

public class Startup : Extensions.IStartup
{
    private readonly IServiceProvider services;
    private readonly IEventDispatcher eventDispatcher;
    private readonly ProgramMutex programMutex;
    private readonly ILogger<Startup> logger;

    public Startup(IServiceProvider services, IEventDispatcher eventDispatcher, ProgramMutex programMutex, ILogger<Startup> logger)
    {
        this.services = services;
        this.eventDispatcher = eventDispatcher;
        this.programMutex = programMutex;
        this.logger = logger;
    }

    public void Run()
    {
        // Configuration finishes before any event is dispatched.
        Configure();
        DispatchEvents();
    }

    private void Configure()
    {
        services.GetRequiredService<KeyValueStoreHandler>().Configure();
    }

    private void DispatchEvents()
    {
        eventDispatcher.Dispatch(new OpenFileRequested());
        // In a second instance no RunFormRequested is sent, so Run returns as soon as the
        // open-file dispatch returns, and HostExtensions.Run then stops the host.
        if (programMutex.IsFirstProgramInstance)
        {
            eventDispatcher.Dispatch(new RunFormRequested());
        }
    }
}
