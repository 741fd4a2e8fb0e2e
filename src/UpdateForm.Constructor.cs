using System;
using System.Collections.Generic;

/// <summary>The layout of the update window.</summary>
internal sealed partial class UpdateForm
{
    /// <summary>
    /// Builds the update window: on the left the list of published versions with the stable-only
    /// switch and the check button, on the right the release notes, the progress bar with its
    /// status text and the download / cancel buttons. The versions already known are listed at
    /// once; with checkNow and none known, the online check starts right away.
    /// </summary>
    public UpdateForm(ItemEventArgs window, int currentVersion, bool checkNow, List<FCore.fcode.versioncheck.PublishesDto> publishes)
        : base(window, ResourceStrings.GetString(1582490161), true, true, false)
    {
        startupOption = currentVersion;
        allPublishes = new List<FCore.fcode.versioncheck.PublishesDto>();
        shownPublishes = new List<FCore.fcode.versioncheck.PublishesDto>();

        header = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.UpdateAvailableLabel(), null);
        leftPanel = AppHost.ControlToolkit.CreateSelectableItem(null);
        rightPanel = AppHost.ControlToolkit.CreateSelectableItem(null);
        style = AppHost.ControlToolkit.CreatePictureBox(16, 16, null, null, null);
        publishList = AppHost.ControlToolkit.CreateTypedButton<FCore.fcode.versioncheck.PublishesDto>(new EventHandler(OnPublishSelected), ResourceStrings2.VersionLabel(), null);
        stableOnlyToggle = AppHost.ControlToolkit.CreateTextItem(string.Empty, ResourceStrings.GetString(1582434910), true);
        stableOnlyToggle.AddLoadedHandler(new EventHandler(OnStableOnlyChanged));
        checkButton = AppHost.ControlToolkit.CreateImageButton(new EventHandler(OnCheckClick), ResourceStrings2.UpdateAvailableLabel(), null);
        notesBox = AppHost.ControlToolkit.CreateKeyValue(string.Empty, string.Empty);
        notesBox.IsOn(true);
        notesBox.IsPinned(true);
        progressBar = AppHost.ControlToolkit.CreateProgressIndicator();
        statusLabel = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
        downloadButton = AppHost.ControlToolkit.CreateImageButton(new EventHandler(OnDownloadClick), ResourceStrings2.DownloadLabel(), null);
        cancelButton = AppHost.ControlToolkit.CreateImageButton(new EventHandler(OnClosed), ResourceStrings2.Cancelled(), null);

        BuildChart(true);
        leftPanel.SetPalette(new float[] { 100f });
        leftPanel.SetOptions(new object[] { publishList });
        leftPanel.SetOptions(new object[] { stableOnlyToggle });
        leftPanel.SetOptions(new object[] { checkButton });
        rightPanel.SetPalette(new float[] { 100f });
        rightPanel.SetOptions(new object[] { notesBox });
        rightPanel.SetOptions(new object[] { statusLabel });
        rightPanel.SetOptions(new object[] { progressBar });
        rightPanel.SetOptions(new object[] { downloadButton });
        rightPanel.SetOptions(new object[] { cancelButton });
        header.AddChild(leftPanel);
        header.AddChild(rightPanel);
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { style, header, layout });

        Model.AddCloseHandler(() =>
        {
            OnClosed(this, EventArgs.Empty);
            return true;
        });

        SetIdle(true);
        downloadButton.IsActive(false);
        SetPublishes(publishes);
        ShowSelectedPublish();
        if (shownPublishes.Count == 0)
        {
            if (checkNow)
            {
                OnCheckClick(this, EventArgs.Empty);
            }
            else
            {
                ShowUpToDate();
            }
        }
    }

    /// <summary>Shows the window and waits until it is closed.</summary>
    public void __na237b08343d77cf55d1a1ba0() => this.ShowModal();
}
