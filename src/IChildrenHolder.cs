/*
 * A persistable item that also returns its list of persistable children and can replace that list.
 */
using System.Collections.Generic;

public interface IChildrenHolder : IPersistable
{
    List<IPersistable> GetChildren();
    void SetChildren(List<IPersistable> children);
}
