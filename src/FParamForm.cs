/*
 * These types share no single purpose; two of them meet only through the process-wide event bus.
 * EventBus delivers items to handlers keyed by exact type, either at once through Register or
 * later from a pending queue emptied by Resolve. ItemCollection adds or removes a triangle list on
 * the scene and announces each change on the bus. SummaryPanel previews how many triangles or
 * vertices a percentage leaves, then starts or cancels a job. NaturalStringComparer orders strings
 * chunk by chunk, and AttachedObjectTab writes edited settings into the global settings object by
 * reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using SkiaSharp;

sealed partial class EventBus : IComponentRegistry
{
    /// <summary>
    /// Shared instance handed out by Instance(); the public constructor can still create separate
    /// buses with their own handlers.
    /// </summary>
    static readonly IComponentRegistry instance = new EventBus();
    /// <summary>
    /// Handlers listed per type. Subscribe and Unsubscribe&lt;T&gt; lock a list while changing it;
    /// the other members copy it before looping.
    /// </summary>
    readonly ConcurrentDictionary<Type, List<IdentifiedValue>> subscribers = new ConcurrentDictionary<Type, List<IdentifiedValue>>();
    /// <summary>
    /// Queue read by Resolve; AddPending keeps at most one item per exact runtime type.
    /// </summary>
    List<IModelItem> pendingItems = new List<IModelItem>();

    public EventBus() { }

    public static IComponentRegistry Instance() => instance;

    /// <summary>
    /// Calls every handler stored under the static type T at once, on a snapshot, so a handler may
    /// subscribe or unsubscribe during the call; with no handlers nothing happens.
    /// </summary>
    public void Register<T>(T item) where T : IModelItem
    {
        if (subscribers.TryGetValue(typeof(T), out var list))
        {
            foreach (var entry in list.ToArray())
            {
                ((Action<T>)entry.GetItemValue())(item);
            }
        }
    }

    public void AddPending<T>(T item) where T : IModelItem
    {
        // A second AddPending<ProgressArgs> is dropped while the first is still queued, until
        // Resolve or Clear empties the queue.
        if (pendingItems.Count(o => o.GetType().Equals(typeof(T))) == 0) pendingItems.Add(item);
    }

    public int GetCount()
    {
        return pendingItems.Count;
    }

    public void Clear()
    {
        pendingItems.Clear();
    }

    /// <summary>
    /// The default id is Guid.Empty, so subscriptions made without an id all share that id.
    /// </summary>
    public void Subscribe<T>(Action<T> handler, Guid id = default) where T : IModelItem
    {
        var list = subscribers.GetOrAdd(typeof(T), t => new List<IdentifiedValue>());
        lock (list) list.Add(new IdentifiedValue(handler, id));
    }

    public void Unsubscribe<T>(Action<T> handler) where T : IModelItem
    {
        if (subscribers.TryGetValue(typeof(T), out var list))
        {
            lock (list)
            {
                // Delegate equality compares target and method, so a fresh method group matches
                // the one subscribed earlier; every matching duplicate is removed.
                foreach (var entry in list.ToList()) if ((Action<T>)entry.GetItemValue() == handler) list.Remove(entry);
            }
        }
    }

    /// <summary>
    /// Scans every type's list; iterating a copy lets entries be removed during the loop.
    /// </summary>
    public void Unsubscribe(Guid id)
    {
        foreach (var kvp in subscribers)
        {
            foreach (var entry in kvp.Value.ToList())
            {
                if (entry.GetItemId().Equals(id)) kvp.Value.Remove(entry);
            }
        }
    }

    /// <summary>
    /// Returns how many subscriptions carry the id across all types; 0 when none do.
    /// </summary>
    public int GetIndex(Guid id)
    {
        var cnt = 0;
        foreach (var kvp in subscribers)
        {
            foreach (var entry in kvp.Value.ToList())
            {
                if (entry.GetItemId().Equals(id)) cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Drops all handlers but leaves pending items queued.
    /// </summary>
    public void ClearSubscriptions()
    {
        subscribers.Clear();
    }

    /// <summary>
    /// Hands each queued item whose runtime type is exactly T to every handler of T, then empties
    /// the whole queue, so items of other types and items with no handler are discarded too.
    /// </summary>
    public void Resolve<T>()
    {
        foreach (var item in pendingItems.ToList())
        {
            if (item.GetType() == typeof(T))
            {
                T typedItem = (T)item;
                if (subscribers.TryGetValue(typeof(T), out var list) == false) continue;
                var entries = list.ToArray();
                for (var i = 0; i < entries.Length; i++)
                {
                    var entry = entries[i];
                    // Only the first removal has an effect; the outer loop runs over a copy, so
                    // removing here is allowed.
                    pendingItems.Remove(item);
                    ((Action<T>)entry.GetItemValue())(typedItem);
                }
            }
        }
        pendingItems.Clear();
    }
}

/// <summary>
/// Undoable step holding a triangle list: applying adds it to the scene and announces it as added,
/// stopping removes it and announces it as removed.
/// </summary>
sealed class ItemCollection : BindingBase, IControlHandle
{
    List<Triangle> items;
    bool skipNextApply;

    public ItemCollection(List<Triangle> triangles, bool alreadyApplied)
    {
        // DistinctBy keeps the first triangle for each index. alreadyApplied makes the first Apply
        // skip adding, because the triangles are already present, while still announcing them.
        SetItems(triangles.DistinctBy(l => l.GetIndex()).ToList());
        skipNextApply = alreadyApplied;
    }

    public List<Triangle> GetItems()
    {
        return items;
    }

    public void SetItems(List<Triangle> value) => items = value;

    public void Apply()
    {
        switch (skipNextApply)
        {
            // Once the skip is used, later Pause or Start calls add the triangles again.
            case false: AppHost.ajpy().pdd.aabv.AddTriangles(GetItems(), true); break;
            default: skipNextApply = false; break;
        }

        EventBus.Instance().Register(new ProgressArgs(GetItems(), null));
    }

    public void Stop()
    {
        AppHost.ajpy().pdd.aabv.RemoveTriangles(GetItems());
        EventBus.Instance().Register(new ProgressArgs(null, GetItems()));
    }

    public void Pause() => Apply();

    public string GetTitle()
    {
        return ResourceStrings.GetString(1582524847);
    }

    public void Start() => Apply();
    public string? Title() => GetTitle();
}

/// <summary>
/// Property bag for one ranged integer setting with alarm limits, step and display text; it only
/// holds values and checks none of them against each other.
/// </summary>
sealed class MaskGrayscaleValue
{
    public string type { get; set; }
    public int currentvalue { get; set; }
    public int defaultvalue { get; set; }
    public int maxvalue { get; set; }
    public int minvalue { get; set; }
    public int maxalarmvalue { get; set; }
    public int minalarmvalue { get; set; }
    public int stepvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}


sealed class SummaryPanel : IPresenter
{
    INamedItem group;
    IDisplaySettings layout;
    IColorItem titleLabel;
    IntegerInput modeInput;
    IPropertyBag2 percentInput;
    IColorItem summaryLabel;

    /// <summary>
    /// Settings load before the first refresh. The subscription uses the panel's subscriber id, so
    /// it can later be removed by id.
    /// </summary>
    public SummaryPanel(ISceneNode parent) : base(parent, ResourceStrings2.mlp(), typeof(StaticCircleSketch))
    {
        LoadSettings();
        EventBus.Instance().Subscribe<ChangedEventArgs>(OnModelsChanged, GetSubscriberId());
        RefreshPanel();
    }

    protected override void Build()
    {
        LayOutControlRow(true);
        group = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mlp(), null);
        layout = AppHost.ControlToolkit.CreateSelectableItem(null);
        titleLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mlq());
        // Gallery index 0 makes RefreshPanel and the job count triangles; any other index counts
        // vertices.
        modeInput = AppHost.ControlToolkit.CreateGallery(ResourceStrings.GetString(1582393252), OnInputChanged, new List<string> { ResourceStrings2.nfl(), ResourceStrings2.nfm() }, null);
        summaryLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mmz());
        // Percent starts at 35, within 0..100 in steps of 1.
        percentInput = AppHost.ControlToolkit.CreatePercentRange(ResourceStrings.GetString(1582391380), 35, 0, 100, 1, ResourceStrings.GetString(1582507575), false);
        layout.SetPalette(new [] { 100f });
        layout.SetOptions(new object[] { titleLabel });
        layout.SetOptions(new object[] { modeInput });
        layout.SetOptions(new object[] { percentInput });
        layout.SetOptions(new object[] { summaryLabel });
        group.AddChild(layout);
        RootNode.AddChildren(new IPropertyBag[] { group, ControlRow });
    }

    protected override void Bind()
    {
        percentInput.AddChangedHandler(OnInputChanged);
    }

    protected override void OnSubmit(object sender, EventArgs e)
    {
        // With ggg false this starts a job; otherwise it cancels the running one.
        if (ggg == false)
        {
            if (Profiler.ClearBases(AppSettings.GetDisplayModels().ToList()) == false) return;
            // The job gets the chosen percent and a flag that is true when mode index 0 is
            // selected.
            AppSettings.SetActiveView(new MeshEdgeFlipOptimizer(new LogCallback(ReportJobProgress), new CommandCallback(OnCommandCompleted), AppSettings.GetDisplayModels().ToList(), percentInput.GetFirstIndex(), modeInput.GetChosenIndex().Equals(0)));

            BeginJob();
            AppSettings.GetActiveView().Run(false);
        }
        else
        {
            CancelJob();
        }
    }

    /// <summary>
    /// Runs on the UI thread. An undo step is recorded only when the job was not cancelled and
    /// returned no message, and FinishJob runs in every case.
    /// </summary>
    void OnCommandCompleted(bool cancelled, object result, string message) => Profiler.RunOnUiThread(() =>
    {
        AppSettings.GetActiveView().PublishCommands(message);
        if (!cancelled && string.IsNullOrEmpty(message)) AppSettings.UndoStack.AddStep((SupportBatch)result, false);
        base.FinishJob(null);
    });

    void OnInputChanged(object sender, EventArgs e)
    {
        // IsFillingControls is set while the summary refreshes, so changes raised by that refresh do not start
        // another one.
        if (!IsFillingControls) RefreshPanel();
    }

    void OnModelsChanged(ChangedEventArgs args) => RefreshPanel();

    protected override void RefreshPanel()
    {
        // While a job occupies the active view the summary is left unchanged.
        if (AppSettings.GetActiveView() != null) return;
        IsFillingControls = true;
        SetEnabled(AppSettings.CountDisplayModels() > 0);

        if (AppSettings.CountDisplayModels() > 0)
        {
            // Only the first mesh of each model is counted.
            var vertexCount = AppSettings.GetDisplayModels().Sum(k => k.GetMeshList().First().GetVertexCount());
            var triangleCount = AppSettings.GetDisplayModels().Sum(k => k.GetMeshList().First().GetTriangles().Length);
            float percent = percentInput.GetFirstIndex();
            if (modeInput.GetChosenIndex() == 0)
            {
                // Example: 10000 triangles at 35 percent gives 10000*0.65 = 6500; the cast
                // truncates any fraction.
                var remaining = (int)(triangleCount*((100-percent)/100));
                summaryLabel.SetDisplayedText(string.Format(ResourceStrings2.nft(), triangleCount, percent.ToString(ResourceStrings.GetString(1582531355)), remaining));
            }
            else
            {
                var remaining = (int)(vertexCount*((100-percent)/100));
                summaryLabel.SetDisplayedText(string.Format(ResourceStrings2.nih(), vertexCount, percent.ToString(ResourceStrings.GetString(1582531355)), remaining));
            }
        }
        else
        {
            summaryLabel.SetDisplayedText(string.Empty);
        }
        IsFillingControls = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Also greys out the whole group, not just the base controls.
    /// </summary>
    protected override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);
        group.IsActive(enabled);
    }
}

/// <summary>
/// Results can be reversed with ascending. Split results are cached per input string, and the cache
/// grows until Dispose.
/// </summary>
sealed class NaturalStringComparer<T0> : IComparer<string>, IDisposable
{
    bool ascending;
    Dictionary<string, string[]> cache = new Dictionary<string, string[]>();

    public NaturalStringComparer(bool ascending = true) => this.ascending = ascending;

    int IComparer<string>.Compare(string x, string y)
    {
        int result;
        // String == compares values, so equal strings return 0 without being split.
        if (x == y)
            return 0;

        if (! cache.TryGetValue(x, out var xParts))
        {
            xParts = Regex.Split(x.Replace(ResourceStrings.GetString(1582503020), string.Empty), ResourceStrings.GetString(1582508552));
            cache.Add(x, xParts);
        }

        if (!cache.TryGetValue(y, out var yParts))
        {
            yParts = Regex.Split(y.Replace(ResourceStrings.GetString(1582503020), string.Empty), ResourceStrings.GetString(1582508552));
            cache.Add(y, yParts);
        }

        // The first differing chunk decides the order.
        for (var i = 0; i < xParts.Length && i < yParts.Length; i++)
        {
            if (xParts[i] != yParts[i])
            {
                result = NaturalStringComparer<T0>.CompareParts(xParts[i], yParts[i]);
                if (ascending == false) return -result;
                return result;
            }
        }

        // When all shared chunks match, the string with more chunks gets the negative result: x
        // with 2 chunks against y with 3 returns 1, so x sorts after y.
        if (yParts.Length > xParts.Length) result = 1;
        else if (xParts.Length > yParts.Length) result = -1;
        else result = 0;

        if (ascending == false) return -result;
        return result;
    }

    static int CompareParts(string x, string y)
    {
        // Chunks compare numerically only when both parse as int, so "10" sorts after "9";
        // overflowing or non-numeric chunks fall back to culture-aware string comparison.
        if (int.TryParse(x, out var xNumber))
        {
            if (int.TryParse(y, out int yNumber))
                return xNumber.CompareTo(yNumber);
            else
                return x.CompareTo(y);
        }
        else
        {
            return x.CompareTo(y);
        }
    }

    public void Dispose()
    {
        cache.Clear();
        cache = null;
    }
}


sealed class AttachedObjectTab : EditorPage
{
    ISceneNode container;
    AttachedSettingsEditor editor;
    IDisplaySettings layout = AppHost.ControlToolkit.CreateSelectableItem(null);
    FCore.objects.FAttachedObjectSettings settings;
    /// <summary>
    /// The editor is built over a container taken from AppHost.Locator and is filled from source.
    /// </summary>
    public AttachedObjectTab(FCore.objects.FAttachedObjectSettings source) : base(source.GetTitle(), source.GetTitle(), source.GetIconType(), null)
    {
        container = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582380599), false);
        editor = new AttachedSettingsEditor(container, true, source, true);
        settings = source;
    }

    public override void Build()
    {
        GetControl().AddChildren(container);
    }

    public override void OnClosed()
    {
    }

    /// <summary>
    /// Each property of PelleRia whose type equals the settings' exact runtime type gets its own
    /// new instance filled from the editor's controls; base or derived types do not match. The
    /// method returns false in every case.
    /// </summary>
    public override bool ApplySettings()
    {
        var type = settings.GetType();
        foreach (var p in typeof(FCore.code.PelleRia).GetProperties())
        {
            // Only properties whose type equals the settings' exact runtime type are written; each
            // gets its own value from CreateInstance.
            if (p.PropertyType.Equals(type))
            {
                var val = settings.CreateInstance();
                editor.WriteControlsTo(val);
                p.SetValue(AppSettings.GetSettings(), val);
            }
        }
        return false;
    }

    public override void Release()
    {
        editor?.Dispose();
    }
}
