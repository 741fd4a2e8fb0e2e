/*
 * Holds a panel that estimates a size figure from the largest displayed model's box and starts or
 * cancels a model processing job. A symmetric quadric accumulates squared plane distances for 3D
 * points, can be summed, scaled, evaluated and solved for the point that minimises it. Several
 * small icon canvases draw fixed shapes. An edit mode moves the first enabled marker in response
 * to event-bus messages and records undo steps. The rest are plain data records for settings.
 */
using System;
using System.Linq;
using FCore.objects;

/// <summary>
/// The panel refreshes on model change events and on resolution or scale edits, and it skips
/// refreshing while a processing view is active.
/// </summary>
internal sealed class MemoryMonitorPanel : IPresenter {
    private INamedItem rootItem;
    private IDisplaySettings displaySettings;
    private IColorItem headerItem;
    private IColorItem infoItem;
    private IPropertyBag2 resolutionItem;
    private IFloatItem scaleItem;
    private IColorItem offsetLabelItem;
    private IFloatItem offsetItem;
    private IColorItem volumeItem;
    private IColorItem noteItem;
    /// <summary>
    /// If the computed figure is above this limit, the volume label is shown as a warning.
    /// </summary>
    private float volumeWarningLimit = 4f;
    /// <summary>
    /// Loads settings, subscribes to model changes under this panel's subscriber id, and then fills
    /// the controls once.
    /// </summary>
    public MemoryMonitorPanel(ISceneNode node) : base(node, ResourceStrings2.mtu(), typeof(BlossomIconPainter)) {
        LoadSettings();
        EventBus.Instance().Subscribe<ChangedEventArgs>(new System.Action<ChangedEventArgs>(OnModelsChanged), GetSubscriberId());
        RefreshPanel();
    }
    protected override void CreateControls() {
        LayOutControlRow(true);
        rootItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mtu(), null);
        displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        headerItem = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mtv());
        infoItem = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mmz());
        resolutionItem = AppHost.ControlToolkit.CreatePercentRange(ResourceStrings.GetString(1582391650), 100, 100, 300, 1, ResourceStrings.GetString(1582507575), false);
        scaleItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582391575), 0.1f, 0.01f, 5f, 0.01f, ResourceStrings.GetString(1582504287));
        offsetLabelItem = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.med());
        offsetItem = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582393232), 0f, -5f, 5f, 0.1f, ResourceStrings.GetString(1582504287));
        volumeItem = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mtw());
        noteItem = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.njb());
        noteItem.SetCategory(ItemKind.Hint);
        // The row layout gets a 60/40 split, and each SetOptions call adds one row in
        // top-to-bottom order.
        displaySettings.SetPalette(new float[2] { 60f, 40f });
        displaySettings.SetOptions(new object[1] { headerItem });
        displaySettings.SetOptions(new object[2]
        {
            ResourceStrings2.mtw(),
            scaleItem
        });
        displaySettings.SetOptions(new object[2] { offsetLabelItem, offsetItem });
        displaySettings.SetOptions(new object[1] { volumeItem });
        displaySettings.SetOptions(new object[1] { noteItem });
        rootItem.AddChild(displaySettings);
        BindingManager.AddChildren(new IPropertyBag[2] { rootItem, ControlRow });
    }
    /// <summary>
    /// Only the resolution and scale controls are hooked, and both lead to RefreshPanel.
    /// </summary>
    protected override void HookEvents() {
        resolutionItem.AddChangedHandler(OnResolutionChanged);
        scaleItem.AddScaleChangedHandler(OnScaleChanged);
    }
    /// <summary>
    /// When ggg is false, the bases of the displayed models are cleared first, and a failed clear
    /// aborts the start. Otherwise a task is built from the current scale and offset values,
    /// installed as the active view, marked as started and run. When ggg is true, the same action
    /// cancels the job.
    /// </summary>
    protected override void OnStartOrStop(object sender, System.EventArgs e) {
        if (!this.ggg) {
            if (!Profiler.ClearBases(AppSettings.GetDisplayModels().ToList())) {
                return;
            }
            AppSettings.SetActiveView(new ModelProcessingTask(new LogCallback(ReportJobProgress), new CommandCallback(OnProcessingFinished), AppSettings.GetDisplayModels().ToList(), scaleItem.Ratio(), offsetItem.Ratio()));
            BeginJob();
            AppSettings.GetActiveView().Run(false);
            return;
        }
        CancelJob();
    }
    /// <summary>
    /// Runs on the UI thread. The message is always published. Only a non-silent run with an empty
    /// message pushes target as an undo step, and the cast requires target to be a SupportBatch or
    /// it throws. FinishJob runs in every case.
    /// </summary>
    private void OnProcessingFinished(bool silent, object target, string message) {
        Profiler.RunOnUiThread(() => {
            AppSettings.GetActiveView().PublishCommands(message);
            if (!silent && string.IsNullOrEmpty(message)) {
                var batch = (SupportBatch)target;
                AppSettings.UndoStack.AddStep(batch, false);
            }
            base.FinishJob(null);
        });
    }
    /// <summary>
    /// Changes made while the panel fills its own controls are ignored, so a refresh cannot trigger
    /// itself.
    /// </summary>
    private void OnResolutionChanged(object sender, System.EventArgs e) {
        if (IsFillingControls) {
            return;
        }
        RefreshPanel();
    }
    private void OnScaleChanged(object sender, System.EventArgs e) {
        if (IsFillingControls) {
            return;
        }
        RefreshPanel();
    }
    private void OnModelsChanged(ChangedEventArgs args) {
        RefreshPanel();
    }
    /// <summary>
    /// Does nothing while an active view exists. The IsFillingControls flag is raised for the whole refresh, so
    /// the resolution and scale handlers ignore changes made during it.
    /// </summary>
    protected override void RefreshPanel() {
        if (AppSettings.GetActiveView() != null) {
            return;
        }
        IsFillingControls = true;
        _ = System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64;
        // The panel is visible only while at least one model is displayed.
        ApplyVisibility((AppSettings.CountDisplayModels() > 0));
        noteItem.IsLocked(false);
        if (AppSettings.CountDisplayModels() > 0) {
            Vector3 largestSize = Vector3.Zero2;
            foreach (RenderContext item in AppSettings.GetDisplayModels()) {
                // The Zero2 test makes sure the first model is always taken. After that, a box
                // replaces the current one only when its Length() is strictly larger, so on ties the
                // earlier model wins.
                if (item.GetPrimaryBox().Size().Length() > largestSize.Length() || largestSize == Vector3.Zero2) {
                    largestSize = item.GetPrimaryBox().Size();
                }
            }
            // If the chosen size still equals Zero2, the volume label keeps its previous text.
            if (largestSize != Vector3.Zero2) {
                float num = largestSize.X / scaleItem.Ratio();
                float num2 = largestSize.Y / scaleItem.Ratio();
                float num3 = largestSize.Z / scaleItem.Ratio();
                // Each axis is divided by the scale ratio, then the product is multiplied by 6 and
                // divided by 1e9. Example: a 100×100×100 box with ratio 0.1 gives 1000 per axis, a
                // product of 1e9, and 6e9/1e9 = 6, which is above the limit of 4 and turns the
                // label into a warning.
                float num4 = 6f * (num * num2 * num3) / 1E+09f;
                volumeItem.SetDisplayedText(ResourceStrings2.ksb() + ResourceStrings.GetString(1582503020) + num4.ToString(ResourceStrings.GetString(1582506660)) + ResourceStrings.GetString(1582391552));
                if (num4 > volumeWarningLimit) {
                    volumeItem.SetCategory(ItemKind.Warning);
                } else {
                    volumeItem.SetCategory(ItemKind.Normal);
                }
            }
        } else {
            // With no models the label shows only the prefix text.
            volumeItem.SetDisplayedText(ResourceStrings.GetString(1582503020));
        }
        IsFillingControls = false;
    }
    public override void Dispose() {
        base.Dispose();
    }
    protected override void ApplyVisibility(bool visible) {
        base.ApplyVisibility(visible);
        rootItem.IsActive(visible);
    }
}
/// <summary>
/// Stores the quadric Q(p) = pᵀAp + 2B·p + Constant. A is symmetric, so its six distinct entries
/// are kept as Xx, Xy, Xz, Yy, Yz and Zz, and B is kept as Bx, By and Bz.
/// </summary>
internal struct VertexQuadric {
    public double Xx;
    public double Xy;
    public double Xz;
    public double Yy;
    public double Yz;
    public double Zz;
    public double Bx;
    public double By;
    public double Bz;
    public double Constant;
    public static readonly VertexQuadric Zero;
    /// <summary>
    /// Builds A = n nᵀ, B = -A p and Constant = p·A p, which makes Q(x) = (n·(x-p))². Example:
    /// n=(0,0,1) and p=(0,0,2) give Zz=1, Bz=-2 and Constant=4, so Q at (5,5,3) is 9-12+4 = 1.
    /// </summary>
    public VertexQuadric(ref Coordinate3D normal, ref Coordinate3D point) {
        Xx = normal.X * normal.X;
        Xy = normal.X * normal.Y;
        Xz = normal.X * normal.Z;
        Yy = normal.Y * normal.Y;
        Yz = normal.Y * normal.Z;
        Zz = normal.Z * normal.Z;
        // B and Constant are zeroed first because a struct constructor must assign every field
        // before it can call an instance method such as Transform.
        Bx = (By = (Bz = (Constant = 0.0)));
        Coordinate3D product = Transform(ref point);
        Bx = 0.0 - product.X;
        By = 0.0 - product.Y;
        Bz = 0.0 - product.Z;
        Coordinate3D.DotProduct(ref point, ref product, out Constant);
    }
    /// <summary>
    /// Sums two quadrics term by term. The sum evaluates to the sum of the two values at any point.
    /// </summary>
    public VertexQuadric(ref VertexQuadric first, ref VertexQuadric second) {
        Xx = first.Xx + second.Xx;
        Xy = first.Xy + second.Xy;
        Xz = first.Xz + second.Xz;
        Yy = first.Yy + second.Yy;
        Yz = first.Yz + second.Yz;
        Zz = first.Zz + second.Zz;
        Bx = first.Bx + second.Bx;
        By = first.By + second.By;
        Bz = first.Bz + second.Bz;
        Constant = first.Constant + second.Constant;
    }
    static VertexQuadric() {
        VertexQuadric zero = default(VertexQuadric);
        zero.Xx = 0.0;
        zero.Xy = 0.0;
        zero.Xz = 0.0;
        zero.Yy = 0.0;
        zero.Yz = 0.0;
        zero.Zz = 0.0;
        zero.Bx = 0.0;
        zero.By = 0.0;
        zero.Bz = 0.0;
        zero.Constant = 0.0;
        Zero = zero;
    }
    /// <summary>
    /// Multiplies A by the point. Symmetry lets Xy stand for both off-diagonal (0,1) entries, and
    /// likewise for Xz and Yz.
    /// </summary>
    private Coordinate3D Transform(ref Coordinate3D point) {
        double num = Xx * point.X + Xy * point.Y + Xz * point.Z;
        double y = Xy * point.X + Yy * point.Y + Yz * point.Z;
        double z = Xz * point.X + Yz * point.Y + Zz * point.Z;
        return new Coordinate3D(num, y, z);
    }
    /// <summary>
    /// Adds factor times the other quadric in place. A factor of 0 leaves this quadric unchanged.
    /// </summary>
    public void AddScaled(double factor, ref VertexQuadric other) {
        Xx += factor * other.Xx;
        Xy += factor * other.Xy;
        Xz += factor * other.Xz;
        Yy += factor * other.Yy;
        Yz += factor * other.Yz;
        Zz += factor * other.Zz;
        Bx += factor * other.Bx;
        By += factor * other.By;
        Bz += factor * other.Bz;
        Constant += factor * other.Constant;
    }
    public double Evaluate(ref Coordinate3D point) {
        double num = Xx * point.X + Xy * point.Y + Xz * point.Z;
        double num2 = Xy * point.X + Yy * point.Y + Yz * point.Z;
        double num3 = Xz * point.X + Yz * point.Y + Zz * point.Z;
        return point.X * num + point.Y * num2 + point.Z * num3 + 2.0 * (point.X * Bx + point.Y * By + point.Z * Bz) + Constant;
    }
    /// <summary>
    /// Solves A x = -B with the adjugate divided by the determinant. num8 is the determinant
    /// expanded along the first row. When |det| ≤ 1000·epsilon, it returns false and leaves
    /// minPoint untouched. Example: A = identity and B = (-1,-2,-3) give det 1 and minPoint
    /// (1,2,3).
    /// </summary>
    public bool TrySolve(ref Coordinate3D minPoint, double epsilon) {
        double num2;
        double num3;
        double num = Zz * Yy - Yz * Yz;
        double num4 = Xx * Zz - Xz * Xz;
        double num6 = Xx * Yy - Xy * Xy;
        double num7;
        num2 = Xz * Yz - Zz * Xy;
        num3 = Xy * Yz - Xz * Yy;
        num7 = Xy * Xz - Xx * Yz;
        double num8 = Xx * num + Xy * num2 + Xz * num3;
        if (Math.Abs(num8) > 1000d * epsilon) {
            num8 = 1d / num8;
            num *= num8;
            num2 *= num8;
            num3 *= num8;
            num4 *= num8;
            num7 *= num8;
            num6 *= num8;
            double num9 = num * Bx + num2 * By + num3 * Bz;
            double num10 = num2 * Bx + num4 * By + num7 * Bz;
            double num11 = num3 * Bx + num7 * By + num6 * Bz;
            minPoint = new Coordinate3D(0d - num9, 0d - num10, 0d - num11);
            return true;
        }
        return false;
    }
}
internal sealed class CrossSymbol : CanvasBase {
    protected override void DrawCanvas() {
        // The line is drawn full length in the inverse colour, and then its left half is drawn
        // over in the foreground colour.
        DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.8f, SkiaSharp.SKColors.Gray, false);
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, InverseColor(), 1f);
        DrawLine(0.1f, 0.5f, 0.5f, 0.5f, ForegroundColor(), 1f);
    }
}
/// <summary>
/// Works on the first enabled entry of AppHost.ajpy().pdd.aabr. The entries are reached through
/// dynamic, and anything that is not a MarkerItem is ignored.
/// </summary>
internal sealed class EditTool : ModeBase {
    public EditTool(string name, Action stopAction) : base(name, true, false, true) {
        SetStopAction(stopAction);
    }
    public override void HandleDocumentLoaded(DocumentLoadedArgs args) {
    }
    /// <summary>
    /// Puts one translate-only handle at the marker's kind position, not reversed and not hidden.
    /// </summary>
    public void ShowFirstMatch(ManipulationEnded args) {
        if (((System.Collections.Generic.IEnumerable<dynamic>)AppHost.ajpy().pdd.aabr).Where(item => item.GetIsEnabled()).FirstOrDefault() is MarkerItem marker) {
            AppSettings.ViewOptions.SetTableCenter(marker.kind);
            AppSettings.ViewOptions.HandleFlags.SetTranslateFlags(true);
            AppSettings.ViewOptions.HandleFlags.SetRotateFlags(false);
            AppSettings.ViewOptions.HandleFlags.IsReversed = false;
            AppSettings.ViewOptions.HandleFlags.IsHidden = false;
            AppSettings.ViewOptions.SetHandleCount(1);
        }
    }
    private void OnSupportCandidate(SupportCandidate candidate) {
    }
    /// <summary>
    /// Before an edit, records an undo step that holds the marker and the current drag translation.
    /// </summary>
    private void OnEditStart(EditStartEvent args) {
        if (((System.Collections.Generic.IEnumerable<dynamic>)AppHost.ajpy().pdd.aabr).FirstOrDefault(item => item.GetIsEnabled()) is MarkerItem marker) {
            AppSettings.ViewOptions.SetTableCenter(marker.kind);
            AppSettings.UndoStack.AddStep(new ChangeListener(marker, AppSettings.ViewOptions.DragTransform.ExtractTranslation()), false);
        }
    }
    /// <summary>
    /// Removes the handle and turns off translation.
    /// </summary>
    public void HideView(GumballReset args) {
        AppSettings.ViewOptions.SetHandleCount(0);
        AppSettings.ViewOptions.HandleFlags.SetTranslateFlags(false);
    }
    /// <summary>
    /// All subscriptions use this mode's id. A VectorHolder message shifts both kind and
    /// secondaryKind of the marker by the same vector, so the two stay the same distance apart.
    /// </summary>
    public override void Subscribe() {
        base.Subscribe();
        EventBus.Instance().Subscribe<SupportCandidate>(new System.Action<SupportCandidate>(OnSupportCandidate), this.GetId());
        EventBus.Instance().Subscribe<VectorHolder>(holder => {
            if (((System.Collections.Generic.IEnumerable<dynamic>)AppHost.ajpy().pdd.aabr).FirstOrDefault(item => item.GetIsEnabled()) is MarkerItem marker) {
                marker.kind += holder.Vector;
                marker.secondaryKind += holder.Vector;
            }
        }, this.GetId());
        EventBus.Instance().Subscribe<ManipulationEnded>(new System.Action<ManipulationEnded>(ShowFirstMatch), this.GetId());
        EventBus.Instance().Subscribe<EditStartEvent>(new System.Action<EditStartEvent>(OnEditStart), this.GetId());
        EventBus.Instance().Subscribe<GumballReset>(new System.Action<GumballReset>(HideView), this.GetId());
    }
    /// <summary>
    /// After base deactivation, runs the stop action given to the constructor, if there is one.
    /// </summary>
    public override void Deactivate(bool flag) {
        base.Deactivate(flag);
        this.GetStopAction()?.Invoke();
    }
}
internal sealed class CommandArguments : PartBase {
    /// <summary>
    /// Defaults to Guid.Empty until it is set. The converter attribute ties the property to the
    /// name SupportProfileId.
    /// </summary>
    private Guid supportProfileId = Guid.Empty;
    public CommandArguments() {
    }
    [GuidConverter("SupportProfileId", null)]
    public Guid SupportProfileId {
        get {
            return supportProfileId;
        }
        set {
            supportProfileId = value;
        }
    }
}
internal sealed class AutoArrangeBottomLeftPlacement : CanvasBase {
    protected override void DrawCanvas() {
        DrawRectangle(0f, 0f, 0.9f, 0.9f, ForegroundColor(), true, 1f);
        DrawDot(new SkiaSharp.SKPoint(0.2f, 0.7f), 0.2f, SkiaSharp.SKColors.Red, false);
    }
}
internal sealed class ObscureToggle {
    public string SettingType { get; set; }

