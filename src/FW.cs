/*
 * Defines three editor pieces: a redo command that forwards to the undo history in SceneState, a
 * settings panel that lays out machine and profile choosers beside preview images, and a scale
 * tool that opens a calibration page. The panel's data runs from the chosen machine file path to a
 * profile title. It then goes through ProjectState.LoadProfile into two rendered previews and a
 * 256-point chart. The browse dialog, the input-change handlers and the after-refresh hook all end
 * in that same UpdatePreview call. Labels and keys come from LocalizedStrings and
 * EncodedStringTable lookups.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Performs a Redo operation.
/// </summary>
[ToolbarHint("Redo", CommandCategory.Edit, "Will redo the last command that was undone.", 0)]
internal sealed class RedoCommand : ElementBase2
{
	/// <summary>
	/// Redoes the last undone command after the base handling.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnChanged(EventArgs e)
	{
		// Base handling runs first; the redo then acts on the same SceneState.undoHistory that Run
		// uses.
		base.OnChanged(e);
		
		SceneState.undoHistory.Redo();
	}

	/// <summary>
	/// GetTag and GetDescription return localized text at call time, separate from the
	/// EncodedStringTable values the constructor stores with SetCategory and SetDescription.
	/// </summary>
	public override string GetTag() => LocalizedStrings.LocalizedText1482();
	
	public override string GetDescription() => LocalizedStrings.LocalizedText1492();
	
	/// <summary>
	/// Default constructor.
	/// </summary>
	public RedoCommand() : base(EncodedStringTable.LookupString(-2032532206))
	{
		SetCategory(EncodedStringTable.LookupString(-2032480564));
		
		SetDescription(EncodedStringTable.LookupString(-2032438265));

		SetElementType(typeof(GlyphIcon));

		// The shortcut is a bitwise OR of four FKey values (F7, F15, A and Control), so FKey is
		// used as a flag set and all four bits are stored in one value.
		SetShortcut(FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);

		SetModified(true);
		SetEnabled(true);
		SetPreview(true);
		SetSortOrder(0);
		
		SetHelpText(EncodedStringTable.LookupString(-2032513257));
	}

	/// <summary>
	/// Execute the Redo operation. <br/>
	/// Overwritten because REDO has no parameters needed. <br/>
	/// The undone command will be called directly.
	/// </summary>
	/// <param name="no_use_here"></param>
	/// <returns></returns>
	public override CommandResult Run(params string[] no_use_here)
	{
		// The arguments are ignored and Success is returned unless Redo throws, because nothing
		// Redo produces is checked.
		SceneState.undoHistory.Redo();
		
		return CommandResult.Success;
	}

	public override void Save()
	{
		// Logs the command name with every occurrence of one table string removed, using Replace
		// with an empty replacement.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty));
	}
} 

internal sealed partial class SettingsPanel2 : PanelBase
{
	/// <summary>
	/// BuildLayout and UpdatePreview call members on these fields without null checks, so all of
	/// them must be assigned before either method runs.
	/// </summary>
	private FCore.pelleria.Machine machine;
	private ProjectState projectState;
	private IFrameSettings mainLayout;
	private LabelControl machineGroup;
	private IFrameSettings machineLayout;
	private MachineOption machineOption;
	private LabelControl profileGroup;
	private IFrameSettings profileLayout;
	private IOptionItem profileOption;
	private Button2 browseButton;
	private IFrameSettings previewLayout;
	private LabelControl previewGroup;
	private ColorBrush firstPreview;
	private ColorBrush secondPreview;
	private IFrameSettings legendLayout;
	private ChartRenderer chartRenderer;
	private ColorBrush chartPreview;
	/// <summary>
	/// UpdatePreview sets this after each successful profile load; IsDirty reads it.
	/// </summary>
	private bool isDirty;
	
	/// <summary>
	/// Assembles the panel from the inside out. The machine, profile and legend layouts are filled
	/// first, then the legend is paired with the chart in previewLayout. Each group receives its
	/// layout as content, and the three groups are stacked in mainLayout. Finally mainLayout and
	/// PreviewControl are handed to LanguageControl.
	/// </summary>
	private void BuildLayout()
	{
		BuildButtons(true);

		// Each SetValues array here adds up to 100: 80 and 20 for the two chooser layouts, 50 and
		// 50 for legend beside chart, and 100 alone for the legend and main stacks.
		machineLayout.SetValues(new float[] { 80f, 20f });
		machineLayout.ApplyValues(new object[] { machineOption });
		machineGroup.SetContent(machineLayout);

		profileLayout.SetValues(new float[] { 80f, 20f });
		profileOption.SetFlag(true);
		profileOption.SetWidth(150);
		profileLayout.ApplyValues(new object[] { profileOption });
		// An empty string fills the first slot of this second entry, placing browseButton in the
		// second slot.
		profileLayout.ApplyValues(new object[] { string.Empty, browseButton });
		profileGroup.SetContent(profileLayout);

		legendLayout.SetValues(new float[] { 100f });
		// The legend alternates a localized text with each preview brush and ends with an
		// empty-string entry.
		legendLayout.ApplyValues(new object[] { LocalizedStrings.ResourceText204() });
		legendLayout.ApplyValues(new object[] { firstPreview });
		legendLayout.ApplyValues(new object[] { LocalizedStrings.LocalizedText314() });
		legendLayout.ApplyValues(new object[] { secondPreview });
		legendLayout.ApplyValues(new object[] { string.Empty });
		previewLayout.SetValues(new float[] { 50f, 50f });
		previewLayout.ApplyValues(new object[] { legendLayout, chartPreview });
		previewGroup.SetContent(previewLayout);

		mainLayout.SetValues(new float[] { 100f });
		mainLayout.ApplyValues(new object[] { machineGroup });
		mainLayout.ApplyValues(new object[] { profileGroup });
		mainLayout.ApplyValues(new object[] { previewGroup });

		((IToolItem)LanguageControl).AddItems(new IPersistable[] { mainLayout, PreviewControl });
	}
	
	/// <summary>
	/// Refreshes the previews.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnFirstInputChanged(object sender, EventArgs e)
	{
		UpdatePreview();
	}
	
	/// <summary>
	/// Refreshes the previews.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnSecondInputChanged(object sender, EventArgs e)
	{
		UpdatePreview();
	}
	
	/// <summary>
	/// Refreshes the previews.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnThirdInputChanged(object sender, EventArgs e)
	{
		UpdatePreview();
	}
	
	/// <summary>
	/// Loads the profile named by the profile option's title. Only if LoadProfile returns true, it
	/// redraws both previews at the brushes' current sizes, copies the values into the chart,
	/// redraws the chart and marks the panel dirty. On failure an error is shown, and the images,
	/// chart and dirty flag keep their earlier state.
	/// </summary>
	private void UpdatePreview()
	{
		if(projectState.LoadProfile(profileOption.GetTitle()))
		{
			projectState.ProfileLoaded = true;
			
			firstPreview.SetImage(projectState.RenderFirstPreview(firstPreview.GetWidth(), firstPreview.GetHeight()));
			secondPreview.SetImage(projectState.RenderSecondPreview(secondPreview.GetWidth(), secondPreview.GetHeight()));
			
			// Exactly 256 entries are copied, so projectState.Values and the array from GetYValues
			// each need at least 256 elements. Otherwise indexing throws before the chart render
			// and SetDirty run.
			for(int i = 0; i < 256; i++)
			{
				chartRenderer.GetYValues()[i] = projectState.Values[i];
			}

			chartPreview.SetImage(chartRenderer.RenderChart(chartPreview.GetWidth(), chartPreview.GetHeight()));
			
			SetDirty(true);
		}
		else
		{
			// The error text joins two localized strings around a table string; the failing
			// profile title is not part of it.
			AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032495773() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText222());	
		}
	}

	/// <summary>
	/// Nothing happens before a refresh; all refresh work is done in OnAfterRefresh.
	/// </summary>
	protected override void OnBeforeRefresh(object sender, EventArgs e)
	{
		
	}
	
	/// <summary>
	/// Refreshes the previews.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected override void OnAfterRefresh(object sender, EventArgs e)
	{
		// Each refresh calls LoadProfile again and, on success, sets the dirty flag even when
		// nothing changed.
		UpdatePreview();
	}

	public bool IsDirty()
	{
		return isDirty;
	}

	public void SetDirty(bool value)
	{
		isDirty = value;
	}
	
	public string GetPrimaryName()
	{
		// This is the same path Launch passes to the dialog as its starting path.
		return machineOption.GetFilePath();
	}
	
	public string GetSecondaryName()
	{
		return profileOption.GetTitle();
	}

	/// <summary>
	/// Launch reads owner and typeList without checks, so both must be set before the handler is
	/// raised.
	/// </summary>
	private sealed class DialogLauncher
	{
		public SettingsPanel2 owner;
		public List<Type> typeList;

		internal void Launch(object sender, EventArgs e)
		{
			// The dialog is given the current machine path and typeList.
			DialogInfo file = new DialogInfo(AppStartup.dialogFactory.GetDialogOwner(EncodedStringTable.LookupString(-2032641708), true), LocalizedStrings.LocalizedText228() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText019(), owner.machineOption.GetFilePath(), typeList);
			
			file.ShowDialog();
			
			// Accepted is read from the DialogInfo type, not from the file instance, after
			// ShowDialog returns.
			if(DialogInfo.Accepted)
			{
				owner.machineOption.SetFilePath(file.GetSelectedPath());
				
				// The title must be set before UpdatePreview, because UpdatePreview loads the
				// profile by reading this title. GetProfileName derives the title from the newly
				// chosen path.
				owner.profileOption.SetTitle(owner.projectState.GetProfileName(owner.machineOption.GetFilePath()));
	            
				owner.UpdatePreview();	
			}
		}
	}
}

/// <summary>
/// Tool that scales the object to a relative or absolute size.
/// </summary>
[ToolbarHint(CommandCategory.Move, "The scale tool allow you to scale your object to a relative size or absolute size.  ", 0)]
internal sealed class ScaleTool : ElementBase2
{
	/// <summary>
	/// Opens the tool page when it can be shown.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		
		// When CanOpen returns false, nothing is created and only the base handling takes effect.
		if(AppStartup.GetMainWindow().CanOpen<ShrinkageCalibrationPage>())
		{
			// The tool item uses the same table entry as the category set in the constructor, and
			// the page is built around it before PlaceElement receives both.
			IToolItem newVector = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032439809), false);
			
			ShrinkageCalibrationPage dialog = new ShrinkageCalibrationPage(newVector);

			PlaceElement(dialog, newVector);
		}
	}

	/// <summary>
	/// Tag and description return the same localized text.
	/// </summary>
	public override string GetTag() => LocalizedStrings.LocalizedText2422();
	
	public override string GetDescription() => LocalizedStrings.LocalizedText2422();
	
	public ScaleTool() : base(EncodedStringTable.LookupString(-2032532740))
	{
		SetCategory(EncodedStringTable.LookupString(-2032439809));
		// Category and description share one table entry.
		SetDescription(EncodedStringTable.LookupString(-2032439809));

		SetElementType(typeof(ScaleToolPanel));
		
		SetHelpText(LocalizedStrings.ResourceText0372());
	}
}
