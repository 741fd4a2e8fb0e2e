// Stand-in for a YoungOptics MiiCraft / DentaMile printer (the device, which cannot be had here). It
// replaces the printer's HTTP interface that MiiCraftPrinter (src/MiiCraftPrinter.cs, models in
// src/FCore/fprinterconnect/miicraft/) talks to, on 127.0.0.1 (port 8080 by default, the port the
// connector names). Only the parts the connector calls:
//   GET  status            -> JSON {"print":{...}} as FMiiCraftStatus / FMiiCraftPrint read it
//   GET  file list (2 forms) -> HTML with one <a href="name">name</a> per stored file
//   POST upload            -> multipart body, the file part is stored
//   POST commands          -> connect, disconnect, select/delete file, select for print, print,
//                             pause, resume, stop, finish, prepare and light on/off; each moves the
//                             print state (FMiiCraftState) the way the connector then waits for it.
// Paths and body markers are the connector's own string keys (EncodedStringTable), so both sides
// stay in step. Received lists what came in (file name and size, commands and bodies).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

public sealed class MiiCraftPrinterStandIn : LoopbackHttpStandIn
{
    private readonly object sync = new object();
    private FMiiCraftState state = FMiiCraftState.Idle;
    private string jobName = string.Empty;
    private int curingTime;
    private int layer;
    private int ledOn;

    public MiiCraftPrinterStandIn(int port = 8080) : base(port)
    {
        Map("GET", new[] { -2032434218 }, false, (c, v, b) => Reply(c, 200, "application/json", StatusJson()));
        Map("GET", new[] { -2032433836 }, false, (c, v, b) => Reply(c, 200, "text/html", Listing()));
        Map("GET", new[] { -2032433729 }, false, (c, v, b) => Reply(c, 200, "text/html", Listing()));
        Map("POST", new[] { -2032434582 }, false, Upload);

        // Commands, named after the connector method that sends them.
        Command(-2032433442, "connect (ConnectAsync)", null);
        Command(-2032433845, "disconnect (DisconnectAsync)", null);
        Command(-2032433818, "file command (SendFileAsync select / SetSpeedAsync)", FileCommand);
        Command(-2032434027, "select for print (SetTemperatureAsync)", body => SelectJob(Between(body, -2032434095, -2032433987)));
        Command(-2032434361, "print (UploadAsync)", body => { state = FMiiCraftState.Printing; layer = 0; });
        Command(-2032434155, "pause (ResumeAsync)", body => state = FMiiCraftState.Pause);
        Command(-2032434075, "resume (StartPrintAsync)", body => state = FMiiCraftState.Printing);
        Command(-2032434203, "stop (PauseAsync)", body => state = FMiiCraftState.Idle);
        Command(-2032434188, "stop (FinishAsync)", body => state = FMiiCraftState.Stopped);
        Command(-2032434236, "finish (FinishAsync)", body => state = FMiiCraftState.Idle);
        Command(-2032434140, "prepare (PrintLayerAsync)", null);
        Command(-2032434123, "light on (PrintLayerAsync)", body => ledOn = 1);
        Command(-2032434171, "light off (PrintLayerAsync)", body => ledOn = 0);
    }

    public FMiiCraftState State => state;

    private void Command(int key, string what, Action<string> effect)
    {
        Map("POST", new[] { key }, false, (c, v, b) =>
        {
            string body = Encoding.UTF8.GetString(b);
            lock (sync)
            {
                effect?.Invoke(body);
                Note("command " + what + (body.Length > 0 ? " body " + body : string.Empty) + " -> state " + state);
            }
            Reply(c, 200, "text/plain", "OK");
        });
    }

    private void FileCommand(string body)
    {
        string selected = Between(body, -2032434615, -2032433913);
        string deleted = Between(body, -2032433875, -2032433913);
        if (selected != null)
            SelectJob(selected);
        else if (deleted != null)
        {
            string ext = EncodedStringTable.LookupString(-2032433908);
            Files.Remove(deleted + ext);
            Files.Remove(deleted);
        }
    }

    private void SelectJob(string name)
    {
        if (name == null)
            return;
        string ext = EncodedStringTable.LookupString(-2032433908);
        jobName = name.EndsWith(ext) ? name.Substring(0, name.Length - ext.Length) : name;
        // A selected job carries a first-layer curing time; UploadAsync refuses a job without one.
        curingTime = 2000;
    }

    private static string Between(string body, int startKey, int endKey)
    {
        string start = EncodedStringTable.LookupString(startKey);
        string end = EncodedStringTable.LookupString(endKey);
        if (!body.StartsWith(start) || !body.EndsWith(end) || body.Length < start.Length + end.Length)
            return null;
        return body.Substring(start.Length, body.Length - start.Length - end.Length);
    }

    private void Upload(HttpListenerContext context, string[] values, byte[] body)
    {
        string field = EncodedStringTable.LookupString(-2032434561);
        FormPart part = ParseMultipart(context.Request.ContentType, body).FirstOrDefault(p => p.Name == field && p.FileName != null);
        if (part == null)
        {
            Note("upload without a file part named " + field);
            Reply(context, 400, "text/plain", "no file");
            return;
        }
        lock (sync)
        {
            Files[part.FileName] = part.Data;
        }
        Note("upload " + part.FileName + " (" + part.Data.Length + " bytes)");
        Reply(context, 200, "text/plain", "OK");
    }

    private string Listing()
    {
        StringBuilder html = new StringBuilder("<html><body>\n");
        lock (sync)
        {
            foreach (string name in Files.Keys)
                html.Append("<a href=\"").Append(Uri.EscapeDataString(name)).Append("\">").Append(name).Append("</a><br>\n");
        }
        return html.Append("</body></html>").ToString();
    }

    private string StatusJson()
    {
        lock (sync)
        {
            if (state == FMiiCraftState.Printing && layer < 100)
                layer++;
            var print = new Dictionary<string, object>
            {
                ["device_param"] = new Dictionary<string, object>
                {
                    ["name"] = "MiiCraft stand-in",
                    ["serial_number"] = "MC-STANDIN-0001",
                    ["FW_version"] = "5.6.0.8",
                    ["FW_revision"] = "1",
                },
                ["model_name"] = "MiiCraft",
                ["zipfile_name"] = jobName,
                ["initial_curing_time"] = curingTime,
                ["state"] = (int)state,
                ["is_processing_state"] = 0,
                ["layer"] = layer,
                ["total_layer"] = 100,
                ["led_on"] = ledOn,
            };
            return JsonSerializer.Serialize(new Dictionary<string, object> { ["print"] = print });
        }
    }
}
