/*
 * Opens two named embedded resources through StreamDecryptor and runs an entry routine from each.
 * The two sets work alike: a per-thread cached stream, plus a synchronized factory that creates
 * the shared context once and, only on that first creation, runs the entry routine with the new
 * invoker or host. The entry routine calls the factory again, but the context is already set by
 * then, so the call does not recurse and the lock can be re-entered on the same thread.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static class ResourceLoader
{
	private static ResourceContext? context;

	/// <summary>
	/// Marked ThreadStatic, so each thread opens and keeps its own stream.
	/// </summary>
	[ThreadStatic]
	private static Stream? stream;

	// Placeholder key
	private static readonly byte[] ResourceKey = new byte[128];

	public static string GetResourceKey()
	{
		return ResourceStrings.GetString(1582500907);
	}

	public static Stream GetResourceStream()
	{
		if (stream == null)
		{
			stream = StreamDecryptor.dnu(typeof(ResourceLoader).Assembly.GetManifestResourceStream("780f635e4ba84915c914e57c0d3d3b8b"), ResourceKey, GetResourceKey());
		}
		return stream;
	}

	internal static void RunEntryPoint(AssemblyInvoker invoker)
	{
		object[] array = new object[1] { invoker };
		// The invoker is passed as the single argument to the routine named by the string.
		GetInvoker().aqky(GetResourceStream(), "6,:CT`Pfg;", array);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public static AssemblyInvoker GetInvoker()
	{
		bool flag = false;
		if (context == null)
		{
			context = new ResourceContext();
			flag = true;
		}
		// A new invoker is returned on every call, and each one wraps the same shared context.
		AssemblyInvoker invoker = new AssemblyInvoker(context);
		if (flag)
		{
			RunEntryPoint(invoker);
		}
		return invoker;
	}

	// The members below read a second embedded resource through ScriptHost/HostContext. Callers
	// use both sets (GetInvoker/GetResourceStream and GetSharedInstance/OpenEmbeddedStream).
	private static HostContext host;

	/// <summary>
	/// Marked ThreadStatic like the stream above, so the second resource is also opened once per
	/// thread.
	/// </summary>
	[ThreadStatic]
	private static Stream resourceStream;

	public static string GetResourceName()
	{
		return EncodedStringTable.LookupString(-2032511142);
	}

	public static Stream OpenEmbeddedStream()
	{
		if (resourceStream == null)
		{
			resourceStream = StreamDecryptor.Decrypt(typeof(ResourceLoader).Assembly.GetManifestResourceStream("57dd63cc06fd41efa82c6efe40ffde00"), ResourceKey, GetResourceName());
		}
		return resourceStream;
	}

	internal static void InvokeWithArgs(ScriptHost scriptHost)
	{
		object[] locale = new object[] { scriptHost };
		GetSharedInstance().Execute(OpenEmbeddedStream(), "fiVH^?!L`D", locale);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public static ScriptHost GetSharedInstance()
	{
		bool flag = false;
		if (host == null)
		{
			host = new HostContext();
			flag = true;
		}
		// As in GetInvoker, each call returns a new ScriptHost over the single shared HostContext.
		ScriptHost scriptHost = new ScriptHost(host);
		if (flag)
		{
			InvokeWithArgs(scriptHost);
		}
		return scriptHost;
	}
}
