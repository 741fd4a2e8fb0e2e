using System.Collections.Generic;

namespace FCore.pelleria
{
	/// <summary>
	/// A machine is a value source of the slice-report formulas (ReportBuilder): its tagged
	/// properties are the variables, and it adds no extra ones (unlike a print profile's custom values).
	/// </summary>
	public sealed partial class Machine : IExtraVariableProvider
	{
		public List<Expression> GetExtraVariables() => new List<Expression>();

		/// <summary>
		/// Readies a machine just read from a file or the server before it is linked and used: it
		/// gets its default print and support profile when it has none.
		/// </summary>
		public void Initialize() => EnsureDefaultProfiles();
	}
}
