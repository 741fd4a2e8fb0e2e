/*
 * Represents an editable scene object that owns a list of Mesh children, along with an id, name,
 * visibility, offset, print profile id and note. LoadModel and ReadModel serialize those seven
 * values in one fixed order, so the two must change together. Selection state (mask and marked
 * flag) is kept here, while the highlighting it drives is delegated to the children by mask.
 * Transforms, geometry queries, size totals and resource release each loop over the children and
 * combine or forward their results.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FObject)]
public partial class EditableObject : IModelProvider, IItemProvider
{
    #region || Private fields ||

    /// <summary>
    /// Set to a fresh Guid by the named constructor and by CloneCore. GetPrintParts stamps it on
    /// every triangle it returns.
    /// </summary>
    private System.Guid id;

    private string name;

    private bool visible = true;

    /// <summary>
    /// Left null by the parameterless constructor until SetChildren or ReadModel assigns a list.
    /// </summary>
    private List<Mesh> children;

    private Vector3 offset;

    /// <summary>
    /// Guid.Empty means no profile is assigned; GetVariables only reports a match for a non-empty
    /// id.
    /// </summary>
    private System.Guid printProfileId = System.Guid.Empty;

    private string note = string.Empty;

    #endregion
    // Class constructors

    public EditableObject()
    {
        // Unlike the named constructor, this one assigns no Id and no children list; ReadModel is
        // what fills them in.
        SetOffset(Vector3.Zero2);
        Visible = true;
    }

    public EditableObject(string name)
    {
        Id = System.Guid.NewGuid();
        Name = name;
        Visible = true;
        SetMarked(false);
        SetChildren(new List<Mesh>());
        SetOffset(Vector3.Zero2);
    }

    [NamePrefix("PartId")]
    public System.Guid Id
    {
        get
        {
            System.Guid result = id;
            return result;
        }
        set
        {
            id = value;
        }
    }

    [NamePrefix("Name")]
    public string Name
    {
        get
        {
            string result = name;
            return result;
        }
        set
        {
            name = value;
        }
    }

    [NamePrefix("Visible")]
    public bool Visible
    {
        get
        {
            bool result = visible;
            return result;
        }
        set
        {
            visible = value;
            // A ModelChangedArgs is published on every assignment, even when the value is
            // unchanged, so constructors and ReadModel also publish one.
            EventBus.Instance().Register<ModelChangedArgs>(new ModelChangedArgs());
        }
    }

    public List<Mesh> GetChildren()
    {
        List<Mesh> result = children;
        return result;
    }

    /// <summary>
    /// Stores the caller's list reference, so later changes to that list show up in this object.
    /// </summary>
    public void SetChildren(List<Mesh> list)
    {
        children = list;
    }

    public Vector3 GetOffset()
    {
        Vector3 result = offset;
        return result;
    }

    public void SetOffset(Vector3 value)
    {
        offset = value;
    }

    [NamePrefix("PartPrintProfileId")]
    public System.Guid PrintProfileId
    {
        get
        {
            System.Guid result = printProfileId;
            return result;
        }
        set
        {
            printProfileId = value;
        }
    }

    public string GetNote()
    {
        string result = note;
        return result;
    }

    public void SetNote(string value)
    {
        note = value;
    }

    /// <summary>
    /// Seven matches the seven values LoadModel writes; an override that writes more values needs a
    /// matching count.
    /// </summary>
    public virtual short PropertyCount => 7;

    public virtual void LoadModel(IValueSetter setter)
    {
        // The depth marker goes first, and ReadModel consumes it with LoadDepth before reading any
        // field in the same order.
        SerializationHelper.ApplyDepth(setter, PropertyCount);
        setter.Assign(Id);
        setter.Assign(Name);
        setter.Assign(Visible);
        setter.Assign(GetChildren());
        setter.Assign(GetOffset());
        setter.Assign(PrintProfileId);
        setter.Assign(GetNote());
    }

    /// <summary>
    /// Reads the values in the order LoadModel writes them.
    /// </summary>
    public virtual void ReadModel(IValueReader reader)
    {
        SerializationHelper.LoadDepth(reader);
        Id = reader.ReadGuid();
        Name = reader.ReadString();
        Visible = reader.ReadBool();
        // A null list read from the stream is replaced by an empty one, so loops over the children
        // don't meet null.
        SetChildren(reader.ReadList<Mesh>() ?? new List<Mesh>());
        SetOffset(reader.ReadProfileValue());
        PrintProfileId = reader.ReadGuid();
        SetNote(reader.ReadString());
    }

    /// <summary>
    /// Set by Select; cleared by Deselect once nothing is highlighted, and reset to 0 on clones.
    /// </summary>
    private uint selectionMask;

    public uint GetSelectionMask()
    {
        uint result = selectionMask;
        return result;
    }

    public void SetSelectionMask(uint mask)
    {
        selectionMask = mask;
    }

    private bool marked;

    public bool IsMarked()
    {
        bool result = marked;
        return result;
    }

    public void SetMarked(bool value)
    {
        marked = value;
    }

    public EditableObject Clone()
    {
        EditableObject result = CloneCore();
        return result;
    }

    protected virtual EditableObject CloneCore()
    {
        // MemberwiseClone copies field references, so the clone would share this children list;
        // the steps below give it a new list and a fresh Id and clear its selection state.
        EditableObject clone = (EditableObject)MemberwiseClone();
        clone.SetChildren(new List<Mesh>());
        clone.SetSelectionMask(0u);
        clone.SetMarked(false);
        clone.Id = System.Guid.NewGuid();
        foreach (Mesh child in GetChildren())
        {
            // Each child is duplicated rather than shared, so editing the clone's meshes leaves
            // this object's meshes alone.
            clone.GetChildren().Add(child.Duplicate());
        }
        return clone;
    }

    /// <summary>
    /// Sums each child's byte size; with no children the result is 0.
    /// </summary>
    public virtual long GetByteSize()
    {
        long total = 0L;
        foreach (Mesh child in GetChildren())
        {
            total += child.GetByteSize();
        }
        return total;
    }

    public virtual void Refresh()
    {
        foreach (Mesh child in GetChildren())
        {
            child.OnChanged();
        }
    }

    /// <summary>
    /// Each child gets its own new GumballFlags instance, not a shared one.
    /// </summary>
    public virtual void ResetStyles()
    {
        foreach (Mesh child in GetChildren())
        {
            child.Style = new GumballFlags(true, true, false, false);
        }
    }

    /// <summary>
    /// Returns a new list holding the same Mesh objects, so adding or removing items doesn't touch
    /// the children; a null list yields an empty one.
    /// </summary>
    public virtual List<Mesh> CopyChildren()
    {
        List<Mesh> result = null;
        if (GetChildren() != null)
        {
            result = Enumerable.ToList(GetChildren());
        }
        else
        {
            result = new List<Mesh>();
        }
        return result;
    }

    public int GetCharacterCount()
    {
        // Sums the lengths of each child's triangle arrays; a null or empty list gives 0.
        int result = GetChildren() != null && GetChildren().Count != 0 ? GetChildren().Sum((Mesh a) => a.GetTriangles().Length) : 0;
        return result;
    }

    public int GetTextLength()
    {
        // Sums the lengths of each child's vertex arrays.
        int result = GetChildren().Sum(a => a.GetVertices().Length);
        return result;
    }

    /// <summary>
    /// Mask 0 highlights every child; any other mask highlights only the children whose
    /// ContainsIndex accepts it. The object is marked even if no child matches.
    /// </summary>
    public virtual void Select(uint mask)
    {
        SetSelectionMask(mask);
        SetMarked(true);
        foreach (Mesh child in GetChildren())
        {
            if (mask == 0u)
            {
                child.Highlight();
            }
            else if (child.ContainsIndex(mask))
            {
                child.Highlight();
            }
        }
    }

    /// <summary>
    /// Mask 0 clears everything. Otherwise only matching children are unhighlighted, and the mask
    /// and mark are cleared only when no child stays highlighted.
    /// </summary>
    public virtual void Deselect(uint mask)
    {
        if (mask == 0u)
        {
            SetSelectionMask(0u);
            SetMarked(false);
            foreach (Mesh child in GetChildren())
            {
                child.Unhighlight();
            }
        }
        else
        {
            foreach (Mesh child in GetChildren())
            {
                if (child.ContainsIndex(mask))
                {
                    child.Unhighlight();
                }
            }
            if (GetChildren().Count((Mesh a) => a.IsHighlighted()) == 0)
            {
                SetSelectionMask(0u);
                SetMarked(false);
            }
        }
    }

    /// <summary>
    /// True only when a single child both contains the mask and is highlighted.
    /// </summary>
    public virtual bool IsLastMatchChecked(uint mask)
    {
        foreach (Mesh child in GetChildren())
        {
            if (child.ContainsIndex(mask) && child.IsHighlighted())
            {
                return true;
            }
        }
        return false;
    }

    public virtual bool ContainsMask(uint mask)
    {
        foreach (Mesh child in GetChildren())
        {
            if (child.ContainsIndex(mask))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Averages the children's bounds centres, using only highlighted children when any exist. For
    /// example, highlighted centres (0,0,0) and (2,4,6) give (1,2,3). No children gives
    /// Vector3.Zero2.
    /// </summary>
    public virtual Vector3 GetAverageSize()
    {
        Vector3 result;
        if (GetChildren().Where(a => a.IsHighlighted()).Count() <= 0)
        {
            result =
                Enumerable.Count(GetChildren()) <= 0
                    ? Vector3.Zero2
                    : new Vector3(
                        Enumerable.Average(GetChildren(), (Mesh a) => a.GetBoundsCenter().X),
                        Enumerable.Average(GetChildren(), (Mesh a) => a.GetBoundsCenter().Y),
                        Enumerable.Average(GetChildren(), (Mesh a) => a.GetBoundsCenter().Height)
                    );
        }
        else
        {
            IEnumerable<Mesh> highlighted = GetChildren().Where(a => a.IsHighlighted());
            result = new Vector3(
                Enumerable.Average(highlighted, (Mesh a) => a.GetBoundsCenter().X),
                Enumerable.Average(highlighted, (Mesh a) => a.GetBoundsCenter().Y),
                Enumerable.Average(highlighted, (Mesh a) => a.GetBoundsCenter().Height)
            );
        }

        return result;
    }

    /// <summary>
    /// Every child receives the same arguments with false as the last one.
    /// </summary>
    public virtual void ApplyTransform(float x, float y, float z,
        Vector3 origin)
    {
        foreach (Mesh child in GetChildren())
        {
            child.ApplyTransform(x, y, z, origin, false);
        }
    }

    public virtual void ApplyTransform(Vector3 first,
        Vector3 second, Vector3 third)
    {
        foreach (Mesh child in GetChildren())
        {
            child.ApplyTransform(first, second, third, false);
        }
    }

    /// <summary>
    /// Scales each child about origin and returns origin unchanged.
    /// </summary>
    public virtual Vector3 Transform(float x, float y, float z,
        Vector3 origin)
    {
        foreach (Mesh child in GetChildren())
        {
            child.ScaleBy(x, y, z, origin);
        }

        return origin;
    }

    public virtual void Translate(float x, float y, float z)
    {
        foreach (Mesh child in GetChildren())
        {
            child.Translate(x, y, z);
        }
    }

    public virtual void TranslateBy(Vector3 delta)
    {
        // The vector's Height is used as the third axis.
        Translate(delta.X, delta.Y, delta.Height);
    }

    /// <summary>
    /// Makes the same per-child Translate call as Translate; OffsetBy forwards here.
    /// </summary>
    public virtual void Move(float x, float y, float z)
    {
        foreach (Mesh child in GetChildren())
        {
            child.Translate(x, y, z);
        }
    }

    public virtual void Prepare()
    {
    }

    public virtual void ApplyMatrix(Matrix4 matrix, bool flag)
    {
    }

    public void ResetState()
    {
        foreach (Mesh child in GetChildren())
        {
            child.ResetTransforms();
        }
    }

    /// <summary>
    /// True only when every child reports IsMirrored; an object with no children returns true.
    /// </summary>
    public virtual bool AllLaidOut()
    {
        foreach (Mesh child in GetChildren())
        {
            if (!child.IsMirrored())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Collects each child's faces in gray, passing this object's Id. After each child, every
    /// triangle gathered so far is stamped with Id, so all returned triangles end up carrying it.
    /// </summary>
    public List<Triangle> GetPrintParts(int layer, float height, bool flag, List<List<IndexPair>> pairs)
    {
        List<Triangle> list = new List<Triangle>();
        foreach (Mesh child in GetChildren())
        {
            List<Triangle> list2 = child.CollectFaces(layer, SKColors.Gray, Id, height, flag, pairs);
            list.AddRange(list2);

            foreach (Triangle item in list)
            {
                item.SetUniqueId(Id);
            }
        }

        return list;
    }

    /// <summary>
    /// Uses the first child that contains the mask and returns the centroid of the triangle that
    /// GetVertexIndex picks. When transformed, the centroid goes through TransformPoint. With no
    /// match the result is default(Vector3).
    /// </summary>
    public virtual Vector3 FindChildByMask(uint mask, bool transformed)
    {
        foreach (Mesh child in GetChildren())
        {
            if (!child.ContainsIndex(mask))
            {
                continue;
            }

            int index = child.GetVertexIndex(mask);
            if (!transformed)
            {
                return child.GetTriangleCentroid(index);
            }

            return child.TransformPoint(child.GetTriangleCentroid(index));
        }

        return default(Vector3);
    }

    /// <summary>
    /// Works like FindChildByMask but returns the triangle normal, which goes through
    /// TransformVertex rather than TransformPoint when transformed.
    /// </summary>
    public virtual Vector3 FindChildByMaskFit(uint mask, bool transformed)
    {
        foreach (Mesh child in GetChildren())
        {
            if (!child.ContainsIndex(mask))
            {
                continue;
            }

            int index = child.GetVertexIndex(mask);
            if (!transformed)
            {
                return child.GetTriangleNormal(index);
            }

            return child.TransformVertex(child.GetTriangleNormal(index));
        }

        return default(Vector3);
    }

    /// <summary>
    /// Takes the first matching child's transformed centroid and transformed normal, passes them
    /// with the ray to GeometryMath.IntersectLines, and returns that result.
    /// </summary>
    public virtual Vector3 GetChildRect(uint mask, Ray ray)
    {
        foreach (Mesh child in GetChildren())
        {
            if (!child.ContainsIndex(mask))
            {
                continue;
            }

            int index = child.GetVertexIndex(mask);
            Vector3 point =
                child.TransformPoint(child.GetTriangleCentroid(index));
            Vector3 normal =
                child.TransformVertex(child.GetTriangleNormal(index));
            Vector3 intersection =
                GeometryMath.IntersectLines(ray, normal, point);
            return intersection;
        }

        return default(Vector3);
    }

    public virtual void Render()
    {
        foreach (Mesh child in GetChildren())
        {
            // Each child renders with a null slice header and a null second argument.
            child.Render(default(SliceHeader?), null);
        }
    }

    // Steps with no body of their own here; RenderContext and its items fill them in.
    public virtual void FinalizePaths()
    {
    }

    // The pick pass's step (RenderContext.UpdateRenderState, from AppSettings.RefreshModelBounds): the item's pick draw.
    public virtual void UpdateRenderState()
    {
        // Runs ReleaseResources, which calls RenderPicks on every child.
        ReleaseResources();
    }

    public virtual void DisposeResources()
    {
    }

    public virtual void ReleaseAll()
    {
    }

    // The names callers use for these steps in other code versions.
    public void OffsetBy(float x, float y, float z) => Move(x, y, z);

    public Vector3 ScaleAroundPoint(float x, float y, float z, Vector3 origin) => Transform(x, y, z, origin);

    /// <summary>
    /// Returns GetTotalWidth, the summed child volumes.
    /// </summary>
    public float GetTotalSize() => GetTotalWidth();

    public virtual void ReleaseResources()
    {
        foreach (Mesh child in GetChildren())
        {
            child.RenderPicks();
        }
    }

    /// <summary>
    /// On the UI thread each child is suspended; on any other thread it is handed to
    /// ScaleCache.AddEntryLocked instead.
    /// </summary>
    public virtual void DisposeUnusedChildren()
    {
        foreach (Mesh child in GetChildren())
        {
            if (AppHost.IsUiThread())
            {
                child.Suspend();
                continue;
            }

            ScaleCache.AddEntryLocked(child);
        }
    }

    /// <summary>
    /// Every child goes to ScaleCache before the list is cleared. Clearing inside the foreach would
    /// throw, because the list would change while it is being enumerated.
    /// </summary>
    public virtual void ClearChildren()
    {
        foreach (Mesh child in GetChildren())
        {
            ScaleCache.AddEntryLocked(child);
        }

        GetChildren().Clear();
    }

    /// <summary>
    /// ComputeVolume runs before each GetVolume read, so the summed volume reflects each child's
    /// current state.
    /// </summary>
    public virtual float GetTotalWidth()
    {
        float total = 0f;
        foreach (Mesh child in GetChildren())
        {
            child.ComputeVolume();
            total += child.GetVolume();
        }

        return total;
    }

    /// <summary>
    /// Same pattern as GetTotalWidth, but summing areas after ComputeArea.
    /// </summary>
    public virtual float GetTotalHeight()
    {
        float total = 0f;
        foreach (Mesh child in GetChildren())
        {
            child.ComputeArea();
            total += child.GetArea();
        }

        return total;
    }

    /// <summary>
    /// Builds ten items from the first child's active transform: translation, scale and Euler
    /// rotation (three each), then an integer profile flag. With no children the values come from
    /// Matrix4.None2.
    /// </summary>
    public virtual List<ListElement> GetVariables()
    {
        Vector3 scale = default;
        Matrix4 matrix = Matrix4.None2;
        if (GetChildren() != null && GetChildren().Count > 0)
        {
            matrix = Enumerable.First(GetChildren()).GetActiveTransform(false);
        }

        Vector3 translation =
            matrix.GetTranslation();
        List<ListElement> list = new List<ListElement>();
        list.Add(new FloatItem(ResourceStrings.GetString(1582396833), translation.X));
        list.Add(new FloatItem(ResourceStrings.GetString(1582397006), translation.Y));
        list.Add(new FloatItem(ResourceStrings.GetString(1582397047), translation.Height));
        scale = matrix.GetScale();
        list.Add(new FloatItem(ResourceStrings.GetString(1582396956), scale.X));
        list.Add(new FloatItem(ResourceStrings.GetString(1582396943), scale.Y));
        list.Add(new FloatItem(ResourceStrings.GetString(1582396990), scale.Height));
        Vector3 rotation =
            matrix.GetRotation(true).ToEuler();
        list.Add(new FloatItem(ResourceStrings.GetString(1582396969), rotation.X));
        list.Add(new FloatItem(ResourceStrings.GetString(1582397136), rotation.Y));
        list.Add(new FloatItem(ResourceStrings.GetString(1582397179), rotation.Height));
        int num = 0;
        // The flag is 1 only when a pending profile exists, this object has a non-empty profile
        // id, and the two ids are equal; otherwise it stays 0.
        if (AppSettings.PendingPrintProfile != null && !PrintProfileId.Equals(System.Guid.Empty) && PrintProfileId.Equals(AppSettings.PendingPrintProfile.PId))
        {
            num = 1;
        }

        list.Add(new IntegerItem(ResourceStrings.GetString(1582397154), num));
        return list;
    }

    /// <summary>
    /// Returns a new empty list on each call.
    /// </summary>
    public static List<ListElement> CreateEmptyList()
    {
        return new List<ListElement>();
    }
}
