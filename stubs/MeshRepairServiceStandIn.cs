// Stand-in for the online mesh repair service (the vendor's web service, which cannot be had).
// It replaces only the remote side that MeshRepairJob talks to: a small HTTP server on the
// loopback interface (localhost) that
//   - takes the upload (POST of the compressed STL, the job id in the path),
//   - answers every status poll for a known job with Repair_Success (JSON as CheckResponse reads it),
//   - hands back, on download, exactly the mesh it was sent.
// No repair is done here; the program's own repair code (hole fill, normals, duplicates) is
// separate. The paths are the same strings MeshRepairJob builds its URLs from, so both sides stay
// in step. The address is a setting (RepairServiceSettings.Address).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public static class MeshRepairServiceStandIn
{
    private static readonly object Sync = new object();
    private static readonly ConcurrentDictionary<Guid, byte[]> Jobs = new ConcurrentDictionary<Guid, byte[]>();
    private static readonly Regex JobIdPattern = new Regex("[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}");
    private static HttpListener listener;

    /// <summary>
    /// Starts the stand-in when <paramref name="address"/> is a localhost address and nothing is
    /// listening there yet. Other addresses are left alone (a real service is meant).
    /// </summary>
    public static void EnsureRunning(string address)
    {
        if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri) || !uri.IsLoopback)
            return;
        lock (Sync)
        {
            if (listener != null && listener.IsListening)
                return;
            string prefix = uri.GetLeftPart(UriPartial.Authority) + "/";
            HttpListener l = new HttpListener();
            l.Prefixes.Add(prefix);
            try
            {
                l.Start();
            }
            catch (HttpListenerException)
            {
                // The port is taken: another stand-in (or service) already answers there.
                return;
            }
            listener = l;
            Thread thread = new Thread(Serve) { IsBackground = true, Name = "MeshRepairServiceStandIn" };
            thread.Start(l);
        }
    }

    public static void Stop()
    {
        lock (Sync)
        {
            listener?.Close();
            listener = null;
        }
    }

    private static void Serve(object state)
    {
        HttpListener l = (HttpListener)state;
        while (l.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = l.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(context);
            }
            catch (Exception)
            {
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        Match match = JobIdPattern.Match(path);
        if (!match.Success)
        {
            context.Response.StatusCode = 404;
            return;
        }
        Guid jobId = Guid.Parse(match.Value);
        // Path parts of both callers (MeshRepairJob and MeshRepairTask).
        string[] statusPaths = { ResourceStrings.GetString(1582507277), EncodedStringTable.LookupString(-2032501807) };
        string[] downloadPaths = { ResourceStrings.GetString(1582507567), EncodedStringTable.LookupString(-2032502512) };

        // Any request with a body is the upload (the method name comes from the string table).
        if (context.Request.HasEntityBody)
        {
            using (MemoryStream body = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(body);
                Jobs[jobId] = body.ToArray();
            }
            Write(context, "application/json", Encoding.UTF8.GetBytes("{\"Status\":\"ok\"}"));
            return;
        }
        if (!Jobs.TryGetValue(jobId, out byte[] mesh))
        {
            context.Response.StatusCode = 404;
            return;
        }
        if (Array.Exists(statusPaths, part => path.Contains(part + jobId)))
        {
            string json = "{\"Status\":\"" + nameof(RepairStatus.Repair_Success) + "\",\"Message\":\"\",\"Error\":\"\",\"JobStatus\":"
                + (int)RepairStatus.Repair_Success + ",\"Process\":1,\"TimeFix\":0,\"queueCount\":0,\"Fixed\":true,\"VerticesCount\":0,\"FaceCount\":0}";
            Write(context, "application/json", Encoding.UTF8.GetBytes(json));
            return;
        }
        if (Array.Exists(downloadPaths, part => path.Contains(part + jobId)))
        {
            Write(context, "application/octet-stream", mesh);
            return;
        }
        context.Response.StatusCode = 404;
    }

    private static void Write(HttpListenerContext context, string contentType, byte[] data)
    {
        context.Response.StatusCode = 200;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = data.Length;
        context.Response.OutputStream.Write(data, 0, data.Length);
    }
}
