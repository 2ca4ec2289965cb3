/*
 * Turns failure events into modal error dialogs: each Handle overload picks a message and a title
 * and passes them to ShowMessage. Server-side failures share one title and client-side ones
 * another. Exception events show the exception's own Message.
 */
using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Endpoint.Events;
using Rennotia.Notification.Office.Framework.Core;
using System.Windows.Forms;

namespace Rennotia.Notification.Office.Endpoint.Presentations.PresentationActors;

public class MessageBoxActor : IEventHandler<CleanupForExitFailed>,
    IEventHandler<ReadingSavedFileFailed>,
    IEventHandler<UnsuccessfulResponseExceptionHandled>,
    IEventHandler<UnauthorizedResponseExceptionHandled>,
    IEventHandler<HttpRequestExceptionHandled>,
    IEventHandler<UnhandledExceptionHandled>,
    IEventHandler<MemoryFileNotFoundExceptionHandled>
{
    /// <summary>
    /// Shared by the unsuccessful-response, unauthorized and HTTP-request handlers.
    /// </summary>
    const string RemoteServiceMessageTitle = "Server Message";
    const string UnhandledExceptionTitle = "Unhandled Exception";
    const string ClientMessageTitle = "Client Message";
    public void Handle(CleanupForExitFailed @event)
    {
        ShowMessage("لطفا فایل\u200Cهای باز را ببندید", "Open Documents");
    }

    public void Handle(ReadingSavedFileFailed @event)
    {
        // Unlike the other handlers, the fixed text is the body here and the event's Message
        // becomes the title.
        ShowMessage("مایکروسافت ورد در آزاد کردن فایل دچار تاخیر شد. لطفا دوباره ذخیره کنید", @event.Message);
    }

    public void Handle(UnsuccessfulResponseExceptionHandled @event)
    {
        ShowMessage(@event.Exception.Message, RemoteServiceMessageTitle);
    }

    public void Handle(UnauthorizedResponseExceptionHandled @event)
    {
        // The exception's message is not shown; a fixed text is used instead.
        ShowMessage("مدت دسترسی شما تمام شده است. لطفا دوباره فایل را باز کنید", RemoteServiceMessageTitle);
    }

    public void Handle(HttpRequestExceptionHandled @event)
    {
        ShowMessage(@event.Exception.Message, RemoteServiceMessageTitle);
    }

    public void Handle(UnhandledExceptionHandled @event)
    {
        ShowMessage(@event.Exception.Message, UnhandledExceptionTitle);
    }

    public void Handle(MemoryFileNotFoundExceptionHandled @event)
    {
        ShowMessage(@event.Exception.Message, ClientMessageTitle);
    }

    private void ShowMessage(string message, string title)
    {
        // Blocks the calling thread until OK is pressed; DefaultDesktopOnly shows the box on the
        // active desktop with no owner window.
        MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
    }
}
