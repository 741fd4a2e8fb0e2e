using System.Windows.Forms;
using FCore.fext;
using FCore.fext.fcit;
using FCore.fservices;
using FCore.fwf;
using FCore.io;
using FCore.objects;
using FCore.plists;
using FCore.ui;
using FCore.ui.controls;
using FCore.ui.customControls;
using FCore.ui.dialogs;
using FCore.ui.trigger;
using FCore.ui.viewBase;
using FPlist;
using DebugManager;
using FwSdk;
using SkiaSharp;
using System.Linq;

/// <summary>
/// Declares the base-connector command's id, label, tooltip, icon type and Supports category. Code
/// and Title both come from ResourceStrings2; its click joins the selected parts (OnChanged).
/// </summary>
[ImageAttribute(SettingsPage.Supports, "The base connector can be added to multiple parts on your build table. It can only be added when you are not inside supporting view mode. Select multiple parts and click the connector button to add this item. It will help you to easily peel all your parts from your build table. ", 0)]
internal sealed class BaseConnectorTool : CommandBase3
{
	public BaseConnectorTool()
		: base(ResourceStrings.GetString(1582378167))
	{
		SetLabel(ResourceStrings.GetString(1582529032));
		SetTooltip(ResourceStrings.GetString(1582540960));
		SetItemType(typeof(ConnectorType));
		SetCategory(ResourceStrings2.SupportsCategory());
	}

	public override string Code()
	{
		return ResourceStrings2.BaseConnectorCode();
	}

	public override string Description()
	{
		return ResourceStrings2.BaseConnectorTitle();
	}

	/// <summary>
	/// Joins the selected parts with one base connector (bars between their centres on the
	/// plate) built from the support profile's settings and held by the first part, as one undo
	/// step. Fewer than two selected parts leave nothing to join.
	/// </summary>
	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		System.Collections.Generic.List<RenderContext> parts = AppSettings.GetSelectedModels();
		if (parts.Count < 2)
			return;
		var connector = new SupportConnector { Id = System.Guid.NewGuid(), Name = Description() };
		connector.SetChildren(new System.Collections.Generic.List<Mesh>());
		connector.SetModel(parts[0]);
		connector.SetSettings(AppSettings.GetSupportProfile().SupportBaseConnectorSetting);
		connector.SetConnectedIds(parts.Select(part => part.Id).ToList());
		connector.BuildSupportGeometry();
		connector.ResetStyles();
		AppSettings.UndoStack.Execute(new ModelCommand(parts[0], connector), false);
	}
}
