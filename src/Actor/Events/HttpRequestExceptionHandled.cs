/*
 * Event ExceptionActor dispatches after logging a transport-level HTTP failure, carrying that
 * exception.
 */
using Rennotia.Notification.Office.Actor.Core;
using System.Net.Http;

namespace Rennotia.Notification.Office.Actor.Events;

public class HttpRequestExceptionHandled : IActorEvent
{
    public HttpRequestException Exception { get; set; }
}
