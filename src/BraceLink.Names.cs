/// <summary>
/// Names used by the lattice splitter for the existing accessors.
/// </summary>
public sealed partial class BraceLink
{
    public IIdentifiedItem xmm() => SourcePort();

    public IIdentifiedItem xmo() => TargetPort();

    public Vector3 xmq() => SourceLink();

    public Vector3 xms() => TargetLink();

    /// <summary>Whether the brace was already handled (IsActive; false when built).</summary>
    public bool xmu() => IsActive();

    public void xmv(bool value) => SetActive(value);
}
