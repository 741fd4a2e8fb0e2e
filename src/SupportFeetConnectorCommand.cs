/// <summary>
/// The support feet connector command generates a mesh structure that connects all feet of your support structure. 
/// This can be beneficial in case you are printing on a build platform with holes.
/// It works on both supports generated in the software but also on files that already have supports. The taper is a small amount of incline that you can 
/// use in case of using the triangulation mode. 
/// </summary>
[ToolbarHint(CommandCategory.Supports, "The support feet connector command generates a mesh structure that connects all feet of your support structure. \r\nThis can be beneficial in case you are printing on a build platform with holes.\r\nIt works on both supports generated in the software but also on files that already have supports. The taper is a small amount of incline that you can \r\nuse in case of using the triangulation mode. ", 0)]
internal sealed class SupportFeetConnectorCommand : SupportOptionsBase
{
    /// <summary>
    /// ctor
    /// </summary>
    public SupportFeetConnectorCommand() : base("Support feet connector")
    {
        // The ToolbarHint text is fixed English. The tag and description shown at runtime come
        // from LocalizedStrings through the overrides below.
        SetCategory("support-feet-connector");
        SetDescription("F3");
        SetElementType(typeof(FeetConnectorIcon));

        SetHelpText(LocalizedStrings.SupportFeetConnectorHelp());
    }

    #region Overrides
    /// <summary>
    /// GetTag
    /// </summary>
    public override string GetTag()
    {
        // Tag and description read two different localized entries, unlike MachineListCommand2,
        // which uses one entry for both.
        return LocalizedStrings.LocalizedText2032478475();
    }

    /// <summary>
    /// GetDescription
    /// </summary>
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032484382();
    }
    #endregion

    /// <summary>
    /// Joins the support feet of every part being edited with a connector built from the support
    /// profile's settings (the support generator's feet connector step), all as one undo step; with
    /// no part in the scene, the window's parts.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        // With no part in the scene the window's parts get the window layer's connector (SupportFeetConnector2), one
        // undo step, as the window's base plate (BasePlateSupport2) lays its plates.
        if (SceneState.stlObjects.Count == 0)
        {
            SupportBatch batch = new SupportBatch();
            FCore.objects.FSupportFeetConnectorSettings settings = AppSettings.GetSupportProfile().SupportFeetConnectorSettings;
            foreach (FCore.objects.RenderContext part in AppSettings.GetDisplayModels())
            {
                var connector = new SupportFeetConnector2 { Id = System.Guid.NewGuid(), Name = settings.GetTitle() };
                connector.SetChildren(new System.Collections.Generic.List<Mesh>());
                connector.SetModel(part);
                connector.SetSettings(settings);
                connector.AddConnectorMesh();
                connector.ResetStyles();
                batch.Add(new ModelCommand(part, connector));
            }
            AppSettings.UndoStack.Execute(batch, false);
            return;
        }
        var steps = new CompositeGroup();
        foreach (FCore.objects.ObjectGroup part in SceneState.GetSelectionForEdit())
            steps.AddChild(new ObjectTracker(part, new SupportFeetConnector(part, SceneState.GetSupportProfile().SupportFeetConnectorSettings)));
        SceneState.undoHistory.Execute(steps, false);
    }
}
