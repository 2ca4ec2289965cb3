/*
 * Parses an sg-office: launch argument of URL-encoded JSON into document fields and optional
 * settings.
 */
using Newtonsoft.Json;
using System.Web;

namespace Rennotia.Notification.Office.Actor;

public class SgOfficeOpenDocumentProtocol
{
    public const string AppProtocol = "sg-office:";
    public string ns { get; set; }
    public string prj { get; set; }
    public string e { get; set; }
    public string prop { get; set; }
    public string id { get; set; }
    public string f { get; set; }
    public string t { get; set; }
    public string c { get; set; }
    public ArgSettings Settings { get; set; }

    public SgOfficeOpenDocumentProtocol() { }

    public SgOfficeOpenDocumentProtocol(string protocolString)
    {
        // TrimStart removes any leading run of the prefix's characters, not the exact prefix; for
        // "sg-office:%7B..." trimming stops at '%', leaving "%7B...", which URL-decodes to text
        // starting with '{'.
        var jsonString = HttpUtility.UrlDecode(protocolString.TrimStart(AppProtocol.ToCharArray()));
        // Deserialized into a temporary instance through the parameterless constructor, then
        // copied field by field onto this one.
        var protocol = JsonConvert.DeserializeObject<SgOfficeOpenDocumentProtocol>(jsonString);
        ns = protocol.ns;
        prj = protocol.prj;
        e = protocol.e;
        prop = protocol.prop;
        id = protocol.id;
        f = protocol.f;
        t = protocol.t;
        c = protocol.c;
        Settings = protocol.Settings;
    }
}
