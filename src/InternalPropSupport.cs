/*
 * Command that places an internal prop, a single beam joining two picked points on one model. When
 * the command changes, it installs a spawner tool that has BuildPropFromPicks and
 * ResetSupportFlags as callbacks and DrawLiveHelpLine as its selection handler. It then opens an
 * editor bound to the profile's internal-prop settings.
 */
using System;
using System.Linq;

/// <summary>
/// Provides the functionality for a interface element as a support prop, which
/// is placed between sections.
/// </summary>
[ImageAttribute(SettingsPage.Supports, "The internal props can be used to support narrow area's between to sections of a part. They generate a single beam connecting part to part.", 0)]
internal sealed partial class InternalPropSupport : CommandBase {
	public InternalPropSupport()
		: base("Internal props") {

		SetLabel("connecting-beam");
		SetTooltip("conbeam");
		SetIsDirty(true);
		DefaultSize = 1038;
		SetItemType(typeof(PropPartType));
		SetCategory(ResourceStrings2.kll());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code() {
		return ResourceStrings2.nay();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescriptionText() {
		return ResourceStrings2.naz();
	}

	protected override void OnChanged(System.EventArgs e) {
		base.OnChanged(e);

		// The tool uses the same resource string that Code() returns.
		var def = new BatchSpawner(ResourceStrings2.nay(), BuildPropFromPicks, ResetSupportFlags, false, 2, false);
		def.SetSelectionHandler(DrawLiveHelpLine);

		// Only when the tool is accepted is the command enabled, shown and given its settings
		// editor.
		if (AppSettings.SetTool(def, false)) {
			SetIsEnabled(true);
			IsVisible(true);

			var skin = AppHost.Locator.__n015a69a70f1aebcacad00a7a("sp_support_internal_prop", true);
			var para = new AttachedSettingsEditor(skin, true, AppSettings.GetSupportProfile().SupportInternalPropSettings, false);
			AppHost.ajpy().peg(para, skin, true);
		}
	}

	/// <summary>
	/// Confirming the two picks builds one internal prop between them (both on the first picked
	/// model), as one undoable command.
	/// </summary>
	public void BuildPropFromPicks() {
		List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
		// Fewer than two picks builds nothing, and any picks after the second are ignored.
		if (picks.Count < 2) return;
		RenderContext model = picks[0].Owner;
		// Settings attached through the editor take precedence, and the profile's internal-prop
		// settings are used when none are attached.
		InternalSupport prop = new InternalSupport(model, AppSettings.GetAttachedSettings<FCore.objects.FSupportInternalPropSettings>() ?? AppSettings.GetSupportProfile().SupportInternalPropSettings);
		prop.AddSupportBeam(picks[0].StartKind, picks[1].StartKind);
		// Adding the command to the undo history is what makes the new prop undoable.
		AppSettings.UndoHistory.AddStep(new ModelCommand(model, prop), false);
	}

	public void DrawLiveHelpLine(StlPlacement g) {
		// The line is drawn only when live support help is on and alvt() returns exactly 1. It
		// runs from the placement position to the StartKind of the first ItemModel in alvs.
		if (!AppSettings.GetSettings().LiveSupportHelp) return;
		if (AppHost.ajpy().pdd.aabw.alvt() != 1) return;
		var section = AppHost.ajpy().pdd.aabw.alvs.First<ItemModel>().StartKind;
		AppHost.ajpy().pdd.aafu(g.position, section, AppSettings.GetSettings().NodeLineColor, 2f);
	}

	public void ResetSupportFlags() {
		IsVisible(false);
	}
}
