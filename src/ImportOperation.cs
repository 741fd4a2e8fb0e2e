/*
 * Imports parsed model objects into the scene as one undoable step. Subclasses fill Objects and
 * LinkedCopies; when HasMeshData is set, they also fill MeshTriangles with one flat point array
 * per object at the same index. ProcessImports shows each object and builds or retriangulates its
 * geometry. It then fills in missing bounds, may scale the object to the machine and auto-arrange
 * it, and queues add or replace commands plus linked-copy entries into ActionQueue, which runs
 * once through the undo history. OnCompleted later derives volume, area and bounds from the same
 * point arrays. The static scale-prompt flags are shared by all instances and reset by each
 * constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using FCore.code;
using FCore.common;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using FCore.unit.commands;
using Axtra3D.Bridge.SDK;
using FLibrary.common;
using SkiaSharp;
using DialogResult = SurfaceTypeChoice;

internal abstract class ImportOperation : ContextBase {
  string filePath;
  string fileName;
  protected bool IsCancelled;
  /// <summary>
  /// Objects and MeshTriangles are read together by index, so with HasMeshData set MeshTriangles
  /// needs an entry for every object, holding three points per triangle.
  /// </summary>
  public List<ObjectGroup> Objects = new List<ObjectGroup>();
  /// <summary>
  /// Objects listed here are still queued for adding but skip the scale check and auto-arrange.
  /// </summary>
  public List<ObjectGroup> ProcessedObjects = new List<ObjectGroup>();
  public List<FLinkedCopy> LinkedCopies = new List<FLinkedCopy>();
  public bool CanPromptScale = true;
  /// <summary>
  /// Static, so a KeepAll or ScaleAll answer applies to every later object until another
  /// ImportOperation is constructed.
  /// </summary>
  public static bool ScalePromptDeclined;
  public static bool ScalePromptAccepted;
  public bool AutoArrangeEnabled = true;
  public bool HasMeshData;
  public bool ReplaceExisting;
  public bool SkipPlacement;
  public bool ResetViewOnFinish;
  public List<Vector33[]> MeshTriangles = new List<Vector33[]>();

  public Stopwatch Timer = new Stopwatch();
  /// <summary>
  /// Collects add, replace and linked-copy commands so the whole import is undone or redone as one
  /// step.
  /// </summary>
  public CompositeGroup ActionQueue = new CompositeGroup();

  public ImportOperation(MessageCallback messageCallback, LogCallback logCallback, string path) : base(messageCallback, logCallback) {
    SetFilePath(path);
    SetFileName(Path.GetFileName(path));

    // The three file-access exceptions all map to the same localized message.
    GetExceptionMessages().Add(typeof(IOException), LocalizedStrings.LocalizedText2032499160());
    GetExceptionMessages().Add(typeof(UnauthorizedAccessException), LocalizedStrings.LocalizedText2032499160());
    GetExceptionMessages().Add(typeof(DirectoryNotFoundException), LocalizedStrings.LocalizedText2032499160());

    ScalePromptDeclined = false;
    ScalePromptAccepted = false;
  }

  public ImportOperation(MessageCallback messageCallback, LogCallback logCallback) : base(messageCallback, logCallback) {
    ScalePromptDeclined = false;
    ScalePromptAccepted = false;
  }

  public string GetFilePath() {
    return filePath;
  }

  public void SetFilePath(string value) {
    filePath = value;
  }

  public string GetFileName() {
    return fileName;
  }

  public void SetFileName(string value) {
    fileName = value;
  }

  public override void OnStarting() {
    base.OnStarting();

    // Stopped at the end of ProcessImports, so it times everything from start-up through queuing.
    Timer.Start();

    GetContext()?.Invoke(LocalizedStrings.LocalizedText1813(), 0, 100, null);
  }

  public override void OnCompleted() {
    ProgressReporter.Log(100, 100, LocalizedStrings.LocalizedText025());

    if (MeshTriangles != null) {
      if (MeshTriangles.Count > 0 && HasMeshData) {
        for (var index = 0; index < MeshTriangles.Count; index++) {
          if (Objects[index].GetAllMeshes().Count != 0) {
            var mesh = Objects[index].GetAllMeshes().First();
            mesh.SignedVolumeDirty = false;
            mesh.VolumeDirty = false;
            // Named in reverse: min collects the per-component maximum and max the minimum, each
            // starting from the opposite extreme, so min - max is the size and BoundingBox2(max,
            // min) runs from the lowest to the highest corner.
            Vector33 max = new Vector33(float.MaxValue);
            Vector33 min = new Vector33(float.MinValue);
            Int32 j, triangleCount;
            float area;
            float volume = 0;
            Vector33 v1, v2, v3, p1, p2;
            Vector33 norm;
            var tr = mesh.Triangles;
            // Points come three per triangle, and tr[j] must be the mesh triangle matching point
            // triple j, since its face normal is used.
            triangleCount = MeshTriangles[index].Length / 3;
            volume = 0;
            area = 0;
            float cross = 0;
            float dot = 0;
            v1 = Vector33.One; v2 = Vector33.One; v3 = Vector33.One; norm = Vector33.One;
            p1 = Vector33.Zero; p2 = Vector33.Zero; var r = Vector33.Zero;

            for (j = 0; j < triangleCount; j++) {
              v1 = MeshTriangles[index][j * 3];
              v2 = MeshTriangles[index][(j * 3) + 1];
              v3 = MeshTriangles[index][(j * 3) + 2];
              norm = tr[j].FaceNormal;
              Vector33.PerComponentMax(ref v1, ref min, out min);
              Vector33.PerComponentMin(ref v1, ref max, out max);
              Vector33.PerComponentMax(ref v2, ref min, out min);
              Vector33.PerComponentMin(ref v2, ref max, out max);
              Vector33.PerComponentMax(ref v3, ref min, out min);
              Vector33.PerComponentMin(ref v3, ref max, out max);
              p1 = v2 - v1;
              p2 = v3 - v1;
              // cross is twice the triangle's area, and the sum of cross * dot divided by six
              // gives the signed volume. Example: v1=(0,0,1), v2=(1,0,1), v3=(0,1,1) with normal
              // (0,0,1) gives cross 1 and dot 1, so the triangle adds 1/6.
              Vector33.CrossOf(ref p1, ref p2, out r);
              cross = r.Length();
              dot = norm.X * v1.X + norm.Y * v1.Y + norm.Z * v1.Z;
              // Triangles that produce NaN are left out of both sums.
              if (!float.IsNaN(cross) && !float.IsNaN(dot)) {
                area += cross;
                volume += (cross * dot);
              }
            }

            volume /= 6;

            mesh.SetSignedVolume(volume);
            // area holds twice the summed triangle area, so area / 2 is the total triangle area.
            mesh.SetVolume(area / 2);

            Objects[index].SetOriginalSize(min - max);
            mesh.SetBounds(new BoundingBox2(max, min));
            Objects[index].SetPrimaryBounds(new BoundingBox2(max, min));
            Objects[index].SetSecondaryBounds(new BoundingBox2(max, min));

            mesh.BeginUpdate(MeshTriangles[index]);
          }
        }
      }
    }

    // Reports completion through the context callback, passing ErrorMessage.
    Context?.Invoke(false, this, ErrorMessage);
  }

  public void ProcessImports() {
    MeshModel meshdata = default;

    for (var index = 0; index < Objects.Count; index++) {
      var s = Objects[index];
      s.IsShown = true;

      foreach (var ffm in s.GetChildren()) {
        ffm.IsShown = true;
      }

      if (HasMeshData && MeshTriangles != null) {
        // An object with no points is reported and skipped entirely, so it is neither placed nor
        // queued.
        if (MeshTriangles[index].Length == 0) {
          warningMessages.Add(s.Label + " is empty.");
          continue; 
        }
        
        // Console mode applies points synchronously; otherwise they are applied asynchronously,
        // which ReplaceWithExisting waits out.
        if (AppStartup.consoleMode) {
          s.ApplyPoints(MeshTriangles[index]);
        } else {
          s.ApplyPointsAsync(MeshTriangles[index]);
        }
      } else {
        // Without point data, identifiers are regenerated against LinkedCopies, and objects with
        // alignment flr_1 are retriangulated.
        Objects[index].RegenerateIdentifiers(LinkedCopies);
        if (s.GetAlignment() == DisplayLayer.flr_1) {
          s.RebuildTriangulationAsync();
        }
      }
      
      if (s.GetPrimaryBounds() == null) {
        s.ResetDisplay();
      }
      
      // Only meshes lacking bounds are recalculated; TryScaleOnImport and PlaceObject read the
      // first mesh's bounds afterwards.
      foreach (var pda in s.GetAllMeshes()) {
        meshdata = pda;
        
        if (meshdata.GetBounds() != null) {
          continue;
        }
        
        meshdata.RecalcBounds();
      }
      
      if (ReplaceExisting) {
        ReplaceWithExisting(s);
      } else if (!SkipPlacement) {
        if (!ProcessedObjects.Contains(s)) {
          var performedScale = TryScaleOnImport(s);
          
          // Auto-arrange runs only for a single-object import that was not just scaled; other is
          // the XY footprint of every shown flr_1 object already in the scene, which the nesting
          // avoids.
          if (AutoArrangeEnabled) {
            if (Objects.Count == 1 && !performedScale) {
              var other = SceneState.stlObjects.Where(i => i.IsShown && i.GetAlignment() == DisplayLayer.flr_1).Select(i => new BoundingBox3(i.GetSecondaryBounds().GetMin().Xy(), i.GetSecondaryBounds().GetMax().Xy())).ToList();
              PlaceObject(s, SceneState.GetSettings().ImportPlacement, other);
            }
          }
        }
        
        QueueAddObject(s);
      }
    }

    // Linked copies are made visible, given fresh ids and queued after all objects.
    foreach (var lc in LinkedCopies) {
      lc.IsVisible = true;
      lc.AssignNewId();
      ActionQueue.AddChild(new LinkedCopyEntry(lc));
    }

    // Nothing runs if no command was queued, for example when every object was empty or every
    // replacement found no match.
    if (ActionQueue.HasChildren()) {
      SceneState.undoHistory.RunStep(ActionQueue, false);

      if (SceneState.GetSettings().SelectImportedObject && !ReplaceExisting && !AppStartup.consoleMode) {
        AppHost.lok.nee(Objects);
      } else {
        AppHost.log.wxd(true);
      }

      if (ResetViewOnFinish) {
        SceneOverlay.RequestRebuild();
      }
    }

    Timer.Stop();
  }

  /// <summary>
  /// Returns a comparer only for a tolerance in (0, 0.1]: missing settings, 0, negative values or
  /// 0.2 give null, while 0.01 gives a VertexComparer with that tolerance.
  /// </summary>
  public static IEqualityComparer<Vector33> CreateVertexComparer() {
    if (SceneState.GetSettings() == null) {
      return null;
    }

    if (SceneState.GetSettings().VertexIndexingTolerance <= 0) {
      return null;
    }

    if (SceneState.GetSettings().VertexIndexingTolerance > 0.1f) {
      return null;
    }

    return new VertexComparer(SceneState.GetSettings().VertexIndexingTolerance);
  }

  /// <summary>
  /// Returns true only when the object was scaled. This needs ScaleOnImport on, no console mode,
  /// and a flr_1 object whose first-mesh size exceeds the usable machine size on any axis; for
  /// example, 250×100×50 on a 200 cube exceeds on X.
  /// </summary>
  public bool TryScaleOnImport(ObjectGroup obj) {
    if (!SceneState.GetSettings().ScaleOnImport || AppStartup.consoleMode) {
      return false;
    }

    if (CanPromptScale && !ScalePromptDeclined) {
      var mex = SceneState.GetMachine().GetUsableSize();
      var max = obj.GetAllMeshes().First().GetBounds().GetSize();

      if (obj.GetAlignment() == DisplayLayer.flr_1) {
        if (max.X > mex.X || max.Y > mex.Y || max.Z > mex.Z) {
          // AutoScaleOnImport or an earlier ScaleAll answer scales without asking.
          if (SceneState.GetSettings().AutoScaleOnImport || ScalePromptAccepted) {
            obj.ScaleToFit(1.0f, true, 1, false);
            return true;
          } else {
            var dialog = new SurfaceTypeDialog(LocalizedStrings.LocalizedText147(), LocalizedStrings.LocalizedText2462() + " `" + obj.Label + "` ");
            dialog.ShowWindow();

            var r = dialog.GetSelectedType();

            // KeepAll also suppresses the prompt for later objects; any result not handled below
            // falls through to false.
            if (r == DialogResult.KeepPart || r == DialogResult.CancelScale || r == DialogResult.KeepAll) {
              if (r == DialogResult.KeepAll) {
                ScalePromptDeclined = true;
              }

              return false;
            }
            
            if (r == DialogResult.ScaleAll || r == DialogResult.ScalePart) {
              if (r == DialogResult.ScaleAll) {
                ScalePromptAccepted = true;
              }

              obj.ScaleToFit(1.0f, true, 1, false);
              return true;
            }
          }
        }
      }
    }

    return false;
  }

  /// <summary>
  /// Returns null when a group has no meshes or its first mesh has no bounds; otherwise returns the
  /// object's XY footprint as measured before moving.
  /// </summary>
  public static BoundingBox3 PlaceObject(object obj, ImportPartPlacement placement, List<BoundingBox3> others) {
    ObjectGroup fs = obj as ObjectGroup;
    Vector33 center = Vector33.Zero;
    BoundingBox2 b2 = null;

    if (fs != null) {
      if (fs.GetAllMeshes() == null) {
        return null;
      }

      if (fs.GetAllMeshes().Count < 1) {
        return null;
      }

      if (fs.GetAllMeshes().First().GetBounds() == null) {
        return null;
      }

      // Secondary bounds are preferred; otherwise the first mesh's bounds are copied and moved by
      // its render transform.
      b2 = fs.GetSecondaryBounds();
      if (b2 == null) {
        b2 = fs.GetAllMeshes().First().GetBounds().Copy();
        b2.TransformBy(fs.GetAllMeshes().First().GetRenderTransform(false));
      }
    } else {
      FLinkedCopy lc = obj as FLinkedCopy;

      if (lc != null) {
        b2 = ((BoundingBox2)lc.CreateLabel(true)).Copy();
      }
    }

    var a2 = b2.GetMin().Xy();
    var bounds = new BoundingBox3(a2, b2.GetMax().Xy());

    // The offset centres the footprint on the XY origin and puts the bottom at Z = 0; for example,
    // min (10,20,5) and max (30,40,15) give (-20,-30,-5).
    var offset = new Vector33(-bounds.Center.X, -bounds.Center.Y, -b2.GetMin().Z);

    var nestOrigin = NestOrigin.Center;

    switch (placement) {
      // Every placement other than Center and None auto-arranges; the four corner options choose
      // the nest origin, and anything else nests from the centre.
      default:
        var nobj = SceneState.GetMachine().GetNestingArea();

        if (placement == ImportPartPlacement.AutoArrangeBottomLeft) {
          nestOrigin = NestOrigin.LeftBottom;
        }

        if (placement == ImportPartPlacement.AutoArrangeBottomRight) {
          nestOrigin = NestOrigin.BottomRight;
        }

        if (placement == ImportPartPlacement.AutoArrangeTopRight) {
          nestOrigin = NestOrigin.RightTop;
        }

        if (placement == ImportPartPlacement.AutoArrangeTopLeft) {
          nestOrigin = NestOrigin.TopLeft;
        }

        NestPlacement place = new NestPlacement(bounds, others, nobj, nestOrigin, 3f);

        var newBounds = place.Nest();

        // The nest result's X and Y are added to the offset, so the part moves from its centred
        // position to the nested spot.
        center = offset + new Vector33(newBounds.X, newBounds.Y, 0);

        break;
      case FCore.code.ImportPartPlacement.Center:
      case FCore.code.ImportPartPlacement.None:
        if (placement == FCore.code.ImportPartPlacement.Center) {
          center = offset;
        } else {
          center = Vector33.Zero;
        }

        break;
    }

    // None leaves center at zero, so no move is applied; otherwise the same vector goes to each
    // mesh and to the group matrix.
    if (center.Length() > 0) {
      var fsx = obj as ObjectGroup;

      if (fsx != null) {
        foreach (var vh in fsx.GetAllMeshes()) {
          vh.ApplyScaleVector(center);
        }

        fsx.ApplyMatrix(Matrix42.CreateTranslation(center));
      } else {
        var fl = obj as FLinkedCopy;

        if (fl != null) {
          fl.Translate(center.X, center.Y, center.Z);
        }
      }
    }

    return bounds;
  }

  /// <summary>
  /// The queued command only runs when ProcessImports calls RunStep.
  /// </summary>
  public virtual void QueueAddObject(ObjectGroup obj) {
    ActionQueue.AddChild(new ModelRegistrar(obj));
  }

  public virtual void ReplaceWithExisting(ObjectGroup obj) {
    // With exactly one id in SelectedItemIds that part is replaced; otherwise the part is matched by atpq.
    var guids = AppHost.lnj.agpi;

    ObjectGroup replacer = null;

    if (guids.Count == 1) {
      replacer = SceneState.stlObjects.FirstOrDefault(i => i.Id == guids[0]);
    } else {
      replacer = SceneState.stlObjects.FirstOrDefault(i => i.Label.Equals(obj.Label));
    }

    if (replacer != null) {
      // The rename prompt can only appear in the single-selection case, since a label match
      // already has equal labels.
      if (!obj.Label.Equals(replacer.Label) && AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.LocalizedText0092() + " `" + obj.Label + "` ", LocalizedStrings.LocalizedText0082()))
      {
        replacer.Label = obj.Label;
      }

      // Polls every 100 ms until transforms or asynchronous point application on obj finish, so
      // its meshes are complete before they are used.
      while (obj.GetIsTransforming() || obj.GetIsBusy()) {
        Thread.Sleep(100);
        DebugDraw.LogMessage("InitializeFStlToMidiPlayer");
        ProgressReporter.Log(100, 100, LocalizedStrings.ResourceText166());
      }


      // When each side has exactly one mesh, the new mesh takes the replaced mesh's render
      // transform, keeping its placement.
      if (replacer.GetAllMeshes().Count == 1 && obj.GetAllMeshes().Count == 1) {
        obj.GetAllMeshes()[0].MultiplyTransform(replacer.GetAllMeshes()[0].GetRenderTransform(false));
      }

      var c = new ObjectEditCommand(replacer, obj.GetAllMeshes());

      ActionQueue.AddChild(c);
    } else {
      // With no match there is only a warning, and nothing is queued for this object.
      AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText0102() + " `" + obj.Label + "` ");
    }
  }

  /// <summary>
  /// removed lists triangle indices, and points holds three points per mesh triangle in the same
  /// order. The mesh keeps only the surviving triangles, and their points are returned. Example:
  /// with 4 triangles and removed [1], triangles 0, 2 and 3 remain with 9 points. An empty list
  /// returns points unchanged and leaves the mesh alone.
  /// </summary>
  public static Vector33[] RemoveTriangles(List<int> removed, Mesh mesh, Vector33[] points) {
    if (removed.Count == 0) {
      return points;
    }

    int i, sc;
    var baseTriangles = mesh.GetTriangles();
    var res = new Vector33[points.Length - (removed.Count * 3)];
    var nTests = new Triangle2[baseTriangles.Length - removed.Count];
    var rem = new bool[mesh.GetTriangles().Length];

    foreach (var j in removed) {
      rem[j] = true;
    }

    sc = 0;

    // sc counts kept triangles, so triangle i's three points land at slot sc in the compacted
    // arrays.
    for (i = 0; i < baseTriangles.Length; i++) {
      if (!rem[i]) {
        nTests[sc] = baseTriangles[i];

        for (int x = 0; x < 3; x++) {
          res[(sc * 3) + x] = points[(i * 3) + x];
        }

        sc = sc + 1;
      }
    }

    mesh.SetTriangles(nTests);

    return res;
  }
}
