/*
 * A support-category entry that installs a repeat-place tool for tree supports when triggered. If
 * the scene accepts the tool, the entry hides and locks itself and opens an editor on the support
 * profile's tree setting. ClearAutoSupport, which is passed to the tool, lifts the read-only state
 * again.
 */
using System;

[ToolbarHint(CommandCategory.Supports, "The tree support acts similar to the single support. However it has multiple branches that can support multiple parts of the model. It saves material and makes post processing quicker by reducing the amount of feet.", 0)]
internal sealed partial class TreeSupportSetting:SupportOptionsBase {
	public TreeSupportSetting()
		: base(EncodedStringTable.LookupString(-2032650806)) {
		SetCategory(EncodedStringTable.LookupString(-2032471944));
		SetDescription(EncodedStringTable.LookupString(-2032471944));
		SetElementType(typeof(GridLinesLayer));
		SetNotifying(true);
		SetHelpText(LocalizedStrings.TreeSupportHelp());
	}

	public override string GetTag() {
		return LocalizedStrings.TreeSupportTitle();
	}

	public override string GetDescription() {
		return LocalizedStrings.TreeSupportTitle();
	}

	protected override void OnChanged(EventArgs e) {
		base.OnChanged(e);
		RepeatPlaceTool tool = new RepeatPlaceTool(LocalizedStrings.TreeSupportTitle(), new Action(StartAutoSupport), new Action(ClearAutoSupport), true, 0, false);
		tool.SetMessageAction(new Action<ItemSlot>(OnSlotSelected));
		// The entry is hidden and made read-only only when SceneState.SetTool accepts the tool;
		// otherwise nothing else changes.
		if (SceneState.SetTool(tool, false)) {
			SetHidden(true);
			SetReadOnly(true);
			IToolItem item = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032498201), true);
			AttachedObjectEditor editor = new AttachedObjectEditor(item, true, SceneState.GetSupportProfile().SupportTreeSetting);
			AppStartup.GetMainWindow().ShowEditor(editor, item, true);
		}
	}

	/// <summary>
	/// Only read-only is cleared here, so the hidden state set in OnChanged stays.
	/// </summary>
	public void ClearAutoSupport() {
		SetReadOnly(false);
	}
}
