// Stand-in for a Chitubox SDCP printer (the device, which cannot be had here). It replaces the
// printer side that PrinterClient (src/PrinterClient.cs, messages in src/FCore/fprinterconnect/sdcp_ctb/)
// talks to, on the loopback interface (127.0.0.1):
//   - UDP discovery on port 3000: a datagram starting "M99999" is answered, to its sender, with the
//     device JSON PrinterClient reads (FSdcpFindDeviceResponse: Id, Data.BrandName, MachineName,
//     FirmwareVersion, MainboardIP, MainboardID),
//   - TCP port 3030: the chunked HTTP upload (POST .../uploadFile/upload, multipart fields S-File-MD5,
//     Check, Offset, Uuid, TotalSize, file; answered {"success":..,"code":..,"messages":[..]}) and the
//     WebSocket the commands go over (any path; also on the port of the connector's WebSocket address
//     when its string keys give one),
//   - WebSocket requests {Id, Topic, Data:{Cmd, Data, RequestID, MainboardID, TimeStamp, From}}:
//     0 status, 128 start, 129 pause, 130 stop, 131 resume, 258 file list, 259 delete, 386 video.
//     Replies carry "Topic" and Data.Cmd/Data.Data (file list: Ack, FileList[{name, type:1, ...}];
//     video: Ack, VideoUrl). Status messages carry no "Topic" (PrinterClient tells them apart by
//     that): {Status:{CurrentStatus:[..], PrintInfo:{Status, Filename, CurrentLayer, TotalLayer,
//     CurrentTicks, TotalTicks}}, MainboardID, TimeStamp}.
// Only these parts; there is no camera stream behind the video address it hands out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using FCore.fprinterconnect.sdcp_ctb;

public sealed class SdcpPrinterStandIn : IDisposable
{
    public const string MainboardId = "SDCPSTANDIN0001";

    private readonly object sync = new object();
    private readonly List<string> received = new List<string>();
    private readonly List<TcpListener> listeners = new List<TcpListener>();
    private readonly Dictionary<string, MemoryStream> uploads = new Dictionary<string, MemoryStream>();
    private readonly List<Stream> sockets = new List<Stream>();
    private UdpClient udp;
    private FSdcpStatus machineStatus = FSdcpStatus.SDCP_MACHINE_STATUS_IDLE;
    private FSdcpPrintStatus printStatus = FSdcpPrintStatus.SDCP_PRINT_STATUS_IDLE;
    private string printFile = string.Empty;
    private int layer;

    public SdcpPrinterStandIn(int discoveryPort = 3000, int httpPort = 3030)
    {
        DiscoveryPort = discoveryPort;
        HttpPort = httpPort;
    }

    public int DiscoveryPort { get; private set; }
    public int HttpPort { get; private set; }

    /// <summary>Files on the printer, by the name the file list gives ("/local/name").</summary>
    public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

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

