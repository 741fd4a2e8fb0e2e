/*
 * Builds a machine key by joining hardware identifiers with a resource separator string and
 * hashing the text with SHA-256, and also exposes each identifier lookup. Windows values come from
 * WMI queries, Linux values from a file read and shell commands (one of which returns JSON parsed
 * into BlockDeviceList and BlockDevice), and macOS values from shell commands. Query text,
 * commands, paths and separators are all fetched from ResourceStrings by number, and RunCommand
 * funnels every shell call through RunProcess.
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

internal sealed class SystemInfo
{
	/// <summary>
	/// Root object for the Linux block-device JSON; with PropertyNameCaseInsensitive, a top-level
	/// property matching BlockDevices in any casing fills this list.
	/// </summary>
	internal sealed class BlockDeviceList
	{
		private List<BlockDevice> blockDevices = new List<BlockDevice>();

		public List<BlockDevice> BlockDevices
		{
			get
			{
				return blockDevices;
			}
			set
			{
				blockDevices = value;
			}
		}
	}

	/// <summary>
	/// One device node; Children holds nested devices such as partitions, and the field defaults
	/// mean missing JSON properties give empty values rather than null.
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
				return name;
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
				return mountPoint;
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
				return children;
			}
			set
			{
				children = value;
			}
		}
	}

	/// <summary>
	/// Windows joins processor ids, system UUID and disk serial; Linux drops processor ids; macOS
	/// uses the platform UUID; any other OS returns empty without hashing. A null part concatenates
	/// as empty text.
	/// </summary>
	public static string ComputeMachineKey()
	{
		string text = string.Empty;
		if (OperatingSystem.IsWindows())
		{
			text = GetProcessorIds() + ResourceStrings.GetString(1582508260)
			    + GetSystemUuid() + ResourceStrings.GetString(1582508260) + GetDiskSerial();
		}
		else if (OperatingSystem.IsLinux())
		{
			text = GetSystemUuid() + ResourceStrings.GetString(1582508260) + GetDiskSerial();
		}
		else
		{
			if (!OperatingSystem.IsMacOS())
			{
				return string.Empty;
			}
			text = GetPlatformUuid() + ResourceStrings.GetString(1582508260) + GetDiskSerial();
		}
		// The 32-byte SHA-256 digest always encodes to a 44-character Base64 string.
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		using SHA256 sHA = SHA256.Create();
		return Convert.ToBase64String(sHA.ComputeHash(bytes));
	}

	/// <summary>
	/// ASCII encoding turns each non-ASCII character into '?', so inputs differing only there hash
	/// alike; the 16-byte digest encodes to 24 Base64 characters.
	/// </summary>
	public static string HashMd5(string input)
	{
		using MD5 mD = MD5.Create();
		byte[] bytes = Encoding.ASCII.GetBytes(input);
		return Convert.ToBase64String(mD.ComputeHash(bytes));
	}

	public static string GetHostName()
	{
		return Environment.MachineName;
	}

	public static string GetOsVersion()
	{
		return Environment.OSVersion.VersionString;
	}

	/// <summary>
	/// Each platform branch returns on its own, and an OS outside the three gets a fixed resource
	/// string.
	/// </summary>
	public static string GetDiskSerial()
	{
		string text = null;
		if (OperatingSystem.IsWindows())
		{
			try
			{
				text = Environment.GetFolderPath(Environment.SpecialFolder.System);
				// The length check protects Substring, which takes the drive prefix such as the
				// first two characters of the system folder path.
				if (string.IsNullOrEmpty(text) || text.Length < 2)
				{
					return null;
				}
				string drive = text.Substring(0, 2);
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(
					ResourceStrings.GetString(1582417554) + drive + ResourceStrings.GetString(1582499307));
				using (managementObjectSearcher)
				{
					// Walks the query results and two levels of related WMI objects, returning the
					// first string value of the named property; any exception ends in null.
					using (IEnumerator<ManagementObject> enumerator = Enumerable.OfType<ManagementObject>(managementObjectSearcher.Get()).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							using (IEnumerator<ManagementObject> enumerator2 = Enumerable.OfType<ManagementObject>(enumerator.Current.GetRelated(ResourceStrings.GetString(1582417749))).GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									using (IEnumerator<ManagementObject> enumerator3 = Enumerable.OfType<ManagementObject>(enumerator2.Current.GetRelated(ResourceStrings.GetString(1582417791))).GetEnumerator())
									{
										while (enumerator3.MoveNext())
										{
											if (enumerator3.Current[ResourceStrings.GetString(1582417765)] is string result)
											{
												return result;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}
		if (OperatingSystem.IsLinux())
		{
			// Lists block devices as JSON, then looks for the top-level device whose tree holds
			// the root mount.
			string text3 = RunCommand(ResourceStrings.GetString(1582417686));
			JsonSerializerOptions options = new JsonSerializerOptions
			{
				PropertyNameCaseInsensitive = true
			};
			BlockDevice rootDevice = FindRootDevice(JsonSerializer.Deserialize<BlockDeviceList>(text3, options));
			if (rootDevice == null)
			{
				return null;
			}
			// Asks a second command about that device by name and expects key=value output.
			string text4 = RunCommand(ResourceStrings.GetString(1582417664) + rootDevice.Name + ResourceStrings.GetString(1582417876));
			if (text4 == null)
			{
				return null;
			}
			string[] array = text4.Split('=');
			if (array.Length < 2)
			{
				return null;
			}
			// Only the text between the first and second '=' is returned: output KEY=ab=c gives
			// ab.
			return array[1];
		}
		if (OperatingSystem.IsMacOS())
		{
			string text5 = string.Empty;
			try
			{
				// A failed command leaves the empty string in place.
				text5 = RunCommand(ResourceStrings.GetString(1582417919));
			}
			catch
			{
			}
			return text5;
		}
		return ResourceStrings.GetString(1582417829);
	}

	/// <summary>
	/// Returns null on Windows when no value is found, empty on Linux failure and always empty on
	/// macOS, where ComputeMachineKey uses GetPlatformUuid instead.
	/// </summary>
	public static string GetSystemUuid()
	{
		if (OperatingSystem.IsWindows())
		{
			List<string> list = new List<string>();
			string className = ResourceStrings.GetString(1582415945);
			string name = ResourceStrings.GetString(1582417765);
			try
			{
				using ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(ResourceStrings.GetString(1582415991)
					+ name + ResourceStrings.GetString(1582415973) + className);
				using ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
				using IEnumerator<ManagementObject> enumerator = managementObjectCollection.Cast<ManagementObject>().GetEnumerator();
				while (enumerator.MoveNext())
				{
					using ManagementObject current = enumerator.Current;
					if (current[name] is string item)
					{
						list.Add(item);
					}
				}
			}
			catch
			{
			}
			// Sorting makes the joined string independent of WMI enumeration order, keeping the
			// machine key stable.
			list.Sort();
			if (list.Count <= 0)
			{
				return null;
			}
			return string.Join(ResourceStrings.GetString(1582508260), list.ToArray());
		}
		if (OperatingSystem.IsLinux())
		{
			string path = ResourceStrings.GetString(1582415896);
			try
			{
				using StreamReader streamReader = File.OpenText(path);
				// The file contents are trimmed so a trailing newline does not change the key.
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
		return ResourceStrings.GetString(1582415927);
	}

	/// <summary>
	/// Same WMI pattern as GetSystemUuid with a different class and property; Linux and macOS
	/// always get an empty string.
	/// </summary>
	public static string GetProcessorIds()
	{
		if (OperatingSystem.IsWindows())
		{
			List<string> list = new List<string>();
			string className = ResourceStrings.GetString(1582416088);
			string name = ResourceStrings.GetString(1582416070);
			try
			{
				using ManagementObjectSearcher managementObjectSearcher =
					new ManagementObjectSearcher(ResourceStrings.GetString(1582415991) + name + ResourceStrings.GetString(1582415973)
					                             + className);
				using ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
				using IEnumerator<ManagementObject> enumerator = managementObjectCollection.Cast<ManagementObject>().GetEnumerator();
				while (enumerator.MoveNext())
				{
					using ManagementObject current = enumerator.Current;
					if (current[name] is string item)
					{
						list.Add(item);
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
			return string.Join(ResourceStrings.GetString(1582508260), list.ToArray());
		}
		if (OperatingSystem.IsLinux())
		{
			return string.Empty;
		}
		if (OperatingSystem.IsMacOS())
		{
			return string.Empty;
		}
		return ResourceStrings.GetString(1582415927);
	}

	/// <summary>
	/// Only macOS produces a value, the output of a shell command; every other platform gets an
	/// empty string.
	/// </summary>
	public static string GetPlatformUuid()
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
			return RunCommand(ResourceStrings.GetString(1582416112));
		}
		return string.Empty;
	}

	public static string RunCommand(string command)
	{
		string text = ResourceStrings.GetString(1582416039);
		// Every occurrence of one resource string in the command is replaced by another, then that
		// first string is appended after the command.
		string arguments = ResourceStrings.GetString(1582416215)
		                   + command.Replace(ResourceStrings.GetString(1582507373), ResourceStrings.GetString(1582416200)) + ResourceStrings.GetString(1582507373);
		// Output is trimmed of carriage returns, then line feeds, then surrounding whitespace.
		return RunProcess(text, arguments).Trim('\r').Trim('\n').TrimEnd().TrimStart();
	}

	/// <summary>
	/// The process runs hidden with stdout redirected; it is waited on before stdout is read, and
	/// null is returned if Process.Start yields no process.
	/// </summary>
	protected static string RunProcess(string fileName, string arguments)
	{
		string result = null;
		using (Process process = Process.Start(new ProcessStartInfo
		{
			FileName = fileName,
			Arguments = arguments,
			RedirectStandardOutput = true,
			UseShellExecute = false,
			CreateNoWindow = true
		}))
		{
			process?.WaitForExit();
			result = process?.StandardOutput.ReadToEnd();
		}
		return result;
	}

	/// <summary>
	/// Returns the top-level device, not the matching child, or null when no tree contains the root
	/// mount.
	/// </summary>
	private static BlockDevice FindRootDevice(BlockDeviceList list)
	{
		return Enumerable.FirstOrDefault(list.BlockDevices, (BlockDevice device) => ContainsRootMount(device));
	}

	/// <summary>
	/// Depth-first: a device matches if its own mount point equals the root-mount string or any
	/// descendant's does.
	/// </summary>
	private static bool ContainsRootMount(BlockDevice device)
	{
		if (device.MountPoint == ResourceStrings.GetString(1582503838))
		{
			return true;
		}
		if (device.Children == null || device.Children.Count == 0)
		{
			return false;
		}
		return Enumerable.Any(device.Children, (BlockDevice child) => ContainsRootMount(child));
	}
}
