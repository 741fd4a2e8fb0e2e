using System;
using System.Collections.Generic;

/// <summary>
/// Caller names for the curve group's layer buckets (GetLayers/SetLayers), the recount of its points (ComputeBounds),
/// the re-upload after an edit, and the split into connected groups.
/// </summary>
internal sealed partial class CurveGroup
{
	public static List<CurveGroup> SplitIntoParts(CurveGroup curves, Func<bool> cancelCallback) => SplitIntoGroups(curves, cancelCallback);
}
