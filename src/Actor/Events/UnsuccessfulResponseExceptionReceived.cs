/*
 * Event FileActor raises when the content client throws UnsuccessfulResponseException, so
 * ExceptionActor can classify it by status code.
 */
using Rennotia.Notification.Office.Actor.Core;
using Rennotia.Notification.Office.Framework.Clients;

namespace Rennotia.Notification.Office.Actor.Events;

public class UnsuccessfulResponseExceptionReceived : IActorEvent
{
    public UnsuccessfulResponseException Exception { get; set; }
}
