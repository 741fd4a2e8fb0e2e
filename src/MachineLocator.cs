internal abstract class MachineLocator
{
	/// <summary>
	/// The result is nullable and the out values report the outcome. Callers should check found
	/// before using the returned machine.
	/// </summary>
	public virtual FCore.pelleria.Machine? FindMachine( string? name, out bool found, out string? message ) => ReadMachine( name, out found, out message );

	// FindMachine under the names the machine readers override, each reader one of them; finds nothing by default.
	public virtual FCore.pelleria.Machine? ReadMachine( string? name, out bool found, out string? message ) => LoadMachine( name, out found, out message );

	public virtual FCore.pelleria.Machine? LoadMachine( string? name, out bool found, out string? message ) => ImportFile( name, out found, out message );

	public virtual FCore.pelleria.Machine? ImportFile( string? name, out bool found, out string? message )
	{
		found = false;
		message = null;
		return null;
	}
}
