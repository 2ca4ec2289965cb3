using Microsoft.Extensions.DependencyInjection;
using Rennotia.Notification.Office.Actor.Core;

namespace Rennotia.Notification.Office.Framework.Core;

/// <summary>
/// Handlers are resolved at dispatch time and called one after another on the caller's thread.
/// </summary>
public class EventDispatcher : IEventDispatcher
{
    private readonly IServiceProvider serviceProvider;

    public EventDispatcher(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    public void Dispatch<T>(T @event) where T : IActorEvent
    {
        foreach (var handler in serviceProvider.GetServices<IEventHandler<T>>())
        {
            handler.Handle(@event);
        }
    }
}
