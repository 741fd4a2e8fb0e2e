using System.Linq;

/// <summary>
/// Applies one stored outcome to a scene node: the value of state picks exactly one branch of
/// Apply, and the three vector fields are read only by the branches that need them.
/// </summary>
internal sealed class ProcessStateHandler
{
    /// <summary>
    /// Selects the branch taken in Apply; any value other than Support, Outline, Base, Model or
    /// Oparea falls through to setting the colour code to None.
    /// </summary>
    public PathStatus state;

    /// <summary>
    /// Read only in the Support branch, where it becomes the second point of the added pair, and in
    /// the Base branch, where it becomes the display position.
    /// </summary>
    public Vector33 primary;

    /// <summary>
    /// Read only in the Base branch: when non-null it replaces node.Reactions, and when null the
    /// node is coloured Round instead.
    /// </summary>
    public System.Collections.Generic.List<Vector33> alternates;

    /// <summary>
    /// Becomes the resolved position in both the Base and Model branches.
    /// </summary>
    public Vector33 fallback;

    /// <summary>
    /// pairs is a ConcurrentBag, which allows adding from several threads at once; the Support
    /// branch is the only one that adds to it.
    /// </summary>
    public void Apply(Node node, ObjectGroup group, System.Collections.Concurrent.ConcurrentBag<PartPair> pairs)
    {
        if (state == PathStatus.Support)
        {
            node.IsHidden = true;
            // The pair records the node's current position together with primary, and the node is
            // hidden.
            pairs.Add(new(node.Position, primary, node));
        }
        else if (state == PathStatus.Outline)
        {
            node.SetColorCode(ColorIndex.Hollow);
        }
        else if (state == PathStatus.Base)
        {
            // In the Base branch the node is drawn at primary but resolves to fallback, so the
            // displayed and resolved positions can differ.
            node.DisplayPosition = primary;
            node.IsDirty = true;
            node.ResolvedPosition = fallback;
            // Copied only after ResolvedPosition is assigned, so LastResolvedPosition also ends up
            // equal to fallback.
            node.LastResolvedPosition = node.ResolvedPosition;
            node.IsDirty = true;
            if (alternates != null)
            {
                node.Reactions = alternates;
            }
            else
            {
                node.SetColorCode(ColorIndex.Round);
            }
        }
        else if (state == PathStatus.Model)
        {
            node.ResolvedPosition = fallback;
            node.LastResolvedPosition = node.ResolvedPosition;
            // The display position combines the XY part of fallback with the angle taken from the
            // group, while the resolved positions keep the whole of fallback.
            node.DisplayPosition = new(fallback.GetXY(), group.GetAngle());
        }
        else if (state == PathStatus.Oparea)
        {
            node.SetColorCode(ColorIndex.Menu);
        }
        else
        {
            node.SetColorCode(ColorIndex.None);
        }
    }
}

/// <summary>
/// A tree entry that holds one job id; clicking it selects the print job in SceneState.extraObjects
/// that carries that id.
/// </summary>
internal sealed class ParentNode : FTreeListObjects.FTreeNode
{
    private System.Guid parentObjectId;

    public System.Guid FParentObjectId
    {
        get
        {
            return parentObjectId;
        }
        set
        {
            parentObjectId = value;
        }
    }

    /// <summary>
    /// The base node gets localized text and a null guid; the id to match is kept separately in
    /// FParentObjectId.
    /// </summary>
    public ParentNode(System.Guid parentId)
        : base(LocalizedStrings.ResourceText171(), default(System.Guid?))
    {
        FParentObjectId = parentId;
    }

    public override void Click()
    {
        base.Click();
        // Runs after the base click handling, so the selection change follows the node's own click
        // behaviour.
        SelectMatchingItem();
    }

    /// <summary>
    /// Uses the first job whose GetJobId equals FParentObjectId; when no job matches, no job is
    /// finished and the view is not refreshed.
    /// </summary>
    public void SelectMatchingItem()
    {
        PrintJob job = SceneState.extraObjects.FirstOrDefault(IsMatchingItem);
        if (job != null)
        {
            // Finish is called on every job in the collection, the matched one included, before
            // only the match gets layer 0 selected.
            foreach (PrintJob item in SceneState.extraObjects)
            {
                item.Finish();
            }
            job.SelectLayer(0u);
            AppHost.MainView.Refresh(System.EventArgs.Empty);
        }
    }

