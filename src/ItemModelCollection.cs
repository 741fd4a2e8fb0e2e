using FCore.base1;
using FCore.objects;
using SkiaSharp;
using System.Collections.Generic;
using System.Linq;

sealed class ItemModelCollection
{
    public List<ItemModel> models = new();

    public List<ItemModel> Items => models;

    public int GetCount()
    {
        return models.Count;
    }

    public ItemModel FindByKey(uint id)
    {
        // The first model with a matching Id wins; the result is null when none matches.
        return models.Where(b => b.Id == id).FirstOrDefault();
    }

    public void Add(ItemModel model)
    {
        models.Add(model);
    }

    public void Add(List<ItemModel> models)
    {
        // AddRange throws ArgumentNullException on a null list.
        this.models.AddRange(models);
    }

    public void Remove(ItemModel model)
    {
        models.Remove(model);
    }

    // The names the view's callers use on its picked points (AppHost.ajpy().pdd.ReferenceGrid).
    public List<ItemModel> alvs => models;
    public int alvt() => GetCount();
    public int PointCount() => GetCount();
    public ItemModel FindById(uint id) => FindByKey(id);
    // GetCount and DrawAll under the names the pick-buffer refresh and the internal tree support use on the view's SupportPoints (DrawAll draws by id, not by colour).
    public int Count() => GetCount();
    internal void Render(Matrix4 matrix, Vector4 color, int border) => DrawAll(matrix, SKColors.Gray, border);
    // alvs and alvt under the names the tree support tool's live help reads the picked points by.
    public List<ItemModel> mscene3dtags => models;
    public int mscene3dtag_count() => GetCount();
    public void alvv(ItemModel model) => Add(model);
    public void alvw(ItemModel model) => Remove(model);

    public void Clear()
    {
        models.Clear();
    }

    public void Compact()
    {
    }

    internal void DrawAll(Matrix4 matrix, SKColor color, int border)
    {
        foreach (var i in models)
        {
            // Every model is re-created and redrawn through the main form's renderer, one call per
            // model.
            AppHost.GetMainForm().Renderer.ReCreateModelAndDraw(i.StartKind, i.Id, i.GetRatio(), false);
        }
    }
}