    public void Start()
    {
        udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, DiscoveryPort));
        new Thread(ServeDiscovery) { IsBackground = true, Name = "SdcpDiscovery" }.Start();
        List<int> ports = new List<int> { HttpPort };
        if (Uri.TryCreate(EncodedStringTable.LookupString(-2032431633) + IPAddress.Loopback + EncodedStringTable.LookupString(-2032431645), UriKind.Absolute, out Uri ws) && ws.Port > 0 && ws.Port != HttpPort)
            ports.Add(ws.Port);
        foreach (int port in ports)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(listener);
            new Thread(() => ServeTcp(listener)) { IsBackground = true, Name = "SdcpTcp" + port }.Start();
        }
    }

    public void Stop()
    {
        udp?.Close();
        foreach (TcpListener listener in listeners)
            listener.Stop();
        listeners.Clear();
        lock (sockets)
        {
            foreach (Stream s in sockets)
                s.Dispose();
        }
    }

    public void Dispose()
    {
        Stop();
    }

    private void Note(string line)
    {
        lock (received)
        {
            received.Add(line);
        }
        Console.WriteLine("[SdcpPrinterStandIn] " + line);
    }

    private void ServeDiscovery()
    {
        while (true)
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            byte[] data;
            try
            {
                data = udp.Receive(ref from);
            }
            catch (Exception)
            {
                return;
            }
            string text = Encoding.UTF8.GetString(data);
            if (!text.StartsWith("M99999"))
                continue;
            Note("discovery from " + from);
            string reply = JsonSerializer.Serialize(new
            {
                Id = "standin-0001",
                Data = new
                {
                    Name = "SDCP stand-in",
                    MachineName = "SDCP stand-in",
                    BrandName = "StandIn",
                    MainboardIP = IPAddress.Loopback.ToString(),
                    MainboardID = MainboardId,
                    ProtocolVersion = "V3.0.0",
                    FirmwareVersion = "V1.0.0",
                },
            });
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            udp.Send(bytes, bytes.Length, from);
        }
    }

    private void ServeTcp(TcpListener listener)
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            new Thread(() => HandleConnection(client)) { IsBackground = true }.Start();
        }
    }

    private void HandleConnection(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                while (true)
                {
                    string head = ReadHead(stream);
                    if (head == null)
                        return;
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] request = lines[0].Split(' ');
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string line in lines.Skip(1))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0)
                            headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    if (headers.TryGetValue("Upgrade", out string upgrade) && upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
                    {
                        RunWebSocket(stream, headers["Sec-WebSocket-Key"], request[1]);
                        return;
                    }
                    byte[] body = ReadBody(stream, headers);
                    string json;
                    int status = 200;
                    if (request[0] == "POST" && request[1].EndsWith("/uploadFile/upload"))
                        json = HandleUploadChunk(headers.TryGetValue("Content-Type", out string type) ? type : null, body);
                    else
                    {
                        status = 404;
                        json = "{\"success\":false,\"code\":\"404\",\"messages\":[{\"field\":\"path\",\"message\":\"not found\"}]}";
                        Note(request[0] + " " + request[1] + " -> 404");
                    }
                    byte[] reply = Encoding.UTF8.GetBytes(json);
                    string responseHead = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: application/json\r\nContent-Length: " + reply.Length + "\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(responseHead);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    private static string ReadHead(Stream stream)
    {
        List<byte> bytes = new List<byte>();
        while (true)
        {
            int b = stream.ReadByte();
            if (b < 0)
                return null;
            bytes.Add((byte)b);
            int n = bytes.Count;
            if (n >= 4 && bytes[n - 4] == 13 && bytes[n - 3] == 10 && bytes[n - 2] == 13 && bytes[n - 1] == 10)
                return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
        }
    }

    private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
    {
        if (headers.TryGetValue("Content-Length", out string length))
            return ReadExactly(stream, int.Parse(length));
        if (headers.TryGetValue("Transfer-Encoding", out string encoding) && encoding.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            MemoryStream body = new MemoryStream();
            while (true)
            {
                string sizeLine = ReadLine(stream);
                int size = Convert.ToInt32(sizeLine.Split(';')[0].Trim(), 16);
                if (size == 0)
                {
                    while (ReadLine(stream).Length > 0)
                    {
                    }
                    return body.ToArray();
                }
                byte[] chunk = ReadExactly(stream, size);
                body.Write(chunk, 0, chunk.Length);
                ReadLine(stream);
            }
        }
        return new byte[0];
    }

    private static string ReadLine(Stream stream)
    {
        StringBuilder line = new StringBuilder();
        int b;
        while ((b = stream.ReadByte()) >= 0 && b != '\n')
        {
            if (b != '\r')
                line.Append((char)b);
        }
        return line.ToString();
    }

    private static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] data = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = stream.Read(data, read, count - read);
            if (n <= 0)
                throw new EndOfStreamException();
            read += n;
        }
        return data;
    }

    // One chunk of the upload: the bytes go at Offset of the file named by Uuid; when TotalSize
    // bytes are there, the MD5 of the whole file is checked against S-File-MD5 and the file is kept.
    private string HandleUploadChunk(string contentType, byte[] body)
    {
        List<LoopbackHttpStandIn.FormPart> parts = LoopbackHttpStandIn.ParseMultipart(contentType, body);
        string Field(string name) => parts.FirstOrDefault(p => p.Name == name)?.Text;
        LoopbackHttpStandIn.FormPart file = parts.FirstOrDefault(p => p.Name == "file");
        if (file == null || !long.TryParse(Field("Offset"), out long offset) || !long.TryParse(Field("TotalSize"), out long total) || string.IsNullOrEmpty(Field("Uuid")))
        {
            Note("upload chunk with missing fields");
            return UploadReply(false, "missing fields");
        }
        string uuid = Field("Uuid");
        lock (sync)
        {
            if (!uploads.TryGetValue(uuid, out MemoryStream data))
                uploads[uuid] = data = new MemoryStream();
            data.Position = offset;
            data.Write(file.Data, 0, file.Data.Length);
            Note("upload chunk " + file.FileName + " offset " + offset + " length " + file.Data.Length + " of " + total);
            if (offset + file.Data.Length < total)
                return UploadReply(true, null);
            uploads.Remove(uuid);
            byte[] whole = data.ToArray();
            string md5;
            using (MD5 hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(whole)).Replace("-", "").ToLowerInvariant();
            if (whole.Length != total || md5 != Field("S-File-MD5"))
            {
                Note("upload " + file.FileName + " failed its check (" + whole.Length + " bytes, md5 " + md5 + ")");
                return UploadReply(false, "MD5 check failed");
            }
            Files["/local/" + file.FileName] = whole;
            Note("upload " + file.FileName + " complete (" + whole.Length + " bytes, md5 " + md5 + ")");
            return UploadReply(true, null);
        }
    }

    private static string UploadReply(bool success, string message)
    {
        return JsonSerializer.Serialize(new
        {
            code = success ? "000000" : "100001",
            messages = message == null ? null : new[] { new { field = "common_field", message } },
            data = (object)null,
            success,
        });
    }

    private void RunWebSocket(NetworkStream stream, string key, string path)
    {
        string accept;
        using (SHA1 sha1 = SHA1.Create())
            accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
        byte[] handshake = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
        stream.Write(handshake, 0, handshake.Length);
        Note("websocket opened on " + path);
        lock (sockets)
            sockets.Add(stream);
        MemoryStream message = new MemoryStream();
        while (true)
        {
            int b0 = stream.ReadByte();
            int b1 = stream.ReadByte();
            if (b0 < 0 || b1 < 0)
                break;
            int opcode = b0 & 0x0F;
            long length = b1 & 0x7F;
            if (length == 126)
                length = (ReadExactly(stream, 1)[0] << 8) | ReadExactly(stream, 1)[0];
            else if (length == 127)
            {
                byte[] l = ReadExactly(stream, 8);
                length = 0;
                foreach (byte x in l)
                    length = (length << 8) | x;
            }
            byte[] mask = (b1 & 0x80) != 0 ? ReadExactly(stream, 4) : null;
            byte[] payload = ReadExactly(stream, (int)length);
            if (mask != null)
                for (int i = 0; i < payload.Length; i++)
                    payload[i] ^= mask[i % 4];
            if (opcode == 8)
            {
                SendFrame(stream, 8, payload);
                break;
            }
            if (opcode == 9)
            {
                SendFrame(stream, 10, payload);
                continue;
            }
            if (opcode == 1 || opcode == 0)
            {
                message.Write(payload, 0, payload.Length);
                if ((b0 & 0x80) != 0)
                {
                    HandleRequest(stream, Encoding.UTF8.GetString(message.ToArray()));
                    message.SetLength(0);
                }
            }
        }
        lock (sockets)
            sockets.Remove(stream);
        Note("websocket closed");
    }

    private static void SendFrame(Stream stream, int opcode, byte[] payload)
    {
        MemoryStream frame = new MemoryStream();
        frame.WriteByte((byte)(0x80 | opcode));
        if (payload.Length < 126)
            frame.WriteByte((byte)payload.Length);
        else if (payload.Length < 65536)
        {
            frame.WriteByte(126);
            frame.WriteByte((byte)(payload.Length >> 8));
            frame.WriteByte((byte)payload.Length);
        }
        else
        {
            frame.WriteByte(127);
            for (int i = 7; i >= 0; i--)
                frame.WriteByte((byte)((long)payload.Length >> (8 * i)));
        }
        frame.Write(payload, 0, payload.Length);
        lock (stream)
        {
            byte[] bytes = frame.ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    private static void SendText(Stream stream, string text)
    {
        SendFrame(stream, 1, Encoding.UTF8.GetBytes(text));
    }

    private void HandleRequest(Stream stream, string text)
    {
        JsonElement root = JsonDocument.Parse(text).RootElement;
        JsonElement data = root.GetProperty("Data");
        int cmd = data.GetProperty("Cmd").GetInt32();
        JsonElement args = data.TryGetProperty("Data", out JsonElement a) ? a : default(JsonElement);
        string requestId = data.TryGetProperty("RequestID", out JsonElement r) ? r.GetString() : string.Empty;
        object replyData;
        lock (sync)
        {
            switch ((FSdcpCmd)cmd)
            {
                case FSdcpCmd.UpdateStatus:
                    replyData = new { Ack = 0 };
                    break;
                case FSdcpCmd.StartPrint:
                    string name = args.ValueKind == JsonValueKind.Object && args.TryGetProperty("Filename", out JsonElement f) ? f.GetString() : null;
                    string stored = Files.Keys.FirstOrDefault(k => k == name || Path.GetFileName(k) == name);
                    if (stored == null)
                    {
                        replyData = new { Ack = 1 };
                        break;
                    }
                    printFile = Path.GetFileName(stored);
                    layer = 0;
                    machineStatus = FSdcpStatus.SDCP_MACHINE_STATUS_PRINTING;
                    printStatus = FSdcpPrintStatus.SDCP_PRINT_STATUS_EXPOSURING;
                    replyData = new { Ack = 0 };
                    break;
                case FSdcpCmd.PausePrint:
                    printStatus = FSdcpPrintStatus.SDCP_PRINT_STATUS_PAUSED;
                    replyData = new { Ack = 0 };
                    break;
                case FSdcpCmd.ResumePrint:
                    printStatus = FSdcpPrintStatus.SDCP_PRINT_STATUS_EXPOSURING;
                    replyData = new { Ack = 0 };
                    break;
                case FSdcpCmd.StopPrint:
                    machineStatus = FSdcpStatus.SDCP_MACHINE_STATUS_IDLE;
                    printStatus = FSdcpPrintStatus.SDCP_PRINT_STATUS_STOPED;
                    replyData = new { Ack = 0 };
                    break;
                case FSdcpCmd.FileList:
                    string url = args.ValueKind == JsonValueKind.Object && args.TryGetProperty("Url", out JsonElement u) ? u.GetString() : "/local";
                    var list = Files.Where(e => e.Key.StartsWith(url + "/"))
                        .Select(e => new { name = e.Key, usedSize = e.Value.Length, totalSize = 1 << 30, storageType = 0, type = 1 }).ToList();
                    replyData = new { Ack = 0, FileList = list };
                    break;
                case FSdcpCmd.DeleteFiles:
                    if (args.ValueKind == JsonValueKind.Object && args.TryGetProperty("FileList", out JsonElement names) && names.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement n in names.EnumerateArray())
                            Files.Remove(n.GetString());
                    replyData = new { Ack = 0 };
                    break;
                case FSdcpCmd.EnableDisableVideo:
                    bool enable = args.ValueKind == JsonValueKind.Object && args.TryGetProperty("Enable", out JsonElement en) && en.GetInt32() == 1;
                    replyData = new { Ack = 0, VideoUrl = enable ? "rtsp://" + IPAddress.Loopback + ":554/video" : string.Empty };
                    break;
                default:
                    replyData = new { Ack = 1 };
                    break;
            }
            Note("command " + (Enum.IsDefined(typeof(FSdcpCmd), cmd) ? ((FSdcpCmd)cmd).ToString() : cmd.ToString())
                + (args.ValueKind == JsonValueKind.Object ? " " + args.GetRawText() : string.Empty)
                + " -> " + machineStatus + " / " + printStatus);
        }
        SendText(stream, JsonSerializer.Serialize(new
        {
            Id = root.TryGetProperty("Id", out JsonElement id) ? id.GetString() : string.Empty,
            Data = new { Cmd = cmd, Data = replyData, RequestID = requestId, MainboardID = MainboardId, TimeStamp = UnixNow() },
            Topic = "sdcp/response/" + MainboardId,
        }));
        if (cmd != (int)FSdcpCmd.FileList && cmd != (int)FSdcpCmd.EnableDisableVideo)
            SendText(stream, StatusMessage());
    }

    private string StatusMessage()
    {
        lock (sync)
        {
            if (machineStatus == FSdcpStatus.SDCP_MACHINE_STATUS_PRINTING && printStatus != FSdcpPrintStatus.SDCP_PRINT_STATUS_PAUSED && layer < 100)
                layer++;
            return JsonSerializer.Serialize(new
            {
                Status = new
                {
                    CurrentStatus = new[] { (int)machineStatus },
                    PreviousStatus = 0,
                    PrintInfo = new
                    {
                        Status = (int)printStatus,
                        CurrentLayer = layer,
                        TotalLayer = 100,
                        CurrentTicks = layer * 6000,
                        TotalTicks = 600000,
                        Filename = printFile,
                        ErrorNumber = 0,
                        TaskId = string.Empty,
                    },
                },
                MainboardID = MainboardId,
                TimeStamp = UnixNow(),
            });
        }
    }

    private static int UnixNow()
    {
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }
}
