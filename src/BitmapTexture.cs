/*
 * Wraps a bitmap as a mesh model with no vertices or triangles, placed by the transform given to
 * the constructor. Rendering binds the image holder as the target, draws the main window's batch
 * with that transform, then unbinds it. Serialization handles the base data unless the helper's
 * skip flag is set, then a depth record for zero own properties.
 */
using SkiaSharp;
[FileType(FCore.io.FTypes.FGeometryTexture)]
internal sealed class BitmapTexture : MeshModel, ISerializableSettings {
    private ImageHolder imageHolder;
    public short PropertyCount => 0;
    public BitmapTexture(SKBitmap bm, Matrix42 type)
        : base(SKColors.Black) {
        SetVertices(new Vector33[0]);
        SetTriangles(new Triangle2[0]);
        imageHolder = new ImageHolder(bm, EncodedStringTable.LookupString(-2032477061));
        MainTransform = type;
    }
    public void Serialize(SettingsWriter data) {
        if (!SerializationHelper.SkipBaseData) {
            base.Serialize(data);
        }
        SerializationHelper.ApplyDepth(data, PropertyCount);
    }
    public void Deserialize(IValueReader data) {
        if (!SerializationHelper.SkipBaseData) {
            base.Deserialize(data);
        }
        SerializationHelper.LoadDepth(data);
    }
    public override void Begin() {
    }
    public override void Render(DrawOptions? pars = null, ImageHolder rt = null) {
        if (imageHolder != null) {
            imageHolder.BindTarget(true);
            AppStartup.GetMainWindow().Renderer.Batch.Draw(MainTransform);
            imageHolder.UnbindTarget();
        }
    }
    public void ReleaseTexture() {
        // The null-conditional makes release a no-op when there is no holder.
        imageHolder?.End();
    }
}
