/*
 * Holds several pieces of a scene-editing UI. LayerPreview turns a height and an area into display
 * strings. Two toolbar elements install scene tools: one orients a picked object to a face, the
 * other switches selection to face-or-node mode. Two icon drawers paint button glyphs. SupportNode
 * is a serializable node that keeps ids, kind, position, size and child lines, plus a display mesh
 * chosen by its kind. WriteProfile writes bracketed key lines from the print settings and the
 * scene. RepeatPlaceTool collects picks into the main window's SceneView.grid3D until RepeatCount
 * is reached. Most of these classes share state through SceneState and the main window.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Key = FCore.fservices.KeyService.FKey;

/// <summary>
/// Every string is computed once in the constructor, so the preview does not change if the source
/// values change later.
/// </summary>
internal sealed class LayerPreview
{
    public string Label;
    public string Thickness;
    public string Ratio;
    public SkiaSharp.SKBitmap Image;
    public LayerPreview(string name, float height, float area, SKBitmap thumbnail)
    {
        // Float division never throws: 0/0 gives NaN and shows "ERR", while a zero height with a
        // nonzero area gives infinity, which is not NaN and goes through the "F0" branch. For
        // example, an area of 500 and a height of 50 give "10".
        float ratio = area / height;
        Image = thumbnail;
        Label = name;
        // The height is divided by 1000 and shown with two decimals in the current culture, so 50
        // gives "0.05" and 1500 gives "1.50".
        Thickness = (height / 1000f).ToString("F2");
        if (float.IsNaN(ratio))
        {
            Ratio = "ERR";
        }
        else
        {
            Ratio = ratio.ToString("F0");
        }
    }
}
[ToolbarHint(CommandCategory.Move, "The orient to face button allows you to orient your object to a specific mesh face. Select the face to orient your object.  ", 0)]
internal sealed class OrientToFaceTool : ElementBase2
{
    public OrientToFaceTool() : base("UIBtnOrientFace")
    {
        SetCategory(EncodedStringTable.LookupString(-2032450767));
        SetDescription(EncodedStringTable.LookupString(-2032450767));
        SetElementType(typeof(PolygonIconDrawer));
        SetHelpText(LocalizedStrings.LocalizedText297());
        // The keys are flag values combined with bitwise OR into one shortcut argument.
        AssignShortcut(Key.Escape | Key.F3 | Key.A | Key.Shift | Key.Control);
    }
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText298();
    }
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText298();
    }
    /// <summary>
    /// Installs an ActionMenuItem as the active tool. A picked face goes to OnFaceSelected and a
    /// cancel goes to OnCancel, while the message action draws a guide line as the pointer moves.
    /// The button is hidden and made read-only only when SetTool accepts the tool, and OnCancel
    /// later clears just the read-only state.
    /// </summary>
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        ActionMenuItem actions = new ActionMenuItem(LocalizedStrings.LocalizedText2102(), new Action<SliceInfo>(OnFaceSelected), new Action(OnCancel), true);
        actions.SetMessageAction(new Action<ItemSlot>((ItemSlot e) =>
        {
            Vector33 offset = e.Source - SceneState.cameraEye;
            // In LayoutMode.Orthographic the length factor is the Length() of the offset from SceneState.cameraEye
            // divided by 20; in any other view mode it is SceneState.worldPerPixel times 75 and this first
            // value is discarded.
            float ratio = offset.Length() / 20f;
            if (SceneState.viewMode != LayoutMode.Orthographic)
            {
                ratio = SceneState.worldPerPixel * 75f;
            }
            // Both the node line and the ribbon segments run from Source to Source + Destination *
            // ratio. With Source (0,0,0), Destination (0,0,1) and ratio 2, the end point is
            // (0,0,2).
            Vector33 a1 = e.Source;
            Vector33 a2 = e.Destination;
            AppStartup.GetMainWindow().SceneView.AddNodeLine(a1, a1 + a2 * ratio, SceneState.GetSettings().NodeColor, 2f);
            AppStartup.GetMainWindow().SceneView.SetGridItems(SceneOverlay.BuildRibbonSegments(a1, a1 + a2 * ratio, SceneState.GetSettings().NodeColor));
        }));
        if (SceneState.SetTool(actions, false))
        {
            SetHidden(true);
            SetReadOnly(true);
        }
    }
    public void OnCancel()
    {
        SetReadOnly(false);
    }
    /// <summary>
    /// Nothing changes unless the picked group sits on the Common layer and can be selected. The
    /// rotation and the ArrangeItems(0) call each run inside their own BatchUpdateActive bracket
    /// and are followed by ApplyMoveGroup(false), so the rotation is applied before the items are
    /// arranged.
    /// </summary>
    public void OnFaceSelected(SliceInfo info)
    {
        FCore.objects.ObjectGroup target = info.Style;
        Vector33 point = info.End;
        if (target.GetAlignment() != DisplayLayer.Common)
        {
            return;
        }
        if (!SelectionHelper.TrySelectItem(target))
        {
            return;
        }
        SceneState.BatchUpdateActive = true;
        // The rotation uses the picked point, the fixed downward vector (0,0,-1) and the centre of
        // the group's primary bounds.
        target.RotateToDirection(point, new Vector33(0f, 0f, -1f), target.GetPrimaryBounds().GetCenter());
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
        SceneState.BatchUpdateActive = true;
        target.ArrangeItems(0f);
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
    }
}
internal sealed class ModeSwitchTool : ElementBase2
{
    public ModeSwitchTool() : base("UIBtnSelectsameface")
    {
        SetCategory(EncodedStringTable.LookupString(-2032441404));
        SetDescription(EncodedStringTable.LookupString(-2032441404));
        SetElementType(typeof(RedTriangleSketch));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText3052();
    }
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText3052();
    }
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // An active SelectionTool is switched to FaceOrNode in place. Otherwise a new one is
        // installed, and the OptionFlags message is published only if SetTool accepts it.
        if (SceneState.IsToolOfType(typeof(SelectionTool)))
        {
            ((SelectionTool)SceneState.activeMode).ApplyMode(DialogMode.FaceOrNode);
        }
        else
        {
            if (SceneState.SetTool(new SelectionTool(DialogMode.FaceOrNode, null, null), false))
            {
                MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
            }
        }
    }
}
/// <summary>
/// Paints a single numbered dot, with the number 2, using the stroke paint.
/// </summary>
internal sealed class SupportLayoutBuilder : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(2, ColorPalette.GetStrokePaint());
    }
}
[FileType(FCore.io.FTypes.FNode)]
public sealed class SupportNode : ISerializableSettings
{
    private Guid _guidnode; //guid标识
    private Guid _guidbody;
    private EndKind _type; //类型
    private Vector33 _point;
    private float _radius; //大小
    private bool _isfillet;
    /// <summary>
    /// Backs GetIndex and SetIndex.
    /// </summary>
    private int _zeromin;
    /// <summary>
    /// The constructor never sets this list, so it stays null until SetLinkedIndices or Deserialize
    /// assigns it, and Serialize writes whatever it holds.
    /// </summary>
    private List<int> _zerohis;
    /// <summary>
    /// Child lines. The constructor starts this as an empty list, and ApplyScale offsets every
    /// entry.
    /// </summary>
    private List<NodeLine2> _support;
    /// <summary>
    /// The display mesh. Its concrete type depends on the kind and anchor passed to the
    /// constructor, and ApplyScale checks it.
    /// </summary>
    private MeshModel _commonaffect;
    /// <summary>
    /// Each node gets two fresh random GUIDs, starts selected, and stores radius through SetHeight.
    /// The fstl argument is read only for TerrainDeepen.
    /// </summary>
    public SupportNode(FCore.objects.ObjectGroup fstl, EndKind type, Vector33 Point, float radius, float angle = 0f,
        Anchor nodeType = Anchor.Common, float size = 1f)
    {
        SetId(Guid.NewGuid());
        SetParentId(Guid.NewGuid());
        SetPosition(Point);
        SetChildren(new List<NodeLine2>());
        SetSelected(true);
        SetHeight(radius);
        SetKind(type);
        // Kinds other than Crack, TerrainDeepen and Hollow get a sphere for the Common anchor and
        // a HollowCylinder built from angle and size for any other anchor. Crack and Hollow always
        // get a sphere.
        if (type != EndKind.Crack && type != EndKind.TerrainDeepen && type != EndKind.Hollow)
        {
            if (nodeType == Anchor.Common)
            {
                SetView(new SphereMesh(radius, Point, SceneState.GetSettings().NodeColor, true, true));
            }
            else
            {
                SetView(new HollowCylinder(SceneState.GetSettings().NodeColor, Point, radius, angle, size, true, true));
            }
        }
        else if (type == EndKind.Crack)
        {
            SetView(new SphereMesh(radius, Point, SceneState.GetSettings().NodeColor, true, true));
        }
        else if (type == EndKind.TerrainDeepen)
        {
            // For TerrainDeepen the stored height becomes size, while the cylinder below is still
            // built with radius.
            SetHeight(size);
            // The cylinder starts at fstl.GetAngle() and rises by twice the gap between that value
            // and the point's Z component; 10 and 4 give a height of 12, spanning
            // 4 to 16.
            float height = (Point.Z - fstl.GetAngle()) * 2f;
            SetView(new CylinderPrimitive2(SceneState.GetSettings().NodeColor,
                new Vector33(Point.X, Point.Y, fstl.GetAngle()),
            angle,
            new Vector33(Point.X, Point.Y,
            fstl.GetAngle() + height), radius, false, true, 0f, false));
        }
        else if (type == EndKind.Hollow)
        {
            SetView(new SphereMesh(radius, Point, SceneState.GetSettings().NodeColor, true, true));
        }
        // Every branch of the chain above assigns a view, so GetView is set here for every kind
        // before the end preset is applied.
        GetView().DisplayOptions.ApplyEndPreset(type);
    }
    /// <summary>
    /// 获取Node的Id属性
    /// </summary>
    public Guid GetId()
    {
        return _guidnode;
    }
    /// <summary>
    /// 设置Node的Id属性
    /// </summary>
    public void SetId(Guid _id)
    {
        _guidnode = _id;
    }
    public Guid GetParentId()
    {
        return _guidbody;
    }
    public void SetParentId(Guid _body)
    {
        _guidbody = _body;
    }
    /// <summary>
    /// 获取Node的Type属性
    /// </summary>
    public EndKind GetKind()
    {
        return _type;
    }
    /// <summary>
    /// 设置Node的Type属性
    /// </summary>
    public void SetKind(EndKind _type)
    {
        this._type = _type;
    }
    public Vector33 GetPosition()
    {
        return _point;
    }
    public void SetPosition(Vector33 _point)
    {
        this._point = _point;
    }
    /// <summary>
    /// 获取Node的大小属性
    /// </summary>
    public float GetHeight()
    {
        return _radius;
    }
    /// <summary>
    /// 设置Node的大小属性
    /// </summary>
    public void SetHeight(float _radius)
    {
        this._radius = _radius;
    }
    public bool IsSelected()
    {
        return _isfillet;
    }
    public void SetSelected(bool _isfillet)
    {
        this._isfillet = _isfillet;
    }
    public int GetIndex()
    {
        return _zeromin;
    }
    public void SetIndex(int _zero)
    {
        this._zeromin = _zero;
    }
    public List<int> GetLinkedIndices()
    {
        return _zerohis;
    }
    public void SetLinkedIndices(List<int> _zero)
    {
        _zerohis = _zero;
    }
    /// <summary>
    /// 获取Node属性数量
    /// </summary>
    public short PropertyCount
    {
        get
        {
            return (short)8;
        }
    }
    /// <summary>
    /// 序列化Node
    /// </summary>
    public void Serialize(SettingsWriter w)
    {
        // The write order must match the read order in Deserialize exactly, and the kind is stored
        // as its integer value. The view and the child lines are not written.
        SerializationHelper.ApplyDepth(w, PropertyCount);
        w.Write(GetId());
        w.Write(GetParentId());
        w.Write((int)GetKind());
        w.Write(GetPosition());
        w.Write(GetHeight());
        w.Write(IsSelected());
        w.Write(GetIndex());
        w.Write(GetLinkedIndices());
    }
    /// <summary>
    /// 反序列化Node
    /// </summary>
    public void Deserialize(IValueReader r)
    {
        // Reads the eight values back in the order they were written. The integer read for the
        // kind is cast to EndKind without any range check.
        SerializationHelper.LoadDepth(r);
        SetId(r.ReadGuid());
        SetParentId(r.ReadGuid());
        SetKind((EndKind)r.ReadInt());
        SetPosition(r.ReadVertex());
        SetHeight(r.ReadFloat());
        SetSelected(r.ReadFlag());
        SetIndex(r.ReadInt());
        SetLinkedIndices(r.ReadInts());
    }
    public List<NodeLine2> GetChildren()
    {
        return _support;
    }
    public void SetChildren(List<NodeLine2> _support)
    {
        this._support = _support;
    }
    public MeshModel GetView()
    {
        return _commonaffect;
    }
    public void SetView(MeshModel _com)
    {
        this._commonaffect = _com;
    }
    /// <summary>
    /// 对结构点进行缩放
    /// </summary>
    /// <param name="_value">缩放系数</param>
    /// <param name="hisrecord">是否记录历史</param>
    public void ApplyScale(float _value, bool resetnode, bool hisrecord)
    {
        // A factor of exactly 1 returns before any mesh or child line is touched.
        if (_value == 1f)
        {
            return;
        }
        // Only sphere views are scaled and only they update the stored height. resetnode decides
        // whether the mesh itself is scaled about the node position. For example, a height of 0.5
        // with a factor of 2 becomes 1.0.
        if (GetView() is SphereMesh)
        {
            SphereMesh com = (SphereMesh)GetView();
            if (resetnode)
            {
                com.ApplyScaleAroundOrigin(_value, _value, _value, GetPosition());
            }
            SetHeight(GetHeight() * _value); //更新本Node大小
        }
        // Every kind except TerrainDeepen then offsets each child line using the current height.
        // For non-sphere views that height is unchanged.
        if (GetKind() != EndKind.TerrainDeepen)
        {
            foreach (NodeLine2 s in GetChildren())
            {
                s.OffsetEdge(this, GetHeight(), false, hisrecord);
            }
        }
    }

    /// <summary>
    /// Turns a target height into a factor relative to the current height. For example, a current
    /// height of 0.5 and a target of 0.8 give 1.6, and a sphere node ends at 0.8.
    /// </summary>
    public void ScaleToHeight(float radio, bool hisrecord)
    {
        ApplyScale(radio / GetHeight(), true, hisrecord);
    }
}
/// <summary>
/// Wraps a workflow so it can be passed around as an ObjectBase.
/// </summary>
internal sealed class WorkflowHolder : ObjectBase
{
    public FCore.pelleria.workflow.FWorkFlow Workflow;
    public WorkflowHolder(FCore.pelleria.workflow.FWorkFlow profile)
    {
        Workflow = profile;
    }
}

internal sealed class ProfileExporter
{
    /// <summary>
    /// Writes one "[key:value" line per setting. Disposing the StreamWriter at the end of the using
    /// block also closes the stream that was passed in.
    /// </summary>
    public void WriteProfile(Stream a, FCore.pelleria.PrintProfile d, FCore.pelleria.Machine o)
    {
        using (StreamWriter t = new StreamWriter(a))
        {
            // The layer thickness is divided by 1000 and written with three decimals, so 50 gives
            // "0.050".
            double sa = d.LayerThickness / 1000d;
            t.WriteLine("[layerThickness: " + sa.ToString("F3"));
            t.WriteLine("[normalLayerNum: " + d.ExposureNrOfBottomLayers);
            t.WriteLine("[normalExposureTime:" + d.ExposureTimeBottom);
            t.WriteLine("[layerExposureTime:" + d.ExposureTime);
            t.WriteLine("[1stLayerHeight:" + d.ZLiftDistance.ToString("F1"));
            // zLiftSpeed is reused as a scratch float for each following value. Each key is paired
            // with the property read on the line just before it, and the key text differs from the
            // property names.
            float zLiftSpeed = d.ZLiftSpeed;
            t.WriteLine("[1stLayerSpeed:" + zLiftSpeed.ToString("F1"));
            zLiftSpeed = d.ZLiftSpeedRetract;
            t.WriteLine("[1stLayerUpSpeed:" + zLiftSpeed.ToString("F1"));
            zLiftSpeed = d.CustomSetting1;
            t.WriteLine("[1stLayerDownSpeed1:" + zLiftSpeed.ToString("F1"));
            zLiftSpeed = d.CustomSetting2;
            t.WriteLine("[1stLayerDownSpeed2:" + zLiftSpeed.ToString("F1"));
            zLiftSpeed = d.CustomSetting3;
            t.WriteLine("[1stLayerDownSpeed3:" + zLiftSpeed.ToString("F1"));
            zLiftSpeed = d.CustomSetting4;
            t.WriteLine("[1stLayerMoveSpeed:" + zLiftSpeed.ToString("F1"));
            zLiftSpeed = d.CustomSetting5;
            t.WriteLine("[2ndLayerDownSpeed1:" + zLiftSpeed.ToString("F1"));
            // The compensation value comes from SceneState.GetPrintProfile(), not from the d
            // argument.
            zLiftSpeed = SceneState.GetPrintProfile().XYCompensation;
            t.WriteLine("[compensationEffect:" + zLiftSpeed.ToString("F3"));

            t.WriteLine("[support:" + SceneState.installedVersion.ToString());

            // Each label on the Common or FStl layer is followed by ";", so two models A and B
            // give "A;B;", and an empty scene writes "[modelList:" with nothing after it.
            string ccServer = string.Empty;
            foreach (FCore.objects.ObjectGroup item in SceneState.stlObjects.Where(x => x.GetAlignment() == DisplayLayer.Common || x.GetAlignment() == DisplayLayer.FStl).ToList())
            {
                ccServer += item.Label + ";";
            }

            t.WriteLine("[modelList:" + ccServer);
            // RefreshPreview runs before previewBuilder.Volume is read, so the height reflects the
            // current scene; the value is divided by 1000 and written with three decimals.
            SceneState.RefreshPreview();
            zLiftSpeed = SceneState.previewBuilder.Volume / 1000f;
            t.WriteLine("[supportModelListHeight:" + zLiftSpeed.ToString("F3"));
        }
    }
}

/// <summary>
/// When incr is 0 or less, the title shows "*" in place of a count. The hisrecord argument sets the
/// looping flag, and that flag decides whether Enter listens for ObjectContext and ScreenRequest
/// messages.
/// </summary>
internal sealed class RepeatPlaceTool : ScreenBase
{
    private bool _cldelete;
    public int RepeatCount;
    public RepeatPlaceTool(string a, Action d, Action o, bool t = true, int incr = 0, bool hisrecord = false) : base(a + "  " +
                string.Format(LocalizedStrings.LocalizedText2942(), incr > 0 ? (object)incr : "*"), true, t, true)
    {
        SetEnterAction(d);
        SetExitAction(o);
        RepeatCount = incr;
        SetLooping(hisrecord);
    }
    public bool IsLooping()
    {
        return _cldelete;
    }
    public void SetLooping(bool value)
    {
        _cldelete = value;
    }
    public override void ProcessSliceInfo(SliceInfo t)
    {
        // When the first collected item's Target differs from the clicked object, ClearGrid3D is called
        // before the new item is added.
        if (AppStartup.GetMainWindow().SceneView.grid3D.Count() > 0)
        {
            if (AppStartup.GetMainWindow().SceneView.grid3D.items.First().Target != t.Style)
            {
                AppStartup.GetMainWindow().SceneView.ClearGrid3D();
            }
        }
        // Each pick is added to grid3D as a HelperTip through an undo step, carrying the start and
        // end points and the main window's current preview scale.
        SceneState.undoHistory.RunStep(new ItemSelection(new HelperTip(t.Style, t.Start, t.End, null, null, AppStartup.GetMainWindow().GetAttachedPreviewScale())), false);
        // A RepeatCount of zero or less never finishes automatically; otherwise the enter action
        // runs and ClearGrid3D is called once the collected count equals RepeatCount.
        if (RepeatCount > 0)
        {
            // The count is checked after the add. With RepeatCount 3, the third pick on the same
            // target runs the enter action and clears the grid.
            if (AppStartup.GetMainWindow().SceneView.grid3D.Count() == RepeatCount)
            {
                GetEnterAction()?.Invoke();
                AppStartup.GetMainWindow().SceneView.ClearGrid3D();
            }
        }
    }
    private void OnScreenRequest(ScreenRequest line)
    {
        if (AppStartup.GetMainWindow().SceneView.grid3D.Count() > 0)
        {
            if (AppStartup.GetMainWindow().SceneView.grid3D.items.First().Target != line.target)
            {
                AppStartup.GetMainWindow().SceneView.ClearGrid3D();
            }
        }
        // A missing deviceId returns only after the target check, so ClearGrid3D may still have been
        // called.
        if (line.deviceId == null)
        {
            return;
        }
        // A screen request is recorded with the deviceId value as its position, a fixed
        // Vector33.One, its requestId and a scale of 0.5. The count rule then matches
        // ProcessSliceInfo.
        SceneState.undoHistory.RunStep(new ItemSelection(new HelperTip(line.target, line.deviceId.Value, Vector33.One, null, line.requestId, 0.5f)), false);
        if (RepeatCount > 0)
        {
            if (AppStartup.GetMainWindow().SceneView.grid3D.Count() == RepeatCount)
            {
                GetEnterAction()?.Invoke();
                AppStartup.GetMainWindow().SceneView.ClearGrid3D();
            }
        }
    }
    private void OnProfileSaved(ProfileSavedEvent e)
    {
        if (AppStartup.GetMainWindow().SceneView.grid3D.Count() == 0)
        {
            return;
        }
        // Every collected item is rescaled to GetAttachedPreviewScale() before the flags are published; with nothing
        // collected nothing is published.
        float value = AppStartup.GetMainWindow().GetAttachedPreviewScale();
        foreach (HelperTip info in AppStartup.GetMainWindow().SceneView.grid3D.items)
        {
            info.SetScale(value);
        }
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
    }
    public override void RunEnterAction()
    {
        // The enter action runs before ClearGrid3D and ClearTransientLayers.
        GetEnterAction()?.Invoke();
        AppStartup.GetMainWindow().SceneView.ClearGrid3D();
        AppStartup.GetMainWindow().SceneView.ClearTransientLayers();
    }
    /// <summary>
    /// Every subscription is keyed by GetId(). ProfileSavedEvent is always subscribed, while the
    /// two pick sources are subscribed only in looping mode.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        if (IsLooping())
        {
            MessageBus.GetInstance().Subscribe<ObjectContext>((ObjectContext t) =>
            {
                if (AppStartup.GetMainWindow().SceneView.grid3D.Count() > 0)
                {
                    if (AppStartup.GetMainWindow().SceneView.grid3D.items.First().Target != t.Style)
                    {
                        AppStartup.GetMainWindow().SceneView.ClearGrid3D();
                    }
                }
                // Object-context picks follow the same target check and count rule as
                // ProcessSliceInfo, but use t.Geometry as the position with a fixed scale of 0.5.
                SceneState.undoHistory.RunStep(new ItemSelection(new HelperTip(t.Style, t.Geometry, Vector33.One, null, null, 0.5f)), false);
                if (RepeatCount > 0)
                {
                    if (AppStartup.GetMainWindow().SceneView.grid3D.Count() == RepeatCount)
                    {
                        GetEnterAction()?.Invoke();
                        AppStartup.GetMainWindow().SceneView.ClearGrid3D();
                    }
                }
            }, GetId());
            MessageBus.GetInstance().Subscribe<ScreenRequest>(OnScreenRequest, GetId());
        }
        MessageBus.GetInstance().Subscribe<ProfileSavedEvent>(OnProfileSaved, GetId());
    }
    /// <summary>
    /// The base exit runs first and the exit action runs after it.
    /// </summary>
    public override void Exit(bool a)
    {
        base.Exit(a);
        GetExitAction()?.Invoke();
    }
}
/// <summary>
/// Draws lines in coordinates between 0 and 1 with the border fill colour: two verticals at x 0.1
/// and 0.9, a diamond through the side midpoints, four inward corner strokes and a short stem at x
/// 0.5. An unfilled rectangle is then drawn with the arguments 0, 0, 1 and 0.2.
/// </summary>
internal sealed class TestPatternLayoutBuilder : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.1f, 0.1f, 0.1f, 1f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.9f, 0.1f, 0.9f, 1f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.1f, 0.5f, 0.5f, 0.1f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.5f, 0.1f, 0.9f, 0.5f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.1f, 0.5f, 0.5f, 0.9f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.5f, 0.9f, 0.9f, 0.5f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.1f, 0.1f, 0.3f, 0.3f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.9f, 0.1f, 0.7f, 0.3f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.1f, 0.9f, 0.3f, 0.7f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.9f, 0.9f, 0.7f, 0.7f, ColorPalette.GetBorderFillColor(), 1f);
        DrawLine(0.5f, 0.9f, 0.5f, 1f, ColorPalette.GetBorderFillColor(), 1f);

        DrawRectangle(0f, 0f, 1f, 0.2f, ColorPalette.GetStrokePaint(), false, 1f);
    }
}
