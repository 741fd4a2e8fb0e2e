/*
 * Builds a diagnostics page from three multiline text boxes: licence and system facts, the debug
 * log, and the OpenGL shader reports. BuildSections lays the rows into one panel;
 * RefreshDiagnostics fills the boxes, colours the OpenGL text and wires the two buttons. The
 * OpenGL-error checkbox is read from the shared settings object in RefreshDiagnostics and written
 * back to it by ApplyLogSetting.
 */
using System;
using FCore.code;

internal sealed class DiagnosticsPage : EditorPage
{
    private IDisplaySettings DlLayout = AppHost.ControlFactory.AddPanel(null);
    private IImageItem DlLicenseButton = AppHost.ControlFactory.AddImageButton(null, ResourceStrings2.ButtonImage(), null);
    private IToggleItem DlLicense = AppHost.ControlFactory.AddTextLine("123", string.Empty);
    private IImageToggle enableerrors = AppHost.ControlFactory.AddCheckBox("Opengl errors", ResourceStrings2.CheckBoxImage(), false);
    private IImageItem DlBuildButton = AppHost.ControlFactory.AddImageButton(null, ResourceStrings2.ButtonImage(), null);
    private IToggleItem DlBuild = AppHost.ControlFactory.AddTextLine("123", string.Empty);
    private IToggleItem DlOpenGLInfo = AppHost.ControlFactory.AddTextLine("123", string.Empty);

    public DiagnosticsPage() : base("AboutText", ResourceStrings2.CoreDescription(), null, null)
    {
    }

    public override void BuildSections()
    {
        DlLayout.SetPalette(new float[] { 70f, 30f });
        DlLayout.SetOptions(new object[] { ResourceStrings2.InfoCaption(), DlLicenseButton });
        DlLicense.SetMultiline(true);
        DlLicense.SetHeight(150);
        DlLicense.IsPinned(true);
        DlLayout.SetOptions(new object[] { DlLicense });
        DlLayout.SetOptions(new object[] { ResourceStrings2.LogCaption() });
        DlLayout.SetOptions(new object[] { enableerrors, DlBuildButton });
        DlBuild.SetMultiline(true);
        DlBuild.IsPinned(true);
        DlBuild.SetHeight(150);
        DlLayout.SetOptions(new object[] { DlBuild });
        DlOpenGLInfo.SetMultiline(true);
        DlOpenGLInfo.IsPinned(true);
        DlOpenGLInfo.SetHeight(150);
        DlLayout.SetOptions(new object[] { ResourceStrings2.OpenGLCaption() });
        DlLayout.SetOptions(new object[] { DlOpenGLInfo });
        // The panel goes to the container only after every row has been passed to it.
        GetContainer().AddPropertyBags(new IPropertyBag[] { DlLayout });
    }

    private void DlBuildButton_Click(object sender, EventArgs e)
    {
        AppHost.GetImageStore().DeleteImage(DlBuild.Heading());
    }

    private void DlLicenseButton_Click(object sender, EventArgs e)
    {
        AppHost.GetImageStore().DeleteImage(DlLicense.Heading());
    }

    public override void RefreshDiagnostics()
    {
        // The checkbox starts from the stored setting, the same field ApplyLogSetting writes.
        enableerrors.IsChecked(AppSettings.GetSettings().LogOpenGLErrors);
        DlLicenseButton.AddClickedHandler(new EventHandler(DlLicenseButton_Click));
        DlBuildButton.AddClickedHandler(new EventHandler(DlBuildButton_Click));

        DlLicense.SetText((string)AppHost.GetInstance().DataManager.GetDiagnosticsText());
        // Heading() returns the text set so far, so this and the next SetText each append one
        // line: the Windows 10 check as True or False, then the build time read from the
        // informational version.
        DlLicense.SetText(DlLicense.Heading() + ResourceStrings.GetString(1582383037) + OperatingSystem.IsWindowsVersionAtLeast(10, 0, 0, 0).ToString() + Environment.NewLine);
        DlLicense.SetText(DlLicense.Heading() + ResourceStrings.GetString(1582383013) + GetLinkerTimestampUtc(System.Reflection.Assembly.GetExecutingAssembly()).ToString() + Environment.NewLine);

        // Each log line gets a newline after it, so the text ends with one; with no log lines the
        // box is empty.
        string str = string.Empty;
        foreach (string sz in DebugDrawing.LogLines)
        {
            str += sz + Environment.NewLine;
        }

        string str2 = string.Empty;
        // Reports are joined with no separator, so any break between them comes only from
        // GetReport's own text.
        foreach (ShaderProgram glversion in Graphics2.ShaderPrograms)
        {
            str2 += glversion.GetReport();
        }

        DlOpenGLInfo.SetText(str2);
        // Misty rose when Graphics2 reports OpenGL errors, light green otherwise.
        if (Graphics2.HasOpenGLErrors())
        {
            DlOpenGLInfo.SetTextColor(SkiaSharp.SKColors.MistyRose);
        }
        else
        {
            DlOpenGLInfo.SetTextColor(SkiaSharp.SKColors.LightGreen);
        }
        DlBuild.SetText(str);
    }

    /// <summary>
    /// Takes the part after "+build." in the informational version and parses it as exactly sixteen
    /// digits, year through hundredths of a second, in the invariant culture. A missing attribute,
    /// a missing marker or a failed parse returns default(DateTime).
    /// </summary>
    private static DateTime GetLinkerTimestampUtc(System.Reflection.Assembly assembly)
    {
        var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>(assembly);
        if (attribute != null && attribute.InformationalVersion != null)
        {
            var ver = attribute.InformationalVersion;
            var plusIdx = ver.IndexOf("+build.");
            // Index 0 is refused as well, so a version made only of the build suffix also gives
            // the default.
            if (plusIdx > 0)
            {
                ver = ver.Substring(plusIdx + "+build.".Length);
                DateTime dtb;

                if (DateTime.TryParseExact(ver, "yyyyMMddHHmmssff", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtb))
                {
                    return dtb;
                }
            }
        }
        return default(DateTime);
    }

    /// <summary>
    /// Copies the checkbox state into the shared settings and always returns false.
    /// </summary>
    public override bool ApplyLogSetting()
    {
        PelleRia settings = AppSettings.GetSettings();
        settings.LogOpenGLErrors = enableerrors.IsChecked();
        return false;
    }

    public override void OnDeactivated()
    {
    }
}
