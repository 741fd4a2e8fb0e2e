/*
 * Builds per-layer slice groups from outline chunks and drives them through later processing
 * stages before writing them out. BuildGroups pairs each outer chunk with the holes that belong to
 * it, creating the group list every other method iterates over. FinishAll, Relink, RefreshAll,
 * CloseDepth and the append methods each forward one stage to every group. WriteGroups emits each
 * group once, using the group's bottom-layer flag to mark groups already written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FCore.fobject;
using FCore.objects;

internal sealed class LayoutBuilder
{
  private List<Chunk> _chunks;
  private double _height;
  private double _spacing;
  private List<float> _primaryValues;
  private List<float> _alternateValues;
  private float _width;
  /// <summary>
  /// Stays null until BuildGroups runs, so the other group methods need BuildGroups to have been
  /// called first.
  /// </summary>
  private List<LayerSlice> _groups;
  private int _layerIndex;
  private bool _isComplete;
  private StringBuilder _output;
  public LayoutBuilder(
    List<Chunk> chunks,
    double height,
    double spacing,
    List<float> primaryValues,
    List<float> alternateValues,
    float width,
    int layerIndex)
  {
    this.SetHeight(height);
    this.SetSpacing(spacing);
    this.SetWidth(width);
    this.SetPrimaryValues(primaryValues);
    this.SetAlternateValues(alternateValues);
    this.SetLayerIndex(layerIndex);
    this.SetChunks(chunks);
    this.SetOutput(new StringBuilder());
  }

  private List<Chunk> GetChunks() => this._chunks;

  private void SetChunks(List<Chunk> value)
  {
    this._chunks = value;
  }

  private double GetHeight() => this._height;

  private void SetHeight(double value) => this._height = value;

  public double GetSpacing() => this._spacing;

  public void SetSpacing(double value) => this._spacing = value;

  private List<float> GetPrimaryValues() => this._primaryValues;

  private void SetPrimaryValues(List<float> value) => this._primaryValues = value;

  private List<float> GetAlternateValues() => this._alternateValues;

  private void SetAlternateValues(List<float> value) => this._alternateValues = value;

  private float GetWidth() => this._width;

  private void SetWidth(float value) => this._width = value;

  public List<LayerSlice> GetGroups() => this._groups;

  public void SetGroups(List<LayerSlice> value)
  {
    this._groups = value;
  }

  private int GetLayerIndex() => this._layerIndex;

  private void SetLayerIndex(int value) => this._layerIndex = value;

  public bool GetIsComplete() => this._isComplete;

  public void SetIsComplete(bool value)
  {
    this._isComplete = value;
  }

  public StringBuilder GetOutput() => this._output;

  public void SetOutput(StringBuilder value)
  {
    this._output = value;
  }

  public void BuildGroups()
  {
    List<List<DoublePoint>> outlines = new List<List<DoublePoint>>();
    List<List<DoublePoint>> holes = new List<List<DoublePoint>>();
    foreach (Chunk chunk in this.GetChunks())
    {
      if (chunk.IsOuter())
      {
        outlines.Add(chunk.Points);
        continue;
      }
      holes.Add(chunk.Points);
    }
    this.SetGroups(new List<LayerSlice>());
    // Groups are created in ObjectId order, which fixes the order of the group list for every
    // later stage.
    foreach (Chunk chunk in this.GetChunks().Where(c => c.IsOuter()).OrderBy(c => c.ObjectId))
    {
      List<DoublePoint> outline = chunk.Points;
      LayerSlice group = new LayerSlice(outline, chunk.UsesAlternate ? this.GetAlternateValues() : this.GetPrimaryValues(), this.GetWidth(), (float) this.GetHeight(), this.GetLayerIndex(), chunk.ObjectId, chunk.UsesAlternate);
      foreach (List<DoublePoint> hole in holes)
      {
        // Each hole is tested through its first point only, so every hole chunk must have at least
        // one point.
        if (GeometryHelpers2.ClassifyPointInPolygon(outline, hole[0]) == 'i')
        {
          bool flag = false;
          foreach (List<DoublePoint> other in outlines)
          {
            // A hole is skipped here when another outline lying inside this one also contains it,
            // so it goes to the innermost enclosing outline; with outline A holding island B
            // holding hole H, A skips H because B encloses it, while B keeps H because A does not
            // lie inside B.
            if (other != outline && GeometryHelpers2.ClassifyPointInPolygon(other, hole[0]) == 'i' && GeometryHelpers2.ClassifyPointInPolygon(outline, other[0]) == 'i')
            {
              flag = true;
              break;
            }
          }
          if (!flag)
            group.Holes().Add(hole);
        }
      }
      this.GetGroups().Add(group);
    }
  }

  public void FinishAll()
  {
    foreach (LayerSlice group in this.GetGroups())
      group.BuildShells();
  }

  public void Relink(LayoutBuilder below, LayoutBuilder above)
  {
    foreach (LayerSlice group in this.GetGroups())
      group.ComputeSkins(below, above);
  }

  public void AppendLeftover()
  {
    foreach (LayerSlice group in this.GetGroups())
    {
      // Index Offsets().Count - 1 selects the shell band of the last offset; its polygons are
      // appended to the skin regions only when that band is non-empty.
      if (group.ShellBands()[group.Offsets().Count - 1].Count <= 0)
        continue;
      group.SkinRegions().AddRange((IEnumerable<List<DoublePoint>>) group.ShellBands()[group.Offsets().Count - 1]);
    }
  }

  public void AppendTrailing()
  {
    foreach (LayerSlice group in this.GetGroups())
    {
      // Reads the same last-offset shell band as AppendLeftover and adds its polygons to the skin
      // regions when it holds any.
      if (group.ShellBands()[group.Offsets().Count - 1].Count <= 0)
        continue;
      group.SkinRegions().AddRange((IEnumerable<List<DoublePoint>>) group.ShellBands()[group.Offsets().Count - 1]);
    }
  }

  public void RefreshAll()
  {
    foreach (LayerSlice group in this.GetGroups())
      group.ComputeSolidRegions();
  }

  public void CloseDepth(int depth)
  {
    foreach (LayerSlice group in this.GetGroups())
    {
      // Infill paths are skipped only when layerIndex + 1 equals depth, for example layer 9 with
      // depth 10; skin paths are built for every group regardless.
      if (this.GetLayerIndex() + 1 != depth)
        group.BuildInfillPaths();
      group.BuildSkinPaths();
    }
    this.SetIsComplete(true);
  }

  private void WriteObjectHeader(StreamWriter writer, Guid objectId)
  {
    // The name stays empty if neither collection has the id; a match among linked copies overrides
    // a match among the object groups.
    string name = string.Empty;
    ObjectGroup stl = SceneState.stlObjects.FirstOrDefault(s => s.Id.Equals(objectId));
    if (stl != null)
      name = stl.Name;
    FLinkedCopy fLinkedCopy = SceneState.linkedCopies.FirstOrDefault(c => c.Id.Equals(objectId));
    if (fLinkedCopy != null)
      name = fLinkedCopy.Name;
    writer.WriteLine(EncodedStringTable.LookupString(-2032617012) + objectId.ToString() + EncodedStringTable.LookupString(-2032513257) + name);
  }

  public void WriteGroups(StreamWriter writer)
  {
    List<LayerSlice> groups = this.GetGroups();
    // GroupBy consumes the whole filtered sequence before yielding the first grouping, so marking
    // groups as written inside the loop does not change which groups are grouped.
    IEnumerable<LayerSlice> pending = groups.Where(g => !g.IsBottomLayer());
    foreach (IGrouping<Guid, LayerSlice> grouping in pending.GroupBy(g => g.SliceId()))
    {
      this.WriteObjectHeader(writer, grouping.Key);
      foreach (LayerSlice group in grouping)
      {
        if (group.IsDraft())
          writer.WriteLine(EncodedStringTable.LookupString(-2032617024));
        else
          writer.WriteLine(EncodedStringTable.LookupString(-2032617005));
        group.WriteLayer(writer);
        // The bottom-layer flag doubles as the written marker, so a group is not emitted again by
        // the loop below.
        group.SetBottomLayer(true);
      }
    }
    // Any group still unwritten is emitted in SliceId order without a header; each pass marks one
    // group, so the loop ends once the count reaches zero.
    while (this.GetGroups().Count(g => !g.IsBottomLayer()) > 0)
    {
      LayerSlice group = null;
      group = this.GetGroups().Where(g => !g.IsBottomLayer()).OrderBy(g => g.SliceId()).ToList()[0];
      if (group != null)
      {
        group.WriteLayer(writer);
        group.SetBottomLayer(true);
      }
    }
  }

  public void FlushAll()
  {
    foreach (LayerSlice group in this.GetGroups())
      group.DrawDebug();
  }
}
