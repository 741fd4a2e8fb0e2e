/// <summary>The empty node <see cref="BeamNode.Clone"/> fills in (no mesh, no id yet).</summary>
public sealed partial class BeamNode
{
    private BeamNode()
    {
    }
}
