using System;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class SettingCommand : ElementBase2
{
    public SettingCommand()
        : base("GetSettings")
    {
        SetCategory("possettings get prop=? value=?(-gui)");
        SetDescription("possettings get prop=? value=?(-gui)");
        SetDirty(a: false);
        SetPreview(a: true);
        SetSortOrder(2);
    }

    [SpecialName]
    public override string GetTag()
    {
        return "possettings get";
    }

    [SpecialName]
    public override string GetDescription()
    {
        return "possettings get";
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
    }

    public CommandResult acfx(SettingItem3 a)
    {
        // General settings are the fallback for every setting type other than the three handled
        // below.
        object obj = SceneState.GetSettings();
        switch (a.SettingType)
        {
            case FCore.pelleria.FSettingType.PrintProfile:
                obj = SceneState.GetPrintProfile();
                break;
            case FCore.pelleria.FSettingType.MachineParameter:
                obj = SceneState.GetMachine();
                break;
            case FCore.pelleria.FSettingType.SupportProfile:
                obj = SceneState.GetSupportProfile();
                break;
        }
        // The name must match exactly, case included, against the object's public properties. The
        // first match wins.
        System.Reflection.PropertyInfo propertyInfo = obj.GetType().GetProperties().FirstOrDefault((System.Reflection.PropertyInfo p) => p.Name.Equals(a.Name));
        if (propertyInfo == null)
        {
            AppStartup.LogConsole("GetSettings error: prop" + a.Name);
            return CommandResult.Error;
        }
        AppStartup.LogConsole(propertyInfo.GetValue(obj).ToString());
        return CommandResult.Success;
    }

    public override CommandResult acfx(params string[] a)
    {
        SettingItem3 settingItem = new SettingItem3();
        // Arguments that fail to parse return InvalidArguments before any profile is read.
        if (!settingItem.__ndbace9d0c02850d72a861630(a))
        {
            return CommandResult.InvalidArguments;
        }
        return acfx(settingItem);
    }

    public override void Save()
    {
        SettingItem3 settingItem = new SettingItem3();
        // The separator markup is stripped from the name before the property description is
        // appended.
        AppStartup.LogConsole(GetName().Replace("----------------<br>", string.Empty) + "<br>" + settingItem.DescribeProperties());
    }
}
