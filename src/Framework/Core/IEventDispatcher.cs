/*
 * Contract for publishing an actor event; actors use it to raise follow-up events.
 */
using Rennotia.Notification.Office.Actor.Core;

namespace Rennotia.Notification.Office.Framework.Core;

public interface IEventDispatcher
{
    void Dispatch<T>(T @event) where T : IActorEvent;
}
