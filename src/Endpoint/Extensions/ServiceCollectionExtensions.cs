/*
 * Registers the application's settings and its event handler map in the service collection.
 * Settings are bound from configuration sections named after each type; server addresses can be
 * overridden by the decoded sg-office protocol, and file-system paths are derived from the user's
 * local app data folder. Handlers are registered as IEventHandler<TEvent> singletons, routing file
 * events to FileActor, exception events to ExceptionActor, form events to NotificationFormActor
 * and error reports to MessageBoxActor, which completes the received-then-handled exception chain.
 */
using Microsoft.Extensions.DependencyInjection;
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Actor.ExceptionActors;
using Rennotia.Notification.Office.Actor.FileActors;
using Rennotia.Notification.Office.Endpoint.Core.Extensions;
using Rennotia.Notification.Office.Endpoint.Events;
using Rennotia.Notification.Office.Endpoint.ExceptionHandling;
using Rennotia.Notification.Office.Endpoint.Presentations.PresentationActors;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.FileSystems;
using Rennotia.Notification.Office.Framework.Servers;
using System.IO;
using System.Windows.Forms;
using static System.IO.Directory;

namespace Rennotia.Notification.Office.Endpoint.Extensions;

public static class ServiceCollectionExtensions
{
    #region Methods
    public static void AddSettings(this IServiceCollection services)
    {
        AddServerAddressSettings(services);
        // LocalFileSystemSettings is registered twice; a single-service resolve returns the later
        // registration from AddLocalFileSystemSettings, so its computed paths win.
        services.AddSingletonSetting<LocalFileSystemSettings>();
        services.AddSingletonSetting<FileSystemCleanupSettings>();
        AddLocalFileSystemSettings(services);
    }

    public static void AddEventHandlers(this IServiceCollection services)
    {
        AddFileActorEvents(services);
        AddNotificationFormActorEvents(services);
        AddMessageBoxActorEvents(services);
        AddExceptionActorEvents(services);
    }

    private static void AddServerAddressSettings(IServiceCollection services)
    {
        // Configuration values act as defaults; when the protocol argument carries
        // ServerAddressSettings, that whole object replaces them rather than merging field by
        // field. SgOfficeOpenDocumentProtocol must be registered, or GetRequiredService throws.
        services.AddSingletonSetting<ServerAddressSettings>((sp, serverAddressSettings) =>
        {
            var protocol = sp.GetRequiredService<SgOfficeOpenDocumentProtocol>();
            if (protocol.Settings?.ServerAddressSettings != null)
            {
                serverAddressSettings = protocol.Settings.ServerAddressSettings;
            }
            return serverAddressSettings;
        });
    }

    private static void AddLocalFileSystemSettings(IServiceCollection services)
    {
        services.AddSingletonSetting<LocalFileSystemSettings>((sp, setting) =>
        {
            // Any configured paths are overwritten: RootPath and all three log paths always come
            // from Application.LocalUserAppDataPath.
            var rootPath = Application.LocalUserAppDataPath;
            setting.RootPath = rootPath;
            setting.LogPath = BuildLogPath(rootPath, "log");
            setting.DebugLogPath = BuildLogPath(rootPath, "debug");
            setting.ErrorLogPath = BuildLogPath(rootPath, "error");
            return setting;
        });
    }

    private static void AddNotificationFormActorEvents(IServiceCollection services)
    {
        // Each interface registration builds its own singleton, so NotificationFormActor is
        // created once per event type and holds no shared state across them; the same holds for
        // the other actors below.
        services.AddSingleton<IEventHandler<RunFormRequested>, NotificationFormActor>();
        services.AddSingleton<IEventHandler<ExitFormRequested>, NotificationFormActor>();
    }

    private static void AddMessageBoxActorEvents(IServiceCollection services)
    {
        services.AddSingleton<IEventHandler<CleanupForExitFailed>, MessageBoxActor>();
        services.AddSingleton<IEventHandler<Actor.Events.ReadingSavedFileFailed>, MessageBoxActor>();
        services.AddSingleton<IEventHandler<Actor.Events.UnsuccessfulResponseExceptionHandled>, MessageBoxActor>();
        services.AddSingleton<IEventHandler<Actor.Events.UnauthorizedResponseExceptionHandled>, MessageBoxActor>();
        services.AddSingleton<IEventHandler<Actor.Events.HttpRequestExceptionHandled>, MessageBoxActor>();
        services.AddSingleton<IEventHandler<MemoryFileNotFoundExceptionHandled>, MessageBoxActor>();
        services.AddSingleton<IEventHandler<UnhandledExceptionHandled>, MessageBoxActor>();
    }

    private static void AddFileActorEvents(IServiceCollection services)
    {
        // FileActor instances are separate per event, but all three download into the same
        // per-directory folder.ver.
        services.AddSingleton<IEventHandler<Actor.Events.FileSaved>, FileActor>();
        services.AddSingleton<IEventHandler<Actor.Events.DownloadRequested>, FileActor>();
        services.AddSingleton<IEventHandler<Actor.Events.OpenFileRequested>, FileActor>();
    }

    private static void AddExceptionActorEvents(IServiceCollection services)
    {
        // These received events are the entry points that FileActor and
        // WindowsFormExceptionHandling dispatch into.
        services.AddSingleton<IEventHandler<UnhandledExceptionReceived>, ExceptionActor>();
        services.AddSingleton<IEventHandler<Actor.Events.UnsuccessfulResponseExceptionReceived>, ExceptionActor>();
        services.AddSingleton<IEventHandler<Actor.Events.HttpRequestExceptionReceived>, ExceptionActor>();
        services.AddSingleton<IEventHandler<Actor.Events.MemoryFileNotFoundExceptionReceived>, ExceptionActor>();
    }

    private static string BuildLogPath(string rootPath, string fileName)
    {
        // Logs go into a Logs folder under the root's parent: for a root of C:\A\B\1.0 and
        // "error", the result is C:\A\B\Logs\error_.txt.
        return Path.Combine(GetParent(rootPath).FullName, $@"Logs\{fileName}_.txt");
    }
    #endregion
}
