using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Actor.Core;
using Rennotia.Notification.Office.Edge;
using Rennotia.Notification.Office.Endpoint;
using Rennotia.Notification.Office.Endpoint.Presentations;
using Rennotia.Notification.Office.Endpoint.Presentations.PresentationActors;
using Rennotia.Notification.Office.Framework.Core;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Web;

namespace Rennotia.Notification.Office.Tests;

/// <summary>
/// The stand-in server on a free loopback port, with documents in a data folder of its own.
/// </summary>
public sealed class StubServer : IDisposable
{
    public readonly string DataFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
    public readonly string BaseAddress;
    private ContentServer.ContentServer server;

    public StubServer()
    {
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        BaseAddress = $"http://localhost:{((IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        Restart();
    }

    /// <summary>
    /// Sessions live in the server's memory, so a restart expires them.
    /// </summary>
    public void Restart()
    {
        server?.Stop();
        server = new ContentServer.ContentServer(DataFolder, BaseAddress);
        server.Start();
    }

    public void Seed(string id, string content)
    {
        Directory.CreateDirectory(DocumentFolder(id));
        File.WriteAllText(Path.Combine(DocumentFolder(id), "content"), content);
        File.WriteAllText(Path.Combine(DocumentFolder(id), "version"), "1");
    }

    public string Content(string id) => Read(Path.Combine(DocumentFolder(id), "content"));

    public string Version(string id) => Read(Path.Combine(DocumentFolder(id), "version"));

    /// <summary>
    /// Reads without keeping the writers out, as they run on threads of this process.
    /// </summary>
    public static string Read(string path)
    {
        using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
        {
            return reader.ReadToEnd();
        }
    }

    public string Link(string ticket, string id)
    {
        var protocol = new { ns = "demo", prj = "docs", e = "letter", id, prop = "file", f = "letter.txt", t = ticket, Settings = new { ServerAddressSettings = new { BaseAddress } } };
        return SgOfficeOpenDocumentProtocol.AppProtocol + HttpUtility.UrlEncode(JsonConvert.SerializeObject(protocol));
    }

    public void Dispose() => server.Stop();

    private string DocumentFolder(string id) => Path.Combine(DataFolder, "demo", "docs", "letter", id, "file");
}

/// <summary>
/// One launch of the program through its own host, with the message boxes recorded instead of shown
/// and the documents opened by a recording xdg-open.
/// </summary>
public sealed class ProgramRun : IDisposable
{
    private static readonly string Scratch = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    private static readonly string OpenedLog = Path.Combine(Scratch, "opened.txt");

    public const string CleanupInterval = "01:00:00";

    public readonly List<IActorEvent> Shown = new List<IActorEvent>();
    public readonly IHost Host;
    private readonly ProgramMutex runningInstance;
    private Thread formThread;

    static ProgramRun()
    {
        // The program reads appsettings.json beside the test host, which has none; the clean-up
        // settings come from the environment instead.
        Environment.SetEnvironmentVariable("FileSystemCleanupSettings__Interval", CleanupInterval);
        Environment.SetEnvironmentVariable("FileSystemCleanupSettings__ExpireAfter", "1.00:00:00");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Scratch, "data"));
        var bin = Directory.CreateDirectory(Path.Combine(Scratch, "bin")).FullName;
        File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\necho \"$1\" >> '{OpenedLog}'\n");
        Process.Start("chmod", $"+x '{bin}/xdg-open'").WaitForExit();
        Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    /// <summary>
    /// A later launch runs while this process holds the program's mutex, as a running first
    /// instance does.
    /// </summary>
    public ProgramRun(string link, bool later = false)
    {
        // A free port can come round again, and with it the same local path.
        File.Delete(OpenedLog);
        if (later)
        {
            runningInstance = new ProgramMutex();
            _ = runningInstance.IsFirstProgramInstance;
        }
        Host = Program.CreateHostBuilder(new[] { link }).ConfigureServices(RecordMessageBoxes).Build();
        Host.Start();
    }

    public T Get<T>() => Host.Services.GetRequiredService<T>();

    public static bool Opened(string fullPath) => File.Exists(OpenedLog) && File.ReadAllLines(OpenedLog).Contains(fullPath);

    public bool WasShown<T>(Func<T, bool> match = null) => Eventually(() => { lock (Shown) { return Shown.OfType<T>().Any(match ?? (_ => true)); } });

    public static bool Eventually(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++)
        {
            Thread.Sleep(100);
        }
        return condition();
    }

    /// <summary>
    /// As Main does; the first instance's form loop gets an STA thread of its own.
    /// </summary>
    public void RunStartup()
    {
        if (runningInstance != null)
        {
            Get<Startup>().Run();
            return;
        }
        formThread = new Thread(() => Get<Startup>().Run());
        formThread.SetApartmentState(ApartmentState.STA);
        formThread.Start();
    }

    public void Dispose()
    {
        if (formThread != null)
        {
            var form = Get<NotificationForm>();
            Eventually(() => form.IsHandleCreated);
            form.Invoke(new Action(form.Close));
            formThread.Join();
        }
        Host.StopAsync().Wait();
        // Named mutexes stay inside this process, so every run hands the program's mutex back.
        Release(Get<ProgramMutex>());
        if (runningInstance != null)
        {
            Release(runningInstance);
        }
        Host.Dispose();
    }

    private static void Release(ProgramMutex programMutex)
    {
        var mutex = (Mutex)typeof(ProgramMutex).GetField("mutex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(programMutex);
        if (programMutex.IsFirstProgramInstance)
        {
            mutex.ReleaseMutex();
        }
        mutex.Dispose();
    }

    private void RecordMessageBoxes(IServiceCollection services)
    {
        foreach (var box in services.Where(service => service.ImplementationType == typeof(MessageBoxActor)).ToList())
        {
            services.Remove(box);
            var recorder = typeof(Recorder<>).MakeGenericType(box.ServiceType.GetGenericArguments());
            services.AddSingleton(box.ServiceType, Activator.CreateInstance(recorder, Shown));
        }
    }

    private class Recorder<T> : IEventHandler<T> where T : IActorEvent
    {
        private readonly List<IActorEvent> shown;

        public Recorder(List<IActorEvent> shown) => this.shown = shown;

        public void Handle(T @event)
        {
            lock (shown)
            {
                shown.Add(@event);
            }
        }
    }
}
