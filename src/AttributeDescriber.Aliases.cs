/// <summary>The names the console commands use to read their arguments and print the usage line.</summary>
internal partial class AttributeDescriber
{
	public bool TryParse(params string[] args) => Parse(args);

	public bool ParseArguments(params string[] args) => Parse(args);

	public string Usage() => GetUsage();
}
