/*
 * Event carrying a title and message for MessageBoxActor when cleanup before exit fails.
 */
using Rennotia.Notification.Office.Actor.Core;

namespace Rennotia.Notification.Office.Endpoint.Events;

public class CleanupForExitFailed : IActorEvent
{
    public string Title { get; set; }
    public string Message { get; set; }
}
