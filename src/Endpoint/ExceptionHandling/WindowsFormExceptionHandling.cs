/*
 * Routes exceptions that escape Windows Forms UI threads or the app domain into the event pipeline
 * as UnhandledExceptionReceived, where ExceptionActor logs them and MessageBoxActor reports them.
 */
using Microsoft.Extensions.Logging;
using Rennotia.Notification.Office.Endpoint.Core.ExceptionHandling;
using Rennotia.Notification.Office.Framework.Core;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Rennotia.Notification.Office.Endpoint.ExceptionHandling;

public class WindowsFormExceptionHandling : IExceptionHandling
{
    private readonly ILogger<WindowsFormExceptionHandling> logger;
    private readonly IEventDispatcher eventDispatcher;

    public WindowsFormExceptionHandling(ILogger<WindowsFormExceptionHandling> logger, IEventDispatcher eventDispatcher)
    {
        this.logger = logger;
        this.eventDispatcher = eventDispatcher;
    }

    public void Subscribe()
    {
        // Both hooks are added again on every Subscribe call, so subscribing twice dispatches each
        // exception twice; the app-domain handler casts ExceptionObject to Exception before
        // dispatching.
        Application.ThreadException += new ThreadExceptionEventHandler((sender, e) => { HandleException(e.Exception); });
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler((sender, e) => { HandleException((Exception)e.ExceptionObject); });
    }

    private void HandleException(Exception exception)
    {
        eventDispatcher.Dispatch(new UnhandledExceptionReceived { Exception = exception });
    }
}
