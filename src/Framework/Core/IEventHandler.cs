/*
 * Contract an actor implements once for each event type it handles.
 */
using Rennotia.Notification.Office.Actor.Core;

namespace Rennotia.Notification.Office.Framework.Core;

public interface IEventHandler<T> where T : IActorEvent 
{
    void Handle(T @event);
}
