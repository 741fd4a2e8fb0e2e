/// <summary>
/// Stores a MouseButtonKind and three integers given to the constructor, and each setter just
/// replaces its field without any check. The getter names differ from the constructor parameter
/// names: sn is read back by GetDepth, iButton by GetHeight and iSet by GetOffset.
/// </summary>
internal sealed class SliceContext : IModelItem
{

    private MouseButtonKind _face;

    private int _n;
    private int _indexbutton;
    private int _indexset;

    public SliceContext(MouseButtonKind face, int sn, int iButton, int iSet)
    {
        SetModel(face);
        SetDepth(sn);
        SetHeight(iButton);
        SetOffset(iSet);
    }

    public MouseButtonKind GetModel() { return _face; }

    public void SetModel(MouseButtonKind value) { _face = value; }

    public int GetDepth() { return _n; }

    public void SetDepth(int value) { _n = value; }

    public int GetHeight() { return _indexbutton; }

    public void SetHeight(int value) { _indexbutton = value; }

    public int GetOffset() { return _indexset; }

    public void SetOffset(int value) { _indexset = value; }
}
