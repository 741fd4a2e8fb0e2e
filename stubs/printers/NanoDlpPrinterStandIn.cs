// Stand-in for a NanoDLP print server (the device, which cannot be had here). It replaces the server
// side that NanoDlpConnector (src/NanoDlpConnector.cs) and NanoDlpUploader (src/NanoDlpUploader.cs,
// profiles as in src/FCore/fprinterconnect/nanodlp/) talk to, on 127.0.0.1 (port 80 by default; a run
// gives the port in the machine address):
//   GET  profiles (both forms)              -> JSON list [{ProfileID, Title, Desc, CureTime, Depth}]
//   POST upload {name} {label or profile}   -> the connector's multipart body (file part kept), or the
//                                              uploader's prepared body (its multipart file part kept
//                                              when it has one, else the whole body)
// Paths are the clients' own string keys (EncodedStringTable; ProfileUploader's profile list from ResourceStrings), so both sides stay in step.
using System;
using System.Linq;
using System.Net;
using System.Text.Json;

public sealed class NanoDlpPrinterStandIn : LoopbackHttpStandIn
{
    public NanoDlpPrinterStandIn(int port = 80) : base(port)
    {
        Map("GET", new[] { -2032431460 }, false, Profiles);
        Map("*", new[] { -2032622285 }, false, Profiles);
        Map("POST", new[] { -2032431376, -2032431393, -2032431831 }, false, (c, v, b) => Upload(c, v, b, EncodedStringTable.LookupString(-2032431769)));
        Map("*", new[] { -2032622150, -2032431393, -2032431831 }, false, (c, v, b) => Upload(c, v, b, null));
        MapText("*", new[] { ResourceStrings.GetString(1582415177) }, false, Profiles);
    }

    private void Profiles(HttpListenerContext context, string[] values, byte[] body)
    {
        Note("profiles");
        Reply(context, 200, "application/json", JsonSerializer.Serialize(new[]
        {
            new { ProfileID = 1, Title = "Standard", Desc = "50 um layers", CureTime = 8.0f, Depth = 50f },
            new { ProfileID = 2, Title = "Fine", Desc = "25 um layers", CureTime = 6.0f, Depth = 25f },
        }));
    }

    // values: name, then the connector's label or the uploader's profile id.
    private void Upload(HttpListenerContext context, string[] values, byte[] body, string field)
    {
        FormPart part = ParseMultipart(context.Request.ContentType, body).FirstOrDefault(p => p.FileName != null && (field == null || p.Name == field));
        byte[] data = part != null ? part.Data : body;
        if (field != null && part == null)
        {
            Note("upload " + values[0] + " without a file part named " + field);
            Reply(context, 400, "text/plain", "no file");
            return;
        }
        lock (Files)
            Files[values[0]] = data;
        Note("upload " + values[0] + " (" + data.Length + " bytes" + (part != null ? ", part " + part.Name + " file " + part.FileName : ", whole body") + ") for " + values[1]);
        Reply(context, 200, "text/plain", "OK");
    }
}
