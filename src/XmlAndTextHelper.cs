/*
 * Supplies shared XML reader and writer settings, plus small helpers for line endings and the
 * UTF-8 byte-order mark.
 */
using System;
using System.Text;
using System.Xml;

internal sealed class XmlAndTextHelper
{
	public static XmlWriterSettings CreateWriterSettings()
	{
		// Output is indented and writes line breaks as character entities; UTF8Encoding(false)
		// leaves out the byte-order mark.
		return new XmlWriterSettings
		{
			NewLineHandling = NewLineHandling.Entitize,
			Indent = true,
			Encoding = new UTF8Encoding(false)
		};
	}

	public static XmlReaderSettings CreateReaderSettings()
	{
		return new XmlReaderSettings();
	}

	public static string NormalizeNewLines(string text)
	{
		text = text.Replace("\n", Environment.NewLine);
		return text;
	}

	public static byte[] StripUtf8Preamble(byte[] data)
	{
		byte[] preamble = Encoding.UTF8.GetPreamble();
		// The UTF-8 preamble is three bytes, so a 10-byte input yields a new 7-byte array;
		// otherwise the same array comes back.
		if (ArrayExtensions.StartsWith(data, preamble))
		{
			byte[] array = new byte[data.Length - preamble.Length];
			Array.Copy(data, preamble.Length, array, 0, array.Length);
			data = array;
		}
		return data;
	}
}
