namespace FCore.pelleria
{
    /// <summary>
    /// Which profile a console setting command reads or changes. The machine profile is called by
    /// three names in the commands; they share one value.
    /// </summary>
    public enum FSettingType
    {
        PrintProfile = 0,
        MachineSettings = 1,
        MachineParameter = MachineSettings,
        PrinterProfile = MachineSettings,
        SupportProfile = 2
    }
}
