/// <summary>Names the span decoder (PartitionBuilder) uses on the rasterizer and its span buffer.</summary>
internal static class RasterSpanExtensions
{
    /// <summary>The row the spans in the buffer belong to (stored by IMeshOperations.Accepts).</summary>
    public static int GetSpanRow(this IMeshBuffer buffer) => buffer.GetBitCount();

    /// <summary>The span values (literal pixels and the repeated values).</summary>
    public static byte[] GetSpanData(this IMeshBuffer buffer) => buffer.GetData();

    /// <summary>Starts the scan; false when there is nothing to rasterize.</summary>
    public static bool BeginScan(this IMeshOperations operations) => operations.IsValid();
}
