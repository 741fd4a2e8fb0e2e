/// <summary>Answer of the vendor web service to "when were the product media last changed".</summary>
public sealed class LastUpdateDto
{
    public DateTime LastUpdatedUtc { get; set; }
}
