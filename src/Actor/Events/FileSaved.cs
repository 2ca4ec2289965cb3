/*
 * Event raised after a local file is saved, so FileActor uploads its content and version.
 */
using Rennotia.Notification.Office.Actor.Core;

namespace Rennotia.Notification.Office.Actor.Events;

public class FileSaved : IActorEvent
{
    public string FullPath { get; set; }
}
