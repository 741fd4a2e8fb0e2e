/// <summary>Names callers use for members that exist under other names.</summary>
internal sealed partial class ReportBuilder
{
	/// <summary>Adds a value source whose variables the template and expressions can use.</summary>
	public void SetItem(IExtraVariableProvider provider) => AddProvider(provider);

	public void AddSource(IExtraVariableProvider provider) => AddProvider(provider);

	/// <summary>Processes the template text into the report.</summary>
	public void SetTemplate(string template) => Process(template);

	public void SetText(string template) => Process(template);

	public void ProcessTemplate(string template) => Process(template);

	/// <summary>The report text built so far.</summary>
	public string Build() => GetText();

	/// <summary>Lists the available variables, grouped by source.</summary>
	public string GetVariableHelp() => GetDescription();

	public string GetPdict() => GetDescription();
}
