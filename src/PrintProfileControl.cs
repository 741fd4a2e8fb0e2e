/*
 * Holds the edited print profile, its machine, one field per settings control, and the list of
 * custom value controls. The constructor stores the profile and machine and hands the profile's
 * PName to the base view. LoadCustomValues pushes the profile's stored custom values into their
 * controls. StoreCustomValues reads them back: it updates existing entries, or creates new ones
 * from the machine's custom value definitions. Each custom value control's Label must hold a Guid
 * string, which links the control to both lists.
 */
using System;
using System.Globalization;
using static System.Linq.Enumerable;

internal sealed partial class PrintProfileControl : ChartViewBase {
	/// <summary>
	/// Read by UpdatePreviews and written by OnPrimaryChanged and StoreCustomValues.
	/// </summary>
	private FCore.pelleria.PrintProfile printProfile;

	/// <summary>
	/// Supplies the pixel pitch, the machine type and the custom value definitions used to create
	/// new profile entries.
	/// </summary>
	private FCore.pelleria.Machine machine;

	/// <summary>
	/// Opens the editor of a print profile for a machine in the given window. The window takes the
	/// profile's name as its title; OnPrimaryChanged writes the edited values back to the profile.
	/// </summary>
	public PrintProfileControl(ItemEventArgs model, FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine)
		: base(model, profile.PName, true, true, false) {
		printProfile = profile;
		this.machine = machine;
	}

	private IDisplaySettings section1;

	private IImageStyle layerPreview;

	private INamedItem header1;

	private IDisplaySettings section2;

	private IToggleItem profileNameText;

	private INamedItem header2;

	private IDisplaySettings section3;

	private IFloatItem slider1;

	private IToggleItem text1;

	private IFloatItem slider2;

	private IColorProperty resinColor;

	private INamedItem header3;

	private IDisplaySettings section4;

	private IEnumOption<FCore.pelleria.FLayerMode> layerModeChoice;

	private INamedItem singleLayerHeader;

	private IDisplaySettings section5;

	private IFloatItem exposureSlider;

	private INamedItem adaptiveHeader;

	private IDisplaySettings section6;

	private IImageToggle toggle1;

	private IFloatItem previewSlider1;

	private IFloatItem previewSlider2;

	private IScalableItem level1;

	private IScalableItem level2;

	private IEnumOption<FCore.pelleria.AdaptiveLayerExposureType> adaptiveExposureChoice;

	private INamedItem formulaHeader;

	private IDisplaySettings section7;

	private IValueEditor primaryEditor;

	private IValueEditor secondaryEditor;

	private INamedItem dataTableHeader;

	private IDisplaySettings section8;

	private IToggleItem text2;

	private INamedItem header4;

	private IDisplaySettings section9;

	private IScalableItem level3;

	private IImageToggle toggle2;

	private INamedItem header5;

	private INamedItem header6;

	private INamedItem header7;

	private IDisplaySettings section10;

	private IDisplaySettings section11;

	private IDisplaySettings section12;

	private IDisplaySettings section13;

	private IImageToggle layerLiftingToggle;

	private IScalableItem level4;

	private IScalableItem level5;

	private IImageItem picture1;

	private IScalableItem exposureLevel;

	private IScalableItem level6;

	private IScalableItem level7;

	private IScalableItem level8;

	private IFloatItem beforeLiftBase;

	private IFloatItem beforeLiftUp;

	private IFloatItem beforeLiftRemain;

	private IFloatItem beforeLiftDown;

	private IFloatItem beforeLiftSpeed1;

	private IFloatItem beforeLiftSpeed2;

	private IFloatItem beforeLiftSpeed3;

	private IFloatItem beforeLiftSpeed4;

	private IImageStyle beforeLiftDiagram;

	private IScalableItem level9;

	private IScalableItem level10;

	private IScalableItem level11;

	private IScalableItem level12;

	private IFloatItem afterLiftBase;

	private IFloatItem afterLiftUp;

	private IFloatItem afterLiftRemain;

	private IFloatItem afterLiftDown;

	private IFloatItem afterLiftSpeed1;

	private IFloatItem afterLiftSpeed2;

	private IFloatItem afterLiftSpeed3;

	private IFloatItem afterLiftSpeed4;

