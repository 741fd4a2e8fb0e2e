/*
 * Mutable record tying an item to a source and destination position, a page index and a triangle,
 * all set by the constructor.
 */
using FCore.objects;

internal sealed class ItemSlot : ObjectBase
{
    public ObjectGroup Item;
    public Vector33 Source;
    public Vector33 Destination;
    public int page;
    public Triangle6 Triangle;
	public ItemSlot(ObjectGroup item, Vector33 source, Vector33 destination, int pageIndex, Triangle6 triangle) {
		page = pageIndex;
		Source = source;
		Destination = destination;
		Item = item;
		Triangle = triangle;
	}
}
