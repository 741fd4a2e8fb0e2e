/// <summary>
/// Shape drawn at a sprue node: Common is a sphere, others a hollow cylinder. New values go at the end: the numbers are written to files.
/// </summary>
public enum Anchor
{
    None,
    Common,
    LINE_POINT_TEMPLATE_USER_DEFINED
}
