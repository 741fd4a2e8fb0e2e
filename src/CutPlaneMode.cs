using System;
using FCore.objects;

/// <summary>
/// Mode that holds a cut or mirror plane on a model (the SceneState-side twin of PlacementTool):
/// the plane passes through a point (the model's centre unless one is given) with the given
/// normal. The plane panels move it with SetPlane (model, point, normal) and MovePlane (point, normal);
/// ResetPlane puts it back after a cut. The action given at construction runs when the mode is left.
/// </summary>
internal sealed class CutPlaneMode : ScreenBase
{
    private ObjectGroup model;

    private Vector33 planePoint;

    private Vector33 planeNormal = Vector33.UnitZ;

    private bool hasPoint;

    public CutPlaneMode(string name, Action exitAction) : base(name, true, false, true)
    {
        SetExitAction(exitAction);
    }

    public ObjectGroup GetModel() => model;

    /// <summary>Sets the model and the plane; a null point puts the plane through the model's centre.</summary>
    public void SetPlane(ObjectGroup value, Vector33? point, Vector33 normal)
    {
        model = value;
        hasPoint = point.HasValue;
        planePoint = point ?? Vector33.Zero;
        SetNormal(normal);
    }

    /// <summary>Moves the plane: a null point keeps the current one; a zero normal keeps the old normal.</summary>
    public void MovePlane(Vector33? point, Vector33 normal)
    {
        if (point.HasValue)
        {
            hasPoint = true;
            planePoint = point.Value;
        }
        SetNormal(normal);
    }

    /// <summary>Back to the model-centre point and the +Z normal (the model stays).</summary>
    public void ResetPlane()
    {
        hasPoint = false;
        planePoint = Vector33.Zero;
        planeNormal = Vector33.UnitZ;
    }

    public Vector33 GetPlanePoint()
    {
        if (!hasPoint && model != null)
        {
            BoundingBox2 bounds = model.GetPrimaryBounds();
            return (bounds.GetMin() + bounds.GetMax()) / 2f;
        }
        return planePoint;
    }

    public Vector33 GetPlaneNormal() => planeNormal;

    /// <summary>The exit action given at construction runs after the base exit.</summary>
    public override void Exit(bool flag)
    {
        base.Exit(flag);
        GetExitAction()?.Invoke();
    }

    private void SetNormal(Vector33 normal)
    {
        if (normal.Length() > 0f)
        {
            planeNormal = normal.Normalized();
        }
    }
}
