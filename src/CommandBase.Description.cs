using System;

/// <summary>
/// The property-style names some commands set in their constructors: the short and full
/// descriptions are the label and tooltip, the functionality text is the category, Type is the
/// item type whose icon the command shows, and Priority (or PreferredMenuOrder) is the toolbar
/// order value.
/// </summary>
public abstract partial class CommandBase
{
    public string ShortDescription { get => GetLabel(); set => SetLabel(value); }

    public string FullDescription { get => GetTooltip(); set => SetTooltip(value); }

    public string Functionality { get => Category(); set => SetCategory(value); }

    public Type Type { get => ItemType(); set => SetItemType(value); }

    public int Priority { get => DefaultSize; set => DefaultSize = value; }

    public int PreferredMenuOrder { get => DefaultSize; set => DefaultSize = value; }

    /// <summary>Whether the command's parameters must match exactly when it is run from a script.</summary>
    public bool IsExactParamsCheck { get; set; }

    /// <summary>The item type that decides the command's icon and availability.</summary>
    public void DependsonType(Type itemType) => SetItemType(itemType);

    /// <summary>Shows a panel on the given scene node (the same as AddEntry).</summary>
    public void ShowPage(IPreviewProvider page, ISceneNode node) => AddEntry(page, node);
}
