/*
 * Applies one setting change by name. Execute fills a SettingEntry2 from its arguments, and
 * ApplySetting finds a public property with that exact name on the settings object chosen by the
 * entry's type. It then parses the text value into the property's type and writes it by
 * reflection. A success is logged with the value read back, and every handled failure is logged
 * and reported as Error. Commit only logs the command name and a fresh entry's attributes.
 */
using FCore.pelleria;
using System;
using System.Linq;
using System.Reflection;

internal sealed class SettingCommand : CommandBase
{
    public SettingCommand() : base("change settings")
    {
        SetLabel("");
        SetTooltip("");
        IsLocked(false);
        SetIsLoaded(true);
        SetIndex(2);
    }

    public override string Code() => "";
    public override string Description() => "";

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        return;
    }

    public CommandResult ApplySetting(SettingEntry2 msetting)
    {
        PropertyInfo? property;
        // The general settings are the default target; PrintProfile, MachineSettings and
        // SupportProfile switch to those objects instead.
        object? obj = AppSettings.GetSettings();
        if ((msetting.SettingType == FSettingType.PrintProfile))
        {
            obj = AppSettings.GetPrintProfile();
        }
        else if (msetting.SettingType == FSettingType.MachineSettings)
        {
            obj = AppSettings.GetSelectedMachine();
        }
        else if (msetting.SettingType == FSettingType.SupportProfile)
        {
            obj = AppSettings.GetSupportProfile();
        }
        // The name match is ordinal and case-sensitive, and FirstOrDefault takes the first public
        // property with that name.
        property = obj.GetType().GetProperties().FirstOrDefault((it) => it.Name.Equals(msetting.Name));
        if ((property) == null)
        {
            AppHost.Log("Did not find this settingsname:" + msetting.Name);
            return CommandResult.Error;
        }
        try
        {
            // Types are matched by short name and only bool, float, double, int and string are
            // written. A property of any other type is left as it was and returns Error.
            if (property.PropertyType.Name.Equals("Boolean"))
            {
                // bool.TryParse accepts True or False in any letter case, so text such as "yes" or
                // "1" is rejected and the property keeps its old value.
                if (bool.TryParse(msetting.Value, out bool b) == true)
                {
                    property.SetValue(obj, b);
                }
                else
                {
                    AppHost.Log("could not parse " + (msetting.Value) + " into " + (property.PropertyType.FullName));
                    return CommandResult.Error;
                }
            }
            else if (property.PropertyType.Name.Equals("Single"))
            {
                // Numeric parsing uses the current culture's number format, so a decimal separator
                // that is valid in one culture may fail or parse differently in another.
                if (float.TryParse(msetting.Value, out float b) == true)
                {
                    property.SetValue(obj, b);
                }
                else
                {
                    AppHost.Log("could not parse " + (msetting.Value) + " into " + (property.PropertyType.FullName));
                    return CommandResult.Error;
                }
            }
            else if (property.PropertyType.Name.Equals("Double"))
            {
                if (double.TryParse(msetting.Value, out double b) == true)
                {
                    property.SetValue(obj, b);
                }
                else
                {
                    AppHost.Log("could not parse " + (msetting.Value) + " into " + (property.PropertyType.FullName));
                    return CommandResult.Error;
                }
            }
            else if (property.PropertyType.Name.Equals("Int32"))
            {
                if (int.TryParse(msetting.Value, out int b) == true)
                {
                    property.SetValue(obj, b);
                }
                else
                {
                    AppHost.Log("could not parse " + (msetting.Value) + " into " + (property.PropertyType.FullName));
                    return CommandResult.Error;
                }
            }
            else if (property.PropertyType.Name.Equals("String"))
            {
                // Strings need no parsing and are written unchanged.
                property.SetValue(obj, msetting.Value);
            }
            else
            {
                AppHost.Log("unsupported setting type " + (property.PropertyType.FullName));
                return CommandResult.Error;
            }
        }
        catch (Exception ex)
        {
            // Reflection errors from SetValue, such as a property without a public setter, end up
            // here and are reported as Error.
            AppHost.Log(ex.Message);
            return CommandResult.Error;
        }
        // Reads the property back, so the log shows the stored value rather than the input text.
        AppHost.Log((msetting.SettingType) +
                 ResourceStrings.GetString(1582503020) + (msetting.Name) +
                 "= " + GeometryExtensions.ToStringOrEmpty(property.GetValue(obj)));
        return CommandResult.Success;
    }

    public override CommandResult Execute(params string[] mvorwarg)
    {
        SettingEntry2 settingEntry = new SettingEntry2();
        // If ValidateAttributes rejects the arguments, nothing is changed and InvalidArguments is
        // returned.
        if (!settingEntry.ValidateAttributes(mvorwarg))
        {
            return CommandResult.InvalidArguments;
        }
        return ApplySetting(settingEntry);
    }

    public override void Commit()
    {
        SettingEntry2 vold = new SettingEntry2();
        // Strips "native" from the command name before logging; the entry is new and unfilled, so
        // its description reflects only its initial values.
        AppHost.Log(GetCommandName().Replace("native", string.Empty) + ResourceStrings.GetString(1582503020) + vold.DescribeAttributes());
        return;
    }
}
