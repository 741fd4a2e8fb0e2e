using System;
using System.Reflection;

/// <summary>
/// Finds an assembly the application domain has already loaded, by full or simple name; gives
/// null when none matches, so the caller can load it itself.
/// </summary>
internal static class AssemblyLoader
{
	public static Assembly LoadAssembly(string assemblyName)
	{
		if (string.IsNullOrEmpty(assemblyName))
		{
			return null;
		}
		string simpleName = new AssemblyName(assemblyName).Name;
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			AssemblyName name = assembly.GetName();
			if (string.Equals(name.FullName, assemblyName, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(name.Name, simpleName, StringComparison.OrdinalIgnoreCase))
			{
				return assembly;
			}
		}
		return null;
	}
}
