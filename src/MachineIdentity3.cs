/*
 * Builds a per-machine fingerprint from platform-specific identifiers: WMI queries on Windows,
 * /etc/machine-id and shell commands on Linux, and shell commands on macOS. GetMachineFingerprint
 * chooses the collectors by operating system, joins their results with underscores and hashes the
 * string with SHA-256. Each collector checks the OS again and returns null, an empty string or a
 * fixed string when its source is missing or fails. Shell commands go through RunShellCommand,
 * which wraps them in /bin/bash -c and trims the output captured by RunProcess. BlockDevice and
 * BlockDeviceList are the types that lsblk JSON output is deserialized into when finding the root
 * disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

internal sealed class MachineIdentity3
{
    /// <summary>
    /// Returns the Base64 of a 32-byte SHA-256 digest, a 44-character string. On an unrecognized OS
    /// it returns an empty string without hashing.
    /// </summary>
    public static string GetMachineFingerprint()
    {
        string machineId = string.Empty;
        if (OperatingSystem.IsWindows())
        {
            // C# concatenation treats null as empty, so a collector returning null still leaves
            // its separator. For example, serials null, id "A" and disk "B" give "_A_B". Changing
            // the order of the parts changes every fingerprint.
            machineId = GetHardwareSerials() + "_" + GetMachineIdFile() + "_" + GetRootDiskId();
        }
        else if (OperatingSystem.IsLinux())
        {
            machineId = GetMachineIdFile() + "_" + GetRootDiskId();
        }
        else if (OperatingSystem.IsMacOS())
        {
            machineId = GetMacPlatformUuid() + "_" + GetRootDiskId();
        }
        else
        {
            return string.Empty;
        }

        var input = Encoding.UTF8.GetBytes(machineId);
        using (var hash = SHA256.Create())
        {
            return Convert.ToBase64String(hash.ComputeHash(input));
        }
    }

    /// <summary>
    /// Encoding.ASCII replaces each non-ASCII character with '?', so inputs that differ only in
    /// such characters give the same digest. The result is the 24-character Base64 of a 16-byte
    /// hash.
    /// </summary>
    public static string ComputeMd5Base64(string input)
    {
        byte[] data = null;
        string result = null;
        using (MD5 md5 = MD5.Create())
        {
            byte[] bytes = Encoding.ASCII.GetBytes(input);
            data = bytes;
            result = Convert.ToBase64String(md5.ComputeHash(data));
        }
        return result;
    }

    public static string GetMachineName()
    {
        return Environment.MachineName;
    }

    public static string GetOsVersion()
    {
        return Environment.OSVersion.VersionString;
    }

    public static string GetRootDiskId()
    {
        if (OperatingSystem.IsWindows())
        {
            try
            {
                string systemFolder;
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                systemFolder = folder;
                // The first two characters of the system folder are taken as the drive. For
                // example, "C:\Windows\system32" gives "C:", which is spliced into the WQL
                // ASSOCIATORS query.
                if (!string.IsNullOrEmpty(systemFolder) && systemFolder.Length >= 2)
                {
                    string drive = systemFolder.Substring(0, 2);
                    string drive2 = drive;
                    using var searcher = new ManagementObjectSearcher(@"ASSOCIATORS OF {Win32_LogicalDisk.DeviceID='" + drive2 + "'} WHERE AssocClass = Win32_LogicalDiskToPartition");
                    // Walks from logical disk to partition to physical drive and returns the first
                    // drive whose SerialNumber is a string. Drives with a missing or non-string
                    // value are skipped.
                    foreach (ManagementObject logicalDisk in searcher.Get().OfType<ManagementObject>())
                    {
                        foreach (ManagementObject partition in logicalDisk.GetRelated(@"Win32_DiskPartition").OfType<ManagementObject>())
                        {
                            foreach (ManagementObject diskDrive in partition.GetRelated(@"Win32_DiskDrive").OfType<ManagementObject>())
                            {
                                if (diskDrive["SerialNumber"] is string serialNumber)
                                {
                                    string serial = serialNumber;
                                    return serial;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Reached when no drive matched or when any WMI call threw, because the empty catch
            // swallows every exception.
            return null;
        }
        else if (OperatingSystem.IsLinux())
        {
            // PropertyNameCaseInsensitive lets lsblk's lower-case JSON keys bind to BlockDevices,
            // Name, MountPoint and Children.
            string text = RunShellCommand("lsblk -o NAME,TYPE,MOUNTPOINT,SERIAL --json");
            JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            // No try block surrounds this branch, so an exception from the command or from the
            // JSON parse reaches the caller. rootDevice is the top-level entry whose subtree holds
            // "/". For example, disk sda with partition sda1 mounted at root yields sda.
            var rootDevice = FindRootDevice(JsonSerializer.Deserialize<BlockDeviceList>(text, options));
            if (rootDevice == null)
            {
                return null;
            }

            string serialResult = RunShellCommand(EncodedStringTable.LookupString(-2032575526) + rootDevice.Name + EncodedStringTable.LookupString(-2032575986));
            if (serialResult == null)
            {
                return null;
            }

            // Split has no limit, so index 1 is the text between the first and second '='. For
            // example, "K=V" gives "V", and output with no '=' gives null.
            string[] array = serialResult.Split('=');
            if (array.Length < 2)
            {
                return null;
            }

            return array[1];
        }
        else if (OperatingSystem.IsMacOS())
        {
            string text2 = string.Empty;
            try
            {
                // The whole line matched by grep becomes the disk id after trimming, including the
                // key text ioreg prints. If the command throws, the value stays empty.
                text2 = RunShellCommand("ioreg -rd1 -c IOPlatformExpertDevice | grep IOPlatformSerialNumber");
            }
            catch { }

            return text2;
        }
        else
        {
            // Fallback for platforms outside the three handled here. GetMachineFingerprint returns
            // early on such platforms, so only a direct call reaches this line.
            return EncodedStringTable.LookupString(-2032575811);
        }
    }

    public static string GetMachineIdFile()
    {
        if (OperatingSystem.IsWindows())
        {
            List<string> list = new List<string>();
            // Collects the SerialNumber of every instance of the looked-up WMI class. Instances
            // whose value is not a string are ignored.
            string className = EncodedStringTable.LookupString(-2032575871);
            string propertyName = "SerialNumber";

            try
            {
                using ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT " + propertyName + " FROM " + className);
                using ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                foreach (ManagementObject item in managementObjectCollection)
                {
                    // Each ManagementObject is disposed as soon as its value has been read.
                    using (item)
                    {
                        if (item[propertyName] is string value)
                        {
                            list.Add(value);
                        }
                    }
                }
            }
            catch
            {
            }

            // Sorting keeps the joined string stable whatever order WMI enumerates in. An empty
            // list gives null rather than an empty string.
            list.Sort();
            if (list.Count <= 0)
            {
                return null;
            }

            return string.Join("_", list.ToArray());
        }

        if (OperatingSystem.IsLinux())
        {
            string path = "/etc/machine-id";
            try
            {
                using StreamReader streamReader = File.OpenText(path);
                // Trim removes surrounding whitespace, such as a trailing newline, so the id
                // compares equal across reads. Any read failure falls through to an empty string.
                return streamReader.ReadToEnd().Trim();
            }
            catch
            {
            }

            return string.Empty;
        }

        if (OperatingSystem.IsMacOS())
        {
            return string.Empty;
        }

        // Fixed value returned on platforms other than Windows, Linux and macOS.
        return "UnknowUser";
    }

    public static string GetHardwareSerials()
    {
        if (OperatingSystem.IsWindows())
        {
            List<string> list = new List<string>();
            // Gathers the MAC addresses of all adapter configurations, sorted and joined with "_".
            // Configurations with no MAC address return a non-string and are skipped.
            string className = "Win32_NetworkAdapterConfiguration";
            string propertyName = "MacAddress";

            try
            {
                using ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT " + propertyName + " FROM " + className);
                using ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                foreach (ManagementObject item in managementObjectCollection)
                {
                    using (item)
                    {
                        if (item[propertyName] is string value)
                        {
                            list.Add(value);
                        }
                    }
                }
            }
            catch
            {
            }

            list.Sort();
            if (list.Count <= 0)
            {
                return null;
            }

            return string.Join("_", list.ToArray());
        }

        if (OperatingSystem.IsLinux())
        {
            return string.Empty;
        }

        if (OperatingSystem.IsMacOS())
        {
            return string.Empty;
        }

        return "UnknowUser";
    }

    public static string GetMacPlatformUuid()
    {
        if (OperatingSystem.IsWindows())
        {
            return string.Empty;
        }

        if (OperatingSystem.IsLinux())
        {
            return string.Empty;
        }

        if (OperatingSystem.IsMacOS())
        {
            // Only macOS yields a value here: the trimmed output of the looked-up command.
            return RunShellCommand(EncodedStringTable.LookupString(-2032576150));
        }

        return string.Empty;
    }

    public static string RunShellCommand(string command)
    {
        string fileName = "/bin/bash";
        // Double quotes inside the command are escaped with a backslash so it stays a single -c
        // argument. For example, a"b becomes -c "a\"b".
        string arguments = "-c \"" + command.Replace("\"", "\\\"") + "\"";
        // Carriage returns are trimmed from both ends first, then newlines, then all surrounding
        // whitespace.
        return RunProcess(fileName, arguments).Trim('\r').Trim('\n').TrimEnd()
            .TrimStart();
    }

    /// <summary>
    /// Starts the process directly with no window, waits for it to exit, then reads all redirected
    /// standard output. If Process.Start returns null, the result is null.
    /// </summary>
    protected static string RunProcess(string fileName, string arguments)
    {
        string result = null;
        using Process process = Process.Start(new ProcessStartInfo
        {
            FileName = fileName,
            Arguments = arguments,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true
        });
        process?.WaitForExit();
        string output = process?.StandardOutput.ReadToEnd();
        result = output;

        return result;
    }

    /// <summary>
    /// Checks only top-level entries and returns the first one whose subtree contains the root
    /// mount, or null if none does.
    /// </summary>
    private static BlockDevice FindRootDevice(BlockDeviceList list)
    {
        return list.BlockDevices.FirstOrDefault((BlockDevice device) => HasRootMount(device));
    }

    /// <summary>
    /// Depth-first recursion: a device matches if it or any descendant is mounted at "/". Leaves
    /// with null or empty Children stop the search.
    /// </summary>
    private static bool HasRootMount(BlockDevice device)
    {
        if (device.MountPoint == "/")
        {
            return true;
        }

        if (device.Children == null || device.Children.Count == 0)
        {
            return false;
        }

        return device.Children.Any(child => HasRootMount(child));
    }

    /// <summary>
    /// Fields start as an empty string and an empty list so unset properties read as non-null. JSON
    /// null values can still overwrite them through the setters, which is why HasRootMount checks
    /// Children for null.
    /// </summary>
    internal sealed class BlockDevice
    {
        private string name = string.Empty;

        private string mountPoint = string.Empty;

        private List<BlockDevice> children = new List<BlockDevice>();

        public string Name
        {
            get
            {
                string result = name;
                return result;
            }
            set
            {
                name = value;
            }
        }

        public string MountPoint
        {
            get
            {
                string result = mountPoint;
                return result;
            }
            set
            {
                mountPoint = value;
            }
        }

        public List<BlockDevice> Children
        {
            get
            {
                List<BlockDevice> result = children;
                return result;
            }
            set
            {
                children = value;
            }
        }
    }

    /// <summary>
    /// Root object of the lsblk JSON. FindRootDevice needs BlockDevices to be non-null.
    /// </summary>
    internal sealed class BlockDeviceList
    {
        private List<BlockDevice> blockDevices = new List<BlockDevice>();

        public List<BlockDevice> BlockDevices
        {
            get
            {
                List<BlockDevice> result = blockDevices;
                return result;
            }
            set
            {
                blockDevices = value;
            }
        }
    }
}
