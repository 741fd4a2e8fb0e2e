/*
 * Tracks highlighted pick ids grouped by loaded model. An id goes to the group whose model owns
 * it, and a new group is created the first time a model is seen. Ids that no loaded model contains
 * are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using OpenTK.Mathematics;

internal sealed class HighlightCollection
{
	public List<HighlightGroup> Groups = new List<HighlightGroup>();

	public void Add(uint id)
	{
		foreach (HighlightGroup group in Groups)
		{
			if (group.BelongsToModel(id))
			{
				group.Highlight(id);
				return;
			}
		}
		RenderContext model = AppSettings.LoadedModels.FirstOrDefault((RenderContext candidate) => candidate.ContainsPickId(id));
		if (model == null)
		{
			return;
		}
		HighlightGroup newGroup = new HighlightGroup(model);
		Groups.Add(newGroup);
		newGroup.Highlight(id);
	}

	public bool Contains(uint id)
	{
		foreach (HighlightGroup group in Groups)
		{
			if (group.BelongsToModel(id))
			{
				return group.IsHighlighted(id);
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the highlights but keeps every group.
	/// </summary>
	public void Reset()
	{
		foreach (HighlightGroup item in Groups)
		{
			item.ClearHighlights();
		}
	}
}
