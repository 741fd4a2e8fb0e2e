using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed partial class TransformSettings
{
    private List<ObjectGroup> chosenParts;

    /// <summary>
    /// The part groups the transform commands move and turn: the list a caller set, or else the
    /// scene's groups for the models ValidateAttributes chose (StlObjects), matched by id, in
    /// scene order.
    /// </summary>
    public List<ObjectGroup> selectedParts
    {
        get
        {
            if (chosenParts != null)
                return chosenParts;
            HashSet<System.Guid> ids = new HashSet<System.Guid>(StlObjects.Select(m => m.Id));
            return SceneState.stlObjects.Where(g => ids.Contains(g.Id)).ToList();
        }
        set
        {
            chosenParts = value;
        }
    }
}
