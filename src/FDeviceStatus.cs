/*
 * PrinterStatusReport extends the base device status with four private fields, each behind a
 * get/set method pair, and renders itself as a multi-line text report. Each of the two painter
 * classes overrides OnPaintContent and draws triangle icons through the inherited DrawPolygon,
 * using coordinates between 0.1 and 0.9.
 */
using System;
using SkiaSharp;
using FCore.fprinterconnect;
using FCore.fprinterconnect.miicraft;
internal sealed class PrinterStatusReport : FDeviceStatus {
	private FMiiCraftState miiCraftState;
	private string statusMessage;
	private int errorCode;
	private bool isOnline;
	public FMiiCraftState GetMiiCraftState() => miiCraftState;
	public void SetMiiCraftState(FMiiCraftState state) { miiCraftState = state; }
	public string GetStatusMessage() => statusMessage;
	public void SetStatusMessage(string message) { statusMessage = message; }
	public int GetErrorCode() => errorCode;
	public void SetErrorCode(int code) { errorCode = code; }
	public bool GetIsOnline() => isOnline;
	public void SetIsOnline(bool online) { isOnline = online; }
	/// <summary>
	/// Builds one line per entry, each ending in Environment.NewLine, from inherited status members
	/// and the four fields; the status message passes through ListUtil.Translate first.
	/// </summary>
	public override string ToString() {
		return "Last Update: " + lastUpdate.ToString() + Environment.NewLine
			+ "USB Device: " + PrinterType + Environment.NewLine
			+ "UsbDeviceInfo: " + SerialNumber + Environment.NewLine
			+ "USB Driver Version: " + FirmWareVersion + Environment.NewLine
			+ "Device Mode: " + ListUtil.Translate(GetStatusMessage()) + Environment.NewLine
			+ "MiiCraft State: " + GetMiiCraftState().ToString() + Environment.NewLine
			+ "Auto Shutdown: " + GetIsOnline().ToString() + Environment.NewLine
			+ "Robot Arm: " + GetErrorCode().ToString() + Environment.NewLine;
	}
}
internal sealed class OffsetTrianglesPainter : IconDrawer {
	protected override void OnPaintContent() {
		int i;
		float pX, pMaxX;
		SKPoint[] Pts;
		SKColor color = new(100, 100, 100);
		for (i = 0; i < 3; ++i) {
			// Each pass shifts the triangle right by 0.2: i = 0, 1 and 2 give pX 0.1, 0.3 and 0.5,
			// with tips at 0.5, 0.7 and 0.9.
			pX = 0.1f + i * 0.2f;
			pMaxX = pX + 0.4f;
			Pts = [
				new SKPoint(pX, 0.1f),
				new SKPoint(pMaxX, 0.5f),
				new SKPoint(pX, 0.9f)
			];
			// The colour offset grows by 40 per triangle: 0, 40 and 80.
			DrawPolygon(Pts, DrawingHelpers.OffsetChannels(color, i * 40), false, "TopBarWidget", 1f);
		}
	}
}
internal sealed class CenteredTrianglePainter : IconDrawer {
	protected override void OnPaintContent() {
		SKPoint[] Pts = [
			new SKPoint(0.5f, 0.1f),
			new SKPoint(0.9f, 0.9f),
			new SKPoint(0.1f, 0.9f)
		];
		DrawPolygon(Pts, SKColors.Green, false, "TopBarWidget", 1f);
	}
}
