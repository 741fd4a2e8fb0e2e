/// <summary>
/// The link kind a connection's beam mesh belongs to (Connection sets it on the shape's style when
/// it builds the shape). It is not written with the flags.
/// </summary>
public partial struct GumballFlags
{
    public LinkKind Kind;

    public void SetLinkKind(LinkKind kind) => Kind = kind;

    public LinkKind GetLinkKind() => Kind;
}
