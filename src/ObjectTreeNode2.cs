/*
 * A tree-list row that remembers the id of its parent object and labels itself with a mesh's
 * triangle count placed between localized texts.
 */
using System;

internal sealed class ObjectTreeNode2 : FTreeListObjects.FTreeNode
{
    Guid m_ParentObjectId;

    public Guid FParentObjectId
    {
        get { return m_ParentObjectId; }
        set { m_ParentObjectId = value; }
    }

    /// <summary>
    /// Leaves FParentObjectId as Guid.Empty and FName unset until BuildNodeName is called.
    /// </summary>
    public ObjectTreeNode2()
    {
    }

    /// <summary>The row of one mesh of the object with id <paramref name="parentObjectId"/>.</summary>
    public ObjectTreeNode2(MeshModel model, Guid parentObjectId)
    {
        FParentObjectId = parentObjectId;
        BuildNodeName(model);
    }

    public void BuildNodeName(MeshModel model)
    {
        // The label is rebuilt from the model on every call, so calling this again after the mesh
        // changes refreshes the shown count.
        FName = $"{LocalizedStrings.LocalizedText100()}{EncodedStringTable.LookupString(-2032509674)}{model.GetTriangleIdCount()}{EncodedStringTable.LookupString(-2032513257)}{LocalizedStrings.LocalizedText2032500509()}";
    }
}
