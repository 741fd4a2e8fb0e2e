using SkiaSharp;

/// <summary>
/// Caller names for the same title, subtitle and picture: the title is the shown text, the
/// subtitle the extra data / tooltip, the picture the optional icon.
/// </summary>
internal sealed partial class ChoiceItem
{
	public string GetText () => title;

	public string GetDisplayName () => title;

	public string QGetDescription () => title;

	public string GetDescription () => title;

	public string QGetAdditionalData () => subtitle;

	public string GetToolTip () => subtitle;

	public SKBitmap bmp { get => thumbnail; set => thumbnail = value; }

	public SKBitmap ImageEmbed { get => thumbnail; set => thumbnail = value; }

	public SKBitmap OptionImage { get => thumbnail; set => thumbnail = value; }
}
