/*
 * Defines the toolbar command that starts placing a basic vertical support, along with a small
 * value holder, an icon drawer, and a background downloader. The command opens the support editor
 * when the tool is accepted. The downloader fetches bytes asynchronously, reports progress while
 * it runs, and on success decrypts the bytes before handing them to its context callback.
 */
using SkiaSharp;
using System;

[ToolbarHint(CommandCategory.Supports, "The basic support is the simplest of supports. It's only a vertical column with a configurable tip and foot. It can be used " +
"in simple scenario's where a vertical support to the ground needs to be placed.", 0)]
internal sealed partial class FSupportCommand : ElementBase2 {
    public FSupportCommand()
        : base(EncodedStringTable.LookupString(-2032650267)) {
        SetCategory(EncodedStringTable.LookupString(-2032482516));
        SetDescription(EncodedStringTable.LookupString(-2032463187));
        SetElementType(typeof(DiagonalLinesSketch));
        SetNotifying(true);
        Priority = 1038;
        SetHelpText(LocalizedStrings.SupportHelpText());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTag() {
        return LocalizedStrings.LocalizedText2103();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescription() {
        return LocalizedStrings.LocalizedText2113();
    }

    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
        // ClearSupportSelection is passed as a callback of the tool item and lifts the read-only
        // state set below.
        ActionMenuItem menuItem = new ActionMenuItem(LocalizedStrings.LocalizedText2103(), init, ClearSupportSelection, true);
        menuItem.SetMessageAction(onFooPointSelected);
        // The command is only hidden, made read-only and given an editor when SceneState accepts
        // the tool; otherwise it stays as it is.
        if (SceneState.SetTool(menuItem, false)) {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem toolItem = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032498201), true);
            // The editor is bound to the basic support settings of the current support profile.
            AttachedObjectEditor editor = new AttachedObjectEditor(toolItem, true, SceneState.GetSupportProfile().SupportBasicSettings);
            AppStartup.GetMainWindow().ShowEditor(editor, toolItem, true);
        }
    }

    public void ClearSupportSelection() {
        SetReadOnly(false);
    }
}

internal sealed class LevelHolder {
    /// <summary>
    /// The initial 5 only applies until the constructor stores the given value.
    /// </summary>
    private int level = 5;

    public LevelHolder(int value) {
        level = value;
    }
}

internal sealed class MarkerGraphic : IconDrawer {
    protected override void OnPaintContent() {
        // Drawn in call order, so the arc and the line are painted over the dot.
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, ColorPalette.GetStrokePaint(), false);
        DrawArcStroke(GetContrastColor(), 0.05f, 0.05f, 0.9f, 0.9f, 110f, 320f, OutlineWidth);
        DrawLine(0.5f, 0.6f, 0.5f, 1f, SKColors.Transparent, 3f);
    }
}

internal sealed class FileDownloader : ContextBase, IProgressReporter, IDisposable {
    public string sourceUrl;

    private System.Net.WebClient webClient;

    private int lastProgress;

    public FileDownloader(MessageCallback messageCallback, LogCallback logCallback, string url)
        : base(messageCallback, logCallback) {
        sourceUrl = url;
    }

    /// <summary>
    /// The download is started and this method returns at once; results arrive through the two
    /// handlers subscribed here.
    /// </summary>
    protected override void Execute() {
        using System.Net.WebClient client = new System.Net.WebClient();
        try {
            webClient = client;
            client.DownloadProgressChanged += OnDownloadProgressChanged;
            client.DownloadDataCompleted += OnDownloadDataCompleted;
            lastProgress = 0;
            client.DownloadDataAsync(new Uri(sourceUrl));
        }
        catch (Exception ex) {
            // A start failure clears isRunning and reports an error through Context with a null
            // payload.
            isRunning = false;
            Context?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + EncodedStringTable.LookupString(-2032513792) + Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Does nothing once the download has finished, because the completion handler clears
    /// isRunning.
    /// </summary>
    public override void Cancel() {
        if (isRunning) {
            if (webClient != null && webClient.IsBusy) {
                webClient.CancelAsync();
            }

            base.Cancel();
        }
    }

    private void OnDownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e) {
        // Only a rise in percentage is reported, so repeated events at the same percent are
        // dropped. Size is in units of 1,000,000 bytes: 2,500,000 bytes shows as 2.5.
        if (e.ProgressPercentage > lastProgress) {
            lastProgress = e.ProgressPercentage;
            float megabytes = (float)e.TotalBytesToReceive / 1000000f;
            string message = string.Format(EncodedStringTable.LookupString(-2032484351), (string)e.UserState, e.ProgressPercentage, megabytes);
            GetProgressCallback().Invoke(message, e.ProgressPercentage, 100, string.Empty);
        }
    }

    private void OnDownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e) {
        isRunning = false;
        // An error takes precedence over cancellation; only a download that had neither is
        // decrypted and passed on with the failure flag false.
        if (e.Error != null) {
            Context?.Invoke(true, null, LocalizedStrings.LocalizedText2032498863() + EncodedStringTable.LookupString(-2032513792) + Environment.NewLine + e.Error.Message);
        }
        else if (isCancelled) {
            Context?.Invoke(true, null, LocalizedStrings.CancelledMessage());
        }
        else {
            byte[] data = Cipher.Decrypt(e.Result, ColorPalette.GetDownloadFolder());
            Context?.Invoke(false, data, null);
        }
    }
}