    private bool IsMatchingItem(PrintJob job)
    {
        return job.GetJobId() == FParentObjectId;
    }
}



/// <summary>
/// Plain data holder whose lower-case properties read and write the backing fields directly;
/// nothing checks currentvalue or defaultvalue against the lists, and showlist and valuelist are
/// not kept the same length.
/// </summary>
internal sealed class ChoiceDescriptor
{
    private string _type;

    private int _currentValue;

    private int _defaultValue;

    private string _tooltip;

    private string _showName;

    private bool _visible;

    private bool _enable;

    private System.Collections.Generic.List<string> _showList;

    private System.Collections.Generic.List<string> _valueList;

    public string type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    public int currentvalue
    {
        get
        {
            return _currentValue;
        }
        set
        {
            _currentValue = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return _defaultValue;
        }
        set
        {
            _defaultValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return _tooltip;
        }
        set
        {
            _tooltip = value;
        }
    }

    public string showname
    {
        get
        {
            return _showName;
        }
        set
        {
            _showName = value;
        }
    }

    public bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
        }
    }

    public bool enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
        }
    }

    public System.Collections.Generic.List<string> showlist
    {
        get
        {
            return _showList;
        }
        set
        {
            _showList = value;
        }
    }

    public System.Collections.Generic.List<string> valuelist
    {
        get
        {
            return _valueList;
        }
        set
        {
            _valueList = value;
        }
    }
}

/// <summary>
/// The batch processor give you the ability to prepare multiple files at once for printing. It give you the following options:
/// Copy amount: if different then 1 the part will be copied for you
/// Auto orientation: choose a way of auto orienting your parts
/// Support profile: pick any of your defined automatic support profiles. You can also leave them unsupported
/// Auto layout: nest your parts on the build table with the selected algoritm.
/// </summary>
[ToolbarHint("Batch processor", CommandCategory.File, "The batch processor give you the ability to prepare multiple files at once for printing. It give you the following options:\r\nCopy amount: if different then 1 the part will be copied for you\r\nAuto orientation: choose a way of auto orienting your parts\r\nSupport profile: pick any of your defined automatic support profiles. You can also leave them unsupported\r\nAuto layout: nest your parts on the build table with the selected algoritm.", 0)]
internal sealed class BatchProcessorTool : ElementBase2
{
    /// <summary>
    /// Registers the command with names drawn from the encoded string table, TwoPanelGraphic as its
    /// element type, and the batch processor text as help.
    /// </summary>
    public BatchProcessorTool()
        : base(EncodedStringTable.LookupString(-2032632841))
    {
        SetCategory(EncodedStringTable.LookupString(-2032477541));
        SetDescription(EncodedStringTable.LookupString(-2032474554));
        SetElementType(typeof(TwoPanelGraphic));
        SetHelpText(LocalizedStrings.BatchProcessorText());
    }

    public override string GetTag()
    {
        return LocalizedStrings.BatchProcessorText();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.BatchProcessorDescription();
    }

    /// <summary>
    /// Base handling runs first; then a NestingJobPage opens with an owner made by the dialog
    /// factory, and afterwards an OptionFlags message is published on the shared bus.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        new NestingJobPage(AppStartup.dialogFactory.CreateOwner(EncodedStringTable.LookupString(-2032632871), true)).IsOpen();
        MessageBus.GetInstance().Publish(new OptionFlags());
    }
}

[FileType(FCore.io.FTypes.FBox)]
internal sealed partial class BoxShape : MeshModel, ISerializableSettings
{
    /// <summary>
    /// Twelve triangles index the eight corners set by BuildCorners, two for each side of the box:
    /// the first pair uses only corners 0 to 3, the next pair only 4 to 7, and the other eight join
    /// the two groups.
    /// </summary>
    public static TriangleIndices[] Faces = new TriangleIndices[12]
    {
        new(0, 2, 1),
        new(0, 3, 2),
        new(4, 5, 6),
        new(4, 6, 7),
        new(0, 1, 4),
        new(1, 5, 4),
        new(1, 2, 5),
        new(2, 6, 5),
        new(3, 6, 2),
        new(3, 7, 6),
        new(0, 4, 7),
        new(0, 7, 3)
    };

