using System.Reflection;

internal static partial class AssemblyResolver
{
	private sealed partial class LazyAssembly
	{
		/// <summary>
		/// Loads the assembly on first use and keeps it; concurrent first calls may each load it,
		/// and the runtime hands back the same assembly.
		/// </summary>
		internal Assembly GetAssembly()
		{
			Assembly assembly = mAssembly;
			if (assembly == null)
			{
				assembly = LoadAssembly(mAssemblyName);
				mAssembly = assembly;
			}
			return assembly;
		}
	}
}
