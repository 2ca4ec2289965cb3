/*
 * Event carrying a FileNotFoundException, which ExceptionActor logs and re-dispatches as an
 * Endpoint handled event.
 */
using Rennotia.Notification.Office.Actor.Core;
using System.IO;

namespace Rennotia.Notification.Office.Actor.Events;

public class MemoryFileNotFoundExceptionReceived : IActorEvent
{
    public FileNotFoundException Exception { get; set; }
}
