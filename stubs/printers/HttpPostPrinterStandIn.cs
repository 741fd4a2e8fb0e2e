// Stand-in for a printer that takes a job by plain HTTP post (the ChiTuBox-style device behind
// BasicConnector, src/BasicConnector.cs; the same post goes out from the HTTP upload to
// Machine.HttpUploadUrl). The device cannot be had here; this replaces its receiving side on 127.0.0.1
// (port 80 by default; a run gives the port in the machine address):
//   POST to any path (the path is the machine's DeviceConnectorParam1 / upload address) with a
//   multipart/form-data body: the file part named as the connector names it (the machine's
//   DeviceConnectorParam2, else the connector's default field) is kept; other text parts (the job
//   title field, DeviceConnectorParam3) are noted.
using System;
using System.Linq;
using System.Net;

public sealed class HttpPostPrinterStandIn : LoopbackHttpStandIn
{
    private readonly string fileField;

    /// <param name="fileField">Name of the file part; null takes BasicConnector's default field name.</param>
    public HttpPostPrinterStandIn(int port = 80, string fileField = null) : base(port)
    {
        this.fileField = fileField ?? EncodedStringTable.LookupString(-2032431592);
        MapText("POST", new[] { string.Empty }, true, Upload);
    }

    private void Upload(HttpListenerContext context, string[] values, byte[] body)
    {
        var parts = ParseMultipart(context.Request.ContentType, body);
        FormPart file = parts.FirstOrDefault(p => p.Name == fileField && p.FileName != null);
        if (file == null)
        {
            Note("POST " + context.Request.RawUrl + " without a file part named " + fileField);
            Reply(context, 400, "text/plain", "no file");
            return;
        }
        lock (Files)
            Files[file.FileName] = file.Data;
        string fields = string.Join(", ", parts.Where(p => p != file).Select(p => p.Name + "=" + p.Text));
        Note("POST " + context.Request.RawUrl + ": " + file.FileName + " (" + file.Data.Length + " bytes)" + (fields.Length > 0 ? ", " + fields : string.Empty));
        Reply(context, 200, "text/plain", "OK");
    }
}
