/*
 * Picks the line terminator for G-code output. Each key spells out the byte values of its
 * terminator.
 */
namespace FCore.fjobV2.machineexportfiles.gcode_zaxis
{
	[global::System.Serializable]
	public enum GCodeEndOfLineChar
	{
		[PropertyInfoAttribute("Carriage return and line feed (0D 0A)(CR LF)")]
		CRLF,
		[PropertyInfoAttribute("Line feed (0A)(LF)")]
		LF,
		[PropertyInfoAttribute("Carriage return (0D)(CR)")]
		CR
	};
}
