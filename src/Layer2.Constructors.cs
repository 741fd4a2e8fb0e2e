/// <summary>The platform model of a machine (image or mesh), named after its file.</summary>
internal sealed partial class Layer2
{
	public Layer2()
	{
	}

	public Layer2(string name)
		: base(name)
	{
	}
}
