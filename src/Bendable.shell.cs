/// <summary>
/// The obfuscated name the swap-node undo uses to take a connection off again. The segment
/// methods were named in their order: adtt AddSegment, adtu AddSegmentRaw, adtv AddNode, then
/// AddNodeIfMissing, AddSegmentLinks, RemoveNode, RemoveSegmentLinks and RemoveSegment (adua).
/// </summary>
internal partial class Bendable
{
}