    public bool currentvalue { get; set; }

    public bool defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
internal sealed class ArrowBadge : CanvasBase {
    protected override void DrawCanvas() {
        DrawPolygon([new SkiaSharp.SKPoint(0f, 0f), new SkiaSharp.SKPoint(1f, 0f), new SkiaSharp.SKPoint(0.75f, 0.8f), new SkiaSharp.SKPoint(0.5f, 0.3f), new SkiaSharp.SKPoint(0.25f, 0.8f)], ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, SkiaSharp.SKColors.GreenYellow, false, 1f);
        DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, SkiaSharp.SKColors.GreenYellow, false, 1f);
        // The outlines are drawn after the fills with width OutlineStrokeWidth, so they stay visible over the
        // yellow-green squares.
        DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, ForegroundColor(), true, OutlineStrokeWidth);
        DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, ForegroundColor(), true, OutlineStrokeWidth);
    }
}
internal sealed class TranslatedIcon : CanvasBase {
    protected override void DrawCanvas() {
        this.DrawCubeTop(ThemeConfig.GetSelectionColor(), ThemeConfig.GetAccentFillColor(), ThemeConfig.GetAccentFillColor());
        this.DrawCheckMark(0f, -0.2f);
    }
}
/// <summary>
/// A numeric setting with value, default, range, alarm bounds, step and decimal count. Nothing here
/// checks that the value lies in its range.
/// </summary>
internal sealed class AreaRatioValue {
    public string SettingType { get; set; }

    public double currentvalue { get; set; }

    public double defaultvalue { get; set; }

    public double maxvalue { get; set; }

    public double minvalue { get; set; }

    public double maxalarmvalue { get; set; }

    public double minalarmvalue { get; set; }

    public double stepvalue { get; set; }

    /// <summary>
    /// The @ prefix lets the C# keyword decimal be used as a property name.
    /// </summary>
    public int @decimal { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public string Unit { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
