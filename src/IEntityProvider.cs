internal interface IEntityProvider
{
	System.Collections.Generic.IEnumerable<Mesh> Entries();
	System.Collections.Generic.IEnumerable<Mesh> ActiveEntries();
	System.Collections.Generic.IEnumerable<Mesh> PendingEntries();
	void Initialize();
	Mesh CurrentEntry();
	System.Collections.Generic.IEnumerable<ChildItem> ValueEntries();
	System.Guid Identifier();
	/// <summary>Id of the provider's object.</summary>
	System.Guid GetObjectId();
	/// <summary>Print profile id of the provider's object.</summary>
	System.Guid GetPrintProfileId();
}
