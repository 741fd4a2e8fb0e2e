/*
 * Draws a horizontal strip of tool icons followed by one text label, and lets the user pick a tool
 * by clicking an icon. The constructor subscribes to two event-bus messages whose handlers rewrite
 * entries 0 to 2 of the label and tooltip lists on the UI thread and then call Finish. DrawContent
 * rebuilds the panel bitmap through Begin and BuildPreviewBitmap while isDirty is set, then draws
 * the hovered entry's tooltip texture below the strip. ContainsPoint tracks hover through
 * GetIndexAt. A selection needs MoveBy to record the press point and TryResize to confirm that
 * both points fall inside the panel.
 */
using FCore.fkernel;
using FCore.fservices.LanguageService;
using SkiaSharp;
using System.Collections.Generic;
using System;
using AnyComponent;
using System.Windows.Forms;
using FCore.Components;
using FCore.fcanvas;
using FCore.fservices.KeyService;
using System.Drawing;
using FCore.fui;
using FCore;
using FCore.fpgl;
using FCore.fservices.XServcies;
using FCoreSecs;
using FCore.fservices.Dump;
using FCore.fservices.AxtraService.Model;
using FCore.pelleria;
using System.Text;
using FCoreA3D;
using Axtra3D.Bridge.SDK;
using System.Linq;
using System.Net.Sockets;
using Axtra3D.Bridge.SDK.GUI.Avalonia;

internal sealed class ToolSelectorPanel : LayoutElement
{
	private GlTexture panelTexture;
	private GlTexture tooltipTexture;
	private SKColor highlightColor;
	public ValidationResult Host;
	private string textureName;
	private List<Type> toolTypes;
	private List<string> labels;
	private List<string> tooltips;
	/// <summary>
	/// Indexes both toolTypes, for the highlight, and labels, for the drawn text; it starts at 0.
	/// </summary>
	private int selectedIndex;
	/// <summary>
	/// Each icon slot is the font size plus twice this value wide and tall.
	/// </summary>
	private int spacing = 4;
	/// <summary>
	/// Set to -1 when no icon is under the pointer; the tooltip is drawn only when this is 0 or
	/// more.
	/// </summary>
	private int hoverIndex = -1;
	public ToolSelectorPanel(List<string> labelTexts, List<System.Type> types, Container parent, AnchorPosition anchor)
		: base(parent)
	{
		labels = labelTexts;
		// Tooltips start as copies of the labels so that each label has a tooltip at the same
		// index.
		tooltips = new List<string>();
		foreach (string item in labelTexts)
		{
			tooltips.Add(item);
		}
		fillColor = ThemeConfig.GetThemedMutedColor();
		highlightColor = ThemeConfig.GetThemedShadeColor();
		borderColor = ThemeConfig.GetThemedFallbackColor();
		toolTypes = types;
		// A new GUID makes the texture name unique per instance.
		textureName = "SystemInfoPlc-" + Guid.NewGuid().ToString();
		SetAnchor(anchor);
		panelTexture = new GlTexture(textureName);
		// RefreshSize does nothing while container is null.
		RefreshSize();
		EventBus.Instance().Subscribe<ShaderParameter>(OnParameterChanged, default(Guid));
		EventBus.Instance().Subscribe<ToolStatusChangedMessage>(OnStatusChanged, default(Guid));
	}

	private float GetSpacing()
	{
		return this.spacing;
	}

