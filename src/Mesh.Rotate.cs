/// <summary>Name the calibration pages (LightMaskEditorPage) use for turning a mesh.</summary>
public partial class Mesh
{
    /// <summary>Turns the mesh by the given angles about the given centre (ApplyTransform).</summary>
    public void Rotate(float x, float y, float z, Vector3 center, bool p) => ApplyTransform(x, y, z, center, p);
}
