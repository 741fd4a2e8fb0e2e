using System.Collections.Generic;

/// <summary>
/// Undo step of a beam edit on a support structure (Bendable): the nodes and connections the edit
/// adds and the connections it replaces. Start applies the edit, Stop takes it back, Pause applies
/// it again. GetAddedNodes() holds the new nodes, GetAddedConnections() the new connections, GetRemovedConnections() the replaced ones.
/// </summary>
internal sealed class BeamEditUndoStep : BindingBase, IControlHandle
{
    private readonly Bendable owner;

    private readonly List<BeamNode> addedNodes = new List<BeamNode>();

    private readonly List<Connection> addedConnections = new List<Connection>();

    private readonly List<Connection> removedConnections = new List<Connection>();

    public BeamEditUndoStep(Bendable owner)
    {
        this.owner = owner;
    }

    public Bendable GetOwner() => owner;

    /// <summary>Connections the edit adds.</summary>
    public List<Connection> GetAddedConnections() => addedConnections;

    /// <summary>Connections the edit replaces (taken out of the structure).</summary>
    public List<Connection> GetRemovedConnections() => removedConnections;

    /// <summary>Nodes the edit adds.</summary>
    public List<BeamNode> GetAddedNodes() => addedNodes;

    /// <summary>
    /// Takes out the replaced connections (their end nodes stay), then adds the new nodes and the
    /// new connections with their back-links.
    /// </summary>
    public void Start()
    {
        foreach (Connection line in removedConnections)
        {
            owner.RemoveSegmentLinks(line);
        }
        foreach (BeamNode node in addedNodes)
        {
            owner.AddNodeIfMissing(node);
        }
        foreach (Connection line in addedConnections)
        {
            owner.AddSegment(line);
        }
    }

    /// <summary>Removes what Start added and puts the replaced connections back.</summary>
    public void Stop()
    {
        foreach (Connection line in addedConnections)
        {
            owner.RemoveSegmentLinks(line);
        }
        foreach (BeamNode node in addedNodes)
        {
            owner.RemoveNode(node);
        }
        foreach (Connection line in removedConnections)
        {
            owner.AddSegmentLinks(line);
        }
    }

    public void Pause() => Start();

    public string? Title() => "Add beam: " + addedConnections.Count + " connection(s), " + addedNodes.Count + " node(s)";

    public string? Subtitle() => null;
}
