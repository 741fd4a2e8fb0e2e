using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FTreeListObjects;
using SkiaSharp;

/// <summary>
/// A page of the configuration dialog (MachineTreeView): a key, a title and an icon for its tree
/// entry, child pages, and a root node holding the page's controls. The dialog loads a page on its
/// first selection (OnPanelLoad, then LoadMachineSettings), saves the loaded pages on OK
/// (SaveMachineSettings, true when something was saved) and lets every page let go of its message
/// subscriptions when it closes (SubscribeMessages).
/// Pages name these steps in their own way (Initialize, BuildSections, ApplyChanges, OnDeactivated...).
/// A page that does not override a step by its name here gets its own overrides of the other
/// virtual methods of this class, in the order it declares them: its first void method builds the
/// page, a middle one (when it has three) loads, its last one releases, and its bool method saves.
/// </summary>
internal abstract class EditorPage
{
    private static readonly Dictionary<Type, MethodInfo[]> ownSteps = new Dictionary<Type, MethodInfo[]>();
    private static readonly HashSet<string> stepNames = new HashSet<string>
    {
        nameof(OnPanelLoad), nameof(LoadMachineSettings), nameof(SaveMachineSettings), nameof(SubscribeMessages),
        nameof(RefreshTabVisibility), nameof(Navigate)
    };

    private readonly string key;
    private string title;
    private SKBitmap icon;
    private List<EditorPage> children;
    private ISceneNode container;
    private bool loaded;
    private bool pageVisible = true;

    protected EditorPage(string key, string title, Type iconType, List<EditorPage> children)
    {
        this.key = key ?? string.Empty;
        this.title = title ?? string.Empty;
        icon = iconType == null ? null : TypeHelper.GetIcon(iconType, 16);
        this.children = children ?? new List<EditorPage>();
    }

    public string GetKey() => key;

    public string GetTitle() => title;

    public void SetTitle(string value) => title = value ?? string.Empty;

    public SKBitmap GetIcon() => icon;

    public void SetIcon(SKBitmap value) => icon = value;

    protected void SetPageIcon(SKBitmap value) => SetIcon(value);

    public List<EditorPage> GetChildren() => children;

    /// <summary>The child pages (the name the configuration command uses).</summary>
    public List<EditorPage> GetChildPages() => children;

    public void SetChildren(List<EditorPage> value) => children = value ?? new List<EditorPage>();

    public bool IsLoaded() => loaded;

    public void SetLoaded(bool value) => loaded = value;

    /// <summary>Whether the page's controls are shown (the page is selected in the dialog).</summary>
    protected bool IsPageVisible() => pageVisible && loaded;

    public void SetPageVisible(bool value) => pageVisible = value;

    /// <summary>The root node holding the page's controls; made on first use.</summary>
    public ISceneNode GetControl()
    {
        if (container == null)
        {
            container = new FileHandleImpl(key, false);
        }
        return container;
    }

    protected ISceneNode GetContainer() => GetControl();

    protected ISceneNode GetItemContainer() => GetControl();

    protected ISceneNode GetRootNode() => GetControl();

    /// <summary>The page's tree entry, with entries for its child pages.</summary>
    public FTreeItem CreateTreeItem()
    {
        FTreeItem item = new FTreeItem { FKey = key, FName = title, FIcon = icon, FTag = this };
        foreach (EditorPage child in children)
        {
            item.FChildren.Add(child.CreateTreeItem());
        }
        return item;
    }

    /// <summary>Builds the page's controls.</summary>
    public virtual void OnPanelLoad()
    {
        MethodInfo[] voids = OwnSteps(typeof(void));
        if (voids.Length > 0)
        {
            voids[0].Invoke(this, null);
        }
    }

    /// <summary>Fills the page's controls from the settings.</summary>
    public virtual void LoadMachineSettings()
    {
        MethodInfo[] voids = OwnSteps(typeof(void));
        if (voids.Length > 2)
        {
            voids[1].Invoke(this, null);
        }
    }

    /// <summary>Writes the page's controls back to the settings; true when something was saved.</summary>
    public virtual bool SaveMachineSettings()
    {
        MethodInfo[] bools = OwnSteps(typeof(bool));
        return bools.Length > 0 && (bool)bools[0].Invoke(this, null);
    }

    /// <summary>Runs when the dialog closes: the page drops its message subscriptions.</summary>
    public virtual void SubscribeMessages()
    {
        MethodInfo[] voids = OwnSteps(typeof(void));
        if (voids.Length > 1)
        {
            voids[voids.Length - 1].Invoke(this, null);
        }
    }

    /// <summary>Shows or hides the page's tabs for the current state.</summary>
    public virtual void RefreshTabVisibility()
    {
    }

    /// <summary>Opens the named tab of the page; null keeps the current one.</summary>
    public virtual void Navigate(string tab)
    {
    }

    private MethodInfo[] OwnSteps(Type returnType)
    {
        MethodInfo[] all;
        lock (ownSteps)
        {
            if (!ownSteps.TryGetValue(GetType(), out all))
            {
                all = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.DeclaringType != typeof(EditorPage)
                        && m.GetBaseDefinition().DeclaringType == typeof(EditorPage)
                        && !stepNames.Contains(m.Name)
                        && m.GetParameters().Length == 0)
                    .OrderBy(m => m.MetadataToken)
                    .ToArray();
                ownSteps[GetType()] = all;
            }
        }
        return all.Where(m => m.ReturnType == returnType).ToArray();
    }

    // The names pages give the steps above.
    public virtual void Initialize() { }
    public virtual void InitializeControls() { }
    public virtual void Build() { }
    public virtual void BuildSections() { }
    public virtual void RunCommand() { }
    public virtual void Reset() { }
    public virtual void RefreshDiagnostics() { }
    public virtual void OnClosed() { }
    public virtual void OnClose() { }
    public virtual void OnDeactivated() { }
    public virtual void OnDeactivate() { }
    public virtual void Release() { }
    public virtual bool ApplySettings() => false;
    public virtual bool ApplyLogSetting() => false;
    public virtual bool ApplyChanges() => false;
    public virtual bool SaveWorkFlows() => false;
    public virtual bool ShouldConfirmClose() => false;
    public virtual bool IsVisibleInMenu() => false;
}

/// <summary>
/// The names the configuration pages use for adding controls to their root node.
/// </summary>
internal static class EditorPageNodeExtensions
{
    public static void AddPropertyBags(this ISceneNode node, IPropertyBag[] children) => node.AddChildren(children);

    /// <summary>Replaces the node's controls with the given ones.</summary>
    public static void SetItems(this ISceneNode node, IPropertyBag[] children)
    {
        node.Reset();
        node.AddChildren(children);
    }
}