    /// <summary>
    /// Always 0; it is the count that Serialize passes to ApplyDepth.
    /// </summary>
    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Widens the segment from first to second into a box: X and Y grow by half the width and half
    /// the depth on each side, while Z stays as given. For example, first (0,0,0), second (0,0,10),
    /// width 4 and depth 2 give lower (-2,-1,0) and upper (2,1,10).
    /// </summary>
    public BoxShape(SkiaSharp.SKColor color, Vector33 first, Vector33 second, float width, float depth, bool option1 = false, bool option2 = false)
        : base(color)
    {
        Vector33 upper = new(second.X + width / 2f, second.Y + depth / 2f, second.Z);
        Vector33 lower = new(first.X - width / 2f, first.Y - depth / 2f, first.Z);
        // The same two corners feed both the corner build and the bounding box, so the mesh and
        // its bounds agree.
        BuildCorners(lower, upper);
        SetBounds(new BoundingBox2(lower, upper));
    }

    /// <summary>
    /// Base data is written unless SerializationHelper.SkipBaseData is set, and the depth entry is
    /// always written after it.
    /// </summary>
    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.Serialize(writer);
        }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    /// <summary>
    /// Reads in the same order that Serialize writes, base data first unless skipped and then the
    /// depth, so the two methods must change together.
    /// </summary>
    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.Deserialize(reader);
        }
        SerializationHelper.LoadDepth(reader);
    }

    /// <summary>
    /// The cast throws InvalidCastException if the base clone is not a BoxShape.
    /// </summary>
    protected override MeshModel CloneCore()
    {
        return (BoxShape)base.CloneCore();
    }

    /// <summary>
    /// Returns the clone already typed as BoxShape, so callers need no cast.
    /// </summary>
    public BoxShape Clone5()
    {
        return (BoxShape)CloneCore();
    }
}

[ToolbarHint(CommandCategory.View, "Normal view mode. Views supports as spheres and cylinders.", 0)]
internal sealed class ViewMode : PluginRegistrationBase
{
    /// <summary>
    /// Marks the registration as both dirty and modified as soon as it is built.
    /// </summary>
    public ViewMode()
        : base(EncodedStringTable.LookupString(-2032532553))
    {
        SetCategory(EncodedStringTable.LookupString(-2032482650));
        SetDescription(EncodedStringTable.LookupString(-2032482650));
        SetElementType(typeof(ModelViewPanel));
        SetDirty(true);
        SetModified(true);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2833();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2833();
    }

    /// <summary>
    /// The order is base handling, plugin type registration, a switch of the shared display mode to
    /// Model, read-only, and then an OptionFlags message.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        RegisterPluginTypes();
        SceneState.displayMode = DisplayMode2.Model;
        SetReadOnly(true);
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    public override void Close()
    {
        // Sets read-only only while the shared display mode is still Model.
        if (SceneState.displayMode == DisplayMode2.Model)
        {
            SetReadOnly(true);
        }
    }
}

[ToolbarHint(CommandCategory.Job, "Export a previously sliced print job to a new file. This features gives you the ability to edit\r\npredefined features of a slice job file. It depends on the file format used what is editable.", 0)]
internal sealed class ExportJobTool : ElementBase2
{
    /// <summary>
    /// Holds the exporter chosen by OnChanged so that MatchesName can compare each template's slug
    /// with that exporter's file extension, after a fixed text from the string table has been
    /// removed from it.
    /// </summary>
    private sealed class BonMatchContext
    {
        public ExporterBase targetFile;

        internal bool MatchesName(TemplateEntry entry)
        {
            return entry.GetSlug() == targetFile.FileExtension.Replace(EncodedStringTable.LookupString(-2032509585), string.Empty);
        }
    }

    /// <summary>
    /// A single shared instance whose IsSelectable accepts only jobs that report IsReady.
    /// </summary>
    [System.Serializable]
    private sealed class SelectionFilter
    {
        public static readonly SelectionFilter Instance = new();

