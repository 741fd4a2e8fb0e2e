public interface ITreeNodeContainer : IPropertyBag
{
	System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeNode>? Nodes();
	void Nodes( System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeNode>? value );
	void AddNode( FTreeListObjects.FTreeNode node );
	void RemoveNode( FTreeListObjects.FTreeNode node );
	void ClearNodes();
}
