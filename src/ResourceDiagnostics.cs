/*
 * Logs the process's GDI and USER object counts while a debugger is attached, and throws once USER
 * objects exceed 2000; a separate counter tallies TrackCall invocations.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

public static class ResourceDiagnostics {
	[DllImport("User32", EntryPoint = "GetGuiResources")]
	public static extern int GetGuiResources(nint processHandle, int flags);

	public static ResourceKind Kind = ResourceKind.UserObjects;

	public static int CallCount = 0;

	public static void CheckResourceLimits(nint handle)
	{
		// Without a debugger the check returns at once, so it cannot throw then.
		if (!Debugger.IsAttached)
		{
			return;
		}
		// Flag 0 requests the GDI object count; flag 1 below requests USER objects.
		int gdiObjects = GetGuiResources(Process.GetCurrentProcess().Handle, 0);
		DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582302960) + gdiObjects.ToString());
		int userObjects = GetGuiResources(Process.GetCurrentProcess().Handle, 1);
		DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582302944) + userObjects.ToString());
		// The comparison is strict, so a count of exactly 2000 passes.
		if (userObjects > 2000)
		{
			throw new Exception(ResourceStrings.GetString(1582302860));
		}
	}

	public static int TrackCall(nint handle, nint data)
	{
		CallCount++;
		return 1;
	}
}
