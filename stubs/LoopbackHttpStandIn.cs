// Shared part of the printer (stubs/printers/), licence and web-service stand-ins (not a replacement of its own):
// a small HTTP server on the loopback interface (127.0.0.1) built on HttpListener, which
//   - routes each request by the same string keys (EncodedStringTable) the program's connectors build
//     their URLs from, so both sides stay in step whatever text the string table holds: a route is a
//     list of keys with a value between and after them ("{k1}{md5}{k2}{name}"), matched at the end of
//     the request URL; the route with the longest keys wins,
//   - reads multipart/form-data bodies (the uploads the connectors post),
//   - notes every request it received (Received) and every file it was sent (Files), so a run can
//     show what arrived.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public abstract class LoopbackHttpStandIn : IDisposable
{
    /// <summary>One handler for a request that matched a route; Values holds the text between and after the keys.</summary>
    public delegate void RouteHandler(HttpListenerContext context, string[] values, byte[] body);

    private sealed class Route
    {
        public string Method;
        public string[] Keys;
        public bool TrailingValue;
        public RouteHandler Handler;
        public Regex Pattern;
    }

    /// <summary>One part of a multipart/form-data body.</summary>
    public sealed class FormPart
    {
        public string Name;
        public string FileName;
        public byte[] Data;

        public string Text => Encoding.UTF8.GetString(Data);
    }

    private readonly List<Route> routes = new List<Route>();
    private readonly List<string> received = new List<string>();
    private HttpListener listener;

    protected LoopbackHttpStandIn(int port)
    {
        Port = port;
    }

    public int Port { get; private set; }

    /// <summary>The base address the program is pointed at, e.g. http://127.0.0.1:8080/.</summary>
    public string Address => "http://" + IPAddress.Loopback + ":" + Port + "/";

    /// <summary>Files received, by the name they were sent under.</summary>
    public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

    /// <summary>One line per request (method, URL, what the stand-in made of it).</summary>
    public List<string> Received
    {
        get
        {
            lock (received)
            {
                return received.ToList();
            }
        }
    }

    public virtual void Start()
    {
        listener = new HttpListener();
        listener.Prefixes.Add(Address);
        listener.Start();
        Thread thread = new Thread(Serve) { IsBackground = true, Name = GetType().Name };
        thread.Start();
    }

    public virtual void Stop()
    {
        try
        {
            listener?.Close();
        }
        catch (ObjectDisposedException)
        {
        }
        listener = null;
    }

    public void Dispose()
    {
        Stop();
    }

    protected void Note(string line)
    {
        lock (received)
        {
            received.Add(line);
        }
        Console.WriteLine("[" + GetType().Name + "] " + line);
    }

    /// <summary>Adds a route from string-table keys: the request URL must end with key1 value1 key2 value2 ... .</summary>
    protected void Map(string method, int[] keys, bool trailingValue, RouteHandler handler)
    {
        MapText(method, keys.Select(EncodedStringTable.LookupString).ToArray(), trailingValue, handler);
    }

    /// <summary>Adds a route from plain texts (paths the program writes in the clear).</summary>
    protected void MapText(string method, string[] keys, bool trailingValue, RouteHandler handler)
    {
        StringBuilder pattern = new StringBuilder();
        for (int i = 0; i < keys.Length; i++)
        {
            if (i > 0)
                pattern.Append("(.*?)");
            pattern.Append(Regex.Escape(keys[i]));
        }
        pattern.Append(trailingValue ? "(.*)$" : "$");
        routes.Add(new Route { Method = method, Keys = keys, TrailingValue = trailingValue, Handler = handler, Pattern = new Regex(pattern.ToString(), RegexOptions.Singleline) });
    }

    private void Serve()
    {
        HttpListener l = listener;
        while (l != null && l.IsListening)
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
            ThreadPool.QueueUserWorkItem(_ => HandleOne(context));
        }
    }

    private void HandleOne(HttpListenerContext context)
    {
        try
        {
            byte[] body = ReadAll(context.Request.InputStream);
            string url = context.Request.RawUrl;
            string[] candidates = { url, Uri.UnescapeDataString(url), url.Split('?')[0] };
            Route best = null;
            Match bestMatch = null;
            int bestLength = -1;
            foreach (Route route in routes)
            {
                if (!string.Equals(route.Method, context.Request.HttpMethod, StringComparison.OrdinalIgnoreCase) && route.Method != "*")
                    continue;
                foreach (string candidate in candidates)
                {
                    Match m = route.Pattern.Match(candidate);
                    int length = route.Keys.Sum(k => k.Length);
                    if (m.Success && length > bestLength)
                    {
                        best = route;
                        bestMatch = m;
                        bestLength = length;
                    }
                }
            }
            if (best == null)
            {
                Note(context.Request.HttpMethod + " " + url + " -> 404 (no such path)");
                Reply(context, 404, "text/plain", "not found");
                return;
            }
            string[] values = new string[bestMatch.Groups.Count - 1];
            for (int i = 1; i < bestMatch.Groups.Count; i++)
                values[i - 1] = Uri.UnescapeDataString(bestMatch.Groups[i].Value.Replace('+', ' '));
            best.Handler(context, values, body);
        }
        catch (Exception ex)
        {
            Note("error: " + ex.Message);
            try
            {
                Reply(context, 500, "text/plain", ex.Message);
            }
            catch (Exception)
            {
            }
        }
    }

    public static byte[] ReadAll(Stream stream)
    {
        using (MemoryStream memory = new MemoryStream())
        {
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }

    protected static void Reply(HttpListenerContext context, int status, string contentType, string text)
    {
        Reply(context, status, contentType, Encoding.UTF8.GetBytes(text ?? string.Empty));
    }

    protected static void Reply(HttpListenerContext context, int status, string contentType, byte[] data)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = data.Length;
        context.Response.OutputStream.Write(data, 0, data.Length);
        context.Response.OutputStream.Close();
    }

    /// <summary>Splits a multipart/form-data body into its parts (name, file name, bytes).</summary>
    public static List<FormPart> ParseMultipart(string contentType, byte[] body)
    {
        List<FormPart> parts = new List<FormPart>();
        Match b = Regex.Match(contentType ?? string.Empty, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
        if (!b.Success)
            return parts;
        byte[] delimiter = Encoding.ASCII.GetBytes("--" + b.Groups[1].Value);
        List<int> marks = new List<int>();
        for (int i = IndexOf(body, delimiter, 0); i >= 0; i = IndexOf(body, delimiter, i + delimiter.Length))
            marks.Add(i);
        for (int m = 0; m + 1 < marks.Count; m++)
        {
            int start = marks[m] + delimiter.Length + 2; // after the boundary line's CRLF
            int end = marks[m + 1] - 2;                   // before the CRLF that precedes the next boundary
            int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            if (headerEnd < 0 || headerEnd > end)
                continue;
            string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
            FormPart part = new FormPart
            {
                Name = HeaderValue(headers, "name"),
                FileName = HeaderValue(headers, "filename"),
            };
            int dataStart = headerEnd + 4;
            part.Data = new byte[Math.Max(0, end - dataStart)];
            Array.Copy(body, dataStart, part.Data, 0, part.Data.Length);
            parts.Add(part);
        }
        return parts;
    }

    private static string HeaderValue(string headers, string key)
    {
        Match m = Regex.Match(headers, "(?<![\\w*])" + key + "=(\"([^\"]*)\"|([^;\\r\\n]*))", RegexOptions.IgnoreCase);
        if (!m.Success)
            return null;
        return m.Groups[2].Success && m.Groups[2].Length > 0 ? m.Groups[2].Value : m.Groups[3].Value.Trim();
    }

    public static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        for (int i = Math.Max(0, from); i <= data.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && data[i + j] == pattern[j])
                j++;
            if (j == pattern.Length)
                return i;
        }
        return -1;
    }
}
