/*
 * Switches to the GenerationRequest tool in its default mode. If that tool is already active, only
 * its mode is reset and no message is sent. Otherwise a new GenerationRequest is installed, and a
 * ChangedMessage is broadcast only when SetTool returns true.
 */
using System;

internal sealed class ToggleViewCommand : CommandBase
{
	public ToggleViewCommand()
		: base(ResourceStrings.GetString(1582375352))
	{
		SetLabel(ResourceStrings.GetString(1582534465));
		SetTooltip(ResourceStrings.GetString(1582534465));
		SetItemType(typeof(TriangleSample));
		SetCategory(ResourceStrings2.mpq());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.mrk();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescriptionText()
	{
		return ResourceStrings2.mrk();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (AppSettings.IsToolOfType(typeof(GenerationRequest)))
		{
			((GenerationRequest)(object)AppSettings.activeTool).SetMode(default(GenerationMode));
		}
		else if (AppSettings.SetTool(new GenerationRequest(default(GenerationMode), null, null), false))
		{
			EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
		}
	}
}
