public interface ITreeItemCollection : IPropertyBag
{
	System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeItem>? Items();
	void Items( System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeItem>? value );
	FTreeListObjects.FTreeItem? SelectedItem();
	void SelectedItem( FTreeListObjects.FTreeItem? value );
	void AddSelectionChangedHandler( System.EventHandler handler );
	void RemoveSelectionChangedHandler( System.EventHandler handler );
	void AddExpandedHandler( System.EventHandler handler );
	void RemoveExpandedHandler( System.EventHandler handler );
	void AddItem( FTreeListObjects.FTreeItem? item );
	void InsertItem( FTreeListObjects.FTreeItem item, FTreeListObjects.FTreeItem? parent );
	void RemoveItem( FTreeListObjects.FTreeItem? item );
	void ExpandItem( FTreeListObjects.FTreeItem? item );
	void CollapseItem( FTreeListObjects.FTreeItem? item );
}
