/*
 * Maps a document's protocol to the path of its local copy and back. BuildFullPath puts the server
 * address and six protocol parts under RootPath, each escaped. BuildFromFullPath cuts RootPath
 * off, splits on either separator and unescapes, so the same parts come back in the same order.
 */
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Framework.Servers;
using System.IO;

namespace Rennotia.Notification.Office.Framework.FileSystems;

/// <summary>
/// Each document has a folder of its own: RootPath/{server}/{ns}/{prj}/{e}/{id}/{prop}/{f}, every part
/// escaped, so the path can be read back into the document's protocol.
/// </summary>
public class LocalPathBuilder
{
    private readonly LocalFileSystemSettings fileSystemSettings;
    private readonly ServerAddressSettings serverAddressSettings;
    private readonly SgOfficeOpenDocumentProtocol protocol;

    public LocalPathBuilder(LocalFileSystemSettings fileSystemSettings, ServerAddressSettings serverAddressSettings, SgOfficeOpenDocumentProtocol protocol)
    {
        this.fileSystemSettings = fileSystemSettings;
        this.serverAddressSettings = serverAddressSettings;
        this.protocol = protocol;
    }

    public string BuildFullPath()
    {
        var parts = new[] { serverAddressSettings.BaseAddress, protocol.ns, protocol.prj, protocol.e, protocol.id, protocol.prop, protocol.f };
        return Path.Combine(new[] { fileSystemSettings.RootPath }.Concat(parts.Select(Uri.EscapeDataString)).ToArray());
    }

    public SgOfficeOpenDocumentProtocol BuildFromFullPath(string fullPath)
    {
        // fullPath must begin with RootPath. RemoveEmptyEntries drops the separator left at the
        // front, so parts[0] is the server and parts[6] the file name.
        var parts = fullPath.Substring(fileSystemSettings.RootPath.Length)
            .Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries)
            .Select(Uri.UnescapeDataString)
            .ToArray();
        // A path with fewer than seven parts below RootPath throws IndexOutOfRangeException here.
        return new SgOfficeOpenDocumentProtocol
        {
            ns = parts[1],
            prj = parts[2],
            e = parts[3],
            id = parts[4],
            prop = parts[5],
            f = parts[6],
            Settings = new ArgSettings { ServerAddressSettings = new ServerAddressSettings { BaseAddress = parts[0] } }
        };
    }
}
