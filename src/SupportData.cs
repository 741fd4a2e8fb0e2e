using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// Support editing state a model carries (RenderContext.overlay): the support items placed on it,
/// the drawable elements (links, regions), the element being edited, an optional face filter that
/// limits picking, and the support plan (the region of faces marked for support).
/// </summary>
public sealed class SupportData : IModelProvider, System.IDisposable
{
    private RenderContext owner;
    private List<IIdentifiedItem> items = new List<IIdentifiedItem>();
    private List<DrawableElement> elements = new List<DrawableElement>();
    private DrawableElement activeElement;
    private HashSet<int> filter;
    private SupportPlan plan;

    public SupportData()
    {
    }

    public SupportData(RenderContext owner)
    {
        this.owner = owner;
    }

    public RenderContext GetOwner()
    {
        return owner;
    }

    /// <summary>The support items (nodes) placed on the model.</summary>
    public List<IIdentifiedItem> GetItems()
    {
        return items;
    }

    /// <summary>Same list as GetItems.</summary>
    public List<IIdentifiedItem> GetNodes()
    {
        return items;
    }

    /// <summary>Same list as GetItems.</summary>
    public List<IIdentifiedItem> GetSupportItems()
    {
        return items;
    }

    /// <summary>The drawable elements (links, regions) of the model.</summary>
    public List<DrawableElement> GetElements()
    {
        return elements;
    }

    /// <summary>Same list as GetElements.</summary>
    public List<DrawableElement> GetLinks()
    {
        return elements;
    }

    /// <summary>Same list as GetElements.</summary>
    public List<DrawableElement> GetDrawableElements()
    {
        return elements;
    }

    public DrawableElement GetActiveElement()
    {
        return activeElement;
    }

    public void SetActiveElement(DrawableElement element)
    {
        activeElement = element;
    }

    /// <summary>Triangle ids that may be picked; null when every triangle may.</summary>
    public HashSet<int> GetFilter()
    {
        return filter;
    }

    public void SetFilter(HashSet<int> value)
    {
        filter = value;
    }

    public SupportPlan GetPlan()
    {
        return plan;
    }

    public void SetPlan(SupportPlan value)
    {
        plan = value;
    }

    /// <summary>
    /// A copy for another model: elements are cloned onto the new owner, items and the filter are
    /// copied lists, the plan is cloned.
    /// </summary>
    public SupportData CloneFor(RenderContext copy)
    {
        SupportData result = new SupportData(copy);
        result.items = new List<IIdentifiedItem>(items);
        foreach (DrawableElement element in elements)
        {
            result.elements.Add(element.CloneWithStyle(copy));
        }
        if (filter != null)
        {
            result.filter = new HashSet<int>(filter);
        }
        if (plan != null)
        {
            result.plan = (SupportPlan)plan.CloneWithStyle(copy);
        }
        return result;
    }

    /// <summary>Gives every element a new id, as after a paste.</summary>
    public void RegenerateIds()
    {
        foreach (DrawableElement element in elements)
        {
            element.SetItemId(System.Guid.NewGuid());
        }
        plan?.SetItemId(System.Guid.NewGuid());
    }

    public void Dispose()
    {
        foreach (DrawableElement element in elements)
        {
            element.Dispose();
        }
        elements.Clear();
        items.Clear();
        activeElement = null;
        plan?.Dispose();
        plan = null;
    }

    /// <summary>Values written after the count: plan flag (+ plan), filter.</summary>
    public short PropertyCount => 2;

    public void LoadModel(IValueSetter setter)
    {
        setter.AssignShort(PropertyCount);
        setter.Assign(plan != null);
        if (plan != null)
        {
            plan.LoadModel(setter);
        }
        setter.Assign(filter == null ? null : new List<int>(filter));
    }

    public void ReadModel(IValueReader reader)
    {
        reader.ReadInt16();
        if (reader.ReadBool())
        {
            plan = new SupportPlan();
            plan.ReadModel(reader);
        }
        List<int> ids = reader.ReadInts();
        filter = ids == null ? null : new HashSet<int>(ids);
    }
}
