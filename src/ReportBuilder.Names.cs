/// <summary>Names callers use for members that exist under other names.</summary>
internal sealed partial class ReportBuilder
{
	/// <summary>The value sources (types) a material set is built from.</summary>
	public static List<Type> zts => SourceTypes;

	/// <summary>Adds a value source whose variables the template and expressions can use.</summary>
	public void SetItem(IExtraVariableProvider provider) => AddProvider(provider);

	public void AddSource(IExtraVariableProvider provider) => AddProvider(provider);

	public void zua(IExtraVariableProvider provider) => AddProvider(provider);

	public void zuc() => Clear();

	/// <summary>Processes the template text into the report.</summary>
	public void SetTemplate(string template) => Process(template);

	public void SetText(string template) => Process(template);

	public void zue(string template) => Process(template);

	/// <summary>The report text built so far.</summary>
	public string Build() => GetText();

	public string zud() => GetText();

	/// <summary>Sets the expression; an empty result means it was accepted.</summary>
	public string zuk(string text) => SetExpression(text);

	/// <summary>Evaluates the stored expression.</summary>
	public float zuj() => Evaluate();

	/// <summary>Lists the available variables, grouped by source.</summary>
	public string GetVariableHelp() => GetDescription();

	public string GetPdict() => GetDescription();
}
