using System;

[ImageAttribute(SettingsPage.View, "Switch the view to isometric perspective. Isometric perspective is a view without any perspective. It allows you to see your objects in \na direction of choice 'flat'", 0)]
internal sealed class IsometricViewCommand : CommandBase3 {

    /// <summary>
    ///
    /// Initialization
    /// </summary>
    public IsometricViewCommand()
        : base(ResourceStrings.GetString(1582519053)) {
        SetLabel(ResourceStrings.GetString(1582530655));
        SetTooltip(ResourceStrings.GetString(1582557341));
        SetItemType(typeof(PieChartIcon));
        __n09ccaa8d69285215973080cb(FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Alt);
        IsDirty(false);
    }

    #region Properties

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code() {
      return ResourceStrings2.lqy(
      );
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string __n2f613f4dfeabb1b45565e8fc() {
      return ResourceStrings2.lqz(
      );
    }

    #endregion

    #region Methods

    protected override void OnChanged(System.EventArgs e) {
      base.OnChanged(
      e
      );
      DisableSwitches();
      IsVisible(true);
      // The menu passes no positions, so the machine-based defaults apply.
      SetIsometricView(default(System.Nullable<Vector3>), default(System.Nullable<Vector3>));
    }

    /// <summary>
    ///
    /// Switch the view to isometric
    /// </summary>
    public void SetIsometricView(System.Nullable<Vector3> pointerPosition, System.Nullable<Vector3> dragStartPosition) {
        // With no machine selected nothing is changed and no message is sent.
        if (AppSettings.GetSelectedMachine() == null) {
          return;
        }
        AppSettings.ViewMode = ShadingMode.Isometric;
        // Equal minimum and maximum pin the scale to 1.
        AppSettings.MinScale = 1f;
        AppSettings.MaxScale = 1f;
        // Default camera sits three machine widths back on X and Y at build height, e.g. a
        // 200×200×180 machine gives (-600, -600, 180). It is written first so a caller's position
        // can replace it.
        AppSettings.PointerPosition = new Vector3(-(3f * AppSettings.GetSelectedMachine().SizeX), (-3f * AppSettings.GetSelectedMachine().SizeY), AppSettings.GetSelectedMachine().SizeZ);
        if (pointerPosition.HasValue) {
          AppSettings.PointerPosition = pointerPosition.Value;
        }
        AppSettings.OriginPoint = Vector3.dje_zB2SFQDCZ_ejd;
        // Reset to the default unless the caller supplies a drag start.
        AppSettings.DragStartPosition = Vector3.Zero2;
        if (dragStartPosition.HasValue) {
          AppSettings.DragStartPosition = dragStartPosition.Value;
        }
        // Sent last, after every setting is written, so listeners see the finished view.
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, true, true, false, true));
    }
    #endregion
}
