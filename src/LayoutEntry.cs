/*
 * Holds one saved design-state entry: an id, four edge values, a scale, a rotation, a list of
 * points and a label. Each is read and written through a plain getter and setter pair, with no
 * checks or derived values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// 保存GUI设计状态
/// </summary>
internal sealed class LayoutEntry
{
    private Guid _id;
    /// <summary>
    /// The four edges are independent fields; nothing keeps left below right or top below bottom.
    /// </summary>
    private float _left;
    private float _top;
    private float _right;
    private float _bottom;
    private float _scale;
    private float _rotation;
    /// <summary>
    /// Stays null until SetItems is called; SetItems stores the caller's list itself, so later
    /// edits to that list show through GetItems.
    /// </summary>
    private List<Vector2> _items;
    private string _label;

    public Guid GetId()
    {
        return this._id;
    }

    public void SetId(Guid value)
    {
        this._id = value;
    }

    public float GetLeft()
    {
        return this._left;
    }

    public void SetLeft(float value)
    {
        this._left = value;
    }

    public float GetTop()
    {
        return this._top;
    }

    public void SetTop(float value)
    {
        this._top = value;
    }

    public float GetRight()
    {
        return this._right;
    }

    public void SetRight(float value)
    {
        this._right = value;
    }

    public float GetBottom()
    {
        return this._bottom;
    }

    public void SetBottom(float value)
    {
        this._bottom = value;
    }

    public float GetScale()
    {
        return this._scale;
    }

    public void SetScale(float value)
    {
        this._scale = value;
    }

    public float GetRotation()
    {
        return this._rotation;
    }

    public void SetRotation(float value)
    {
        this._rotation = value;
    }

    public List<Vector2> GetItems()
    {
        return this._items;
    }

    public void SetItems(List<Vector2> value)
    {
        this._items = value;
    }

    public string GetLabel()
    {
        return this._label;
    }

    public void SetLabel(string value)
    {
        this._label = value;
    }
}