	private IImageStyle afterLiftDiagram;

	private INamedItem header8;

	private IDisplaySettings section14;

	private IFloatItem restSlider;

	private IImageToggle restToggle;

	private IImageStyle restPreview;

	private IFloatItem restDelaySlider;

	private INamedItem header9;

	private IDisplaySettings section15;

	private IImageToggle channelToggle;

	private IFloatItem channel1Slider;

	private IFloatItem channel2Slider;

	private IFloatItem channel3Slider;

	private IColorItem channel1Label;

	private IColorItem channel2Label;

	private IColorItem channel3Label;

	private IImageStyle channelPreview;

	private IDocumentNode node1;

	private INamedItem header10;

	private IDisplaySettings section16;

	private IDisplaySettings section17;

	private IFloatItem heightSlider;

	private IFloatItem slider3;

	private IValueEditor extraEditor;

	private IColorItem layerCountLabel;

	private IImageToggle toggle3;

	private IImageToggle toggle4;

	private IImageStyle filterPreview;

	private IImageToggle imageToggle;

	private IFloatItem imageSlider1;

	private IFloatItem imageSlider2;

	private INamedItem header11;

	private IDisplaySettings section18;

	private IDisplaySettings section19;

	private IImageStyle antiAliasingPreview;

	private IEnumOption<FCore.pelleria.AntiAliasing> antiAliasingChoice;

	private INamedItem header12;

	private IDisplaySettings section20;

	private IImageToggle toggle5;

	private INamedItem header13;

	private IDisplaySettings section21;

	private IDisplaySettings section22;

	private IImageStyle blurPreview;

	private IFloatItem slider4;

	private INamedItem header14;

	private IDisplaySettings section23;

	private IDisplaySettings section24;

	private IImageStyle subdivisionPreview;

	private IFloatItem subdivisionSlider;

	private IScalableItem subdivisionLevel;

	private IFloatItem subdivisionSpacing;

	private IImageToggle subdivisionToggle;

	private INamedItem header15;

	private IDisplaySettings section25;

	private IToggleItem grayScaleFilterText;

	private IImageToggle toggle6;

	private IImageItem picture2;

	private IDisplaySettings section26;

	private INamedItem header16;

	private IImageToggle fanAutoToggle;

	private IDisplaySettings section27;

	private IColorItem fanLabel1;

	private IFloatItem fanSlider1;

	private IColorItem fanLabel2;

	private IFloatItem fanSlider2;

	private IColorItem fanLabel3;

	private IColorItem fanLabel4;

	private IFloatItem fanSlider3;

	private IColorItem fanLayersLabel;

	private IImageStyle fanDiagram;

	private IColorItem label1;

	private IToggleItem fanText;

	private IColorItem label2;

	private IToggleItem text3;

	private IDisplaySettings fanAutoSection;

	private IImageToggle toggle7;

	private IImageToggle fanDiagramToggle;

	private IImageToggle toggle8;

	private IImageToggle toggle9;

	private INamedItem header17;

	private IDisplaySettings section28;

	private IImageToggle toggle10;

	private IFloatItem slider5;

	private IFloatItem slider6;

	private IFloatItem slider7;

	private IImageToggle toggle11;

	private IImageToggle toggle12;

	private INamedItem header18;

	private IDisplaySettings section29;

	private IScalableItem level13;

	private IFloatItem speedSlider1;

	private IFloatItem speedSlider2;

	private IFloatItem slider8;

	private IFloatItem slider9;

	private IFloatItem speedSlider3;

	private IColorItem speedLabel2;

	private IColorItem speedLabel1;

	private IColorItem speedLabel3;

	private INamedItem header19;

	private IDisplaySettings section30;

	private IColorItem label3;

	private IColorItem label4;

	private IColorItem label5;

	private IColorItem label6;

	private IColorItem label7;

	private IFloatItem slider10;

	private IFloatItem slider11;

	private IFloatItem slider12;

	private IFloatItem slider13;

	private IFloatItem slider14;

	/// <summary>
	/// Each item's Label is parsed as a Guid. Only IToggleItem (text) and IFloatItem (number) items
	/// carry a value; items of any other kind are skipped on load.
	/// </summary>
	private System.Collections.Generic.List<IPropertyBag> customValueItems = new System.Collections.Generic.List<IPropertyBag>() ;

