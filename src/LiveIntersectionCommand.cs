/*
 * Toggles live calculation of support intersections. The on/off state is the command's own
 * read-only flag rather than a scene setting. Close is empty, so the calls to it refresh nothing.
 * Each change runs RenderShadow on every loaded model between two selection-mode calls, then
 * publishes OptionFlags.
 */
using System;

[ToolbarHint(CommandCategory.View, "This command allows you to toggle the automatic calculation of supports intersecting with your model. Using large parts (200mb+) you might experience a small delay in placing manual supports when live update of intersections is used. Toggling this off prevents that delay. ", 0)]
internal sealed class LiveIntersectionCommand : Command
{
	public LiveIntersectionCommand() : base(EncodedStringTable.LookupString(-2032662336))
	{
		this.SetCategory(EncodedStringTable.LookupString(-2032442506));
		this.SetDescription(EncodedStringTable.LookupString(-2032442487));
		this.SetElementType(typeof(ArrowOverlay));
		// Live calculation is on at start; the checked state lives on the command.
		this.SetReadOnly(true);
		this.Close();
		this.Priority = 1038;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText0203();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText0223();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// Inverting the read-only flag is the toggle itself: true on the first change becomes
		// false.
		this.SetReadOnly(!this.IsReadOnly());
		this.Close();
		// Mode three stays set for the whole loop and is replaced by mode one only after the last
		// model is done.
		SelectionHelper.SetModeThree();
		// Switched on, every model runs its analysis again with the current settings.
		foreach (FCore.objects.RenderContext stl in AppSettings.Stls) { stl.RenderShadow(); }
		SelectionHelper.SetModeOne();
		MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
	}

	/// <summary>
	/// Empty: no setting drives this button's icon or type, so there is nothing to refresh.
	/// </summary>
	public override void Close()
	{
	}
}
