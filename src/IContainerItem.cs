public interface IContainerItem : IPropertyBag
{
	System.Collections.Generic.List<IPropertyBag?>? Items();
	void Items( System.Collections.Generic.List<IPropertyBag?>? value );
}
