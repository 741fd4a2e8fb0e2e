/*
 * Defines two commands and a sprue-bar object. PixelAlignCommand turns the pixel grid on when it
 * changes and opens a PixelAlignPage. Its Execute checks the arguments into PixelAlignOptions and
 * shifts every listed model and linked copy by a snap delta. JobExportCommand takes the first
 * loaded DataOptions and gets a destination from a save session or a folder dialog, depending on
 * its type and zip flag. It then creates the output folder and hands the work to a
 * VerifyConnectionTask attached to a PageEditor. SprueBar builds a beam structure from point and
 * direction lists and keeps its node diameters in step with its settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.objects;

[ImageAttribute(SettingsPage.Move, "With this command the selected parts will be automatically aligned to the nearest pixel. You can select a point on the boundingbox and a multiple of pixels you want to align the part to. ", 0)]
internal sealed class PixelAlignCommand : 
  CommandBase
{
  public PixelAlignCommand() : base(ResourceStrings.GetString(1582489794))
  {
    this.SetLabel(ResourceStrings.GetString(1582529145));
    this.SetTooltip(ResourceStrings.GetString(1582542805));
    this.DefaultSize = 1118;
    this.SetItemType(typeof (CheckerboardSample));
    this.SetCategory(ResourceStrings2.mey());
  }

  public override string Code() => ResourceStrings2.kpa();

  public override string GetDescriptionText() => ResourceStrings2.kpb();

  protected override void OnChanged(EventArgs a)
  {
    base.OnChanged(a);
    // The grid command is clicked only while ShowPixelGrid is false; when the grid is already
    // shown, nothing is clicked.
    if (!AppSettings.GetSettings().ShowPixelGrid)
      CommandRegistry.PixelGrid.PerformClick();
    // If the host's peh check for PixelAlignPage is false, no page is added; otherwise the page
    // and AddEntry both receive the same scene node from the locator.
    if (!AppHost.ajpy().peh<PixelAlignPage>())
      return;
    ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582529145), false);
    this.AddEntry(new PixelAlignPage(node), node);
  }

  /// <summary>
  /// Each model and linked copy is moved on its own. The anchor on its bounds chosen by
  /// BoundingBoxPoint goes to GetSnapDelta together with PixelMultiple, and the returned offset
  /// goes to MoveByOffset. The method returns Success once both loops finish.
  /// </summary>
  public CommandResult AlignObjects(PixelAlignOptions options)
  {
    // IsSliceEnabled stays true for the whole batch of moves and is reset before the single
    // RunWorkflowUpdate call, so this method triggers that update once, after all the moves.
    AppSettings.IsSliceEnabled = true;
    foreach (RenderContext model in options.StlObjects)
    {
      // Models take their bounds from GetPrimaryBox, while linked copies below use
      // GetBoundingShape(false).
      Vector3 offset = AlignFacesCommand.GetSnapDelta(model.GetPrimaryBox().GetSideAnchor(options.BoundingBoxPoint), new int?(options.PixelMultiple));
      AlignFacesCommand.MoveByOffset(model, offset, false);
    }
    foreach (FLinkedCopy copy in options.LinkedCopies)
    {
      Vector3 offset = AlignFacesCommand.GetSnapDelta(copy.GetBoundingShape(false).GetSideAnchor(options.BoundingBoxPoint), new int?(options.PixelMultiple));
      AlignFacesCommand.MoveByOffset(copy, offset, false);
    }
    AppSettings.IsSliceEnabled = false;
    AppSettings.RunWorkflowUpdate(false);
    return CommandResult.Success;
  }

  /// <summary>
  /// A fresh options object is filled by CheckArguments; if it rejects the arguments,
  /// InvalidArguments is returned before any setting or object is touched.
  /// </summary>
  public override CommandResult Execute(params string[] a)
  {
    PixelAlignOptions options = new PixelAlignOptions();
    if (!options.CheckArguments(a))
      return CommandResult.InvalidArguments;
    return this.AlignObjects(options);
  }
}

[ImageAttribute(SettingsPage.Job, "Export a previously sliced print job to a new file. This features gives you the ability to edit\r\npredefined features of a slice job file. It depends on the file format used what is editable.", 0)]
internal sealed class JobExportCommand : CommandBase
{
  public JobExportCommand()
    : base(ResourceStrings.GetString(1582374282))
  {
    this.SetLabel(ResourceStrings.GetString(1582532042));
    this.SetTooltip(ResourceStrings.GetString(1582532042));
    this.SetItemType(typeof (StarburstLayer));
    // With no default export labels, the command starts with IsExpanded(false), and OnChanged
    // later returns early for file formats.
    if (ThemeConfig.DefaultLabels.Count == 0)
      this.IsExpanded(false);
    this.SetCategory(ResourceStrings2.lea());
  }

  public override string Code() => ResourceStrings2.lep();

  public override string GetDescriptionText() => ResourceStrings2.lep();

  protected override void OnChanged(EventArgs a)
  {
    base.OnChanged(a);
    // Only the first support object whose IsLoadedFlag is true is exported; if there is none, an
    // error is logged and nothing else happens.
    DataOptions selected = AppSettings.SupportObjects.FirstOrDefault<DataOptions>(options => options.IsLoadedFlag());
    if (selected == null)
    {
      AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mcd(), ResourceStrings2.mqs());
    }
    else
    {
      // A destination is chosen in one of three ways. A FileFormatBase filters the labels by its
      // extension with the resource string removed. A zipped object filters by its ZipExtension.
      // Anything else asks for a folder and clears ZipExtension.
      if ((object) selected is FileFormatBase format)
      {
        if (ThemeConfig.DefaultLabels.Count == 0)
          return;
        IDocumentSession session = AppHost.Locator.__n1eaf165c4ac090f711ff2060();
        try
        {
          session.SaveRecords(ThemeConfig.DefaultLabels.Where<ExportFileName>(name => name.GetBaseName() == format.FileExtension.Replace(ResourceStrings.GetString(1582499358), string.Empty)).ToList<ExportFileName>(), false);
          // If the session is not open after saving, the method returns without changing Path or
          // exporting; the finally block still disposes the session.
          if (!session.IsOpen())
            return;
          selected.Path = session.Path();
        }
        finally
        {
          session?.Dispose();
        }
      }
      else if (selected.Zipped)
      {
        IDocumentSession session = AppHost.Locator.__n1eaf165c4ac090f711ff2060();
        try
        {
          session.SaveRecords(ThemeConfig.DefaultLabels.Where<ExportFileName>(name => name.GetBaseName() == selected.ZipExtension).ToList<ExportFileName>(), false);
          if (!session.IsOpen())
            return;
          // The separator plus ZipExtension is cut out of the chosen path; for example, with
          // ZipExtension "zip", name + separator + "zip" becomes name.
          selected.Path = session.Path().Replace(ResourceStrings.GetString(1582499358) + selected.ZipExtension, string.Empty);
        }
        finally
        {
          session?.Dispose();
        }
      }
      else
      {
        Compositor dialog = AppHost.Locator.__n96b7f4fee0d805829dea732a();
        try
        {
          if (!dialog.__na237b08343d77cf55d1a1ba0())
            return;
          selected.Path = dialog.GetPickedFolder();
          selected.ZipExtension = string.Empty;
        }
        finally
        {
          dialog?.Dispose();
        }
      }
      // Export goes on only if the output folder could be created.
      if (!selected.CreateOutputFolder())
        return;
      PageEditor editor = new PageEditor(AppHost.Locator.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582374323), true), ResourceStrings2.lep());
      // The task's clear and write callbacks point back to the editor, which is disposed straight
      // after Attach returns.
      IComputeJob job = new VerifyConnectionTask(new NotifyHandler(editor.ScheduleClear), new LogCallback(editor.QueueTextWrite), selected);
      editor.Attach(job);
      editor.Dispose();
    }
  }
}

/// <summary>
/// Serialization skips the base members during a symmetry check but always applies or captures
/// depth.
/// </summary>
[CriticalFeatureAttribute(FCore.io.FTypes.FSprueBar)]
internal sealed class SprueBar : Bendable, IModelProvider
{
  public SprueBar()
  {
  }

  /// <summary>A sprue bar of the model; it keeps its own copy of the settings. BuildSegments gives it its beams.</summary>
  public SprueBar(RenderContext model, FSprueBarSettings settings)
    : base(model, settings.Clone(), ResourceStrings2.mya(), true)
  {
  }

  public void LoadModel(IValueSetter a)
  {
    // base.LoadModel is skipped while IsSymmetryCheck is set; ApplyDepth still runs, with
    // PropertyCount, which is 0.
    if (!SerializationHelper.IsSymmetryCheck)
      base.LoadModel(a);
    SerializationHelper.ApplyDepth(a, this.PropertyCount);
  }

  public void ReadModel(IValueReader a)
  {
    // Follows the same rule as LoadModel: base.ReadModel is skipped during a symmetry check, and
    // CaptureDepth runs either way.
    if (!SerializationHelper.IsSymmetryCheck)
      base.ReadModel(a);
    SerializationHelper.CaptureDepth(a);
  }

  public short PropertyCount => 0;

  public SprueBar Clone2() => (SprueBar) this.CloneCore();

  /// <summary>
  /// After the base clone, the copy's settings are replaced with the result of
  /// GetSettings().CreateInstance().
  /// </summary>
  protected override EditableObject CloneCore()
  {
    SprueBar clone = (SprueBar) base.CloneCore();
    clone.SetSettings(this.GetSettings().CreateInstance());
    return clone;
  }

  /// <summary>
  /// Rebuilds all nodes and segments from scratch. Each entry of a gets an object node. Y is the
  /// first point pushed DistanceJunction along d's first entry, and p2 is the last point pushed
  /// along d's last entry. Both lists must be non-empty, and only the first and last entries of d
  /// are read.
  /// </summary>
  public void BuildSegments(List<Vector3> a, List<Vector3> d)
  {
    this.ResetCollections();
    int index1;
    FSprueBarSettings settings = (FSprueBarSettings) this.GetSettings();
    Vector3 Y = a.First<Vector3>() + d.First<Vector3>() * settings.DistanceJunction;
    Vector3 p2 = a.Last<Vector3>() + d.Last<Vector3>() * settings.DistanceJunction;
    List<BeamNode> junctionNodes = new List<BeamNode>();
    List<BeamNode> objectNodes = new List<BeamNode>();
    for (index1 = 0; index1 < a.Count; ++index1)
    {
      // The junction node is placed at the object point's closest point on the line from Y to p2;
      // for example, with Y=(0,0,0), p2=(10,0,0) and a point (4,3,0), it lands at (4,0,0).
      Vector3 point = GeometryMath.ClosestPointOnSegment(Y, p2, a[index1]);
      // The first and last junction nodes take Y and p2 directly instead of their projections.
      if (index1 == 0)
        point = Y;
      if (index1 == a.Count - 1)
        point = p2;
      junctionNodes.Add(new BeamNode(this.GetModel(), SegmentKind.Junction, point, settings.DiameterJunction, 0.0f, AnchorKind.None, 1f));
      objectNodes.Add(new BeamNode(this.GetModel(), SegmentKind.Object, a[index1], settings.DiameterObject, 0.0f, AnchorKind.None, 1f));
    }
    // Each object node links to its junction node, and consecutive junction nodes are chained,
    // which gives a.Count object links and a.Count-1 junction links.
    for (int index2 = 0; index2 < a.Count; ++index2)
    {
      this.AddSegment(new Connection(LinkKind.Object, objectNodes[index2], junctionNodes[index2], -1f, LinkMode.Auto));
      if (index2 < a.Count - 1)
        this.AddSegment(new Connection(LinkKind.Junction, junctionNodes[index2], junctionNodes[index2 + 1], -1f, LinkMode.Auto));
    }
    // The end node lies past Y, on the side away from p2, at distance Length; for example,
    // Y=(0,0,0), p2=(10,0,0) and Length 5 give (-5,0,0).
    Vector3 point1 = Y + (Y - p2).Normalized() * settings.Length;
    BeamNode endNode = new BeamNode(this.GetModel(), SegmentKind.Middle, point1, settings.DiameterEnd, 0.0f, AnchorKind.None, 1f);
    // This middle link is the only one with an explicit diameter and Manual mode; it joins the
    // first junction node to the end node.
    this.AddSegment(new Connection(LinkKind.Middle, junctionNodes[0], endNode, settings.DiameterMiddle, LinkMode.Manual));
  }

  /// <summary>
  /// Applies new diameters to the existing nodes and middle link without rebuilding them, so
  /// BuildSegments must already have created the middle link and node.
  /// </summary>
  public override void OnSettingsChanged(FAttachedObjectSettings a)
  {
    FSprueBarSettings settings = (FSprueBarSettings) a;
    this.SetSettings(settings);
    foreach (BeamNode node in this.Nodes().Where<BeamNode>(n => n.GetKind() == SegmentKind.Object))
      node.ChangeDiameter(settings.DiameterObject, true);
    foreach (BeamNode node in this.Nodes().Where<BeamNode>(n => n.GetKind() == SegmentKind.Junction))
      node.ChangeDiameter(settings.DiameterJunction, false);
    this.Segments().Where<Connection>(s => s.GetOwner() == LinkKind.Middle).FirstOrDefault<Connection>().UpdateArc(settings.DiameterMiddle);
    this.Nodes().Where<BeamNode>(n => n.GetKind() == SegmentKind.Middle).FirstOrDefault<BeamNode>().ChangeDiameter(settings.DiameterEnd, false);
  }
}
