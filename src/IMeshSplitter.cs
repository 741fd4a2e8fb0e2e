internal interface IMeshSplitter
{
	System.Tuple<BoundingBox,BoundingBox> SplitMesh( RenderContext context );
}
