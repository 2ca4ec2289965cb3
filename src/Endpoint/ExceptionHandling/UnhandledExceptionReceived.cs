/*
 * Event WindowsFormExceptionHandling raises for every exception caught by the global handlers.
 */
using Rennotia.Notification.Office.Actor.Core;
using System;

namespace Rennotia.Notification.Office.Endpoint.ExceptionHandling;

public class UnhandledExceptionReceived : IActorEvent
{
    public Exception Exception { get; set; }
}
