using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed partial class TransformSettings
{
    /// <summary>
    /// The scene's part groups for the models ValidateAttributes chose (StlObjects), matched by
    /// id, in scene order. The transform commands move and turn these groups.
    /// </summary>
    public List<ObjectGroup> selectedParts
    {
        get
        {
            HashSet<System.Guid> ids = new HashSet<System.Guid>(StlObjects.Select(m => m.Id));
            return SceneState.stlObjects.Where(g => ids.Contains(g.Id)).ToList();
        }
    }
}
