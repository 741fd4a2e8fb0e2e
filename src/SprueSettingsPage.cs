/*
 * Adds a settings element that, when changed, starts a placement tool and opens an editor bound to
 * the long sprue settings. It uses the scene tool when objects are loaded and the
 * application-level tool otherwise. While the tool runs, the element is hidden and read-only, and
 * ReleaseLock, handed to the tool, makes it editable again.
 */
using System;

internal sealed partial class SprueSettingsPage : ElementBase2 {
	public SprueSettingsPage() : base(EncodedStringTable.LookupString(-2032650058)) {
		SetCategory(EncodedStringTable.LookupString(-2032482300));
		SetDescription(EncodedStringTable.LookupString(-2032482300));
		SetElementType(typeof(CornerSupportShape));
		SetNotifying(true);
		SetHelpText(LocalizedStrings.LocalizedText1683());
	}

	/// <summary>
	/// Tag and description return the same localized text that also names both tools started in
	/// OnChanged.
	/// </summary>
	public override string GetTag() {
		return LocalizedStrings.LocalizedText1643();
	}

	public override string GetDescription() {
		return LocalizedStrings.LocalizedText1643();
	}

	protected override void OnChanged(EventArgs a) {
		base.OnChanged(a);
		// With no part in the scene the long sprue goes on the window's part: the window's pick mode and
		// its settings panel, as the window's reservoir sprue (ReservoirSettingsPage) opens them.
		if (SceneState.stlObjects.Count == 0) {
			if (AppSettings.SetTool(new BatchSpawner(LocalizedStrings.LocalizedText1643(), ApplyWindowTool, ReleaseLock, false, 2, false), false)) {
				SetHidden(true);
				SetReadOnly(true);
				ISceneNode node = AppHost.Locator.CreateNode(EncodedStringTable.LookupString(-2032498201), true);
				AppHost.ajpy().peg(new AttachedSettingsEditor(node, true, AppSettings.GetSettings().SprueLongSettings, false), node, true);
			}
			// Returning here keeps the scene tool below from also being set.
			return;
		}
		// The element is locked and the editor opened only if SetTool returns true, so a refused
		// tool leaves everything unchanged.
		if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.LocalizedText1643(), ApplyTool, ReleaseLock, false, 2, false), false)) {
			SetHidden(true);
			SetReadOnly(true);
			IToolItem d = AppStartup.dialogFactory.FindTool(EncodedStringTable.LookupString(-2032498201), true);
			AttachedObjectEditor o = new AttachedObjectEditor(d, true, SceneState.GetSettings().SprueLongSettings);
			AppStartup.GetMainWindow().ShowEditor(o, d, true);
		}
	}

	/// <summary>
	/// Clears only the read-only flag and leaves the hidden flag set.
	/// </summary>
	public void ReleaseLock() {
		SetReadOnly(false);
	}
}
