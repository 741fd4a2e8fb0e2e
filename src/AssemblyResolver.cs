/*
 * Answers AppDomain resource-resolve requests made by this assembly from a name-to-assembly map.
 * RegisterResolver hooks OnResourceResolve, which turns away other requesters and re-entrant
 * calls, and ResolveResource then builds the map once and looks the name up. The map comes from a
 * ':'-separated list whose entries each split on '|' into an assembly name followed by the
 * resource names it serves. All names from one entry share a single LazyAssembly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

internal static partial class AssemblyResolver
{
	/// <summary>
	/// Compared by reference against each requesting assembly, and also locked on while the map is
	/// built.
	/// </summary>
	private static readonly Assembly mOwnAssembly;

	private static volatile Dictionary<string, LazyAssembly> mResourceMap;

	[ThreadStatic]
	private static bool mResolving;

	static AssemblyResolver()
	{
		mOwnAssembly = typeof(AssemblyResolver).Assembly;
	}

	internal static void RegisterResolver()
	{
		AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
	{
		if ((object)args.RequestingAssembly != (object)mOwnAssembly)
		{
			return null;
		}
		if (mResolving)
		{
			return null;
		}
		return ResolveResource(args.Name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly ResolveResource(string name)
	{
		mResolving = true;
		try
		{
			EnsureResourceMap();
			LazyAssembly entry;
			if (!mResourceMap.TryGetValue(name, out entry))
			{
				return null;
			}
			return entry.GetAssembly();
		}
		finally
		{
			// Cleared in finally so an exception does not leave this thread refusing every later
			// request.
			mResolving = false;
		}
	}

	private static void EnsureResourceMap()
	{
		// Double-checked lock: the volatile field is assigned only after the map is filled, so
		// readers outside the lock never see a partial map.
		if (mResourceMap == null)
		{
			Assembly lockObject = mOwnAssembly;
			Monitor.Enter(lockObject);
			try
			{
				if (mResourceMap == null)
				{
					string data = ResourceStrings.GetString(1582301395);
					string[] entries = data.Split(new char[] { ':' });
					Dictionary<string, LazyAssembly> map = new Dictionary<string, LazyAssembly>(13, StringComparer.Ordinal);
					for (int i = 0; i != entries.Length; i++)
					{
						string[] parts = entries[i].Split(new char[] { '|' });
						LazyAssembly lazyAssembly = new LazyAssembly(parts[0]);
						for (int j = 1; j != parts.Length; j++)
						{
							// Add throws if a resource name appears twice; for entry "A|x|y", both
							// x and y map to the one LazyAssembly for A.
							map.Add(parts[j], lazyAssembly);
						}
					}
					mResourceMap = map;
				}
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}
	}

	private sealed partial class LazyAssembly
	{
		private readonly string mAssemblyName;

		private volatile Assembly mAssembly;

		internal LazyAssembly(string assemblyName)
		{
			this.mAssemblyName = assemblyName;
		}

		private static Assembly LoadAssembly(string assemblyName)
		{
			Assembly assembly = AssemblyLoader.LoadAssembly(assemblyName);
			if (assembly == null)
			{
				assembly = Assembly.Load(assemblyName);
			}
			return assembly;
		}
	}
}
