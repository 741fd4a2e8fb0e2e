/*
 * Element registering TrianglePreset as its element type, whose change handler puts the scene into
 * a SelectionTool with DialogMode.None.
 */
using System;

internal sealed class StartupPage : ElementBase2
{
	public StartupPage() : base(EncodedStringTable.LookupString(-2032649587))
	{
		SetCategory(EncodedStringTable.LookupString(-2032481066));
		SetDescription(EncodedStringTable.LookupString(-2032481066));
		SetElementType(typeof(TrianglePreset));
		SetHelpText(LocalizedStrings.LocalizedText2622());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText3082();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText3082();
	}

	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		// An already active SelectionTool is switched through activeMode to DialogMode.None rather
		// than replaced, and nothing is published.
		if (SceneState.IsToolOfType(typeof(SelectionTool)))
		{
			((SelectionTool)SceneState.activeMode).ApplyMode(DialogMode.None);
			return;
		}
		// OptionFlags are published only when SetTool reports success.
		if (SceneState.SetTool(new SelectionTool(DialogMode.None, null, null), false))
		{
			MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
		}
	}
}
