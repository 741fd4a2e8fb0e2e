/*
 * Child item that adds no serialized properties of its own: the base model loading and reading run
 * only when not exporting, while the depth step with a property count of zero runs either way.
 * Resetting styles makes its first mesh child inactive, visible and selectable.
 */
using System.Collections.Generic;
using System.Linq;

[CriticalFeature(FCore.io.FTypes.FDrainagePlug)]
internal sealed class DrainagePlug : ChildItem, IModelProvider {
    public short PropertyCount { get => 0; }
    public void LoadModel(IValueSetter a) {
        if (!SerializationHelper.IsExporting) {
            base.LoadModel(a);
        }

        SerializationHelper.ApplyDepth(a, PropertyCount);
    }
    public void ReadModel(IValueReader a) {
        if (!SerializationHelper.IsExporting) {
            base.ReadModel(a);
        }

        SerializationHelper.CaptureDepth(a);
    }
    public new DrainagePlug Copy2() {
        return (DrainagePlug)CloneCore();
    }
    protected override EditableObject CloneCore() {
        return (DrainagePlug)base.CloneCore();
    }
    public override void ResetStyles() {
        // First throws InvalidOperationException when there are no children.
        var plug = ((IEnumerable<Mesh>)GetChildren()).First();
        plug.Style.SetActive(false);
        plug.Style.Visible = true;
        plug.Style.Selectable = true;
    }
}
