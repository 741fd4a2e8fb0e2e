/// <summary>
/// Declares a command listed under the Supports settings page with help text in ImageAttribute. Its
/// constructor passes an ID string to CommandBase3 and sets four values through phg, phi, phm and
/// phj. Two overrides return resource strings, one from DisplayName and one from the other
/// override.
/// </summary>
[ImageAttribute(SettingsPage.Supports, "The support feet connector command generates a mesh structure that connects all feet of your support structure. \r\nThis can be beneficial in case you are printing on a build platform with holes.\r\nIt works on both supports generated in the software but also on files that already have supports. The taper is a small amount of incline that you can \r\nuse in case of using the triangulation mode. ", 0)]
internal sealed class SupportFeetConnectorCommand : CommandBase3
{
    public SupportFeetConnectorCommand() : base(ResourceStrings.GetString(1582378393)) // ID
    {
        phg(ResourceStrings.GetString(1582532163));
        phi(ResourceStrings.GetString(1582551170));
        // phm receives a Type, GuideLines, unlike the three calls around it, which pass strings.
        phm(typeof(GuideLines));
        phj(ResourceStrings2.kpt());
    }
    
    public override string DisplayName()
    {
        return ResourceStrings2.lgw();
    }
    
    public override string __n2f613f4dfeabb1b45565e8fc()
    {
        return ResourceStrings2.lgx();
    }
}
