/*
 * A mesh-category tool entry that opens a ParameterPage when triggered, if the main window allows
 * one. Its description comes from a different localized string than its tag, and the constructor
 * also marks the entry as modified.
 */
using System;

[ToolbarHint(CommandCategory.Mesh, "\r\nIf you notice in arches of your printed models you have to much material there is a change that you experience 'z bleed'. \r\nThe light penetrates to deep into the resin thereby exposing extra material in other layers than the current projected layer. \r\nYou can try to reduce this over exposure by applying a little correction.\r\n<br /><br />\r\nThis setting or command applies a correction to prevent over exposure of downward facing surfaces. \r\nIt compresses the mesh in vertical direction depending on face angle. A full downward face gets the full correction. A partially downward face only \r\n<br /><br />\r\nMake sure when using this function as a command in the editor that it is not enabled as a setting in the print profile. This would result in double correction.\r\n", 0)]
internal sealed class ZBleedCorrectionTool:ElementBase2 {
	public ZBleedCorrectionTool()
		: base(EncodedStringTable.LookupString(-2032533481)) {
		SetCategory(EncodedStringTable.LookupString(-2032472953));
		// Category and description are looked up under two different encoded keys here.
		SetDescription(EncodedStringTable.LookupString(-2032472943));
		SetModified(true);
		SetElementType(typeof(CircleSamplePattern));
	}

	public override string GetTag() {
		return LocalizedStrings.ZBleedTitle();
	}

	public override string GetDescription() {
		return LocalizedStrings.ZBleedDescription();
	}

	protected override void OnChanged(EventArgs e) {
		base.OnChanged(e);
		// When the main window refuses a ParameterPage, the change does nothing beyond the base
		// handling. Otherwise a tool item and a page bound to it are created and placed together.
		if (AppStartup.GetMainWindow().CanOpenTool<ParameterPage>()) {
			IToolItem item = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032453458), false);
			ParameterPage page = new ParameterPage(item);
			PlaceElement(page, item);
		}
	}
}