	private void OnParameterChanged(ShaderParameter parameter)
	{
		System.Action a2 = () =>
		{
			// Both branches write index 1 and the first writes index 2, so fewer than three labels
			// skips the update.
			if (labels.Count < 3)
			{
				return;
			}
			// When enabled, entries 1 and 2 of both lists get the same resource string. Otherwise
			// only entry 1 is rewritten and entry 2 keeps its old text.
			if (parameter.IsEnabled)
			{
				labels[1] = ResourceStrings2.luz();
				labels[2] = ResourceStrings2.luz();
				tooltips[1] = ResourceStrings2.luz();
				tooltips[2] = ResourceStrings2.luz();
			}
			else
			{
				// Values are divided by 1000, so 2500 becomes "2.50Gb". The middle tooltip line is
				// MinValue minus MaxValue, for example 2.50 - 1.00 = 1.50.
				float num2 = parameter.MinValue / 1000f;
				float num3 = parameter.MaxValue / 1000f;
				float num4 = num2 - num3;
				labels[1] = num2.ToString("0.00") + "Gb";
				string text = ResourceStrings2.nir() + ": " + num2.ToString("0.00") + "GB" + Environment.NewLine + ResourceStrings2.mgb() + ": " + num4.ToString("0.00") + "GB" + Environment.NewLine + ResourceStrings2.nbk() + ": " + num3.ToString("0.00") + "GB";
				tooltips[1] = text;
			}
			Finish();
		};
		// The update runs through Profiler.RunOnUiThread rather than directly on the event thread.
		Profiler.RunOnUiThread(a2);
	}

	private void OnStatusChanged(ToolStatusChangedMessage args)
	{
		Profiler.RunOnUiThread(UpdateStatusLabels);
	}

	/// <summary>
	/// The caller's list object is kept, not copied, so later handler writes change it too;
	/// tooltips are left as they were.
	/// </summary>
	public void SetLabels(List<string> a)
	{
		labels = a;
		Finish();
	}

	/// <summary>
	/// The tooltip is rebuilt for the hovered entry only, wrapped at 150 units wide with a margin
	/// of 4 on every side. The old texture is released (Suspend) first.
	/// </summary>
	private void BuildTooltipBitmap()
	{
		// With no hover the old tooltip texture is kept, and DrawContent skips it because
		// hoverIndex is -1.
		if (tooltips == null || hoverIndex < 0 || tooltips.Count <= hoverIndex)
		{
			return;
		}
		if (tooltipTexture != null)
		{
			tooltipTexture.Suspend();
		}
		string text = tooltips[hoverIndex];
		SKFont font = ThemeConfig.ResolveFont(text);
		// The font size is multiplied by the scale for drawing and divided back at the end, so the
		// font leaves with its original size.
		font.Size *= GetScale();
		SKSize fontSize = BitmapHelpers.MeasureWrappedText(font, text, 150f);
		int num = 4;
		SKBitmap skBitmap = BitmapHelpers.CreateBitmap(fontSize.Width + (float)(num * 2), fontSize.Height + (float)(num * 2));
		using (SKCanvas sKCanvas = new SKCanvas(skBitmap))
		{
			BitmapHelpers.FillRoundedBackground(sKCanvas, ThemeConfig.GetFocusColor(), GetPadding());
			using SKPaint paint = new SKPaint(font);
			paint.TextAlign = SKTextAlign.Left;
			paint.IsAntialias = true;
			BitmapHelpers.DrawWrappedText(sKCanvas, font, text, new SKRect(num, num, fontSize.Width + (float)num, fontSize.Height + (float)num), ThemeConfig.GetContrastTextColor());
		}
		tooltipTexture = new GlTexture(skBitmap, ResourceStrings.GetString(1582417084));
		font.Size /= GetScale();
	}

	private void RefreshSize()
	{
		if (container != null)
		{
			width = 100f;
			// Height is one icon slot, rounded; for example, a font size of 14 with spacing 4
			// gives 14 + 8 = 22.
			height = (float)Math.Round(GetFontSize() + 2f * GetSpacing(), 0);
			UpdateLayout();
			BuildTooltipBitmap();
			Finish();
		}
	}

	public override void Begin()
	{
		SKBitmap source = BuildPreviewBitmap();
		if (source == null)
		{
			return;
		}
		panelTexture.LoadBitmap(source);
		// isDirty is cleared only after a bitmap loads. With no labels it stays set, and the next
		// DrawContent tries again.
		isDirty = false;
	}

