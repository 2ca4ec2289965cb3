/*
 * Builds a document's content address, relative to the server's BaseAddress, from a protocol. For
 * reading it uses the protocol this launch was given; for saving it uses the one the caller
 * passes.
 */
using Rennotia.Notification.Office.Actor;

namespace Rennotia.Notification.Office.Framework.Servers;

public class ServerAddressBuilder
{
    private readonly ServerAddressSettings serverAddressSettings;
    private readonly SgOfficeOpenDocumentProtocol protocol;

    public ServerAddressBuilder(ServerAddressSettings serverAddressSettings, SgOfficeOpenDocumentProtocol protocol)
    {
        this.serverAddressSettings = serverAddressSettings;
        this.protocol = protocol;
    }

    public string BaseAddress => serverAddressSettings.BaseAddress;

    /// <summary>
    /// The address of the opened document's content, relative to BaseAddress.
    /// </summary>
    public string BuildEntityGetContentAddress()
    {
        return BuildEntityContentAddress(protocol);
    }

    public string BuildEntitySaveContentAddress(SgOfficeOpenDocumentProtocol saveProtocol)
    {
        return BuildEntityContentAddress(saveProtocol);
    }

    private static string BuildEntityContentAddress(SgOfficeOpenDocumentProtocol protocol)
    {
        // f, the file name, is left out: ns demo, prj docs, e letter, id 1, prop file gives
        // api/demo/docs/letter/1/file/content.
        var parts = new[] { protocol.ns, protocol.prj, protocol.e, protocol.id, protocol.prop }.Select(Uri.EscapeDataString);
        return $"api/{string.Join("/", parts)}/content";
    }
}
