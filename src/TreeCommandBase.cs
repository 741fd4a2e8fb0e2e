using System.Collections.Generic;
using FTreeListObjects;

/// <summary>
/// A command that owns a checked tool item and a tree of child commands. The key is the display
/// name.
/// </summary>
internal abstract class TreeCommandBase
{
    private string key;

    private string caption;
    public virtual void OnActivate() { }
    public abstract void OnDeactivate();
    public abstract bool IsReady();

    private int iconSize=16;

    public abstract void OnRefresh();

    /// <summary>
    /// A null Children list is replaced with an empty one so ToTreeItem can iterate it. The icon is
    /// set only when a type is given.
    /// </summary>
    public TreeCommandBase(string displayName, string caption,
        System.Type type = null, List<TreeCommandBase> Children = null)
    {
        toolItem = AppStartup.dialogFactory.CreateToolItem(displayName, false);
        GetResource().SetChecked(true);

        SetKey(displayName);
        SetChildren(Children);
        if (Children == null) SetChildren(new List<TreeCommandBase>());
        SetCaption(caption);
        if (type != null) SetIcon(IconCache.GetIcon(type, iconSize));
    }
    /// <summary>
    /// A null bitmap leaves the command without an icon.
    /// </summary>
    public TreeCommandBase(string displayName,string caption,
        SkiaSharp.SKBitmap bitmap=null) {
        toolItem = AppStartup.dialogFactory.CreateToolItem(displayName, false);
        GetResource().SetChecked(true);

        SetKey(displayName);
        SetChildren(new List<TreeCommandBase>());
        SetCaption(caption);
        SetIcon(bitmap);
    }

    public string GetKey()
    {
        var objflInternalName=key;
        return objflInternalName;
    }

    public void SetKey(string key)
    {
        this.key=key;
    }

    public string GetCaption()
    {
        return caption;
    }

    public void SetCaption(string caption)
    {
        this.caption=caption;
    }

    private SkiaSharp.SKBitmap icon;

    public SkiaSharp.SKBitmap GetIcon()
    {
        return icon;
    }

    public void SetIcon(SkiaSharp.SKBitmap icon)
    {
        this.icon=icon;
    }

    private bool isEnabled;

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool isEnabled)
    {
        this.isEnabled=isEnabled;
    }

    private List<TreeCommandBase> children;

    public List<TreeCommandBase> GetChildren()
    {
        var objflChildren=children;
        return objflChildren;
    }

    public void SetChildren(List<TreeCommandBase> children)
    {
        this.children=children;
    }

    private readonly IToolItem toolItem;
    public IToolItem GetResource()
    {
        var olle=toolItem;
        return olle;
    }

    public virtual void OnKeyChanged(string hashKey){}
    public virtual void OnLoaded(){}

    /// <summary>
    /// Builds the tree recursively, with FTag pointing back to the command. Children must not form
    /// a cycle, or this never returns.
    /// </summary>
    public FTreeItem ToTreeItem()
    {
        FTreeItem item = new FTreeItem();
        foreach (var child in GetChildren()) item.FChildren.Add(child.ToTreeItem());
        item.FIcon = GetIcon();
        item.FName = GetCaption();
        item.FKey = GetKey();
        item.FTag = this;
        return item;
    }
}
