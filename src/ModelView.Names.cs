using System.Collections.Generic;

/// <summary>
/// The 3D view of the scene layer (DocumentManager.lza) under the names its callers use. The names
/// follow the order of ModelView's members (SetMode is gji, IsActive gka, GetStatusText gkb,
/// ApplyCulling gkg, AddBanner glr through ClearLayers gmj, BuildWorkFlowWidgets gmw,
/// ShowCommandWidgets gmy, SetSliceCount gnk, ShowNotice gnq, HideNotice gnr); each call site's
/// arguments match the member it maps to.
/// </summary>
internal sealed partial class ModelView
{
    public void gji(CursorShape shape) => SetMode(shape);

    public bool gka() => IsActive();

    public string gkb() => GetStatusText();

    public void gkg() => ApplyCulling();

    public void glr(MeshModel model, Matrix42? transform, SkiaSharp.SKColor? color = null, float scale = 1f) => AddBanner(model, transform, color, scale);

    public void gls(BoundingBox2 item) => AddGrayItem(item);

    public void glt(Vector33 start, Vector33 end, SkiaSharp.SKColor color, float width) => AddLineLayerItem(start, end, color, width);

    public void glv(Vector33 start, Vector33 end, SkiaSharp.SKColor color, float width) => AddNodeLine(start, end, color, width);

    public void glx(List<Triangle6> triangles) => SetSliceItems(triangles);

    public void gly() => ClearSliceItems();

    public List<Triangle6> glz() => GetSliceItems();

    public void gma(List<Triangle6> triangles) => SetGridItems(triangles);

    public void gmd(Vector33 point) => AddNodeHighlight(point);

    public void gmf() => RegisterPluginTypes();

    public void gmg() => ClearGrid3D();

    public void gmh() => ClearNotes();

    public void gmi() => ClearTransientLayers();

    public void gmj(bool includeOverlay) => ClearLayers(includeOverlay);

    public void gmw() => BuildWorkFlowWidgets();

    public void gmy(int stepIndex) => ShowCommandWidgets(stepIndex);

    public void gnk(int count) => SetSliceCount(count);

    public void gnq(string text) => ShowNotice(text);

    public void gnr() => HideNotice();
}