	public override void DrawContent()
	{
		if (isDirty)
		{
			Begin();
		}
		DrawRect(x, y, width, height, borderWidth + 0.8f, borderColor, panelTexture);
		if (hoverIndex <= -1 || tooltipTexture == null)
		{
			return;
		}
		GlTexture bitmap = tooltipTexture;
		// The tooltip is right-aligned to the panel's right edge. Its top is font size plus three
		// spacings below y, which is one spacing under the strip's height.
		float num = x + width - (float)bitmap.GetWidth();
		float num5 = y + GetFontSize() + 3f * GetSpacing();
		DrawRect(num, num5, (float)bitmap.GetWidth(), (float)bitmap.GetHeight(), borderWidth, SKColors.White, bitmap);
	}

	public SKBitmap BuildPreviewBitmap()
	{
		if (labels.Count == 0)
		{
			return null;
		}
		string text = labels[0];
		// The longest label sets the text width, so the width does not change as the selection
		// moves between shorter labels.
		foreach (string item in labels)
		{
			if (item.Length > text.Length)
			{
				text = item;
			}
		}
		SKFont font = ThemeConfig.ResolveFont(labels[selectedIndex]);
		font.Size *= GetScale();
		SKRect bounds = default(SKRect);
		using (SKPaint sKPaint = new SKPaint(font))
		{
			sKPaint.Color = borderColor;
			sKPaint.MeasureText(text, ref bounds);
			// Width is the text width times 1.7 truncated, plus one slot per tool and three
			// spacings. For example, text 40 wide with 3 tools, font 14 and spacing 4 gives 68 +
			// 66 + 12 = 146.
			float f = (int)((float)bounds.Width * 1.7f) + (float)toolTypes.Count * (GetFontSize() + 2f * GetSpacing()) + 3f * GetSpacing();
			// Any width that is not an even whole number gets 1 added, for example 147 to 148 or
			// 146.5 to 147.5.
			if (f % 2f != 0f)
			{
				f += 1f;
			}
			width = f;
		}
		UpdateLayout();
		SKBitmap skBitmap = BitmapHelpers.CreateBitmap(width, height);
		using (SKCanvas sKCanvas = new SKCanvas(skBitmap))
		{
			using (SKPaint sKPaint2 = new SKPaint())
			{
				sKPaint2.Color = fillColor;
				sKPaint2.Style = SKPaintStyle.Fill;
				sKPaint2.IsAntialias = true;
				sKCanvas.DrawRoundRect(0f, 0f, skBitmap.Width, skBitmap.Height, GetPadding(), GetPadding(), sKPaint2);
			}
			// Icons start one spacing plus the padding from the left; each highlight begins one
			// spacing earlier to cover the whole slot.
			float num = GetSpacing() + GetPadding();
			for (int i = 0; i < toolTypes.Count; i++)
			{
				// The selected and the hovered entry get the same highlight, so both are shaded
				// when they differ.
				if (i == selectedIndex || i == hoverIndex)
				{
					using (SKPaint sKPaint3 = new SKPaint())
					{
						sKPaint3.Color = highlightColor;
						sKPaint3.Style = SKPaintStyle.Fill;
						sKPaint3.IsAntialias = true;
						sKCanvas.DrawRect(num - GetSpacing(), 0f, GetFontSize() + 2f * GetSpacing(), 2f * GetSpacing() + GetFontSize(), sKPaint3);
					}
				}
				SKBitmap sks = TypeHelper.GetIcon(toolTypes[i], GetFontSize());
				sKCanvas.DrawBitmap(sks, new SKPoint(num, GetSpacing()));
				num += GetFontSize() + 2f * GetSpacing();
			}
			using SKPaint sKPaint4 = new SKPaint(font);
			sKPaint4.Color = borderColor;
			sKPaint4.Style = SKPaintStyle.Fill;
			sKPaint4.TextAlign = SKTextAlign.Center;
			sKPaint4.SubpixelText = true;
			sKPaint4.IsAntialias = true;
			// The text is centred horizontally at the measured mid point past the last icon.
			// Subtracting bounds.MidY from half the height centres the measured glyphs vertically
			// around the baseline.
			sKCanvas.DrawText(labels[selectedIndex], num + (float)bounds.MidX, (float)height / 2f - (float)bounds.MidY, sKPaint4);
		}
		font.Size /= GetScale();
		return skBitmap;
	}

