// Stand-in for an EvreVia printer (the device, which cannot be had here). It replaces the printer
// side that EvreViaPrinterClient (src/EvreViaPrinterClient.cs, models in src/FCore/fprinterconnect/evrevia/)
// talks to, on the loopback interface:
//   - UDP announcements: once a second "EvreVia|{serial}" is sent to 127.0.0.1:40334, the port
//     DiscoverDevicesAsync listens on (the sender's address becomes the device, the part after "|"
//     its serial),
//   - HTTP on 127.0.0.1 (port 5000 by default, the port the connector names):
//       GET  status                 -> FEvreViaStatus JSON (serial, software_version, status, progress, ...)
//       GET  profiles               -> {"profiles":[{id, name, layerheight}]} (layer height in the name, in um)
//       GET  models of a profile    -> {"models":[{id, name, profile_id}]}
//       POST upload {md5} {name}    -> raw file body; kept when its MD5 is the one in the URL
//       GET  device info {md5}      -> 200 when a file with that MD5 is there, else 404
//       POST register {md5} {file} {profile} -> the file becomes a model of the profile and the selected one
//       GET  reset                  -> ends a running print
// Paths are the connector's own string keys (EncodedStringTable), so both sides stay in step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public sealed class EvreViaPrinterStandIn : LoopbackHttpStandIn
{
    public const string Serial = "065000123";

    private readonly object sync = new object();
    private readonly Dictionary<string, byte[]> byMd5 = new Dictionary<string, byte[]>();
    private readonly List<(int Id, string Name, int ProfileId)> models = new List<(int, string, int)>();
    private readonly int announcePort;
    private Timer announcer;
    private string status = "Idle";
    private string selected = string.Empty;
    private int progress;

    public EvreViaPrinterStandIn(int port = 5000, int announcePort = 40334) : base(port)
    {
        this.announcePort = announcePort;
        Map("GET", new[] { -2032431053 }, false, (c, v, b) => Reply(c, 200, "application/json", StatusJson()));
        Map("GET", new[] { -2032430712 }, false, (c, v, b) =>
        {
            Note("profiles");
            Reply(c, 200, "application/json", JsonSerializer.Serialize(new
            {
                profiles = new[]
                {
                    new { id = 1, name = "Standard 50um", layerheight = 50f },
                    new { id = 2, name = "Fine 25um", layerheight = 25f },
                },
            }));
        });
        Map("GET", new[] { -2032430783 }, true, (c, v, b) =>
        {
            int.TryParse(v[0], out int profile);
            lock (sync)
            {
                var list = models.Where(m => m.ProfileId == profile).Select(m => new { id = m.Id, name = m.Name, profile_id = m.ProfileId }).ToList();
                Reply(c, 200, "application/json", JsonSerializer.Serialize(new { models = list }));
            }
        });
        Map("POST", new[] { -2032430988, -2032431020 }, true, (c, v, b) =>
        {
            string md5 = Md5(b);
            if (md5 != v[0])
            {
                Note("upload " + v[1] + " (" + b.Length + " bytes): MD5 " + md5 + " is not " + v[0]);
                Reply(c, 400, "text/plain", "md5 mismatch");
                return;
            }
            lock (sync)
                byMd5[md5] = b;
            Note("upload " + v[1] + " (" + b.Length + " bytes, md5 " + md5 + ")");
            Reply(c, 200, "text/plain", "OK");
        });
        Map("GET", new[] { -2032430375 }, true, (c, v, b) =>
        {
            bool known;
            lock (sync)
                known = byMd5.ContainsKey(v[0]);
            Note("device info " + v[0] + (known ? " (known)" : " (unknown)"));
            Reply(c, known ? 200 : 404, "text/plain", known ? "OK" : "unknown file");
        });
        Map("POST", new[] { -2032430618, -2032430651, -2032430633 }, true, (c, v, b) =>
        {
            lock (sync)
            {
                if (!byMd5.TryGetValue(v[0], out byte[] data) || !int.TryParse(v[2], out int profile))
                {
                    Note("register " + v[1] + " refused (file or profile unknown)");
                    Reply(c, 400, "text/plain", "unknown file or profile");
                    return;
                }
                Files[v[1]] = data;
                models.Add((models.Count + 1, v[1], profile));
                selected = v[1];
                Note("register " + v[1] + " (" + data.Length + " bytes) in profile " + profile);
            }
            Reply(c, 200, "text/plain", "OK");
        });
        Map("GET", new[] { -2032430796 }, false, (c, v, b) =>
        {
            lock (sync)
            {
                status = "Idle";
                progress = 0;
            }
            Note("reset");
            Reply(c, 200, "text/plain", "OK");
        });
    }

    /// <summary>Puts the stand-in into the printing state (the state the connector reads as ready).</summary>
    public void StartPrinting()
    {
        lock (sync)
            status = EncodedStringTable.LookupString(-2032431003);
    }

    public override void Start()
    {
        base.Start();
        UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        byte[] message = Encoding.UTF8.GetBytes("EvreVia|" + Serial);
        announcer = new Timer(_ =>
        {
            try
            {
                udp.Send(message, message.Length, new IPEndPoint(IPAddress.Loopback, announcePort));
            }
            catch (Exception)
            {
            }
        }, null, 0, 1000);
    }

    public override void Stop()
    {
        announcer?.Dispose();
        base.Stop();
    }

    private string StatusJson()
    {
        lock (sync)
        {
            if (status == EncodedStringTable.LookupString(-2032431003) && progress < 100)
                progress++;
            return JsonSerializer.Serialize(new
            {
                enable_stl = true,
                free_space = 1L << 32,
                id = "evrevia-standin",
                progress,
                selected_model_name = selected,
                serial = Serial,
                software_version = "1.0.0",
                status,
            });
        }
    }

    private static string Md5(byte[] data)
    {
        using (MD5 md5 = MD5.Create())
            // Written as the connector writes it (its separator key removed), so the two compare equal.
            return BitConverter.ToString(md5.ComputeHash(data)).Replace(EncodedStringTable.LookupString(-2032513267), string.Empty).ToLowerInvariant();
    }
}
