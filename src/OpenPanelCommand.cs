/*
 * Configures a command from resource string lookups and, whenever it changes, runs the base
 * handling and then builds and refreshes a dialog.
 */
using System;

internal sealed class OpenPanelCommand : CommandBase {

    /// <summary>
    ///
    /// Initialization
    /// </summary>
    public OpenPanelCommand()
        : base(ResourceStrings.GetString(1582520772)) {
        SetLabel(ResourceStrings.GetString(1582550929));
        // Tooltip reuses the label's resource string.
        SetTooltip(ResourceStrings.GetString(1582550929));
        SetItemType(typeof(PanelType));
        SetCategory(ResourceStrings2.kkm());
    }

    #region Properties

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code() {
      return ResourceStrings2.lcw(
      );
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescriptionText() {
      // Returns the same lookup as Code, so both strings match.
      return ResourceStrings2.lcw(
      );
    }

    #endregion

    #region Methods

    protected override void OnChanged(System.EventArgs e) {
      base.OnChanged(
      e
      );
      // Follows base.OnChanged, so base handling completes first.
      new EulaDialog(AppHost.Locator.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582374179), true), true).Refresh();
    }
    #endregion
}

