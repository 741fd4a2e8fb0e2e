/*
 * Mirrors every curve chain in a build layer across the X axis, the Y axis or both, as the
 * machine's flip flags set, by scaling each axis by -1 or 1; when neither flag is set, layers are
 * left untouched.
 */
using FCore.pelleria;

internal sealed class FlipCurveTransform : CorrectionBase
{
	private double scaleX;
	private double scaleY;
	private bool isFlipped;

	public FlipCurveTransform(Machine machine) : base(LocalizedStrings.ResourceText003() + EncodedStringTable.LookupString(-2032513870) + LocalizedStrings.ResourceText004())
	{
		double o = machine.FlipX ? -1 : 1;

		scaleX = o;

		scaleY = machine.FlipY ? -1 : 1;

		if (machine.FlipX || machine.FlipY)
		{
			isFlipped = true;
		}
	}

	public override void Apply(BuildLayer layer)
	{
		var chains = layer.GetItems();

		if (!isFlipped)
		{
			return;
		}

		var timer = StartTiming();
		foreach (var chain in chains)
		{
			chain.Scale(scaleX, scaleY);
		}

		StopTiming(timer);
	}
}
