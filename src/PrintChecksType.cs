/*
 * Draws an icon of five accent-coloured lines at heights 1 down to 0.28, with a forest-green plus
 * centred at (0.75, 0.25).
 */
using System.Drawing.Printing;
using FCore.fext;
using FCore.fext.fcit;
using FCore.fhost;
using FCore.fservices;
using FCore.fwf;
using FCore.objects;
using FCore.types;
using FCore.ui;
using FCore.ui.customControls;
using FCore.ui.viewBase;
using FCore.ui.viewBase.transformInterfaces;
using SkiaSharp;

internal sealed class PrintChecksType : CanvasBase
{
	protected override void DrawIcon()
	{
		for (int i = 0; i < 5; i++)
		{
			DrawLine(0.15f, 1f - (float)i * 0.18f, 1f, 1f - (float)i * 0.18f, ThemeConfig.GetAccentFillColor(), 2f);
		}
		// The plus is drawn first 5 wide in the inverse colour and then 3 wide in green, outlining
		// it against the lines.
		DrawLine(0.75f, 0f, 0.75f, 0.5f, InverseColor(), 5f);
		DrawLine(0.5f, 0.25f, 1f, 0.25f, InverseColor(), 5f);
		DrawLine(0.75f, 0f, 0.75f, 0.5f, SkiaSharp.SKColors.ForestGreen, 3f);
		DrawLine(0.5f, 0.25f, 1f, 0.25f, SkiaSharp.SKColors.ForestGreen, 3f);
	}
}
