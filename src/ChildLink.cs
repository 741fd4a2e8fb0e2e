using System.Collections.Generic;

/// <summary>
/// een koppeling tussen een groep en een node.
/// </summary>
internal sealed class ChildLink : CreationTimestamp, ICommandTarget
{
    private FCore.objects.ObjectGroup owner;
    private Node child;

    /// <summary>
    /// construct
    /// </summary>
    /// <param name="pGraf">de groep.</param>
    /// <param name="pNode">de node.</param>
    public ChildLink(FCore.objects.ObjectGroup pGraf, Node pNode)
    {
        SetOwner(pGraf);
        SetChild(pNode);
    }

    /// <summary>
    /// Geef de waarde van Owner
    /// </summary>
    /// <returns>dit return value</returns>
    public FCore.objects.ObjectGroup GetOwner()
    {
        var fReturn = this;
        return fReturn.owner;
    }

    /// <summary>
    /// Stel de waarde van Owner in.
    /// </summary>
    /// <param name="pValue">de waarde</param>
    public void SetOwner(FCore.objects.ObjectGroup pValue)
    {
        owner = pValue;
    }

    /// <summary>
    /// Geef de waarde van Node
    /// </summary>
    /// <returns>dit return value</returns>
    public Node GetChild()
    {
        var fReturn = this;
        return fReturn.child;
    }

    /// <summary>
    /// Stel de waarde van Node in.
    /// </summary>
    /// <param name="pValue">de waarde</param>
    public void SetChild(Node pValue)
    {
        child = pValue;
    }

    /// <summary>
    /// voeg de node toe aan de structuur achter.
    /// </summary>
    public void AddToChildren()
    {
        // When the owner has no ChainDrawers, nothing is added. The owner itself must not be null.
        if (GetOwner().ChainDrawers == null)
        {
            return;
        }

        // RemoveFromChildren takes the child out of this same list, so both must use the same
        // drawer.
        GetOwner().ChainDrawers.ArrayLinesAndPointsDrawer().Add(GetChild());
    }

    /// <summary>
    /// verwijder de node aan de structuur achter.
    /// </summary>
    public void RemoveFromChildren()
    {
        if (GetOwner().ChainDrawers == null)
        {
            return;
        }

        GetOwner().ChainDrawers.ArrayLinesAndPointsDrawer().Remove(GetChild());
    }

    #region Overrides

    /// <summary>
    /// custom de afhandeling van het toevoegen van nodes:
    /// </summary>
    public void Attach()
    {
        // Attach only adds. Removing goes separately through RemoveFromChildren.
        AddToChildren();
    }

    /// <summary>
    /// geef de naam van de koppeling.
    /// </summary>
    /// <returns> de string representatie</returns>
    public string GetLabel()
    {
        // The label is fixed text followed by the owner's name.
        return EncodedStringTable.LookupString(-2032522282) + GetOwner().AGetName;
    }

    #endregion

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => AddToChildren();

    void ICommandTarget.UpdateReverse() => RemoveFromChildren();

    void ICommandTarget.Shutdown() => Attach();

    string ICommandTarget.DescribeAll() => GetLabel();
}
