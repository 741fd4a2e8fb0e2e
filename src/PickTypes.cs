/// <summary>
/// A point picked on a model surface: the model it lies on, the point and the surface normal there, and the
/// pick id under the pointer.
/// </summary>
public sealed class PickResult
{
    public RenderContext Owner;

    public Vector3 Position;

    public Vector3 Normal;

    /// <summary>Pick-buffer id under the pointer (0 when nothing is hovered).</summary>
    public uint HoveredId;

    public PickResult()
    {
    }

    public PickResult(RenderContext owner, Vector3 position, Vector3 normal, uint hoveredId)
    {
        Owner = owner;
        Position = position;
        Normal = normal;
        HoveredId = hoveredId;
    }
}

/// <summary>
/// Published when a click hits one of the document's highlight triangles: the triangle and where the click was.
/// </summary>
public sealed class TrianglePickedEvent : IModelItem
{
    public TrianglePickedEvent(object triangle, int x, int y, int width)
    {
        Triangle = triangle;
        X = x;
        Y = y;
        Width = width;
    }

    public object Triangle { get; }

    /// <summary>Click position in view pixels.</summary>
    public int X { get; }

    public int Y { get; }

    /// <summary>View width in pixels.</summary>
    public int Width { get; }
}

/// <summary>
/// A tool mode that asks the user to pick a number of points on the models. OnComplete runs when that many
/// points are picked (RunStartAction), OnCancel when the mode ends (Deactivate).
/// </summary>
internal sealed class PointPickRequest : ModeBase
{
    public PointPickRequest(string message, Action onComplete, Action onCancel, bool allowEmptySpace, int requiredPoints, bool showMarkers)
        : base(message, true, true, true)
    {
        SetStartAction(onComplete);
        SetStopAction(onCancel);
        AllowEmptySpace = allowEmptySpace;
        RequiredPoints = requiredPoints;
        ShowMarkers = showMarkers;
    }

    /// <summary>Points off the models count too.</summary>
    public bool AllowEmptySpace { get; }

    /// <summary>How many points complete the request.</summary>
    public int RequiredPoints { get; }

    /// <summary>Picked points are marked in the view.</summary>
    public bool ShowMarkers { get; }

    /// <summary>Runs the completion action once the picked count reaches RequiredPoints; returns whether it ran.</summary>
    public bool OnPointsPicked(int pickedCount)
    {
        if (pickedCount < RequiredPoints)
        {
            return false;
        }
        RunStartAction();
        return true;
    }

    public override void Deactivate(bool actionExecuted)
    {
        base.Deactivate(actionExecuted);
        GetStopAction()?.Invoke();
    }
}

/// <summary>
/// Highlighted pick ids of one model (HighlightCollection keeps one group per model).
/// </summary>
internal sealed class HighlightGroup
{
    private readonly RenderContext model;
    private readonly HashSet<uint> ids = new HashSet<uint>();

    public HighlightGroup(RenderContext model)
    {
        this.model = model;
    }

    public RenderContext GetModel()
    {
        return model;
    }

    /// <summary>True when the id belongs to this group's model.</summary>
    public bool BelongsToModel(uint id)
    {
        return model != null && model.ContainsPickId(id);
    }

    /// <summary>Highlights the id.</summary>
    public void Highlight(uint id)
    {
        ids.Add(id);
    }

    /// <summary>True when the id is highlighted.</summary>
    public bool IsHighlighted(uint id)
    {
        return ids.Contains(id);
    }

    /// <summary>Removes every highlight of the group.</summary>
    public void ClearHighlights()
    {
        ids.Clear();
    }
}
