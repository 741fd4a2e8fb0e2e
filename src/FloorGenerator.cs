/*
 * Defines two toolbar commands that set their category, description, element type and help text in
 * their constructors and act in OnChanged after the base handler runs. The floor command opens a
 * new GraphPanel with a freshly created tool item, but only when the main window reports that
 * panel type as available. The about command shows a modal EulaForm built on a new dialog.
 */
using System;

[ToolbarHint(CommandCategory.Move, "If you have a large vertical print area on your print table and your parts are small you can add one or more floors. Floors help you to increase the output of your printer. You can use this tool to add a floor. A popup box will appear that will present various options for generating a floor. The floor is generated according to a recursive algoritm that generates a structure without large overhangs. Secondly it has a 'weakness' over its diagonals that allows you to break away the structure more easily ", 0)]
internal sealed class FloorGenerator : ElementBase2 {
	public FloorGenerator() : base(EncodedStringTable.LookupString(-2032532866)) {
		SetCategory(EncodedStringTable.LookupString(-2032471340));
		SetDescription(EncodedStringTable.LookupString(-2032471340));
		SetModified(true);
		SetElementType(typeof(CornerMarkerGeometry));
		SetHelpText(LocalizedStrings.FloorHelpText());
	}
	public override string GetTag() {
		return LocalizedStrings.FloorHelpText();
	}
	public override string GetDescription() {
		return LocalizedStrings.FloorHelpText();
	}
	/// <summary>
	/// Does nothing beyond the base handler when no GraphPanel can be shown.
	/// </summary>
	protected override void OnChanged(EventArgs e) {
		base.OnChanged(e);
		if (AppStartup.GetMainWindow().IsAvailable<GraphPanel>()) {
			IToolItem item = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032632793), false);
			GraphPanel panel = new GraphPanel(item);
			PlaceElement(panel, item);
		}
	}
}

internal sealed class AboutCommand : ElementBase2 {
	public AboutCommand() : base(EncodedStringTable.LookupString(-2032517541)) {
		SetCategory(EncodedStringTable.LookupString(-2032498537));
		SetDescription(EncodedStringTable.LookupString(-2032498537));
		SetElementType(typeof(PolygonGridPattern));
		SetHelpText(LocalizedStrings.AboutHelpText());
	}
	/// <summary>
	/// Tag and description share one localized text, which is separate from the help text set in
	/// the constructor.
	/// </summary>
	public override string GetTag() {
		return LocalizedStrings.LocalizedText2032498537();
	}
	public override string GetDescription() {
		return LocalizedStrings.LocalizedText2032498537();
	}
	protected override void OnChanged(EventArgs e) {
		base.OnChanged(e);
		new EulaForm(AppStartup.dialogFactory.CreateDialog(EncodedStringTable.LookupString(-2032662639), true), true).ShowDialog();
	}
}
