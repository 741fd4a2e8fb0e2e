/// <summary>
/// Common layout contract: label, tooltip, active and visible flags, height, indent, level, offset,
/// size and an untyped tag object, mostly as get and set pairs. SetOrder has no getter.
/// </summary>
public interface IPersistable
{
    string GetLabel();
    void SetLabel(string label);
    string GetTooltip();
    void SetTooltip(string tooltip);
    bool IsActive();
    void SetActive(bool value);
    int GetHeight();
    void SetHeight(int value);
    void SetOrder(int value);
    bool IsVisible();
    void SetVisible(bool value);
    int GetIndent();
    void SetIndent(int value);
    int GetLevel();
    void SetLevel(int value);
    int GetOffset();
    void SetOffset(int value);
    object GetTag();
    void SetTag(object tag);
    int GetSize();
    void SetSize(int value);
}
