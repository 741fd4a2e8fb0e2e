internal abstract partial class PropertyEditorBase
{
    /// <summary>Separator of the points of one list, e.g. "1,2;3,4" holds two points.</summary>
    public static readonly char[] PointSeparators = { ';' };

    /// <summary>Separator of the lists of a list-of-lists value, e.g. "1,2;3,4|5,6".</summary>
    public static readonly char[] ListSeparators = { '|' };

    /// <summary>Separators between the entries of a point list (PointSeparators).</summary>
    public static char[] Separators => PointSeparators;

    /// <summary>How one entry of a point list is written, for the error messages.</summary>
    public static string ShortName => "x" + ComponentSeparator + "y";

    /// <summary>The name the text uses for the property (Key).</summary>
    protected string PropertyName => Key;
}
