/// <summary>
/// The names the panels use on the plain multi-line text boxes of ControlFactory.CreateStringList.
/// </summary>
internal static class TextBoxExtensions
{
    /// <summary>Sets the box height in pixels (SetHeight of the program's own controls).</summary>
    public static void SetBoxHeight(this System.Windows.Forms.TextBox box, int value) => box.Height = value;

    /// <summary>The text in the box.</summary>
    public static string GetBoxText(this System.Windows.Forms.TextBox box) => box.Text;
}
