/*
 * Holds several small pieces of one program that share no state with each other. An icon drawer
 * paints two rectangles and two vertical lines in one contrast colour. A tool panel copies caller
 * values and global SceneState values into its controls. A dialog fills three float inputs from
 * five presets and writes them back to a support profile when accepted. There are plain parameter
 * property bags, a holder for five vectors, and a line element that builds and resizes a single
 * sprue joint. A keyed XOR stream transforms byte buffers in 4-byte words.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

internal sealed class LineOverlay : IconDrawer
{
	protected override void OnPaintContent()
	{
		// The colour is fetched once, so all four shapes share it.
		SKColor paint = this.GetContrastColor();
		this.DrawRectangle(0.1F, 0.1F, 0.8F, 0.2F, paint, true, 2.0F);
		this.DrawRectangle(0.2F, 0.3F, 0.6F, 0.65F, paint, true, 2.0F);
		// Both lines keep x fixed (0.4 and 0.6) and run y from 0.5 to 0.8, so they are vertical
		// and parallel.
		this.DrawLine(0.4F, 0.5F, 0.4F, 0.8F, paint, 2.0F);
		this.DrawLine(0.6F, 0.5F, 0.6F, 0.8F, paint, 2.0F);
	}
}

internal sealed class ParameterPanel : ToolBase
{
	/// <summary>
	/// Each control is created when the field initializes, with a label from EncodedStringTable, so
	/// every control exists before the constructor body runs.
	/// </summary>
	public PointWriter ParameterTable = new PointWriter(EncodedStringTable.LookupString(-2032456704));

	public IntInput FirstToggle = new IntInput(EncodedStringTable.LookupString(-2032456684));

	public IntInput SecondToggle = new IntInput(EncodedStringTable.LookupString(-2032456603));

	public IntInput ThirdToggle = new IntInput(EncodedStringTable.LookupString(-2032456583));

	public CounterControl FirstCounter = new CounterControl(EncodedStringTable.LookupString(-2032456611));

	public CounterControl SecondCounter = new CounterControl(EncodedStringTable.LookupString(-2032456534));

	public OffsetApplier Exporter = new OffsetApplier(EncodedStringTable.LookupString(-2032456564));

	/// <summary>
	/// Reads the title string first, registers a two-entry option list, and only then sets the
	/// title.
	/// </summary>
	public ParameterPanel() : base(EncodedStringTable.LookupString(-2032456548))
	{
		string uistr1 = EncodedStringTable.LookupString(-2032456480);

		string[] plugins = new string[] { EncodedStringTable.LookupString(-2032457959), EncodedStringTable.LookupString(-2032457877) };
		this.AddOptions(EncodedStringTable.LookupString(-2032457386), plugins);

		this.SetTitle(uistr1);
	}

	/// <summary>
	/// Only the two flags, para and skysetting come from the caller. The third toggle, both
	/// counters and the offset are read from SceneState at call time, so the panel reflects
	/// whatever the global scene holds at that moment.
	/// </summary>
	public void ApplyParameters(Matrix42 para, Vector4 skysetting, bool firstEnabled, bool secondEnabled)
	{
		this.SetMatrix(ref para);
		this.ParameterTable.SubmitVertex(ref skysetting);
		this.FirstToggle.SetBool(firstEnabled);
		this.SecondToggle.SetBool(secondEnabled);
		this.ThirdToggle.SetBool(SceneState.ToggleValue);
		this.FirstCounter.SetValue(SceneState.FirstCount);
		this.SecondCounter.SetValue(SceneState.SecondCount);
		// The delta goes into a local because a ref argument needs a variable, not a method
		// result.
		Vector33 moveDelta = SceneState.GetMoveDelta();
		this.Exporter.ApplyOffset(ref moveDelta);
	}

	/// <summary>
	/// Adds nothing beyond the base reset.
	/// </summary>
	public override void ResetState()
	{
		base.ResetState();
	}
}

internal sealed partial class SupportProfilePanel : PanelBase
{
	/// <summary>
	/// Set only in the constructor and written only by OnAccepted.
	/// </summary>
	private FCore.pelleria.SupportProfile profile;

	private LabelControl titleLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText1322(), null);

	private IFrameSettings titleFrame = AppStartup.Controls.CreateFrame(null);

	private ComboControl presetCombo = AppStartup.Controls.CreateCombo(EncodedStringTable.LookupString(-2032654557), 2, 0, 4, 1, string.Empty, false, string.Empty);

	private IFloatSettings firstValueInput = AppStartup.Controls.CreateFloatInput(EncodedStringTable.LookupString(-2032654543), 0.5f, 0.01F, 20f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);

	private IFloatSettings secondValueInput = AppStartup.Controls.CreateFloatInput(EncodedStringTable.LookupString(-2032654581), 1f, 0.1F, 1000f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);

	private IFloatSettings thirdValueInput = AppStartup.Controls.CreateFloatInput(EncodedStringTable.LookupString(-2032654566), 1f, 0.1F, 1000f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);

	private LabelControl detailLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.SectionText(), null);

	private IFrameSettings detailFrame = AppStartup.Controls.CreateFrame(null);

	/// <summary>
	/// BuildLayout runs before ApplyProfileValues so the inputs are laid out before the medium
	/// preset fills them. The change handler is attached afterwards.
	/// </summary>
	public SupportProfilePanel(IPrintMachine father, FCore.pelleria.SupportProfile _para) : base(father, LocalizedStrings.LocalizedText1322(), true, true, false)
	{
		this.profile = _para;
		this.BuildLayout();
		this.ApplyProfileValues(FCore.pelleria.SupportProfile.CreateMediumPreset());
		// The combo index read through GetWidth chooses the preset: 0 extra fine, 1 fine, 2
		// medium, 3 coarse. Any other value, including 4 or a negative index, falls through to
		// extra coarse.
		this.presetCombo.AddChanged(new EventHandler(delegate
		{
			if (this.presetCombo.GetWidth() == 0)
			{
				this.ApplyProfileValues(FCore.pelleria.SupportProfile.CreateExtraFinePreset());
			}
			else if (this.presetCombo.GetWidth() == 1)
			{
				this.ApplyProfileValues(FCore.pelleria.SupportProfile.CreateFinePreset());
			}
			else if (this.presetCombo.GetWidth() == 2)
			{
				this.ApplyProfileValues(FCore.pelleria.SupportProfile.CreateMediumPreset());
			}
			else if (this.presetCombo.GetWidth() == 3)
			{
				this.ApplyProfileValues(FCore.pelleria.SupportProfile.CreateCoarsePreset());
			}
			else
			{
				this.ApplyProfileValues(FCore.pelleria.SupportProfile.CreateExtraCoarsePreset());
			}
		}));
	}

	/// <summary>
	/// Activation needs no work here.
	/// </summary>
	protected override void OnActivated(object _sender, EventArgs Evt)
	{
	}

	/// <summary>
	/// The profile changes only on accept, so edits and preset switches while the dialog is open
	/// leave it untouched until then.
	/// </summary>
	protected override void OnAccepted(object _sender, EventArgs Evt)
	{
		this.profile.ApplyDimensions(this.firstValueInput.GetWidth(), this.secondValueInput.GetWidth(), this.thirdValueInput.GetWidth());
	}

	/// <summary>
	/// The mapping is crossed: X fills the second input and Y fills the first. Example: (1, 0.5, 2)
	/// sets first=0.5, second=1, third=2, and a later accept calls ApplyDimensions(0.5, 1, 2).
	/// </summary>
	public void ApplyProfileValues(Coordinate3 para)
	{
		this.secondValueInput.SetWidth(para.X);
		this.firstValueInput.SetWidth(para.Y);
		this.thirdValueInput.SetWidth(para.Z);
	}

	public void RefreshView()
	{
		// Refreshes only the content view; the input values are not reapplied.
		this.ContentView.Refresh();
	}
}


/// <summary>
/// Every setter stores its value as given. Nothing here enforces minvalue ≤ currentvalue ≤
/// maxvalue, keeps the alarm limits inside the range, or applies step or decimal places.
/// </summary>
internal sealed class NumericParameterDescriptor
{
	private string valueType;

	private double currentValue;

	private double defaultValue;

	private double maxValue;

	private double minValue;

	private double maxAlarmValue;

	private double minAlarmValue;

	private double stepValue;

	private int decimalPlaces;

	private string tooltipText;

	private string displayName;

	private string unitText;

	private bool isVisible;

	private bool isEnabled;

	public string ValueType
	{
		get
		{
			return this.valueType;
		}
		set
		{
			this.valueType = value;
		}
	}

	public double currentvalue
	{
		get
		{
			return this.currentValue;
		}
		set
		{
			this.currentValue = value;
		}
	}

	public double defaultvalue
	{
		get
		{
			return this.defaultValue;
		}
		set
		{
			this.defaultValue = value;
		}
	}

	public double maxvalue
	{
		get
		{
			return this.maxValue;
		}
		set
		{
			this.maxValue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return this.minValue;
		}
		set
		{
			this.minValue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return this.maxAlarmValue;
		}
		set
		{
			this.maxAlarmValue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return this.minAlarmValue;
		}
		set
		{
			this.minAlarmValue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return this.stepValue;
		}
		set
		{
			this.stepValue = value;
		}
	}

	/// <summary>
	/// The @ prefix is needed because decimal is a C# keyword.
	/// </summary>
	public int @decimal
	{
		get
		{
			return this.decimalPlaces;
		}
		set
		{
			this.decimalPlaces = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this.tooltipText;
		}
		set
		{
			this.tooltipText = value;
		}
	}

	public string showname
	{
		get
		{
			return this.displayName;
		}
		set
		{
			this.displayName = value;
		}
	}

	public string Unit
	{
		get
		{
			return this.unitText;
		}
		set
		{
			this.unitText = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
}

/// <summary>
/// Each public, mutable field is assigned from the constructor argument in the same position, first
/// to fifth.
/// </summary>
internal sealed class ParameterBindings
{
	public Vector33 FirstSource;

	public Vector33 SecondSource;

	public Vector33 ThirdSource;

	public Vector33 FourthSource;

	public Vector33 FifthSource;

	public ParameterBindings(Vector33 wallColor, Vector33 adhersionColor, Vector33 membershipColor, Vector33 brigdeContainuousColor, Vector33 brigdeIntervalColor)
	{
		this.FirstSource = wallColor;
		this.SecondSource = adhersionColor;
		this.ThirdSource = membershipColor;
		this.FourthSource = brigdeContainuousColor;
		this.FifthSource = brigdeIntervalColor;
	}
}

[FileType(FCore.io.FTypes.FSprueReservoirInternal)]
internal sealed class SprueReservoirElement : AttachedLineObject, ISerializableSettings
{
	/// <summary>
	/// Base properties are written unless SkipBaseProperties is set. Deserialize must read in this
	/// same order.
	/// </summary>
	public void Serialize(SettingsWriter bagvalue)
	{
		if (!SerializationHelper.SkipBaseProperties)
		{
			base.Serialize(bagvalue);
		}
		SerializationHelper.ApplyDepth(bagvalue, this.PropertyCount);
	}

	/// <summary>
	/// Mirrors Serialize, base part first and then depth, so the two methods must change together.
	/// </summary>
	public void Deserialize(IValueReader bagdata)
	{
		if (!SerializationHelper.SkipBaseProperties)
		{
			base.Deserialize(bagdata);
		}
		SerializationHelper.LoadDepth(bagdata);
	}

	/// <summary>
	/// Always zero; this is the count passed to ApplyDepth.
	/// </summary>
	public short PropertyCount
	{
		get
		{
			return 0;
		}
	}

	public SprueReservoirElement CloneElement()
	{
		return (SprueReservoirElement)this.CopyState();
	}

	/// <summary>
	/// After the base copy, the clone's settings are replaced with the result of CreateInstance on
	/// this element's settings.
	/// </summary>
	protected override ObjectCopy CopyState()
	{
		SprueReservoirElement copy = (SprueReservoirElement)base.CopyState();
		copy.SetSettings(this.GetSettings().CreateInstance());
		return copy;
	}

	/// <summary>
	/// ResetLists runs first, so repeated calls rebuild the geometry rather than adding to it. The
	/// upper colour and DiameterBegin go to the first node, the lower colour and DiameterEnd to the
	/// second, and one solid sprue link of DiameterMiddle joins them.
	/// </summary>
	public void BuildGeometry(Vector33 upperColor, Vector33 lowerColor)
	{
		this.ResetLists();
		FCore.objects.FSprueReservoirInternalSettings fSprueReservoirInternal = (FCore.objects.FSprueReservoirInternalSettings)this.GetSettings();
		SupportNode beginNode = new SupportNode(this.GetOwner(), EndKind.Sprue, upperColor, fSprueReservoirInternal.DiameterBegin, 0f, Anchor.None, 1f);
		SupportNode endNode = new SupportNode(this.GetOwner(), EndKind.Sprue, lowerColor, fSprueReservoirInternal.DiameterEnd, 0f, Anchor.None, 1f);
		NodeLine2 joint = new NodeLine2(LinkKind.Sprue, beginNode, endNode, fSprueReservoirInternal.DiameterMiddle, ConnectionFlags.Solid);
		this.AddJoint(joint);
	}

	/// <summary>
	/// The cast throws if parasComp is another settings type. First and Last throw when no Sprue
	/// node exists, so BuildGeometry must have run. With a single Sprue node, that node is scaled
	/// twice and ends with DiameterEnd. FirstOrDefault yields null when there is no Sprue link.
	/// </summary>
	public override void OnSettingsChanged(FCore.objects.FAttachedObjectSettings parasComp)
	{
		FCore.objects.FSprueReservoirInternalSettings fSprueReservoirInternal = (FCore.objects.FSprueReservoirInternalSettings)parasComp;
		this.SetSettings(fSprueReservoirInternal);
		List<SupportNode> source = this.GetSegments();
		Func<SupportNode, bool> predicate = node => node.GetKind() == EndKind.Sprue;
		// The first Sprue node matches the begin node added by BuildGeometry, so it takes
		// DiameterBegin.
		System.Linq.Enumerable.First<SupportNode>(System.Linq.Enumerable.Where<SupportNode>(source, predicate)).ScaleToHeight(fSprueReservoirInternal.DiameterBegin, true);
		System.Linq.Enumerable.Last<SupportNode>(System.Linq.Enumerable.Where<SupportNode>(this.GetSegments(), node => node.GetKind() == EndKind.Sprue)).ScaleToHeight(fSprueReservoirInternal.DiameterEnd, false);
		System.Linq.Enumerable.FirstOrDefault<NodeLine2>(System.Linq.Enumerable.Where<NodeLine2>(this.GetJoints(), line => line.GetDocument() == LinkKind.Sprue)).SetLineWidth(fSprueReservoirInternal.DiameterMiddle);
	}
}

/// <summary>
/// Produces an arithmetic key sequence: state starts at a value derived from seed and tarKey and
/// advances by a fixed step. All uint arithmetic wraps modulo 2^32. Example: tarKey 17189 leaves
/// remainder 1, so step = 883106353.
/// </summary>
internal sealed class XorKeyStream
{
	private uint state;

	private uint step;

	public XorKeyStream(uint tarKey, uint seed)
	{
		this.step = tarKey % 17188U * 883106353U;
		this.state = (seed ^ 1068311058U) * (tarKey % 17188U) * 1225822525U;
	}

	/// <summary>
	/// Returns the value before advancing, so the first key equals the initial state.
	/// </summary>
	public uint NextKey()
	{
		uint result = this.state;
		this.state = this.state + this.step;
		return result;
	}

	/// <summary>
	/// XOR with the same keys is its own inverse, so the same tarKey and seed restore the input.
	/// Padding: length 10 gives num = 2, the buffer grows to 12 (3 words), then is trimmed back to
	/// 10. Length 8 gives num = 4, so there is no resize. An empty array comes back empty.
	/// </summary>
	public static byte[] ProcessBuffer(uint tarKey, uint seed, byte[] plain)
	{
		XorKeyStream keyStream = new XorKeyStream(tarKey, seed);
		int num = 4 - plain.Length % 4;
		if (num < 4)
		{
			// Array.Resize makes a new array, so a padded input leaves the caller's array
			// unchanged. An unpadded input is overwritten in place.
			System.Array.Resize<byte>(ref plain, plain.Length + num);
		}
		for (int i = 0; i < plain.Length / 4; i++)
		{
			// The word is assembled little-endian. BitConverter writes in the platform byte order,
			// which matches only on little-endian machines.
			byte[] bytes = System.BitConverter.GetBytes((uint)(plain[i * 4] | (int)plain[i * 4 + 1] << 8 | (int)plain[i * 4 + 2] << 16 | (int)plain[i * 4 + 3] << 24) ^ keyStream.NextKey());
			for (int j = 0; j < 4; j++)
			{
				plain[i * 4 + j] = bytes[j];
			}
		}
		if (num < 4)
		{
			System.Array.Resize<byte>(ref plain, plain.Length - num);
		}
		return plain;
	}
}

/// <summary>
/// Values are stored as given. Nothing keeps currentvalue inside the lists' bounds or makes
/// showlist and valuelist the same length, and both lists are held by reference.
/// </summary>
internal sealed class ChoiceParameterDescriptor
{
	private string valueType;

	private int currentValue;

	private int defaultValue;

	private string tooltipText;

	private string displayName;

	private bool isVisible;

	private bool isEnabled;

	private System.Collections.Generic.List<string> showItems;

	private System.Collections.Generic.List<string> valueItems;

	public string ValueType
	{
		get
		{
			return this.valueType;
		}
		set
		{
			this.valueType = value;
		}
	}

	public int currentvalue
	{
		get
		{
			return this.currentValue;
		}
		set
		{
			this.currentValue = value;
		}
	}

	public int defaultvalue
	{
		get
		{
			return this.defaultValue;
		}
		set
		{
			this.defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this.tooltipText;
		}
		set
		{
			this.tooltipText = value;
		}
	}

	public string showname
	{
		get
		{
			return this.displayName;
		}
		set
		{
			this.displayName = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	public System.Collections.Generic.List<string> showlist
	{
		get
		{
			return this.showItems;
		}
		set
		{
			this.showItems = value;
		}
	}

	public System.Collections.Generic.List<string> valuelist
	{
		get
		{
			return this.valueItems;
		}
		set
		{
			this.valueItems = value;
		}
	}
}
