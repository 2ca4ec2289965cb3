/*
 * Event ExceptionActor dispatches after logging an unhandled exception; MessageBoxActor handles
 * it.
 */
using Rennotia.Notification.Office.Actor.Core;
using System;

namespace Rennotia.Notification.Office.Endpoint.Events;

public class UnhandledExceptionHandled : IActorEvent
{
    public Exception Exception { get; set; }
}
