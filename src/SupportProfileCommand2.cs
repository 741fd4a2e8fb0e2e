/*
 * Selects a support profile of the selected machine by its id. The string overload fills a
 * SupportProfileSettings from the arguments and returns InvalidArguments if ValidateAttributes
 * fails. Otherwise it hands the settings to the typed overload. That overload reports through
 * AppHost.ajse and returns Success or Error. Commit reports a text made from
 * __n8489a3e36a4dced3fe05c84d() with a resource substring removed, followed by the settings'
 * attribute description.
 */
using System;
using System.Linq;
using FCore.pelleria;

internal sealed class SupportProfileCommand2 : CommandBase
{
	public SupportProfileCommand2()
		: base(ResourceStrings.GetString(1582375558))
	{
		SetLabel(ResourceStrings.GetString(1582375591));
		SetTooltip(ResourceStrings.GetString(1582375591));
		IsLocked(false);
		SetIsLoaded(true);
		SetIndex(1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings.GetString(1582375591);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string __n2f613f4dfeabb1b45565e8fc()
	{
		return ResourceStrings.GetString(1582375591);
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
	}

	public CommandResult ApplySupportProfile(SupportProfileSettings settings)
	{
		// Compares ids with Equals. If several profiles share the id, FirstOrDefault takes the
		// first, and no match gives null.
		SupportProfile supportProfile = AppSettings.GetSelectedMachine().supportprofiles.FirstOrDefault((SupportProfile r) => r.SId.Equals(settings.SupportProfileId));
		if (supportProfile != null)
		{
			AppSettings.SelectSupportProfileById(supportProfile.SId);
			// The report joins two resource strings with the found profile's id and name.
			AppHost.ajse(ResourceStrings.GetString(1582493343) + supportProfile.SId.ToString() + ResourceStrings.GetString(1582503020) + supportProfile.SName);
			return CommandResult.Success;
		}
		AppHost.ajse(ResourceStrings.GetString(1582375759));
		return CommandResult.Error;
	}

	public override CommandResult ApplySupportProfile(params string[] args)
	{
		SupportProfileSettings settings = new SupportProfileSettings();
		if (!settings.ValidateAttributes(args))
		{
			return CommandResult.InvalidArguments;
		}
		return ApplySupportProfile(settings);
	}

	public override void Commit()
	{
		SupportProfileSettings settings = new SupportProfileSettings();
		// Describes a new, unfilled settings object, so the text never reflects arguments passed
		// to an earlier ApplySupportProfile call.
		AppHost.ajse(__n8489a3e36a4dced3fe05c84d().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + settings.DescribeAttributes());
	}
}
