// Stand-in for the vendor's web service (machine list and machine downloads, material lists and
// downloads, published versions, product media, installer files), which cannot be had here. It
// replaces the server side of SettingsManager (DownloadMachineList, DownloadMachine,
// DownloadMaterialList, DownloadMaterial, DownloadItemList / FetchItemList), SceneState
// (CheckForUpdates, the product media check, all through BuildDownloadUrl), VersionCheckWorker
// ("{base}/publishes") and CrashReporter (the crash report's upload, kept in Files under its id). It listens on 127.0.0.1; the program is pointed at it by the setting
// RESINPREP_WEB_URL (VendorWebService.BaseUrl), one address for all these calls.
// It serves files from the folder it is given, found by the request path (the query the program
// appends is ignored, except an id):
//   {path}/{id}.json  for a request with "id={guid}"  (machine/GetMachineSolution, Material/GetMaterialFile)
//   {path}.json       e.g. machine/GetMachineSolutions.json, Material/GetMaterials.json,
//                     Material/GetMaterialFiles.json, publishes.json, the two media paths
//   {path}            any other file as it is (e.g. an installer named in publishes.json)
// The folder holds plain JSON; what the program decrypts (Material/*, the product media answers) is
// encrypted on the way out with the function passed in by whoever starts it (the program's own,
// e.g. data => Cipher.Encrypt(data, label)); machine lists and versions go out as they are.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

internal sealed class VendorWebServiceStandIn : LoopbackHttpStandIn
{
    private readonly string folder;
    private readonly Func<byte[], byte[]> encrypt;

    public VendorWebServiceStandIn(int port, string folder, Func<byte[], byte[]> encrypt = null) : base(port)
    {
        this.folder = Path.GetFullPath(folder);
        this.encrypt = encrypt ?? (b => b);
        MapText("GET", new[] { string.Empty }, true, Serve);
        Map("*", new[] { -2032609456, -2032513930, -2032513983 }, true, Report);
    }

    // The crash report's upload (CrashReporter.OnSendClick): its id, label and version in the URL, the encrypted report zip as
    // the body, kept under the id.
    private void Report(HttpListenerContext context, string[] values, byte[] body)
    {
        Files[values[0]] = body;
        Note("report " + values[0] + " from " + values[1] + " " + values[2]);
        Reply(context, 200, "text/plain", "ok");
    }

    private void Serve(HttpListenerContext context, string[] values, byte[] body)
    {
        string raw = context.Request.RawUrl.TrimStart('/');
        Match id = Regex.Match(raw, "id=([0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12})");
        // The longest leading part of the URL that names a file wins, so the program's own query
        // (whatever its separators) does not matter.
        for (int length = raw.Length; length > 0; length--)
        {
            string prefix = Uri.UnescapeDataString(raw.Substring(0, length));
            if (prefix.Contains("..") || prefix.EndsWith("/"))
                continue;
            foreach (string candidate in new[] { id.Success ? prefix + "/" + id.Groups[1].Value + ".json" : null, prefix + ".json", prefix })
            {
                if (candidate == null)
                    continue;
                string file;
                try
                {
                    file = Path.GetFullPath(Path.Combine(folder, candidate));
                    if (!file.StartsWith(folder) || !File.Exists(file))
                        continue;
                }
                catch (Exception)
                {
                    continue;
                }
                byte[] data = File.ReadAllBytes(file);
                bool encrypted = IsEncrypted(prefix);
                Note("GET " + context.Request.RawUrl + " -> " + candidate + " (" + data.Length + " bytes" + (encrypted ? ", encrypted" : string.Empty) + ")");
                Reply(context, 200, candidate.EndsWith(".json") ? "application/json" : "application/octet-stream", encrypted ? encrypt(data) : data);
                return;
            }
        }
        Note("GET " + context.Request.RawUrl + " -> 404 (no file in " + folder + ")");
        Reply(context, 404, "text/plain", "not found");
    }

    // What the program decrypts: material lists and files, and the product media answers.
    private static bool IsEncrypted(string path)
    {
        return path.StartsWith("Material/", StringComparison.OrdinalIgnoreCase)
            || path == EncodedStringTable.LookupString(-2032513796)
            || path == EncodedStringTable.LookupString(-2032513850);
    }
}
