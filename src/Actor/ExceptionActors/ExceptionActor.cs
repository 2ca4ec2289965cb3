/*
 * Turns each received-exception event into a logged error and a matching handled event. Every
 * Handle overload first logs through LogExceptionEvent, then dispatches a handled event carrying
 * the same exception object, so the log entry always exists before any downstream handler reacts.
 * Unsuccessful responses are split by status code: 401 goes out as
 * UnauthorizedResponseExceptionHandled, any other code as UnsuccessfulResponseExceptionHandled.
 */
using Microsoft.Extensions.Logging;
using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Endpoint.ExceptionHandling;
using Rennotia.Notification.Office.Framework.Core;
using System;
using System.Net;
using UnhandledExceptionHandled = Rennotia.Notification.Office.Endpoint.Events.UnhandledExceptionHandled;

namespace Rennotia.Notification.Office.Actor.ExceptionActors;

public class ExceptionActor : 
    IEventHandler<UnsuccessfulResponseExceptionReceived>,
    IEventHandler<HttpRequestExceptionReceived>,
    IEventHandler<UnhandledExceptionReceived>,
    IEventHandler<MemoryFileNotFoundExceptionReceived>
{
    #region Fields
    private readonly ILogger<ExceptionActor> logger;
    private readonly IEventDispatcher eventDispatcher;

    #endregion

    #region Constructors

    public ExceptionActor(ILogger<ExceptionActor> logger, IEventDispatcher eventDispatcher)
    {
        this.logger = logger;
        this.eventDispatcher = eventDispatcher;
    }

    #endregion

    #region Methods
    public void Handle(UnsuccessfulResponseExceptionReceived @event)
    {
        LogExceptionEvent(@event.Exception);
        // Reads ResponseMessage.StatusCode directly, so the exception must carry a response
        // message; for example a 403 or 500 takes the else branch.
        if (@event.Exception.ResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
        {
            eventDispatcher.Dispatch(new UnauthorizedResponseExceptionHandled { Exception = @event.Exception });
        }
        else
        {
            eventDispatcher.Dispatch(new UnsuccessfulResponseExceptionHandled { Exception = @event.Exception });
        }
    }

    public void Handle(HttpRequestExceptionReceived @event)
    {
        LogExceptionEvent(@event.Exception);
        eventDispatcher.Dispatch(new Events.HttpRequestExceptionHandled { Exception = @event.Exception });
    }

    public void Handle(MemoryFileNotFoundExceptionReceived @event)
    {
        LogExceptionEvent(@event.Exception);
        // The handled event comes from the Endpoint.Events namespace, where this handled
        // file-not-found type is defined.
        eventDispatcher.Dispatch(new Endpoint.Events.MemoryFileNotFoundExceptionHandled { Exception = @event.Exception });
    }

    public void Handle(UnhandledExceptionReceived @event)
    {
        LogExceptionEvent(@event.Exception);
        eventDispatcher.Dispatch(new UnhandledExceptionHandled { Exception = @event.Exception });
    }

    private void LogExceptionEvent(Exception exception)
    {
        // Passing the exception keeps its type and stack trace in the entry; its message doubles
        // as the log text.
        logger.LogError(exception, exception.Message);
    }
    #endregion
}
