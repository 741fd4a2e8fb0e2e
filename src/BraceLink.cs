public sealed partial class BraceLink
{
    /// <summary>
    /// The items whose PathPoints lists receive the link vectors when the link is constructed.
    /// </summary>
    private IIdentifiedItem sourcePort;
    private IIdentifiedItem targetPort;
    
    /// <summary>
    /// The constructor adds sourceLink to the source port's PathPoints and targetLink to the target
    /// port's. Calling the setters later changes only these fields, not the PathPoints entries.
    /// </summary>
    private Vector3 sourceLink;
    private Vector3 targetLink;
    
    /// <summary>
    /// This starts false, and no code in this class reads it.
    /// </summary>
    private bool active;
    
    /// <summary>
    /// Registers each connection point with its item's PathPoints list, so both items must be non-null or
    /// construction throws.
    /// </summary>
    public BraceLink(IIdentifiedItem fromNode, IIdentifiedItem toNode, Vector3 infiberset, Vector3 outfiberset)
    {
        // The ports and links must be assigned first, because the PathPoints registration below
        // reads them back through the accessors.
        SetSourcePort(fromNode);
        SetTargetPort(toNode);
        SetSourceLink(infiberset);
        SetTargetLink(outfiberset);

        SetActive(false);
        
        SourcePort().PathPoints.Add(SourceLink());
        TargetPort().PathPoints.Add(TargetLink());
    }

    public IIdentifiedItem SourcePort()
    {
        return sourcePort;
    }

    public void SetSourcePort(IIdentifiedItem value)
    {
        sourcePort = value;
    }

    public IIdentifiedItem TargetPort()
    {
        return targetPort;
    }

    public void SetTargetPort(IIdentifiedItem value)
    {
        targetPort = value;
    }

    public Vector3 SourceLink()
    {
        return sourceLink;
    }

    public void SetSourceLink(Vector3 value)
    {
        sourceLink = value;
    }
    
    public Vector3 TargetLink()
    {
        return targetLink;
    }

    public void SetTargetLink(Vector3 value)
    {
        targetLink = value;
    }

    public bool IsActive()
    {
        return active;
    }

    public void SetActive(bool value)
    {
        active = value;
    }
}
