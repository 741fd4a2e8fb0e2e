/*
 * Registers a command with a document icon whose OnChanged, after base handling, builds a
 * SplashScreen from a resource loaded through the dialog factory and refreshes it.
 */
using System;

internal sealed class OpenDocumentCommand : ElementBase2
{
	public OpenDocumentCommand() : base(EncodedStringTable.LookupString(-2032517569))
	{
		SetCategory(EncodedStringTable.LookupString(-2032477257));
		SetDescription(EncodedStringTable.LookupString(-2032477257));
		SetElementType(typeof(DocumentIconDrawing));
		SetHelpText(LocalizedStrings.OpenDocumentText());
	}

	public override string GetTag() => LocalizedStrings.OpenDocumentText();

	public override string GetDescription() => LocalizedStrings.OpenDocumentText();

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		new SplashScreen(AppStartup.dialogFactory.LoadResource(EncodedStringTable.LookupString(-2032516200), true)).Refresh();
	}
}
