using System.Diagnostics;

/// <summary>
/// The disk cache of large layer data (CTB colour layers keep their run lengths and pixel colours
/// here, one file per key under the cache folder) and the slicing trace: Begin starts a timed trace,
/// Write adds lines while tracing is enabled (environment variable RESINPREP_TRACE=1).
/// </summary>
internal static class DebugTrace
{
    private static readonly Stopwatch clock = new Stopwatch();

    private static string CacheFile(string key)
    {
        string folder = Path.Combine(AppHost.GetCacheRoot(), "layers");
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, ListUtil.ResolveText(key) + ".bin");
    }

    public static bool IsEnabled() => Environment.GetEnvironmentVariable("RESINPREP_TRACE") == "1";

    public static void Begin()
    {
        clock.Restart();
        if (IsEnabled())
            Write("trace start");
    }

    public static void Write(string text)
    {
        if (!IsEnabled())
            return;
        string line = clock.ElapsedMilliseconds.ToString().PadLeft(8) + " ms  " + text;
        Trace.WriteLine(line);
        try
        {
            File.AppendAllText(Path.Combine(AppHost.GetTraceFolder(), "trace.log"), line + Environment.NewLine);
        }
        catch (IOException)
        {
        }
    }

    public static void CreateDirectory(string path)
    {
        if (!string.IsNullOrEmpty(path))
            Directory.CreateDirectory(path);
    }

    public static void StoreLayer1Data(string key, List<uint> values)
    {
        using (var writer = new BinaryWriter(File.Create(CacheFile(key))))
        {
            writer.Write(values.Count);
            foreach (uint value in values)
                writer.Write(value);
        }
    }

    public static List<uint> FetchLayer1Data(string key)
    {
        string file = CacheFile(key);
        var values = new List<uint>();
        if (!File.Exists(file))
            return values;
        using (var reader = new BinaryReader(File.OpenRead(file)))
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                values.Add(reader.ReadUInt32());
        }
        return values;
    }

    public static void StoreLayer2Data(string key, List<byte> values)
    {
        File.WriteAllBytes(CacheFile(key), values.ToArray());
    }

    public static List<byte> FetchLayer2Data(string key)
    {
        string file = CacheFile(key);
        return File.Exists(file) ? new List<byte>(File.ReadAllBytes(file)) : new List<byte>();
    }
}
