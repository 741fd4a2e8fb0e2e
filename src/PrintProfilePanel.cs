/*
 * Edits one machine's print profile through a WinForms panel whose many input controls all feed a
 * single refresh routine. UpdatePreviews reads the current control values, derives dependent
 * values and labels, enables or shows controls, and redraws the preview bitmaps; it returns early
 * while suppressUpdates is set. Nested handler classes forward control events to UpdatePreviews,
 * or open modal dialogs whose results go back into the controls and the profile. Custom values
 * live in controls labelled with a GUID: LoadCustomValues copies stored profile values into them,
 * and SaveCustomValues copies them back, adding entries for machine-defined values the profile
 * lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FCore.pelleria;
using SkiaSharp;

internal sealed partial class PrintProfilePanel : PanelBase
{
	/// <summary>
	/// Profile being edited. UpdatePreviews, the custom-value methods and OnLoaded all read or
	/// write it, so it must be set before any of them run.
	/// </summary>
	public FCore.pelleria.PrintProfile PrintProfile;
	/// <summary>
	/// Machine the profile belongs to. It supplies the pixel size, the machine type and the
	/// custom-value definitions used when the profile has no entry yet.
	/// </summary>
	private FCore.pelleria.Machine machine;
	/// <summary>
	/// Set to true only at the end of OnLoaded, after the custom values have been synced into the
	/// profile.
	/// </summary>
	public bool IsLoaded;
	private static readonly int PreviewSize = 100;
	/// <summary>
	/// Width and height in pixels of the small previews drawn in UpdatePreviews; the fade mask uses
	/// the width for both sides.
	/// </summary>
	private static readonly int PreviewWidth = 100;
	private static readonly int PreviewHeight = 30;
	private IFrameSettings generalFrame;
	private ColorBrush layerPreviewImage;
	private LabelControl nameRow;
	private IFrameSettings nameFrame;
	private IOptionItem importPathBox;
	private LabelControl reportRow;
	private IFrameSettings reportFrame;
	private IFloatSettings reportValueInput;
	private IOptionItem reportPathBox;
	private IFloatSettings priceInput;
	private IColorTarget previewColorPicker;
	private CheckBoxInput reportCheck;
	private MachineOption reportPathButton;
	private INamedColorItem priceLabel;
	private INamedColorItem densityLabel;
	private LabelControl layerModeRow;
	private IFrameSettings layerModeFrame;
	private EnumSelector<FCore.pelleria.FLayerMode> layerModeSelector;
	private LabelControl singleLayerRow;
	private IFrameSettings singleLayerFrame;
	private IFloatSettings exposureInput;
	private LabelControl adaptiveRow;
	private IFrameSettings adaptiveFrame;
	private CheckBoxInput adaptiveCheck;
	private IFloatSettings minThicknessInput;
	private IFloatSettings maxThicknessInput;
	private DecimalBox adaptiveMinBox;
	private DecimalBox adaptiveMaxBox;
	private EnumSelector<FCore.pelleria.AdaptiveLayerExposureType> adaptiveExposureSelector;
	private LabelControl formulaRow;
	private IFrameSettings formulaFrame;
	private MachineOption exportButton;
	private MachineOption importButton;
	private LabelControl dataTableRow;
	private IFrameSettings dataTableFrame;
	private IOptionItem formulaBox;
	private LabelControl bottomRow;
	private IFrameSettings bottomFrame;
	private DecimalBox bottomLayersBox;
	private CheckBoxInput bottomCheck;
	private LabelControl motionRow1;
	private LabelControl motionRow2;
	private LabelControl motionRow3;
	private IFrameSettings motionFrame1;
	private IFrameSettings motionFrame2;
	private IFrameSettings motionFrame3;
	private IFrameSettings motionFrame4;
	private CheckBoxInput advancedGridCheck;
	private DecimalBox motionBox1;
	private DecimalBox motionBox2;
	private Button2 calibrateButton;
	private DecimalBox energyBox;
	private DecimalBox motionBox3;
	private DecimalBox motionBox4;
	private DecimalBox motionBox5;
	private IFloatSettings lowerGrid1;
	private IFloatSettings lowerGrid2;
	private IFloatSettings lowerGrid3;
	private IFloatSettings lowerGrid4;
	private IFloatSettings lowerGrid5;
	private IFloatSettings lowerGrid6;
	private IFloatSettings lowerGrid7;
	private IFloatSettings lowerGrid8;
	private ColorBrush lowerGridImage;
	private DecimalBox gridBox1;
	private DecimalBox gridBox2;
	private DecimalBox gridBox3;
	private DecimalBox gridBox4;
	private IFloatSettings upperGrid1;
	private IFloatSettings upperGrid2;
	private IFloatSettings upperGrid3;
	private IFloatSettings upperGrid4;
	private IFloatSettings upperGrid5;
	private IFloatSettings upperGrid6;
	private IFloatSettings upperGrid7;
	private IFloatSettings upperGrid8;
	private ColorBrush upperGridImage;
	private LabelControl roundRow;
	private IFrameSettings roundFrame;
	private IFloatSettings roundInput;
	private CheckBoxInput roundCheck;
	private ColorBrush roundImage;
	private IFloatSettings roundDepthInput;
	private IFloatSettings roundExtraInput1;
	private IFloatSettings roundExtraInput2;
	private LabelControl arrowsRow;
	private IFrameSettings arrowsFrame;
	private CheckBoxInput arrowsCheck;
	private IFloatSettings arrowInput1;
	private IFloatSettings arrowInput2;
	private IFloatSettings arrowInput3;
	private INamedColorItem arrowLabel1;
	private INamedColorItem arrowLabel2;
	private INamedColorItem arrowLabel3;
	private ColorBrush arrowsImage;
	private IDocumentStore compensationStore;
	private LabelControl compensationRow;
	private IFrameSettings compensationFrame;
	private IFrameSettings compensationFrame2;
	private IFloatSettings xyCompensationInput;
	private IFloatSettings compensationInput2;
	private MachineOption importPathButton;
	private INamedColorItem frameCountLabel;
	private CheckBoxInput compensationCheck1;
	private CheckBoxInput compensationCheck2;
	private ColorBrush compensationImage;
	private CheckBoxInput confirmCheck;
	private IFloatSettings confirmInput1;
	private IFloatSettings confirmInput2;
	private LabelControl antiAliasingRow;
	private IFrameSettings antiAliasingFrame;
	private IFrameSettings antiAliasingFrame2;
	private ColorBrush antiAliasingImage;
	private EnumSelector<FCore.pelleria.AntiAliasing> antiAliasingSelector;
	private LabelControl curveRow;
	private IFrameSettings curveFrame;
	private CheckBoxInput curveCheck;
	private LabelControl curveRow2;
	private IFrameSettings curveFrame2;
	private IFrameSettings curveFrame3;
	private ColorBrush curveImage;
	private IFloatSettings curveInput;
	private LabelControl fadeRow;
	private IFrameSettings fadeFrame;
	private IFrameSettings fadeFrame2;
	private ColorBrush fadeImage;
	private IFloatSettings fadeWidthInput;
	private DecimalBox fadeBox;
	private IFloatSettings fadeStrengthInput;
	private CheckBoxInput fadeCheck;
	private LabelControl grayScaleRow;
	private IFrameSettings grayScaleFrame;
	private IOptionItem grayScaleBox;
	private CheckBoxInput grayScaleCheck;
	private Button2 grayScaleButton;
	private IDocumentStore grayScaleStore;
	private LabelControl rulerRow;
	private CheckBoxInput rulerModeCheck;
	private IFrameSettings rulerFrame;
	private INamedColorItem rulerLabel1;
	private IFloatSettings rulerInput1;
	private INamedColorItem rulerLabel2;
	private IFloatSettings rulerInput2;
	private INamedColorItem rulerLabel3;
	private INamedColorItem rulerLabel4;
	private IFloatSettings rulerInput3;
	private INamedColorItem etaLabel;
	private ColorBrush rulerImage;
	private INamedColorItem rulerLabel5;
	private IOptionItem rulerTextBox;
	private INamedColorItem rulerLabel6;
	private IOptionItem rulerTextBox2;
	private IFrameSettings rulerFrame2;
	private CheckBoxInput rulerCheck1;
	private CheckBoxInput rulerCheck2;
	private CheckBoxInput rulerCheck3;
	private CheckBoxInput rulerCheck4;
	private LabelControl extraRow;
	private IFrameSettings extraFrame;
	private CheckBoxInput extraCheck;
	private IFloatSettings extraInput1;
	private IFloatSettings extraInput2;
	private IFloatSettings extraInput3;
	private CheckBoxInput extraCheck2;
	private CheckBoxInput extraCheck3;
	private LabelControl timeRow;
	private IFrameSettings timeFrame;
	private DecimalBox timeBox;
	private IFloatSettings timeInput1;
	private IFloatSettings timeInput2;
	private IFloatSettings timeInput3;
	private IFloatSettings timeInput4;
	private IFloatSettings timeInput5;
	private INamedColorItem minutesLabel2;
	private INamedColorItem minutesLabel1;
	private INamedColorItem minutesLabel3;
	private LabelControl summaryRow;
	private IFrameSettings summaryFrame;
	private INamedColorItem summaryLabel1;
	private INamedColorItem summaryLabel2;
	private INamedColorItem summaryLabel3;
	private INamedColorItem summaryLabel4;
	private INamedColorItem summaryLabel5;
	private IFloatSettings summaryInput1;
	private IFloatSettings summaryInput2;
	private IFloatSettings summaryInput3;
	private IFloatSettings summaryInput4;
	private IFloatSettings summaryInput5;
	/// <summary>
	/// Controls bound to profile custom values. Each control's label must hold a GUID string,
	/// because Guid.Parse throws FormatException on anything else.
	/// </summary>
	private List<IPersistable> customValueControls;
	private IDocumentStore customValueStore;
	private IFrameSettings sectionFrame1;
	private IFrameSettings sectionFrame2;
	private IFrameSettings sectionFrame3;
	private IFrameSettings sectionFrame4;
	private IFrameSettings sectionFrame5;
	private IFrameSettings sectionFrame6;
	private ToolbarService toolbar;
	/// <summary>
	/// While true, UpdatePreviews returns at once, so no derived values or images are refreshed.
	/// </summary>
	private bool suppressUpdates;
	/// <summary>
	/// Copies stored custom values into their controls, matched by GUID. Text controls receive the
	/// raw string; numeric controls receive it parsed with the invariant culture, so "1.250"
	/// becomes 1.25. A control with no stored entry, or whose text fails to parse, keeps its
	/// current value.
	/// </summary>
	private void LoadCustomValues()
	{
		using (List<IPersistable>.Enumerator enumerator = this.customValueControls.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				IPersistable control = enumerator.Current;
				PrintProfilePanel.ProfileIdMatcher matcher = new PrintProfilePanel.ProfileIdMatcher();
				// The matcher object carries the id captured by the FirstOrDefault lambda; only
				// the first profile entry with that id is used.
				matcher.ProfileId = Guid.Parse(control.GetLabel());
				FCore.pelleria.PrintProfileCustomValues printProfileCustomValues = this.PrintProfile.customvalues.FirstOrDefault((FCore.pelleria.PrintProfileCustomValues a) => a.PVCustomValueId.Equals(matcher.ProfileId));
				if (printProfileCustomValues != null)
				{
					IOptionItem optionItem = control as IOptionItem;
					if (optionItem != null)
					{
						optionItem.SetTitle(printProfileCustomValues.PVValue);
					}
					else
					{
						IFloatSettings floatSettings = control as IFloatSettings;
						if (floatSettings != null)
						{
							float num = 0f;
							if (float.TryParse(printProfileCustomValues.PVValue, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out num))
							{
								floatSettings.SetWidth(num);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Writes each control's value back into the profile. An existing entry with the control's GUID
	/// is updated in place, so a repeated save adds no duplicates. Otherwise, if the machine
	/// defines a custom value with that GUID, a new entry carrying the machine's variable name is
	/// appended. If neither exists, the control is skipped.
	/// </summary>
	private void SaveCustomValues()
	{
		using (List<IPersistable>.Enumerator enumerator = this.customValueControls.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				IPersistable control = enumerator.Current;
				PrintProfilePanel.MachineValueMatcher matcher = new PrintProfilePanel.MachineValueMatcher();
				matcher.MachineValueId = Guid.Parse(control.GetLabel());
				FCore.pelleria.PrintProfileCustomValues printProfileCustomValues = this.PrintProfile.customvalues.FirstOrDefault((FCore.pelleria.PrintProfileCustomValues a) => a.PVCustomValueId.Equals(matcher.MachineValueId));
				FCore.pelleria.MachineCustomValues machineCustomValues = this.machine.customvalues.FirstOrDefault((FCore.pelleria.MachineCustomValues a) => a.Id.Equals(matcher.MachineValueId));
				if (printProfileCustomValues != null)
				{
					IOptionItem optionItem = control as IOptionItem;
					if (optionItem != null)
					{
						printProfileCustomValues.PVValue = optionItem.GetTitle();
					}
					else
					{
						IFloatSettings floatSettings = control as IFloatSettings;
						if (floatSettings != null)
						{
							// Formats with three decimals in the current culture, then turns a
							// decimal comma into a point. So 1.5 is stored as "1.500" under either
							// separator, which matches the invariant parse in LoadCustomValues.
							printProfileCustomValues.PVValue = floatSettings.GetWidth().ToString("0.000").Replace(',', '.');
						}
					}
				}
				else if (machineCustomValues != null)
				{
					// A control that is neither a text nor a numeric setting still gets a new
					// entry appended, with PVValue left unset.
					printProfileCustomValues = new FCore.pelleria.PrintProfileCustomValues
					{
						PVCustomValueId = matcher.MachineValueId,
						PVVariableName = machineCustomValues.VVariableName
					};
					IOptionItem optionItem2 = control as IOptionItem;
					if (optionItem2 != null)
					{
						printProfileCustomValues.PVValue = optionItem2.GetTitle();
					}
					else
					{
						IFloatSettings floatSettings2 = control as IFloatSettings;
						if (floatSettings2 != null)
						{
							printProfileCustomValues.PVValue = floatSettings2.GetWidth().ToString("0.000").Replace(',', '.');
						}
					}
					this.PrintProfile.customvalues.Add(printProfileCustomValues);
				}
			}
		}
	}
	/// <summary>
	/// Recomputes every derived display from the current control values, so it can follow any
	/// single edit. The grid widths it writes back are derived afresh from the other grid inputs on
	/// each run.
	/// </summary>
	private void UpdatePreviews()
	{
		if (this.suppressUpdates)
		{
			return;
		}
		// The report path button and box are enabled only while the report checkbox is ticked.
		this.reportPathButton.SetActive(this.reportCheck.GetChecked());
		this.reportPathBox.SetActive(this.reportCheck.GetChecked());
		this.densityLabel.SetTitle(MachineSettingsHelper.GetDisplayDensity(this.machine));
		this.priceLabel.SetTitle(MachineSettingsHelper.FormatPriceLabel(this.machine, this.PrintProfile));
		// The layer preview is 100 pixels and uses the picked colour as a hex string, the
		// exposure, the layer mode and the min and max thickness.
		this.layerPreviewImage.SetImage(this.PrintProfile.RenderLayerPreview(100, DrawingHelpers.ToHexString(this.previewColorPicker.GetColor()), this.exposureInput.GetWidth(), this.layerModeSelector.GetSelectedValue(), this.minThicknessInput.GetWidth(), this.maxThicknessInput.GetWidth()));
		// Row visibility follows the selected layer mode only when RightsLayerThickness is 1 or 2.
		// For any other value these four rows keep whatever visibility they already had.
		if (this.PrintProfile.RightsLayerThickness == 1 || this.PrintProfile.RightsLayerThickness == 2)
		{
			this.adaptiveRow.SetVisible(this.layerModeSelector.GetSelectedValue() == FCore.pelleria.FLayerMode.AdaptiveOnSurfaceAngle);
			this.formulaRow.SetVisible(this.layerModeSelector.GetSelectedValue() == FCore.pelleria.FLayerMode.Formula);
			this.singleLayerRow.SetVisible(this.layerModeSelector.GetSelectedValue() == FCore.pelleria.FLayerMode.SingleLayerThickness);
			this.dataTableRow.SetVisible(this.layerModeSelector.GetSelectedValue() == FCore.pelleria.FLayerMode.DataTable);
		}
		// The advanced-grid checkbox shows or hides the second, third, fourth, sixth and eighth
		// fields of both grids. The third field is always disabled because it is computed below.
		bool val = this.advancedGridCheck.GetChecked();
		this.lowerGrid3.SetActive(false);
		this.lowerGrid2.SetVisible(val);
		this.lowerGrid4.SetVisible(val);
		this.lowerGrid6.SetVisible(val);
		this.lowerGrid8.SetVisible(val);
		this.lowerGrid3.SetVisible(val);
		this.upperGrid3.SetActive(false);
		this.upperGrid2.SetVisible(val);
		this.upperGrid4.SetVisible(val);
		this.upperGrid6.SetVisible(val);
		this.upperGrid8.SetVisible(val);
		this.upperGrid3.SetVisible(val);
		// Third grid value = first + second - fourth; when that is negative, the fourth is lowered
		// instead. With 10 + 5 and a fourth of 6, the third becomes 9; with a fourth of 20, the
		// third becomes 0 and the fourth drops to 15.
		float num = this.lowerGrid1.GetWidth() + this.lowerGrid2.GetWidth();
		float num2 = num - this.lowerGrid4.GetWidth();
		if (num2 < 0f)
		{
			this.lowerGrid3.SetWidth(0f);
			this.lowerGrid4.SetWidth(num);
		}
		else
		{
			this.lowerGrid3.SetWidth(num2);
		}
		// Same derivation and clamping for the upper grid.
		num = this.upperGrid1.GetWidth() + this.upperGrid2.GetWidth();
		num2 = num - this.upperGrid4.GetWidth();
		if (num2 < 0f)
		{
			this.upperGrid3.SetWidth(0f);
			this.upperGrid4.SetWidth(num);
		}
		else
		{
			this.upperGrid3.SetWidth(num2);
		}
		// Both grids render at 330x120 on a dark slate gray background from all eight field
		// values; the final flag is false for the lower grid and true for the upper.
		this.lowerGridImage.SetImage(FCore.pelleria.PrintProfile.RenderGridBitmap(330, 120, SKColors.DarkSlateGray, this.previewColorPicker.GetColor(), this.advancedGridCheck.GetChecked(), this.lowerGrid1.GetWidth(), this.lowerGrid2.GetWidth(), this.lowerGrid3.GetWidth(), this.lowerGrid4.GetWidth(), this.lowerGrid5.GetWidth(), this.lowerGrid6.GetWidth(), this.lowerGrid7.GetWidth(), this.lowerGrid8.GetWidth(), false));
		this.upperGridImage.SetImage(FCore.pelleria.PrintProfile.RenderGridBitmap(330, 120, SKColors.DarkSlateGray, this.previewColorPicker.GetColor(), this.advancedGridCheck.GetChecked(), this.upperGrid1.GetWidth(), this.upperGrid2.GetWidth(), this.upperGrid3.GetWidth(), this.upperGrid4.GetWidth(), this.upperGrid5.GetWidth(), this.upperGrid6.GetWidth(), this.upperGrid7.GetWidth(), this.upperGrid8.GetWidth(), true));
		this.roundImage.SetImage(FCore.pelleria.PrintProfile.RenderRoundIndicator(this.roundInput.GetWidth(), PrintProfilePanel.PreviewWidth, PrintProfilePanel.PreviewHeight));
		// The rounding depth field is enabled only while the rounding checkbox is ticked.
		this.roundDepthInput.SetActive(this.roundCheck.GetChecked());
		this.arrowsImage.SetImage(FCore.pelleria.PrintProfile.RenderLayerArrows(PrintProfilePanel.PreviewWidth, PrintProfilePanel.PreviewHeight, this.arrowInput1.GetWidth(), this.arrowInput2.GetWidth(), this.arrowInput3.GetWidth()));
		using (global::System.Collections.Generic.IEnumerator<INamedColorItem> enumerator2 = new INamedColorItem[]
		{
			this.arrowLabel1,
			this.arrowLabel2,
			this.arrowLabel3
		}.AsEnumerable<INamedColorItem>().GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				INamedColorItem label = enumerator2.Current;
				// Picks the arrow input that matches each label and shows it with one decimal, so
				// 2.36 becomes "2.4".
				float val2 = (!label.Equals(this.arrowLabel1)) ? ((!label.Equals(this.arrowLabel2)) ? this.arrowInput3.GetWidth() : this.arrowInput2.GetWidth()) : this.arrowInput1.GetWidth();
				label.SetTitle(val2.ToString("0.0"));
			}
		}
		// The three arrow inputs are enabled only while the arrows checkbox is ticked.
		this.arrowInput1.SetActive(this.arrowsCheck.GetChecked());
		this.arrowInput2.SetActive(this.arrowsCheck.GetChecked());
		this.arrowInput3.SetActive(this.arrowsCheck.GetChecked());
		// Frame count = XY compensation divided by the machine's X pixel size, rounded by
		// Math.Round with midpoints going to even. For example, 0.1 / 0.035 ≈ 2.86 gives 3.
		int num3 = (int)Math.Round((double)(this.xyCompensationInput.GetWidth() / this.machine.GetPixelSize().X));
		// SLA machines get an empty label instead of the frame count.
		if (this.machine.Type != FCore.pelleria.MachineType.SLA)
		{
			this.frameCountLabel.SetTitle("Per-layer AA: " + num3 + " frames");
		}
		else
		{
			this.frameCountLabel.SetTitle(string.Empty);
		}
		// The compensation preview uses the same input, converted to double, and the X pixel size.
		XYCompensationTool compensationTool = new XYCompensationTool((double)this.xyCompensationInput.GetWidth());
		this.compensationImage.SetImage(compensationTool.CreatePreview(PrintProfilePanel.PreviewWidth, PrintProfilePanel.PreviewHeight, this.machine.GetPixelSize().X));
		// Both confirm inputs are enabled only while the confirm checkbox is ticked.
		this.confirmInput1.SetActive(this.confirmCheck.GetChecked());
		this.confirmInput2.SetActive(this.confirmCheck.GetChecked());
		this.antiAliasingImage.SetImage(FCore.pelleria.PrintProfile.RenderAntiAliasingSample(this.antiAliasingSelector.GetSelectedValue(), PrintProfilePanel.PreviewWidth, PrintProfilePanel.PreviewHeight));
		this.curveImage.SetImage(FCore.pelleria.PrintProfile.RenderCurveDiagram(PrintProfilePanel.PreviewWidth, PrintProfilePanel.PreviewHeight));
		// The fade mask is square, PreviewWidth on both sides, and receives the X pixel size
		// multiplied by 100 together with the fade width, strength and checkbox state.
		EdgeFadeEffect fadeEffect = new EdgeFadeEffect(PrintProfilePanel.PreviewWidth, PrintProfilePanel.PreviewWidth, this.machine.GetPixelSize().X * 100f, this.fadeWidthInput.GetWidth(), this.fadeStrengthInput.GetWidth(), 0, this.fadeCheck.GetChecked());
		this.fadeImage.SetImage(fadeEffect.CreateOvalMask());
		// The fade box and the strength input are enabled only when the fade width is above zero.
		this.fadeBox.SetActive(this.fadeWidthInput.GetWidth() > 0f);
		this.fadeStrengthInput.SetActive(this.fadeWidthInput.GetWidth() > 0f);
		// The count computed from the three ruler inputs is shown as the ETA in seconds, followed
		// by a localized text.
		int num4 = FCore.pelleria.PrintProfile.CalculateAdaptiveLayerCount(this.rulerInput1.GetWidth(), this.rulerInput2.GetWidth(), this.rulerInput3.GetWidth());
		this.etaLabel.SetTitle("ETA: " + num4 + " sec (" + LocalizedStrings.LocalizedText0883());
		// Hour inputs are shown as whole minutes, so 1.5 becomes "90 min". The third minutes label
		// reads timeInput5.
		this.minutesLabel1.SetTitle((this.timeInput1.GetWidth() * 60f).ToString("0") + " min");
		this.minutesLabel2.SetTitle((this.timeInput2.GetWidth() * 60f).ToString("0") + " min");
		this.minutesLabel3.SetTitle((this.timeInput5.GetWidth() * 60f).ToString("0") + " min");
		// Ticking ruler mode hides the three numeric ruler inputs, their labels and the ETA, and
		// shows the second ruler frame instead.
		this.rulerLabel1.SetVisible(!this.rulerModeCheck.GetChecked());
		this.rulerInput1.SetVisible(!this.rulerModeCheck.GetChecked());
		this.rulerLabel2.SetVisible(!this.rulerModeCheck.GetChecked());
		this.rulerInput2.SetVisible(!this.rulerModeCheck.GetChecked());
		this.rulerLabel4.SetVisible(!this.rulerModeCheck.GetChecked());
		this.rulerInput3.SetVisible(!this.rulerModeCheck.GetChecked());
		this.rulerLabel3.SetVisible(!this.rulerModeCheck.GetChecked());
		this.etaLabel.SetVisible(!this.rulerModeCheck.GetChecked());
		this.rulerFrame2.SetVisible(this.rulerModeCheck.GetChecked());
		// The ruler bitmap is sized to the current ruler image control. It takes the second, first
		// and third ruler inputs in that order, then the second ruler checkbox, the mode checkbox
		// and the ruler text.
		SKBitmap bitmap = FCore.pelleria.PrintProfile.RenderThicknessRuler(this.rulerImage.GetImageWidth(), this.rulerImage.GetImageHeight(), this.rulerInput2.GetWidth(), this.rulerInput1.GetWidth(), this.rulerInput3.GetWidth(), this.rulerCheck2.GetChecked(), this.rulerModeCheck.GetChecked(), this.rulerTextBox.GetTitle());
		this.rulerImage.SetImage(bitmap);
	}
	protected override void OnClosed(object sender, EventArgs e)
	{
	}
	/// <summary>
	/// Calls EnumHelper.ApplyPropertyValues with the profile and LanguageControl. It then runs
	/// SaveCustomValues so the profile gains entries for any machine custom values it lacks, and
	/// only after that sets IsLoaded.
	/// </summary>
	protected override void OnLoaded(object sender, EventArgs e)
	{
		EnumHelper.ApplyPropertyValues(this.PrintProfile, this.LanguageControl);
		this.SaveCustomValues();
		this.IsLoaded = true;
	}
	/// <summary>
	/// Holds the view-type list and a link to the action handlers; it reaches the panel through
	/// Owner.Page. Each of the export, import and import-path buttons gets a dialog attached with
	/// its own localized caption.
	/// </summary>
	private sealed class ViewEventHandlers
	{
		public List<Type> ViewTypes;
		public PrintProfilePanel.ActionEventHandlers Owner;
		internal void OnExportClicked(object sender, EventArgs e)
		{
			DialogInfo.Attach(this.Owner.Page.exportButton, LocalizedStrings.ResourceText309(), this.ViewTypes);
		}
		internal void OnImportClicked(object sender, EventArgs e)
		{
			DialogInfo.Attach(this.Owner.Page.importButton, LocalizedStrings.LocalizedText2032500475(), this.ViewTypes);
		}
		internal void OnImportPathClicked(object sender, EventArgs e)
		{
			DialogInfo.Attach(this.Owner.Page.importPathButton, LocalizedStrings.ResourceText019(), this.ViewTypes);
		}
	}
	/// <summary>
	/// Event targets for the panel's controls. Page is the panel, and Profile is the profile handed
	/// to the calibration and grayscale dialogs.
	/// </summary>
	private sealed class ActionEventHandlers
	{
		public PrintProfilePanel Page;
		public FCore.pelleria.PrintProfile Profile;
		/// <summary>
		/// Shows an error through the app's error logger and returns false when the import path box
		/// is null or empty; otherwise returns true.
		/// </summary>
		internal bool HasImportPath()
		{
			if (string.IsNullOrEmpty(this.Page.importPathBox.GetTitle()))
			{
				AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText176() + ": " + LocalizedStrings.LocalizedText1772());
				return false;
			}
			return true;
		}
		internal void OnSettingChanged(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		/// <summary>
		/// Attaches a dialog to the report path button, using ReportBuilder.SourceTypes as the view
		/// types.
		/// </summary>
		internal void OnPathClicked(object sender, EventArgs e)
		{
			DialogInfo.Attach(this.Page.reportPathButton, LocalizedStrings.LocalizedText1002(), ReportBuilder.SourceTypes);
		}
		/// <summary>
		/// This handler and all the numbered OnValueChanged handlers below do nothing except rerun
		/// UpdatePreviews.
		/// </summary>
		internal void OnAnyValueChanged(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged1(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged2(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged3(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged4(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged5(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged6(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged7(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged8(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged9(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged10(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged11(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged12(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged13(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged14(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged15(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged16(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged17(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged18(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged19(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged20(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged21(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		/// <summary>
		/// Opens the exposure dialog modally with the profile and the current exposure. Only
		/// results above zero are copied back, and the energy is truncated to an int, so 12.9
		/// becomes 12.
		/// </summary>
		internal void OnOpenCalibration(object sender, EventArgs e)
		{
			ExposureSettingsPanel exposurePanel = new ExposureSettingsPanel(AppStartup.dialogFactory.CreateDialog(EncodedStringTable.LookupString(-2032652505), true), this.Profile, this.Page.exposureInput.GetWidth());
			exposurePanel.ShowDialog();
			if (exposurePanel.ExposureEnergy > 0f)
			{
				this.Page.energyBox.SetWidth((int)exposurePanel.ExposureEnergy);
			}
			if (exposurePanel.ExposureDose > 0f)
			{
				this.Page.exposureInput.SetWidth(exposurePanel.ExposureDose);
			}
		}
		internal void OnValueChanged22(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged23(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged24(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged25(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged26(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged27(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged28(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged29(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		/// <summary>
		/// Shows a warning whenever the handler runs with the checkbox ticked, then refreshes; when
		/// unticked it only refreshes.
		/// </summary>
		internal void OnConfirmChanged(object sender, EventArgs e)
		{
			if (this.Page.confirmCheck.GetChecked())
			{
				AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.ResourceText1652());
			}
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged30(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged31(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged32(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged33(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged34(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		/// <summary>
		/// Opens the grayscale dialog modally. Only if the dialog reports changes does the box show
		/// its secondary name, while the profile stores the primary name as the filter formula and
		/// the secondary name as the filter.
		/// </summary>
		internal void OnOpenGrayScale(object sender, EventArgs e)
		{
			SettingsPanel2 grayScalePanel = new SettingsPanel2(AppStartup.dialogFactory.CreateDialog(EncodedStringTable.LookupString(-2032652495), true), this.Profile, this.Page.machine);
			grayScalePanel.ShowModal();
			if (grayScalePanel.IsDirty())
			{
				this.Page.grayScaleBox.SetTitle(grayScalePanel.GetSecondaryName());
				this.Profile.NonLinearGrayScaleFilterFormula = grayScalePanel.GetPrimaryName();
				this.Profile.NonLinearGrayScaleFilter = grayScalePanel.GetSecondaryName();
			}
		}
		internal void OnValueChanged35(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged36(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged37(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged38(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged39(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged40(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged41(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged42(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
		internal void OnValueChanged43(object sender, EventArgs e)
		{
			this.Page.UpdatePreviews();
		}
	}
	/// <summary>
	/// Holds the id for LoadCustomValues and matches profile custom values by PVCustomValueId.
	/// </summary>
	private sealed class ProfileIdMatcher
	{
		public Guid ProfileId;
		internal bool MatchesProfileId(FCore.pelleria.PrintProfileCustomValues a)
		{
			return a.PVCustomValueId.Equals(this.ProfileId);
		}
	}
	/// <summary>
	/// Holds the id for SaveCustomValues. The same id is matched against profile entries by
	/// PVCustomValueId and against machine definitions by Id, which ties a new profile entry to its
	/// machine value.
	/// </summary>
	private sealed class MachineValueMatcher
	{
		public Guid MachineValueId;
		internal bool MatchesProfileValueId(FCore.pelleria.PrintProfileCustomValues a)
		{
			return a.PVCustomValueId.Equals(this.MachineValueId);
		}
		internal bool MatchesMachineValueId(FCore.pelleria.MachineCustomValues a)
		{
			Guid vid = a.Id;
			return vid.Equals(this.MachineValueId);
		}
	}
}