	public override void Suspend()
	{
		if (panelTexture != null)
		{
			panelTexture.Suspend();
		}
		if (tooltipTexture != null)
		{
			tooltipTexture.Suspend();
		}
	}

	public int GetIndexAt(int mouseX, int mouseY)
	{
		if (!HitTest(mouseX, mouseY))
		{
			return -1;
		}
		// The slot is found by removing the panel's x and padding, then dividing by the slot
		// width. For example, padding 2, slot 22 and mouseX − x = 50 give 48 / 22 = 2.
		int num = mouseX - (int)x - (int)GetPadding();
		int num2 = (int)(2f * GetSpacing() + GetFontSize());
		if (num < 0)
		{
			return -1;
		}
		int num3 = num / num2;
		// The result is bounded by the label count, not the tool count, so a point past the last
		// label returns -1.
		if (num3 > labels.Count - 1)
		{
			return -1;
		}
		return num3;
	}

	public override bool HitTest(int mouseX, int mouseY)
	{
		// All four edges count as inside.
		if ((float)mouseX <= x + width && mouseX >= x)
		{
			return mouseY <= y + height && mouseY >= y;
		}
		return false;
	}

	public override bool ContainsPoint(int mouseX, int mouseY)
	{
		bool result = false;
		bool flag = HitTest(mouseX, mouseY);
		int num = GetIndexAt(mouseX, mouseY);
		// When the hover state flips, the cursor switches between hand and default. The method
		// reports true whenever either the hover state or the hovered index changed.
		if (flag != isHovered)
		{
			isHovered = flag;
			result = true;
			Finish();
			container.aadn(isHovered ? CursorKind.Hand : CursorKind.Default);
		}
		if (num != hoverIndex)
		{
			result = true;
			hoverIndex = num;
			BuildTooltipBitmap();
			Finish();
		}
		return result;
	}

	public override bool IsInside(int a, int d, int o, bool t = true)
	{
		return false;
	}

	public override void MoveBy(int mouseX, int mouseY)
	{
		// Stores the press position in the inherited rowIndex and columnIndex fields for TryResize
		// to check.
		rowIndex = mouseX;
		columnIndex = mouseY;
	}

	public override bool TryResize(int mouseX, int mouseY)
	{
		// Selection happens only if both the stored press point and the current point are inside
		// the panel; the index comes from the current point.
		if (HitTest(mouseX, mouseY) && HitTest(rowIndex, columnIndex))
		{
			int num = GetIndexAt(mouseX, mouseY);
			if (num > -1)
			{
				selectedIndex = num;
				Finish();
				return true;
			}
		}
		return false;
	}

	public override bool ProcessKey(FKey a)
	{
		return false;
	}

	public override void OnGotFocus()
	{
		// Gaining focus recomputes the height and rebuilds the tooltip bitmap.
		RefreshSize();
	}

	private void UpdateStatusLabels()
	{
		if (labels.Count < 3)
		{
			return;
		}
		List<string> list = labels;
		int index = 0;
		int assemblyRequestID = AppSettings.GetSliceEngine().GetCount();
		// Entry 0's label is the slice engine's count, and its tooltip is that count plus a
		// resource string on a new line.
		list[index] = assemblyRequestID.ToString();
		List<string> list2 = tooltips;
		int index2 = 0;
		int assemblyRequestID2 = AppSettings.GetSliceEngine().GetCount();
		list2[index2] = assemblyRequestID2.ToString() + "\n" + ResourceStrings2.ltq();
		// Entry 2 gets a short and a long print-time text, formatted for the selected machine and
		// the same count.
		labels[2] = AppSettings.GetPrintProfile().FormatPrintTimeShort(AppSettings.GetSelectedMachine(), AppSettings.GetSliceEngine().GetCount());
		tooltips[2] = AppSettings.GetPrintProfile().FormatPrintTime(AppSettings.GetSelectedMachine(), AppSettings.GetSliceEngine().GetCount());
		Finish();
	}
}
