/*
 * Carries one machine-list entry, either read from the web service's JSON or built locally as a
 * default for a machine type. LoadImage needs ImageBase64 and Badge to be filled first: it turns
 * the Base64 text into Image and then stamps the badge onto it. GetUpdateDetails turns LastUpdate
 * and LastUpdateComment into display text.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;

namespace FCore.pelleria;

internal class FMachineListDto
{
	/// <summary>For the JSON reader: the machine list the web service sends is read into this.</summary>
	public FMachineListDto()
	{
	}

	/// <summary>
	/// Builds a local default entry. The name puts the enum name between two copies of the same
	/// resource string, framed by a prefix and a suffix, and the image comes from
	/// GenerateMachineImage with 150. TypeId and ImageBase64 stay empty, so a later LoadImage keeps
	/// the generated image.
	/// </summary>
	public FMachineListDto(MachineType t)
	{
		IsDefault = true;

		Name = ResourceStrings2.GetMachineNamePrefix() + ResourceStrings.GetString(1582503020) + t.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.GetMachineNameSuffix();
		Image = Machine.GenerateMachineImage(t, 150);
		MachineId = Guid.NewGuid();
		Type = t;
		LastUpdate = DateTime.Now;

		return;
	}

	public Guid MachineId { get; set; }
	public Guid TypeId { get; set; }
	public string Name { get; set; }
	public string ImageBase64 { get; set; }
	public SKBitmap Image { get; set; }
	public MachineType Type { get; set; }
	public bool IsDefault { get; set; }
	public DateTime LastUpdate { get; set; }
	public string LastUpdateComment { get; set; }
	public string Badge { get; set; }

	public void LoadImage()
	{
		if (string.IsNullOrEmpty(ImageBase64))
		{
			return;
		}

		// Decoding replaces any earlier Image; Convert.FromBase64String throws FormatException on
		// text that is not valid Base64.
		Image = SKBitmap.Decode(new MemoryStream(Convert.FromBase64String(ImageBase64)));

		Machine machine = AppSettings.GetInstance().Machines2.FirstOrDefault(d => d.Id == MachineId);

		var performStampUpdate = false;

		// The badge is drawn onto the freshly decoded bitmap. Calling LoadImage again decodes
		// dialogOkButton, so badges never stack.
		if (string.IsNullOrEmpty(Badge) == false)
		{
			if (!performStampUpdate)
			{
				using var canvas = new SKCanvas(Image);
				using var paint = new SKPaint();
				paint.IsAntialias = true;
				BitmapHelpers.DrawLabelWithBackground(canvas, Badge, 5, 10, 3, ThemeConfig.ResolveFont(Badge), ThemeConfig.GetContrastTextColor(), ThemeConfig.GetFocusColor());
			}
		}

		return;
	}

	public string GetUpdateDetails()
	{
		// ToShortDateString formats the date in the current culture.
		var details = ResourceStrings2.GetLastUpdateLabel() + LastUpdate.ToShortDateString();
		// A comment equal to the resource string counts as no comment; any other non-empty comment
		// follows two line breaks. For example, a null comment gives just the label and the date.
		if (!string.IsNullOrEmpty(LastUpdateComment) && LastUpdateComment.Equals(ResourceStrings.GetString(1582481821)) == false)
		{
			details += Environment.NewLine + Environment.NewLine + ResourceStrings2.GetCommentLabel() + ResourceStrings.GetString(1582503551) + LastUpdateComment;
		}

		return details;
	}
}
