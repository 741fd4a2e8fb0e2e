/*
 * Shows a dialog for picking two merge options and hands the chosen values back through public
 * fields. InitializeLayout nests each enum setting in its own frame under a label, puts both
 * labels in a main frame, and adds that frame and PreviewControl to LanguageControl. OnClosing
 * copies the two current choices into PrimaryMergeOptions and SecondaryMergeOptions. OnClosed sets
 * IsDismissed. Until OnClosing runs, both option fields hold the default MergeOptions value, so
 * callers should read them only after the dialog has closed.
 */
using System;

internal sealed partial class MachineUpdateDialog : PanelBase {
    public FCore.fui.Configuration.Dialogs.MachineUpdateOptions.MergeOptions PrimaryMergeOptions;

    public FCore.fui.Configuration.Dialogs.MachineUpdateOptions.MergeOptions SecondaryMergeOptions;

    public bool IsDismissed;

    private LabelControl primaryLabel;

    private LabelControl secondaryLabel;

    private IFrameSettings mainFrame;

    private IFrameSettings primaryFrame;

    private IFrameSettings secondaryFrame;

    private IEnumSetting<FCore.fui.Configuration.Dialogs.MachineUpdateOptions.MergeOptions> primaryMergeSetting;

    private IEnumSetting<FCore.fui.Configuration.Dialogs.MachineUpdateOptions.MergeOptions> secondaryMergeSetting;

    private void InitializeLayout() {
        this.BuildButtons(true);
        // Both settings get the same order value, 400, so neither is placed ahead of the other by
        // order.
        this.primaryMergeSetting.SetOrder(400);
        this.secondaryMergeSetting.SetOrder(400);
        this.mainFrame.SetValues(new float[] {
                    100f});
        this.primaryFrame.SetValues(new float[] {
                    100f});
        this.secondaryFrame.SetValues(new float[] {
                    100f});
        // Each setting must be applied to its frame before that frame is attached to a label. The
        // label then carries a frame that already holds its setting.
        this.primaryFrame.ApplyValues(new object[] {
                    this.primaryMergeSetting});
        this.secondaryFrame.ApplyValues(new object[] {
                    this.secondaryMergeSetting});
        this.primaryLabel.SetGroupContent(this.primaryFrame);
        this.secondaryLabel.SetGroupContent(this.secondaryFrame);
        // Two separate ApplyValues calls add the primary label first and the secondary label
        // second, which fixes their order inside the main frame.
        this.mainFrame.ApplyValues(new object[] {
                    this.primaryLabel});
        this.mainFrame.ApplyValues(new object[] {
                    this.secondaryLabel});
        ((IToolItem)this.LanguageControl).AddItems(new IPersistable[] {
                    this.mainFrame,
                    this.PreviewControl});
    }

    protected override void OnClosing(object c, EventArgs e) {
        // The current choice is captured here, while the settings still exist. It is stored in
        // plain fields, so later reads do not depend on the settings objects.
        this.PrimaryMergeOptions = this.primaryMergeSetting.GetOption();
        this.SecondaryMergeOptions = this.secondaryMergeSetting.GetOption();
    }

    protected override void OnClosed(object c, EventArgs e) {
        this.IsDismissed = true;
    }
}
