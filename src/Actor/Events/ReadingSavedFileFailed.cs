/*
 * Event FileActor raises when reading a saved file or its version fails, with message and
 * IOException.
 */
using Rennotia.Notification.Office.Actor.Core;
using System.IO;

namespace Rennotia.Notification.Office.Actor.Events;

public class ReadingSavedFileFailed : IActorEvent
{
    public string Message { get; set; }
    public IOException Exception { get; set; }
}
