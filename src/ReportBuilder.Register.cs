/// <summary>The name the slice-report formulas use to add a value source.</summary>
internal sealed partial class ReportBuilder
{
	public void Register(IExtraVariableProvider provider) => AddProvider(provider);
}
