/*
 * Holds one picked item: its owning RenderContext, its start and end vectors, a label, an optional
 * Mesh and a ratio. The full constructor also reserves an id from AppSettings.
 */
using FCore.objects;

internal sealed partial class ItemModel
{
	public uint Id;

	public Mesh Style;

	public RenderContext Owner;

	private float ratioValue;

	public Vector3 StartKind = Vector3.Zero2;

	public Vector3 EndKind = Vector3.Zero2;

	private string labelText = string.Empty;

	public ItemModel(RenderContext owner, Vector3 startKind, Vector3 endKind, string label = null, Mesh style = null, float ratio = 0.5f)
	{
		Owner = owner;
		StartKind = startKind;
		EndKind = endKind;
		SetLabel(label);
		// Each call to the full constructor takes one id from AppSettings. The parameterless
		// constructor leaves Id at 0.
		Id = AppSettings.ReserveNextId(1);
		// A null style leaves Style at its default instead of overwriting it.
		if (style != null)
		{
			Style = style;
		}

		SetRatio(ratio);
	}

	public ItemModel()
	{
	}

	public string GetLabel()
	{
		return labelText;
	}

	public void SetLabel(string label)
	{
		labelText = label;
	}

	public float GetRatio()
	{
		return ratioValue;
	}

	public void SetRatio(float ratio)
	{
		ratioValue = ratio;
	}
}
