using System;

/// <summary>
/// 
/// Repair your mesh with the automatic mesh repair. When using the software on windows 10 this runs locally. 
/// On other operating systems cloud repair is used and internet connection is required to upload/download the model.
/// 
/// </summary>
[ToolbarHint(CommandCategory.Mesh, "\r\nRepair your mesh with the automatic mesh repair. When using the software on windows 10 this runs locally. \r\nOn other operating systems cloud repair is used and internet connection is required to upload/download the model.\r\n\r\n", 0)]
internal sealed class MeshRepairCommand : ElementBase2
{
	/// <inheritdoc />
	public MeshRepairCommand() : base("Repair Mesh")
	{
		// Tag and help text both use the same localized string.
		this.SetCategory("Repair Mesh");
		this.SetDescription("Repair the mesh");
		this.SetElementType(typeof(TreeIcon));
		this.SetHelpText(LocalizedStrings.LocalizedText1702());
	}

	/// <inheritdoc />
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText1702();
	}

	/// <inheritdoc />
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText1712();
	}

	/// <inheritdoc />
	protected override void OnChanged(EventArgs a)
	{
		base.OnChanged(a);
		// When CanOpen returns false no panel is built and the command does nothing.
		if (AppStartup.GetMainWindow().CanOpen<MeshRepairPanel>())
		{
			IToolItem toolItem = AppStartup.dialogFactory.CreateToolItem("Repair stl mesh", false);
			MeshRepairPanel formMeshRepair = new MeshRepairPanel(toolItem);
			// The panel is placed in the tool item it was constructed with.
			PlaceElement(formMeshRepair, toolItem);
		}
	}
}