        /// <summary>
        /// Set on first use through ??= in OnChanged and reused on every later call.
        /// </summary>
        public static System.Func<PrintJob, bool> CachedPredicate;

        internal bool IsSelectable(PrintJob job)
        {
            return job.IsReady();
        }
    }

    /// <summary>
    /// Holds the selected job so that MatchesItemName can keep only templates whose slug equals the
    /// job's ZipExtension.
    /// </summary>
    private sealed class ExportContext
    {
        public PrintJob selectedItem;

        internal bool MatchesItemName(TemplateEntry entry)
        {
            return entry.GetSlug() == selectedItem.ZipExtension;
        }
    }

    public ExportJobTool()
        : base(EncodedStringTable.LookupString(-2032663009))
    {
        SetCategory(EncodedStringTable.LookupString(-2032478594));
        SetDescription(EncodedStringTable.LookupString(-2032478594));
        SetElementType(typeof(CurveRenderer));
        // With no templates loaded, the command starts collapsed.
        if (ColorPalette.Templates.Count == 0)
        {
            SetExpanded(false);
        }
        SetHelpText(LocalizedStrings.LocalizedText2032478615());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032478594();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032478594();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        ExportContext context = new();
        base.OnChanged(e);
        // Takes the first ready job; jobs that are not ready are never exported.
        PrintJob job = SceneState.extraObjects.FirstOrDefault((SelectionFilter.CachedPredicate ??= SelectionFilter.Instance.IsSelectable));
        context.selectedItem = job;
        // With no ready job an error is shown and nothing else happens.
        if (job == null)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText220(), LocalizedStrings.LocalizedText2902());
            return;
        }
        // The exporter test comes before the Zipped test, so a job that is both takes this branch.
        if (context.selectedItem is ExporterBase)
        {
            BonMatchContext matchContext = new()
            {
                targetFile = (ExporterBase)context.selectedItem
            };
            if (ColorPalette.Templates.Count == 0)
            {
                // In the exporter branch, an empty template list ends the export silently before
                // any dialog opens.
                return;
            }
            using (IReportWriter writer = AppStartup.dialogFactory.CreateReportWriter())
            {
                writer.WriteEntries(ColorPalette.Templates.Where(matchContext.MatchesName).ToList(), false);
                // A writer that does not open counts as a cancel: the job's path stays unchanged
                // and no export runs.
                if (!writer.IsOpen())
                {
                    return;
                }
                context.selectedItem.Path = writer.GetName();
            }
        }
        else if (context.selectedItem.Zipped)
        {
            using (IReportWriter zipWriter = AppStartup.dialogFactory.CreateReportWriter())
            {
                zipWriter.WriteEntries(ColorPalette.Templates.Where(context.MatchesItemName).ToList(), false);
                if (!zipWriter.IsOpen())
                {
                    return;
                }
                // Replace removes every occurrence of the combined text, not only a trailing one.
                context.selectedItem.Path = zipWriter.GetName().Replace(EncodedStringTable.LookupString(-2032509585) + context.selectedItem.ZipExtension, string.Empty);
            }
        }
        else
        {
            using (ConfigurationSession session = AppStartup.dialogFactory.CreateReader())
            {
                if (!session.IsOpen())
                {
                    return;
                }
                context.selectedItem.Path = session.GetPath();
                // Jobs that are neither exporters nor zipped take a plain path from the session,
                // and their ZipExtension is cleared to empty.
                context.selectedItem.ZipExtension = string.Empty;
            }
        }
        // The export runs only when TryCreateDirectory succeeds; otherwise the new path is kept
        // but no work starts.
        if (context.selectedItem.TryCreateDirectory())
        {
            ProgressDialog dialog = new ProgressDialog(AppStartup.dialogFactory.CreateOwner(EncodedStringTable.LookupString(-2032662938), true), LocalizedStrings.LocalizedText2032478594());
            // The progress task reports through the dialog's SetMessage and UpdateStatus and works
            // on the selected job.
            IProgressReporter reporter = new ProgressTask(new ExportContext2(dialog.SetMessage), new LogCallback(dialog.UpdateStatus), context.selectedItem);
            dialog.Attach(reporter);
            dialog.Dispose();
        }
    }
}
