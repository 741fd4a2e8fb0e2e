/*
 * Defines several independent types: a ray that normalizes its heading and caches per-axis
 * reciprocals, a settings editor, a plain sample holder, a property bag of limits and display
 * text, and two commands. The settings editor works on a clone of the supplied sub-settings. It
 * builds a panel from the setting items of one section, and ShowEditor reports a static acceptance
 * flag that the primary and secondary handlers set. ApplySettings writes each item back into the
 * clone and can copy it into the global settings. The two commands switch the generation tool into
 * settings mode or open an item list view.
 */
using System;

public partial struct Ray
{
    public Vector3 origin;

    public Vector3 direction;

    public Vector3 inverseScale;

    /// <summary>
    /// Stores the start as given and normalizes the heading before anything reads it. The cached
    /// reciprocals are therefore derived from the normalized direction, not from the raw heading.
    /// </summary>
    public Ray(Vector3 start, Vector3 heading)
    {
        this.origin = start;
        this.direction = heading.Normalized();
        // Float division does not throw, so a zero direction component gives positive or negative
        // infinity here rather than an exception.
        this.inverseScale = new Vector3(1f / this.direction.X, 1f / this.direction.Y, 1f / this.direction.Z);
    }

    /// <summary>
    /// Returns origin + distance × direction, and a negative distance steps backwards. For example,
    /// origin (1,2,3) with direction (0,0,1) and distance 4 gives (1,2,7).
    /// </summary>
    public Vector3 StepFrom(float distance)
    {
        Vector3 start = this.origin;

        Vector3 point = start + distance * this.direction;

        return point;
    }
}

internal sealed partial class SettingsEditor : ChartViewBase
{
    private System.Collections.Generic.List<ListItemBase> items;

    private SettingSection section;

    private SettingOwner owner;

    private FCore.pelleria.FSubSettings subSettings;

    /// <summary>
    /// Static, so one flag is shared by every editor instance. It keeps whatever the last primary
    /// or secondary event set, including a value left over from an earlier editor.
    /// </summary>
    private static bool accepted;

    /// <summary>
    /// This field initializer runs before the constructor body, so the toggle exists by the time
    /// BuildView adds it to the scene.
    /// </summary>
    private IImageToggle saveAsDefaultToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582486355), ResourceStrings2.SaveAsDefaultIcon(), false);

    /// <summary>
    /// The items, section and owner must be assigned before BuildView, which reads them. The
    /// caller's settings are cloned, so edits reach only the copy until ApplySettings returns it.
    /// Items are looked up for the single given section only.
    /// </summary>
    public SettingsEditor(ItemEventArgs args, SettingOwner settingOwner, SettingSection settingSection, FCore.pelleria.FSubSettings settings)
        : base(args, ResourceStrings2.SettingsEditorTitle(), true, false, false)
    {
        this.SetSubSettings(settings.CloneSettings());
        this.section = settingSection;
        this.owner = settingOwner;
        this.SetItems(ListItemBase.FindSettingsAttributes(settingOwner, new System.Collections.Generic.List<SettingSection>() { settingSection }));
        this.BuildView();
    }

    private System.Collections.Generic.List<ListItemBase> GetItems()
    {
        return this.items;
    }

    private void SetItems(System.Collections.Generic.List<ListItemBase> list)
    {
        this.items = list;
    }

    private FCore.pelleria.FSubSettings GetSubSettings()
    {
        return this.subSettings;
    }

    private void SetSubSettings(FCore.pelleria.FSubSettings settings)
    {
        this.subSettings = settings;
    }

    /// <summary>
    /// The chart is built first. The panel is then created from the items, the section and the
    /// global settings. The panel, the save-as-default toggle and the layout are added as children
    /// in that order.
    /// </summary>
    private void BuildView()
    {
        BuildChart(true);
        INamedItem panel = ChoiceItemFactory.BuildSettingsPanel(GetItems(), section, AppSettings.GetSettings());
        secondarySeries.IsLocked(false);
        ((ISceneNode)Model).AddChildren(new IPropertyBag[]
        {
        panel,
        this.saveAsDefaultToggle,
        this.layout
        });
    }

    /// <summary>
    /// Creates the editor, registers it under the ActiveSettingsEditor name and refreshes it, then
    /// reads the static flag. The result is true only if a primary event set the flag last.
    /// </summary>
    public static bool ShowEditor(SettingOwner settingOwner, SettingSection settingSection, FCore.pelleria.FSubSettings settings)
    {
        SettingsEditor editor = new SettingsEditor(AppHost.Nodes.CreateEventArgs(ResourceStrings.GetString(1582486339), true), settingOwner, settingSection, settings);
        AppHost.Register(nameof(AppHost.ActiveSettingsEditor), editor);
        editor.Refresh();
        bool result = SettingsEditor.accepted;
        return result;
    }

    /// <summary>
    /// Each item writes its own value into the cloned sub-settings, passing its Condition() result.
    /// The same clone is returned whether or not it was also stored as the global default.
    /// </summary>
    public FCore.pelleria.FSubSettings ApplySettings()
    {
        foreach (ListItemBase item in GetItems())
        {
            item.WriteSubValue(GetSubSettings(), item.Condition());
        }
        if (this.saveAsDefaultToggle.IsChecked())
        {
            // Assigns the sub-settings object to every PelleRia property whose declared type
            // exactly equals its runtime type. A property typed as a base class or interface is
            // not matched. If several properties match, all receive this same instance.
            System.Reflection.PropertyInfo[] properties = typeof(FCore.code.PelleRia).GetProperties();
            foreach (System.Reflection.PropertyInfo property in properties)
            {
                if (property.PropertyType == GetSubSettings().GetType())
                {
                    property.SetValue(AppSettings.GetSettings(), GetSubSettings(), null);
                }
            }
        }
        return GetSubSettings();
    }

    /// <summary>
    /// Marks the editor as accepted. ShowEditor reads this value after Refresh.
    /// </summary>
    protected override void OnPrimaryChanged(object sender, System.EventArgs e)
    {
        SettingsEditor.accepted = true;
    }

    /// <summary>
    /// Marks the editor as not accepted. This overwrites any earlier acceptance in the shared
    /// static flag.
    /// </summary>
    protected override void OnSecondaryChanged(object sender, System.EventArgs e)
    {
        SettingsEditor.accepted = false;
    }
}

