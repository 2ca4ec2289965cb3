/*
 * Marker for events: EventDispatcher.Dispatch accepts only types that implement it.
 */
namespace Rennotia.Notification.Office.Actor.Core;

public interface IActorEvent
{
}
