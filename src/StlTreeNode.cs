using System.Linq;
using FCore.objects;

/// <summary>
/// Tree node of one model in the object tree: its name, shown/hidden state and selection. A
/// click toggles the model's selection; the visibility icon shows and hides it.
/// </summary>
internal sealed class StlTreeNode : FTreeListObjects.FTreeNode
{
    public StlTreeNode(RenderContext model)
        : base(model.Name, model.Id)
    {
        UpdateStl(model);
        FIcon1 = new FTreeListObjects.FTreeIcon(LoadIcon, GetIconText, ToggleVisibility, LocalizedStrings.ResourceText1182(), null);
        FTreeIcons.Add(FIcon1);
    }

    /// <summary>Takes over the model's name, visibility and selection.</summary>
    public void UpdateStl(RenderContext model)
    {
        Update(model.Name);
        FVisible = model.Visible;
        FSelected = model.IsMarked();
    }

    public override void Click()
    {
        ToggleSelection();
        base.Click();
    }

    public SkiaSharp.SKBitmap LoadIcon()
    {
        if (!FVisible)
        {
            return TypeHelper.GetIcon(typeof(TargetGlyph), null);
        }
        return TypeHelper.GetIcon(typeof(ArcGaugeDrawing), null);
    }

    public string GetIconText()
    {
        return ResourceStrings.GetString(1582386139) + FVisible;
    }

    private RenderContext FindModel()
    {
        return AppSettings.ListFStl.FirstOrDefault(model => model.Id.Equals(FObjectId));
    }

    /// <summary>Selects or deselects the model; hidden models cannot be selected.</summary>
    public void ToggleSelection()
    {
        if (!FVisible)
        {
            return;
        }
        RenderContext model = FindModel();
        if (model != null)
        {
            if (model.IsMarked())
            {
                model.Deselect(0u);
                FSelected = false;
            }
            else
            {
                model.Select(0u);
                FSelected = true;
            }
        }
        EventBus.Instance().Register(new ChangedMessage(true, true, false, true, false, true));
    }

    /// <summary>Shows or hides the model; a selected model is deselected before it is hidden.</summary>
    public void ToggleVisibility()
    {
        RenderContext model = FindModel();
        if (model != null)
        {
            if (model.Visible && model.IsMarked())
            {
                model.Deselect(0u);
            }
            model.Visible = !model.Visible;
            FVisible = model.Visible;
        }
        AppSettings.ViewOptions.Invalidate();
        AppSettings.ComputeModelTotals();
        AppSettings.RefreshPrintState();
    }
}
