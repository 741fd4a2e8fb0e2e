/// <summary>
/// Tool page built with one named option that has two choices and a preselected value, all from the
/// string table. ApplyTo passes its parameter to ApplyMatrix by reference, so a reassignment there
/// doesn't change the caller's variable.
/// </summary>
internal sealed class ToolSettingsPage : ToolBase
{
	public ToolSettingsPage() : base(EncodedStringTable.LookupString(-2032428188))
	{
		string selected = EncodedStringTable.LookupString(-2032428198);
		this.SetOptions(EncodedStringTable.LookupString(-2032428527), new string[2] { EncodedStringTable.LookupString(-2032457959), EncodedStringTable.LookupString(-2032417698) });
		this.SetSelectedOption(selected);
	}

	public void ApplyTo(Matrix42 matrix)
	{
		this.ApplyMatrix(ref matrix);
	}
}
