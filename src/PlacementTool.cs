using System;
using FCore.objects;

/// <summary>
/// Mode that holds a cut or mirror plane on a model: the plane passes through a point (the model's
/// centre unless one is given) with the given normal. Panels move the plane with UpdatePlane and
/// read it back with GetPlanePoint/GetPlaneNormal; the stop action given at construction runs when
/// the mode ends. AssignStartAction, ijk and UpdatePlane are the names SupportColumnDesigner uses for SetStartAction,
/// SetModel and UpdatePlane.
/// </summary>
internal sealed class PlacementTool : ModeBase
{
    private RenderContext model;

    private Vector3 planePoint;

    private Vector3 planeNormal = Vector3.UnitZ;

    private bool hasPoint;

    private bool previewEnabled;

    private bool active;

    public PlacementTool(string name, Action stopAction) : base(name, true, false, true)
    {
        SetStopAction(stopAction);
    }

    public RenderContext GetModel() => model;

    /// <summary>Sets the model the plane belongs to; a null point puts the plane through its centre.</summary>
    public void SetModel(RenderContext value, Vector3? point)
    {
        model = value;
        SetPoint(point);
    }

    /// <summary>
    /// Moves the plane: a null point keeps the current point (or the model centre when none was
    /// set); the normal is stored normalized, and a zero normal keeps the old one.
    /// </summary>
    public void UpdatePlane(Vector3? point, Vector3 normal)
    {
        if (point.HasValue)
        {
            SetPoint(point);
        }
        if (normal.Length() > 0f)
        {
            planeNormal = normal.Normalized();
        }
    }

    public void AssignStartAction(Action startAction) => SetStartAction(startAction);

    public Vector3 GetPlanePoint()
    {
        if (!hasPoint && model != null)
        {
            return model.GetTranslation();
        }
        return planePoint;
    }

    public Vector3 GetPlaneNormal() => planeNormal;

    public bool IsPreviewEnabled() => previewEnabled;

    public void SetPreviewEnabled(bool value) => previewEnabled = value;

    public bool IsActive() => active;

    public void SetActive(bool value) => active = value;

    /// <summary>Back to no model, the model-centre point and the +Z normal.</summary>
    public void Reset()
    {
        model = null;
        hasPoint = false;
        planePoint = Vector3.Zero;
        planeNormal = Vector3.UnitZ;
    }

    /// <summary>The stop action given at construction runs after the base deactivation.</summary>
    public override void Deactivate(bool actionExecuted)
    {
        base.Deactivate(actionExecuted);
        active = false;
        GetStopAction()?.Invoke();
    }

    private void SetPoint(Vector3? point)
    {
        hasPoint = point.HasValue;
        planePoint = point ?? Vector3.Zero;
    }
}
