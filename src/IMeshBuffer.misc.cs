/// <summary>Names the span decoder (PartitionBuilder) uses on the rasterizer and its span buffer.</summary>
internal static class RasterSpanMiscExtensions
{
    /// <summary>The row the spans in the buffer belong to (stored by IMeshOperations.Accepts).</summary>
    public static int __ne6f94897a251bceaac404eab(this IMeshBuffer buffer) => buffer.GetBitCount();

    /// <summary>The span values (literal pixels and the repeated values).</summary>
    public static byte[] __nd082514836738f3deba8e4c2(this IMeshBuffer buffer) => buffer.GetData();

    /// <summary>Starts the scan; false when there is nothing to rasterize.</summary>
    public static bool __neea30aa1bb09be8f7565bffc(this IMeshOperations operations) => operations.IsValid();
}
