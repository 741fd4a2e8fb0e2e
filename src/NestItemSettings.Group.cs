/// <summary>
/// The part group a row of the nesting dialog stands for.
/// </summary>
internal sealed partial class NestItemSettings
{
    public FCore.objects.ObjectGroup Group { get; set; }
}
