/*
 * Tree node mirroring one linked copy. It copies the copy's name, id, visibility and mark state,
 * shows a visibility icon whose click toggles visibility, and toggles selection when the node is
 * clicked. Changes are written back to the matching copy in AppSettings.LinkedCopies, found by id,
 * and a ChangedMessage is then registered on the event bus.
 */
using System.Linq;

internal sealed class TreeNodeItem : FTreeListObjects.FTreeNode
{
    private bool visible;
    private ItemKind3 partType;

    public TreeNodeItem(FCore.fobject.FLinkedCopy copy) : base(copy.Name, copy.Id)
    {
        this.FVisible = copy.Visible;
        this.FPartType = ItemKind3.RootObject;
        this.FSelected = copy.IsMarked();
        // The icon's image, text and click action are bound to this node's LoadIcon, GetIconText
        // and ToggleVisibility.
        this.FIcon1 = new FTreeListObjects.FTreeIcon(this.LoadIcon, this.GetIconText, this.ToggleVisibility, ResourceStrings2.VisibilityText(), null);
        base.FTreeIcons.Add(base.FIcon1);
    }

	public bool FVisible { get { return this.visible; } set { this.visible = value; } }

	public ItemKind3 FPartType { get { return this.partType; } set { this.partType = value; } }

    /// <summary>
    /// Refreshes the name, visibility and selection from the copy; the part type is left unchanged.
    /// </summary>
    public void Sync(FCore.fobject.FLinkedCopy link)
	{
		this.Update(link.Name);
		this.FVisible = link.Visible;
		this.FSelected = link.IsMarked();
	}

	public override void Click()
	{
		// Selection is toggled before the base click handling runs.
		this.ToggleSelection();
		base.Click();
	}

	public SkiaSharp.SKBitmap LoadIcon()
	{
		if (!this.FVisible)
		{
			return TypeHelper.GetIcon(typeof(TargetGlyph), null);
		}
		else
		{
			return TypeHelper.GetIcon(typeof(ArcGaugeDrawing), null);
		}
	}

	public string GetIconText()
	{
		return ResourceStrings.GetString(1582386139) + this.FVisible;
	}

	public void ToggleSelection()
    {
        // Hidden nodes cannot be selected or deselected from the tree, and no message is posted
        // for them.
        if (!FVisible)
        {
            return;
        }

        // Unless either setting is on, all selections are first cleared through the Deselect
        // command.
        if (!AppSettings.GetShadowEnabled() && !AppSettings.GetAxesVisible())
        {
            CommandRegistry.Deselect.DeselectAll(false);
        }

        FCore.fobject.FLinkedCopy fLinkedCopy = AppSettings.LinkedCopies.FirstOrDefault((FCore.fobject.FLinkedCopy a) =>
        {
            return a.Id.Equals(this.FObjectId);
        });

        // If no copy matches the id, only the message below is posted.
        if (fLinkedCopy != null)
        {
            if (fLinkedCopy.IsMarked())
            {
                fLinkedCopy.Deselect(0u);
                FSelected = false;
            }
            else
            {
                fLinkedCopy.OnSelected(0u);
                FSelected = true;
            }
        }

        EventBus.Instance().Register(new ChangedMessage(true, true, false, true, false, true));
	}

    public void ToggleVisibility()
    {
        FCore.fobject.FLinkedCopy fLinkedCopy = AppSettings.LinkedCopies.FirstOrDefault(MatchesObject);

        if (fLinkedCopy != null)
        {
            // A copy that is visible and marked is deselected before it is hidden.
            if (fLinkedCopy.Visible && fLinkedCopy.IsMarked())
            {
                fLinkedCopy.Deselect(0u);
            }
            fLinkedCopy.Visible = !fLinkedCopy.Visible;
            // The node's flag is flipped on its own, not copied from the copy's new value.
            FVisible = !FVisible;
        }

        // After a visibility toggle the view options, model totals and print state are refreshed
        // in this order. The message posted afterwards differs from ToggleSelection's only in its
        // second flag.
        AppSettings.ViewOptions.Invalidate();
        AppSettings.ComputeModelTotals();
        AppSettings.RefreshPrintState();

        EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
    }

    private bool MatchesObject(FCore.fobject.FLinkedCopy a)
    {
        return a.Id == FObjectId;
    }
}
