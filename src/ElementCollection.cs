/*
 * Holds a list of Contour items. It can test whether two collections share an item, and it can
 * merge another collection's items into this one.
 */
using System.Collections.Generic;

public sealed partial class ElementCollection
{
    public List<Contour> List = new List<Contour>();

    /// <summary>
    /// Compares every pair of items with ==, so the cost grows with the product of both counts. It
    /// returns false when either list is empty.
    /// </summary>
    public bool SharesItemWith(ElementCollection parent)
    {
        Contour _myNode = null;
        foreach (Contour self in List)
        {
            _myNode = self;
            foreach (Contour _myParentNode in parent.List)
            {
                if (_myNode == _myParentNode)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Passes each item of parent.List, in order, to GeometryExtensions.AddIfAbsent together with
    /// this List.
    /// </summary>
    public void AddItemsFrom(ElementCollection parent)
    {
        Contour _myNode = null;
        foreach (Contour self in parent.List)
        {
            _myNode = self;
            GeometryExtensions.AddIfAbsent(List, _myNode);   
        }
    }

    public bool HasItems()
    {
        return List.Count != 0;
    }
}
