internal interface IEntityProvider
{
	System.Collections.Generic.IEnumerable<Mesh> Entries();
	System.Collections.Generic.IEnumerable<Mesh> ActiveEntries();
	System.Collections.Generic.IEnumerable<Mesh> PendingEntries();
	void Initialize();
	Mesh CurrentEntry();
	System.Collections.Generic.IEnumerable<ChildItem> ValueEntries();
	System.Guid Identifier();
}
