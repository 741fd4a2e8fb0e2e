/// <summary>
/// A titled group made by ControlFactory.CreateGroup: a caption over one content control (usually
/// a table layout), and a child list for the controls placed in it.
/// </summary>
public interface LabelControl : IChildrenHolder, IPersistable
{
    /// <summary>Puts one control (a table layout or panel) inside the group, replacing the previous one.</summary>
    void SetContent(IPersistable content);

    IPersistable GetContent();
}

/// <summary>
/// The other names the panels use for LabelControl members.
/// </summary>
public static class LabelControlExtensions
{
    public static void SetGroupContent(this LabelControl group, IPersistable content) => group.SetContent(content);

    public static void FAddControl(this LabelControl group, IPersistable content) => group.SetContent(content);

    public static void AddNode(this LabelControl group, IPersistable content) => group.SetContent(content);

    /// <summary>Changes the caption.</summary>
    public static void SetText(this LabelControl group, string text) => group.SetLabel(text);

    public static void SetTitle(this LabelControl group, string text) => group.SetLabel(text);

    public static void SetCaption(this LabelControl group, string text) => group.SetLabel(text);
}
