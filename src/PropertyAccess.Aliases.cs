/// <summary>The obfuscated name the print-profile export uses for Save (value, path, indented).</summary>
internal static partial class PropertyAccess
{
    public static bool pyn<T>(T value, string path, bool indented) => Save(value, path, indented);
}
