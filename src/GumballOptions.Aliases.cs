/// <summary>The name the support node (SupportNode.cs) uses for the end preset.</summary>
public partial struct GumballOptions
{
    /// <summary>Sets the flags for a node of the given end kind (ApplySecondPreset).</summary>
    public void ApplyEndPreset(EndKind kind) => ApplySecondPreset(kind);
}
