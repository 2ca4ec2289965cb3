/*
 * Handles the two form events. It runs the tray form's message loop, and on exit it runs cleanup
 * first, dispatching CleanupForExitFailed instead of exiting when cleanup fails.
 */
using Rennotia.Notification.Office.Endpoint.Events;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.FileSystems;
using System.Windows.Forms;

namespace Rennotia.Notification.Office.Endpoint.Presentations.PresentationActors;

public class NotificationFormActor : IEventHandler<RunFormRequested>,
    IEventHandler<ExitFormRequested>
{
    private readonly NotificationForm notificationForm;
    private readonly FileSystemCleanup fileSystemCleanup;
    private readonly IEventDispatcher eventDispatcher;

    public NotificationFormActor(IEventDispatcher eventDispatcher, NotificationForm notificationForm, FileSystemCleanup fileSystemCleanup)
    {
        this.eventDispatcher = eventDispatcher;
        this.notificationForm = notificationForm;
        this.fileSystemCleanup = fileSystemCleanup;
    }

    public void Handle(RunFormRequested @event)
    {
        // Blocks the calling thread in the form's message loop until that loop ends.
        Application.Run(notificationForm);
    }

    public void Handle(ExitFormRequested @event)
    {
        // Exit goes ahead only if Cleanup(true) reports success; Environment.Exit ends the process
        // at once, so the host stop in HostExtensions.Run is never reached.
        if (fileSystemCleanup.Cleanup(true))
        {
            Environment.Exit(0);
        }
        else
        {
            eventDispatcher.Dispatch(new CleanupForExitFailed());
        }
    }
}
