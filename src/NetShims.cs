// Members of newer .NET that the code calls and that net48 and the Polyfill package lack.
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace System.Windows.Forms
{
    public enum HighDpiMode { DpiUnaware, SystemAware, PerMonitor, PerMonitorV2, DpiUnawareGdiScaled }
}

static class NetShims
{
    extension(DateTime)
    {
        public static DateTime UnixEpoch => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    extension(Array)
    {
        public static int MaxLength => 0x7FFFFFC7;
        public static void Clear(Array array) => Array.Clear(array, 0, array.Length);
    }

    extension(RuntimeInformation)
    {
        public static string RuntimeIdentifier =>
            (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "win" : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "osx" : "linux")
            + "-" + RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant();
    }

    extension(float)
    {
        public static float Pi => (float)Math.PI;
    }

    extension(HashAlgorithm hash)
    {
        public Task<byte[]> ComputeHashAsync(Stream stream, CancellationToken cancellationToken = default) =>
            Task.Run(() => hash.ComputeHash(stream), cancellationToken);
    }

    extension(System.Windows.Forms.Application)
    {
        public static bool SetHighDpiMode(System.Windows.Forms.HighDpiMode mode) => true;
        public static void SetDefaultFont(Font font) { }
    }
}
