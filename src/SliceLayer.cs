/*
 * Removes one array of 2D points from a model's slice data and can put it back. The array is found
 * in the layer lists of the model's first mesh, which is cast to CurveGroup; the stored thickness
 * is the key of the layer it is restored to. Apply, Start and Pause remove it, while Stop adds it
 * back, and every change recomputes the bounds and calls Finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SliceLayer : BindingBase, IControlHandle
{
    private RenderContext renderObject;

    private float thickness;

    private Vector2[] faces;

    public SliceLayer(RenderContext renderObject, float thickness, Vector2[] faces)
    {
        this.SetObject(renderObject);
        this.SetThickness(thickness);
        this.SetFaces(faces);
    }

    public RenderContext GetObject()
    {
        return this.renderObject;
    }

    public void SetObject(RenderContext value)
    {
        this.renderObject = value;
    }

    public float GetThickness()
    {
        return this.thickness;
    }

    public void SetThickness(float value)
    {
        this.thickness = value;
    }

    public Vector2[] GetFaces()
    {
        return this.faces;
    }

    public void SetFaces(Vector2[] value)
    {
        this.faces = value;
    }

    public void Apply()
    {
        // Arrays are matched by reference, so only this exact array is removed, once from each
        // layer list that holds it.
        CurveGroup curveGroup = (CurveGroup)this.GetObject().GetMeshList().First<Mesh>();
        foreach (KeyValuePair<float, List<Vector2[]>> keyValuePair in curveGroup.GetLayers())
        {
            if (keyValuePair.Value.Contains(this.GetFaces()))
            {
                keyValuePair.Value.Remove(this.GetFaces());
            }
        }
        curveGroup.ComputeBounds();
        curveGroup.Finish();
    }

    public void Stop()
    {
        CurveGroup curveGroup = (CurveGroup)this.GetObject().GetMeshList().First<Mesh>();
        SortedDictionary<float, List<Vector2[]>> dictionary = curveGroup.GetLayers();
        // The thickness must equal an existing layer key exactly, or the dictionary lookup throws.
        List<Vector2[]> list = dictionary[this.GetThickness()];
        list.Add(this.GetFaces());
        curveGroup.ComputeBounds();
        curveGroup.Finish();
    }

    /// <summary>
    /// Pausing does the same removal as Apply, so the faces stay out until Stop.
    /// </summary>
    public void Pause()
    {
        this.Apply();
    }

    public string GetTitle()
    {
        return ResourceStrings.GetString(1582525428) + this.GetObject().ModelName;
    }

    public void Start() => Apply();
    public string? Title() => GetTitle();
}
