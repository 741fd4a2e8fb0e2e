using System;
using System.Collections.Generic;
using FCore.objects;

[FileType(FCore.io.FTypes.FSupportInkjet)]
internal sealed partial class InkjetSupport : AttachedObjectGroup, ISerializableSettings
{
    private ImageHolder mesh;

    public short PropertyCount { get { return 0; } }

    public void Serialize(SettingsWriter writer)
    {
        // Base state is written only when SerializationHelper.amyd is false. LoadProperties must
        // follow the same order to read the data back.
        if (!SerializationHelper.amyd) { base.Serialize(writer); }
        // PropertyCount is 0, so this type adds no properties of its own.
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void LoadProperties(IValueReader reader)
    {
        if (!SerializationHelper.amyd) { base.LoadProperties(reader); }
        SerializationHelper.LoadDepth(reader);
    }

    public ImageHolder GetMesh()
    {
        return mesh;
    }

    public void SetMesh(ImageHolder value)
    {
        mesh = value;
    }

    public override void __naeab91eb693ca33b8f8adcd0()
    {
        foreach (MeshModel model in xgx())
        {
            // Every model of this support has all display options turned off.
            model.DisplayOptions.SetAll(false);
        }
    }

    public InkjetSupport CloneSupport()
    {
        return (InkjetSupport)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        // The copy starts without a mesh, so it never holds this object's ImageHolder. It is
        // rebuilt lazily on the next draw.
        InkjetSupport copy = (InkjetSupport)base.CopyState();
        copy.SetMesh(null);
        return copy;
    }

    /// <summary>
    /// Repeated calls are harmless because of the null check. This always reports 0.
    /// </summary>
    public override long ReleaseMesh()
    {
        if (GetMesh() != null)
        {
            GetMesh().__nc60d3e66b15456faa0e990f5();
        }
        SetMesh(null);
        return 0L;
    }

    /// <summary>
    /// Only the x/y offset is applied; z is ignored, and nothing happens when both x and y are 0.
    /// </summary>
    public override void MoveBy(float x, float y, float z)
    {
        if (x != 0f || y != 0f)
        {
            foreach (MeshModel model in xgx())
            {
                model.ApplyScale(x, y, 0f);
            }
        }
    }

    /// <summary>
    /// Applies only when z is nonzero; a transform with z equal to 0 leaves the models unchanged.
    /// </summary>
    public override void TransformBy(float x, float y, float z, Vector33 center)
    {
        if (z != 0f)
        {
            foreach (MeshModel model in xgx())
            {
                model.ApplyTransform(x, y, z, center, false);
            }
        }
    }

    public override void __n0d77eebadd43114df3d5c2d6()
    {
        // Skipped while the grid is shown, the scene is busy or slicing is active.
        if (SceneState.showGrid || SceneState.GetBusy() || SceneState.isBusyFlag || SceneState.sliceActive)
        {
            return;
        }
        if (GetMesh() == null)
        {
            akep();
        }
        Vector33 center = GetOwner().GetSecondaryBounds().vno();
        // Each owner gets its own small lift, e.g. index 2 gives 0.02 + 2 × 0.005 = 0.03. An owner
        // missing from stlObjects gets 0.015.
        float offset = 0.02f + SceneState.stlObjects.IndexOf(GetOwner()) * 0.005f;
        Matrix42.xav(center.dje_z4YYDLJFR_ejd, center.dje_zSSQQKY5C_ejd, offset);
        // The second call applies the exact negation of the first.
        Matrix42.xav(-center.dje_z4YYDLJFR_ejd, -center.dje_zSSQQKY5C_ejd, -offset);
    }

    public override void UpdateHelpers(Matrix42 matrix, bool force)
    {
        if (GetMesh() != null)
        {
            Quaternion rotation = matrix.xak(true);
            // A quaternion with zero x, y and z means no rotation, so the mesh is rebuilt only on
            // a real rotation or when forced.
            if (rotation.GetX() != 0f || rotation.GetY() != 0f || rotation.GetZ() != 0f || force)
            {
                akep();
            }
        }
    }
}
