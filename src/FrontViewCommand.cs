/*
 * Switches the scene to the front view. The shortcut and element type are set once in the
 * constructor, and OnChanged does the switch.
 */
using System;
using FCore.fservices.KeyService;

[ToolbarHint(CommandCategory.View, "Switch the view to front view.", 0)]
internal sealed class FrontViewCommand : SupportOptionsBase
{
	public FrontViewCommand() : base(EncodedStringTable.LookupString(-2032532337))
	{
		this.SetCategory(EncodedStringTable.LookupString(-2032478958));
		this.SetDescription(EncodedStringTable.LookupString(-2032478958));
		this.SetElementType(typeof(LayoutRefresher));
		this.SetShortcut(FKey.Escape | FKey.F3 | FKey.A | FKey.Control);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.ResourceText022();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.ResourceText022();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		this.ResetOptions();
		// ResetOptions runs first, and only then is the command marked read-only.
		this.SetReadOnly(true);
		SceneState.viewMode = LayoutMode.Front;
		// The fit is applied after viewMode is set, framing the scene along the negative view
		// axis.
		AppStartup.GetMainWindow().View.FitToBounds(-Vector33.ViewAxis);
	}
}
