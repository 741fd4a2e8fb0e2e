/// <summary>
/// Cubic Bezier curve built from four points. Position uses the Bernstein weights, the tangent uses
/// the derivative's three difference terms, and the length is approximated by summing chords
/// between evenly spaced samples.
/// </summary>
internal sealed class BezierCurve
{
	public Vector33 Start;
	public Vector33 Control1;
	public Vector33 Control2;
	public Vector33 End;
	public BezierCurve(Vector33 start, Vector33 control1, Vector33 control2, Vector33 end)
	{
		Start = start;
		Control1 = control1;
		Control2 = control2;
		End = end;
	}
	public Vector33 PointAt(float t)
	{
		// At t = 0.5 the weights are 0.125, 0.375, 0.375 and 0.125, which sum to 1.
		float num3 = 1f - t;
		float num4 = num3 * num3 * num3;
		float num = 3f * num3 * num3 * t;
		float num2 = 3f * num3 * t * t;
		float num7 = t * t * t;
		return num4 * Start + num * Control1 + num2 * Control2 + num7 * End;
	}
	public Vector33 TangentAt(float t)
	{
		float num3 = 1f - t;
		float num4 = 3f * num3 * num3;
		float num = 6f * num3 * t;
		float num2 = 3f * t * t;
		return (num4 * (Control1 - Start) + num * (Control2 - Control1) + num2 * (End - Control2)).asyi();
	}
	public float ArcLength(int segments)
	{
		int num = 0;
		float num2 = 0f;
		Vector33 current;
		Vector33 previous;
		// With zero or negative segments the loop never runs and the length is 0.
		float num3 = 1f / (float)segments;
		previous = Start;
		current = Vector33.dje_z45KHDVGK_ejd;
		for (num = 1; num <= segments; num++)
		{
			float num4 = (float)num * num3;
			current = PointAt(num4);
			// Adds the chord from the previous sample; more segments follow the curve more
			// closely.
			num2 += (current - previous).asyg();
			previous = current;
		}
		return num2;
	}
}
