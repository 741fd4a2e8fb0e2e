using System.Collections.Generic;

/// <summary>The names the mark tool commands use for the marked support points (the operations list).</summary>
public sealed partial class SupportObjectSet
{
   public List<ModelItem> GetItems() => GetOperations();

   public List<ModelItem> GetSupportPoints() => GetOperations();
}