/// <summary>
/// Holds a weight, a position and an index, and the index starts at -1 for a newly created sample.
/// </summary>
internal sealed class SliceSample
{
    public float weight;

    public Vector3 position;

    public int index = -1;

    public SliceSample()
    {
    }
}


/// <summary>
/// Each property reads or writes one backing field with no checks. Nothing here clamps currentvalue
/// to minvalue..maxvalue, keeps minvalue below maxvalue, or relates the alarm limits to the range.
/// </summary>
internal sealed class BottomLayerLiftSpeed2
{
    private string kindText;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    private int decimals;
    private string tooltipText;
    private string displayName;
    private string unitText;
    private bool isVisible;
    private bool isEnabled;

    public string Kind
    {
        get
        {
            return this.kindText;
        }

        set
        {
            this.kindText = value;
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

    public int @decimal
    {
        get
        {
            return this.decimals;
        }

        set
        {
            this.decimals = value;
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


internal sealed class ToolCommand : CommandBase
{
    /// <summary>
    /// The label and tooltip use the same resource string. The item type and category register the
    /// command under the view category.
    /// </summary>
    public ToolCommand() : base(ResourceStrings.GetString(1582375321))
    {
        this.SetLabel(ResourceStrings.GetString(1582534412));
        this.SetTooltip(ResourceStrings.GetString(1582534412));
        this.SetItemType(typeof(DualCircleSketch));
        this.SetCategory(ResourceStrings2.ViewCategory());
    }

    /// <summary>
    /// Code and Description both return the same view-settings code.
    /// </summary>
    public override string Code()
    {
        return ResourceStrings2.ViewSettingsCode();
    }

    public override string Description()
    {
        return ResourceStrings2.ViewSettingsCode();
    }

    /// <summary>
    /// If a GenerationRequest is already the active tool, its mode is switched in place. Otherwise
    /// a new request in settings mode is installed, and a ChangedMessage is published only when
    /// SetTool returns true.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        if (AppSettings.IsToolOfType(typeof(GenerationRequest)))
        {
            ((GenerationRequest)AppSettings.activeTool).SetMode(GenerationMode.Settings);
        }
        else
        {
            if (AppSettings.SetTool(new GenerationRequest(GenerationMode.Settings, null, null), false))
            {
                EventBus.Instance().Register(new ChangedMessage(true, true, false, true, false, true));
            }
        }
    }
}


[Image("Show slice properties", SettingsPage.Job, "This command allows you to take a look at a pixel based slice. \r\nIt will give you details about the color values used in the slice.", 0)]
internal sealed class ShowSliceProperties : CommandBase
{
    public ShowSliceProperties() : base(ResourceStrings.GetString(1582375741))
    {
        this.SetLabel(ResourceStrings.GetString(1582442959));
        this.SetTooltip(ResourceStrings.GetString(1582442959));
        // RingPainter is the item type attached to this command, and the command is grouped in the
        // job category.
        this.SetItemType(typeof(RingPainter));
        this.SetCategory(ResourceStrings2.JobCategory());
    }

    /// <summary>
    /// Code and Description both return the same slice-properties code.
    /// </summary>
    public override string Code()
    {
        return ResourceStrings2.SlicePropertiesCode();
    }

    public override string Description()
    {
        return ResourceStrings2.SlicePropertiesCode();
    }

    /// <summary>
    /// A node and an ItemListView are created and added only when the window host allows opening
    /// that view. The ChangedEventArgs event is registered in either case.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        if (AppHost.Windows().CanOpen<ItemListView>())
        {
            ISceneNode node = AppHost.Nodes.CreateNode(ResourceStrings.GetString(1582532490), true);
            ItemListView view = new ItemListView(node);
            this.AddEntry(view, node);
        }
        EventBus.Instance().Register(new ChangedEventArgs());
    }
}
