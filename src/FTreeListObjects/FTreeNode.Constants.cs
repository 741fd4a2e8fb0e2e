namespace FTreeListObjects
{
    public partial class FTreeNode
    {
        /// <summary>
        /// Object rows list their attached parts one by one only below this many children; larger
        /// groups keep their entries as they are, so the tree stays quick to rebuild.
        /// </summary>
        protected const int maxChildrenToList = 100;
    }
}
