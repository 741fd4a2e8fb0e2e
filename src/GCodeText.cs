using System.Xml;

/// <summary>
/// Text and XML helpers of the settings files (the same rules as XmlAndTextHelper): indented
/// UTF-8 XML without a byte order mark, line breaks of G-code templates, and the byte step of
/// encrypted settings (the UTF-8 preamble is dropped, so applying it twice changes nothing).
/// </summary>
internal static class GCodeText
{
    public static XmlWriterSettings GetXmlWriterSettings() => XmlAndTextHelper.CreateWriterSettings();

    public static XmlWriterSettings GetWriterSettings() => XmlAndTextHelper.CreateWriterSettings();

    public static XmlWriterSettings CreateXmlWriterSettings() => XmlAndTextHelper.CreateWriterSettings();

    public static byte[] TransformBytes(byte[] data) => XmlAndTextHelper.StripUtf8Preamble(data);

    /// <summary>Turns every \n of a G-code template into the platform's line break.</summary>
    public static string NormalizeNewLines(string text) => text == null ? null : XmlAndTextHelper.NormalizeNewLines(text);
}
