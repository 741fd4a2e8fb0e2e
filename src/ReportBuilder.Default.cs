internal sealed partial class ReportBuilder
{
    private static ReportBuilder defaultBuilder;

    /// <summary>A report builder with no extra variable types (the defaults a help text refers to).</summary>
    public static ReportBuilder Default => defaultBuilder ??= new ReportBuilder();
}
