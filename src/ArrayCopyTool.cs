/*
 * A move-category tool entry that opens a nesting panel when it is triggered. The constructor sets
 * its category, description, icon type and help text, and both the tag and the description come
 * from the same localized title.
 */
using System;

internal sealed class ArrayCopyTool:ElementBase2 {
	[ToolbarHint(CommandCategory.Move, "You can copy objects easily by giving in the number of desired total copies. Automatic placement will copy the amount in a square raster. Select manual array placement if you would like a different orientation. The copies that are going to be created show in red boxes on the build plate.", 0)]
	public ArrayCopyTool()
		: base(EncodedStringTable.LookupString(-2032532785)) {
		SetCategory(EncodedStringTable.LookupString(-2032494005));
		SetDescription(EncodedStringTable.LookupString(-2032494005));
		SetElementType(typeof(ArrayCopyIcon));
		SetHelpText(LocalizedStrings.ResourceText315());
	}

	public override string GetTag() {
		return LocalizedStrings.ArrayCopyTitle();
	}

	public override string GetDescription() {
		return LocalizedStrings.ArrayCopyTitle();
	}

	protected override void OnChanged(EventArgs e) {
		base.OnChanged(e);
		// The panel is built and placed only when the main window allows a NestingPanel to open;
		// otherwise the change does nothing beyond the base handling.
		if (AppStartup.GetMainWindow().CanOpenTool<NestingPanel>()) {
			IToolItem item = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032632669), false);
			NestingPanel panel = new NestingPanel(item);
			PlaceElement(panel, item);
		}
	}
}
