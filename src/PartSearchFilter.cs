using System;
using System.Collections.Generic;
using System.Linq;
using FCore.code;
using FCore.fobject;
using FCore.objects;

/// <summary>
/// Part definition
/// </summary>
internal class PartSearchFilter : AttributeDescriber
{
    /// <summary>
    /// FPart id
    /// </summary>
    private Guid m_PartId = Guid.Empty;

    /// <summary>
    /// Parts list
    /// </summary>
    public List<ObjectGroup> selectedParts = new List<ObjectGroup>();

    /// <summary>
    /// Linked copies list
    /// </summary>
    public List<FLinkedCopy> linkedCopies = new List<FLinkedCopy>();

    /// <summary>
    /// Constructor
    /// </summary>
    public PartSearchFilter()
    {
    }

    /// <summary>
    /// FPart id
    /// </summary>
    [GuidPropertyEditor("PartId", null)]
    public Guid PartId
    {
        get { return m_PartId; }
        set { m_PartId = value; }
    }

    /// <summary>
    /// Check if processdata are valid and process them
    /// </summary>
    /// <param name="args">arguments</param>
    /// <returns>True = success</returns>
    public override bool ReadArguments(params string[] args)
    {
        if (!base.ReadArguments(args))
        {
            return false;
        }

        // An explicit PartId wins and is appended to the list. The other branches replace the
        // list. Guid.Empty means use the scene selection.
        if (this.PartId != Guid.Empty)
        {
            ObjectGroup part = SceneState.stlObjects.FirstOrDefault(x => x.Id.Equals(this.PartId));
            if (part == null)
            {
                AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032523593), this.PartId));
                return false;
            }
            this.selectedParts.Add(part);
            return true;
        }

        // With nothing selected in the scene, the window's parts (AppSettings, which the console's open fills) are taken as
        // the slice takes them (SliceSession): each as the AppHost layer's group of it, under its id.
        if (SceneState.CountSelectedObjects() == 0 && AppSettings.CountActiveModels() > 0)
        {
            this.selectedParts = AppSettings.GetActiveModels().Select(model => AutoSupportJob.ToGroup(model, true)).ToList();
            return true;
        }
        // This fails when nothing is selected, even if active objects exist.
        if (SceneState.CountSelectedObjects() == 0)
        {
            AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032523632), this.PartId));
            return false;
        }
        // Active objects take precedence over the selection.
        if (SceneState.CountActiveObjects() > 0)
        {
            this.selectedParts = SceneState.GetActiveObjects().ToList();
            return true;
        }
        this.selectedParts = SceneState.GetSelectedObjects().ToList();
        return true;
    }
}
