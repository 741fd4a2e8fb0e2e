// Stand-in for a printer with a CTB (Chitubox) network board taking jobs over UDP (the device, which
// cannot be had here). It replaces the board side that UdpDiscoveryClient (src/UdpDiscoveryClient.cs,
// started by UdpUploadTask) talks to, on 127.0.0.1 (port 3000 by default, the machine's UdpClientPort).
// Every datagram is answered to its sender:
//   - discovery command          -> "{name marker}{name}{separator}{address marker}127.0.0.1"
//   - status command             -> ok code and a status text
//   - list command               -> one datagram per stored file: "{name}{separator}{size}"
//   - open {name}                -> ok code; chunk packets are taken from then on
//   - chunk packet               -> data, 4 offset bytes (0, then chunk*5 little-endian), XOR checksum
//                                   of those, end byte 131: ok code when the checksum holds, else a
//                                   resume answer "{position prefix}{byte position},{resume marker}"
//                                   naming the chunk to send again
//   - length {n}                 -> ok code when n bytes arrived in order, else an error text
//   - close {name}               -> ok code; the file is stored
//   - format {value}             -> ok code
// Commands and markers are the client's own string keys (EncodedStringTable), so both sides stay in
// step; a command is recognised by the longest key it starts with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class CtbUdpPrinterStandIn : IDisposable
{
    private const int ChunkSize = 1280;

    private readonly object sync = new object();
    private readonly List<string> received = new List<string>();
    private readonly SortedDictionary<int, byte[]> chunks = new SortedDictionary<int, byte[]>();
    private UdpClient udp;
    private string openName;

    public CtbUdpPrinterStandIn(int port = 3000)
    {
        Port = port;
    }

    public int Port { get; private set; }

    public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

    /// <summary>When set, the checksum of the chunk with this index is taken as wrong once (to show the resume path).</summary>
    public int FailChunkOnce { get; set; } = -1;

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
        udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
        new Thread(Serve) { IsBackground = true, Name = "CtbUdpPrinterStandIn" }.Start();
    }

    public void Stop()
    {
        udp?.Close();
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
        Console.WriteLine("[CtbUdpPrinterStandIn] " + line);
    }

    private static string K(int key) => EncodedStringTable.LookupString(key);

    private void Serve()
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
            try
            {
                foreach (string reply in Handle(data))
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(reply);
                    udp.Send(bytes, bytes.Length, from);
                }
            }
            catch (Exception ex)
            {
                Note("error: " + ex.Message);
            }
        }
    }

    private IEnumerable<string> Handle(byte[] data)
    {
        lock (sync)
        {
            if (openName != null && data.Length >= 6 && data[data.Length - 1] == 131)
                return new[] { HandleChunk(data) };
        }
        string text = Encoding.ASCII.GetString(data);
        var commands = new (int Key, Func<string, IEnumerable<string>> Run, string What)[]
        {
            (-2032484105, arg => new[] { K(-2032484156) + "CTBStandIn" + K(-2032513257) + K(-2032484129) + IPAddress.Loopback }, "discovery"),
            (-2032484143, arg => new[] { K(-2032468069) + " idle" }, "status"),
            (-2032468187, arg => Files.Select(f => f.Key + K(-2032513257) + f.Value.Length).ToList(), "list"),
            (-2032468161, Open, "open"),
            (-2032468131, Length, "length"),
            (-2032468050, Close, "close"),
            (-2032468063, arg => new[] { K(-2032468069) + " formatted" }, "format"),
        };
        var match = commands.Where(c => text.StartsWith(K(c.Key))).OrderByDescending(c => K(c.Key).Length).FirstOrDefault();
        if (match.Run == null)
        {
            Note("unknown datagram (" + data.Length + " bytes): " + text);
            return new string[0];
        }
        string argument = text.Substring(K(match.Key).Length);
        lock (sync)
        {
            List<string> replies = match.Run(argument).ToList();
            Note(match.What + (argument.Length > 0 ? " " + argument : string.Empty) + " -> " + string.Join(" | ", replies));
            return replies;
        }
    }

    private IEnumerable<string> Open(string name)
    {
        openName = name;
        chunks.Clear();
        return new[] { K(-2032468069) + " open " + name };
    }

    private string HandleChunk(byte[] packet)
    {
        int bodyLength = packet.Length - 2;
        byte xor = 0;
        for (int i = 0; i < bodyLength; i++)
            xor ^= packet[i];
        int offset = packet[bodyLength - 3] | (packet[bodyLength - 2] << 8) | (packet[bodyLength - 1] << 16);
        int index = offset / 5;
        if (xor != packet[packet.Length - 2] || index == FailChunkOnce)
        {
            FailChunkOnce = -1;
            Note("chunk " + index + " checksum wrong: asking for it again");
            return K(-2032468091) + (index * ChunkSize) + "," + K(-2032468048);
        }
        byte[] data = new byte[bodyLength - 4];
        Array.Copy(packet, 0, data, 0, data.Length);
        chunks[index] = data;
        return K(-2032468069) + " " + index;
    }

    private IEnumerable<string> Length(string argument)
    {
        int expected = chunks.Count == 0 ? 0 : chunks.Keys.Max() + 1;
        bool inOrder = chunks.Count == expected;
        int total = chunks.Values.Sum(c => c.Length);
        if (openName == null || !inOrder || !int.TryParse(argument.Trim(), out int length) || length != total)
            return new[] { "error: " + total + " bytes in " + chunks.Count + " chunks" };
        return new[] { K(-2032468069) + " " + total };
    }

    private IEnumerable<string> Close(string name)
    {
        if (openName == null || name != openName)
            return new[] { "error: " + name + " is not open" };
        MemoryStream file = new MemoryStream();
        foreach (byte[] chunk in chunks.Values)
            file.Write(chunk, 0, chunk.Length);
        Files[openName] = file.ToArray();
        Note("stored " + openName + " (" + file.Length + " bytes in " + chunks.Count + " chunks)");
        openName = null;
        chunks.Clear();
        return new[] { K(-2032468069) + " closed " + name };
    }
}
