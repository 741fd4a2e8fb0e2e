/// <summary>Names callers use for members that exist under other names.</summary>
internal sealed partial class ItemModel
{
	public string omc()
	{
		return GetLabel();
	}
}
