namespace FCore.fui.ToolsUI.ScaleSimple
{
    /// <summary>
    /// How text is put on a part: 0 (Emboss) adds it as a raised support part, Engrave attaches it
    /// as a coloured item (AddTextCommand tests the number 0).
    /// </summary>
    public enum TextShape
    {
        Emboss = 0,
        Engrave = 1
    }
}