	private IDocumentNode node2 ;

	private IDisplaySettings section31 ;

	private IDisplaySettings section32 ;

	private IDisplaySettings section33 ;

	private IDisplaySettings section34 ;

	private IDisplaySettings section35 ;

	private IDisplaySettings section36 ;

	private IRootNode rootNode ;

	/// <summary>
	/// While this is true, UpdatePreviews draws nothing.
	/// </summary>
	private bool isUpdating = false;

	private static readonly int layerPreviewSize = 100;

	/// <summary>
	/// Most previews are 100×30, while the layer preview is 100×100.
	/// </summary>
	private static readonly int previewWidth = 100;

	private static readonly int previewHeight = 30;

	/// <summary>
	/// For each item, the profile entry with the same id is looked up, and items with no entry are
	/// skipped. Guid.Parse throws FormatException when a label isn't a Guid.
	/// </summary>
	private void LoadCustomValues() {
		foreach (IPropertyBag item in customValueItems) {
			CustomValueMatcher matcher = new CustomValueMatcher();
			matcher.customValueId = Guid.Parse(item.Label());
			FCore.pelleria.PrintProfileCustomValues profileValue = printProfile.customvalues.FirstOrDefault(matcher.MatchesCustomValueId);
			if (profileValue == null)
			{
				continue;
			}
			// An item that is both a toggle and a float takes this text branch only.
			if (item is IToggleItem myControl)
			{
				myControl.SetHeading(profileValue.PVValue);
				continue;
			}
			if (item is IFloatItem sliderForFloat)
			{
				float value = 0f;
				// The value is parsed with the invariant culture, so "0.5" reads as 0.5 in any
				// locale. Text that can't be parsed leaves the slider unchanged.
				if (float.TryParse(profileValue.PVValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					sliderForFloat.Ratio(value);
				}
			}
		}
	}

	/// <summary>
	/// There are three cases. An existing profile entry is updated. Otherwise, if the machine
	/// defines the id, a new entry is added. Otherwise nothing happens.
	/// </summary>
	private void StoreCustomValues() {
		foreach (IPropertyBag item in customValueItems) {
			MachineValueMatcher matcher = new MachineValueMatcher();
			matcher.machineValueId = Guid.Parse(item.Label());
			FCore.pelleria.PrintProfileCustomValues PrintProfileCustomValues = printProfile.customvalues.FirstOrDefault(matcher.MatchesPrintCustomValueId);
			FCore.pelleria.MachineCustomValues MachineCustomValues = machine.customvalues.FirstOrDefault(matcher.MatchesMachineCustomValueId);
			if (PrintProfileCustomValues != null)
			{
				if (item is IToggleItem myControl) {
					PrintProfileCustomValues.PVValue = myControl.Heading();
					continue;
				}
				if (item is IFloatItem sliderForFloat) {
					float value = sliderForFloat.Ratio();
					// Commas are replaced with dots, so "1,5" is stored as "1.5", which
					// LoadCustomValues' invariant parse accepts.
					PrintProfileCustomValues.PVValue = value.ToString(ResourceStrings.GetString(1582382846)).Replace(',', '.');
				}
				// Leaving here means the machine lookup isn't used once an existing entry has been
				// updated.
				continue;
			}
			if (MachineCustomValues != null)
			{
				// The new entry takes its id and variable name from the machine definition. It is
				// added even if the item is neither kind, and in that case PVValue is not set
				// here.
				PrintProfileCustomValues = new FCore.pelleria.PrintProfileCustomValues() {
					PVCustomValueId = matcher.machineValueId,
					PVVariableName = MachineCustomValues.VVariableName
				};
				if (item is IToggleItem myControl) {
					PrintProfileCustomValues.PVValue = myControl.Heading();
				}
				else if (item is IFloatItem sliderForFloat) {
					float value = sliderForFloat.Ratio();
					PrintProfileCustomValues.PVValue = value.ToString(ResourceStrings.GetString(1582382846)).Replace(',', '.');
				}
				// Once added, the entry is found by the first branch on later calls, so storing
				// again updates it instead of adding another.
				printProfile.customvalues.Add(PrintProfileCustomValues);
			}
		}
	}
}
