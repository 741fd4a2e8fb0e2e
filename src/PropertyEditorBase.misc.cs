internal abstract partial class PropertyEditorBase
{
    /// <summary>Separators between the entries of a list value, e.g. "1,2;3,4" holds two points.</summary>
    public static readonly char[] Separators = { ';' };

    /// <summary>How one entry of a point list is written, for the error messages.</summary>
    public static string ShortName => "x" + nga + "y";

    /// <summary>The name the text uses for the property (Key).</summary>
    protected string PropertyName => Key;
}
