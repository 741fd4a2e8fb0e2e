using SkiaSharp;
using System;
using System.Collections.Generic;

internal static class ResourceLoader
{
	// Placeholder key.
	private static readonly byte[] ResourceKey = new byte[128];

	private static HostContext host;

	/// <summary>
	/// ThreadStatic gives each thread its own cached stream, so each thread decrypts the resource
	/// once on first use.
	/// </summary>
	[ThreadStatic]
	private static System.IO.Stream resourceStream;

	public static string GetResourceName()
	{
		return EncodedStringTable.LookupString(-2032511142);
	}

	public static System.IO.Stream OpenEmbeddedStream()
	{
		if (ResourceLoader.resourceStream == null)
		{
			ResourceLoader.resourceStream = StreamDecryptor.Decrypt(typeof(ResourceLoader).Assembly.GetManifestResourceStream("57dd63cc06fd41efa82c6efe40ffde00"), ResourceLoader.ResourceKey, ResourceLoader.GetResourceName());
		}
		return ResourceLoader.resourceStream;
	}

	internal static void InvokeWithArgs(ScriptHost scriptHost)
	{
		object[] locale = new object[] { scriptHost };
		ResourceLoader.GetSharedInstance().Execute(ResourceLoader.OpenEmbeddedStream(), "fiVH^?!L`D", locale);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public static ScriptHost GetSharedInstance()
	{
		bool flag = false;
		if (ResourceLoader.host == null)
		{
			ResourceLoader.host = new HostContext();
			flag = true;
		}
		// Every call returns a new ScriptHost, but all of them wrap the one HostContext.
		ScriptHost scriptHost = new ScriptHost(ResourceLoader.host);
		if (flag)
		{
			ResourceLoader.InvokeWithArgs(scriptHost);
		}
		return scriptHost;
	}
}
