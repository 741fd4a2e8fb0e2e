/*
 * Defines the floor-move toolbar entry: the constructor registers its id, category, description,
 * icon type and help text, and changing it opens a tutorial panel.
 */
using System;

[ToolbarHint(CommandCategory.Move, "Each part in your build volume is fixed to one floor only. This will determine to which Z coordinate the supports are created but also on which level the part is nested. You can switch the floor for a part by using the 'switch to floor' tool ", 0)]
internal sealed class FloorAssignTool : ElementBase2
{
    public FloorAssignTool() : base("Z-FloorMove")
    {
		SetCategory("WalkthroughFloorMove");
        SetDescription("Each part in your build volume is fixed to one floor only. This will determine to which Z coordinate the supports are created but also on which level the part is nested. You can switch the floor for a part by using the 'switch to floor' tool ");
		SetElementType(typeof(IconBuilder));
		SetHelpText(LocalizedStrings.qzw());
    }

    public override String GetTag() {
        return LocalizedStrings.LocalizedText167();
    }

    public override String GetDescription() {
        return LocalizedStrings.rhl();
    }

    protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);

		// The base handler runs first; then a panel is built over a directory store that the
		// dialog factory creates for the named package, and is shown.
		new FeatureListPanel(AppStartup.dialogFactory.CreateDirectoryStore("Quick start workshop tutorial-1-Harmonizing-floor-1.profilepackage", true)).ShowWindow();
	}
}
