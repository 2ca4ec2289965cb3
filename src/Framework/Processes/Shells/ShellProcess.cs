using Rennotia.Notification.Office.Actor;
using System.Diagnostics;

namespace Rennotia.Notification.Office.Framework.Processes.Shells;

/// <summary>
/// Opens a file in the desktop's editor. Mono's shell-execute cannot open documents, so on Unix the
/// desktop's xdg-open does it.
/// </summary>
public class ShellProcess : IFileProcess
{
    public void Open(string fullPath)
    {
        if (Environment.OSVersion.Platform == PlatformID.Unix)
        {
            Process.Start(new ProcessStartInfo("xdg-open", $"\"{fullPath}\"") { UseShellExecute = false });
        }
        else
        {
            Process.Start(new ProcessStartInfo(fullPath) { UseShellExecute = true });
        }
    }
}
