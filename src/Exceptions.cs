/// <summary>
/// A crash report (CrashReporter): the exception chain (types, messages, stack traces), the
/// program, system and graphics card, and what the user added. Saved in the report zip or sent
/// (as XML: XmlSerializer takes public types only).
/// </summary>
public sealed class Exceptions
{
    public Guid UniqueId { get; set; } = Guid.NewGuid();

    public DateTime Created { get; set; } = DateTime.UtcNow;

    public string ExceptionType { get; set; } = string.Empty;

    public string ExceptionMessage { get; set; } = string.Empty;

    public string ExceptionStackTrace { get; set; } = string.Empty;

    public int Whitelabel { get; set; }

    public string GpuVendor { get; set; } = string.Empty;

    public string GpuOpenGLVersion { get; set; } = string.Empty;

    public string GpuShadingVersion { get; set; } = string.Empty;

    public string GpuOpenGLRenderder { get; set; } = string.Empty;

    public int SoftwareVersion { get; set; }

    public string Os { get; set; } = string.Empty;

    public string UserEmail { get; set; } = string.Empty;

    public string UserRemarks { get; set; } = string.Empty;
}
