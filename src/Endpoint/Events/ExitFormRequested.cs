/*
 * Event without data, registered to NotificationFormActor, asking it to exit the form.
 */
using Rennotia.Notification.Office.Actor.Core;

namespace Rennotia.Notification.Office.Endpoint.Events;

public class ExitFormRequested : IActorEvent
{
}
