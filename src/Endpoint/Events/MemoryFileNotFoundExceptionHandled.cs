/*
 * Event ExceptionActor dispatches after logging a FileNotFoundException; MessageBoxActor is
 * registered to handle it.
 */
using Rennotia.Notification.Office.Actor.Core;
using System.IO;

namespace Rennotia.Notification.Office.Endpoint.Events;

public class MemoryFileNotFoundExceptionHandled : IActorEvent
{
    public FileNotFoundException Exception { get; set; }
}
