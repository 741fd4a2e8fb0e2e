/*
 * Diagnostics page that shows status text, OpenGL extensions and shader module reports, with copy
 * buttons and a checkbox for OpenGL error logging. OnActivate lays the controls into the frame in
 * display order. OnDeactivate loads the checkbox from settings, attaches the copy handlers and
 * composes every text. IsReady writes the checkbox back to settings.
 */
using System;
using System.Reflection;

internal sealed class DiagnosticsPanel : TreeCommandBase
{
	/// <summary>
	/// All controls are created once, when the panel is constructed, and reused on later calls.
	/// </summary>
	private IFrameSettings settingsFrame = AppStartup.notifier.CreateRuleSet(default(List<IPersistable>));
	private Button2 copyInfoButton = AppStartup.notifier.CreateButton((EventHandler)null, LocalizedStrings.rjv());
	private IOptionItem infoText = AppStartup.notifier.CreateNamedItem(EncodedStringTable.LookupString(-2032654460), string.Empty);
	private CheckBoxInput logGlErrorsCheckBox = AppStartup.notifier.CreateTextItem(EncodedStringTable.LookupString(-2032654437), LocalizedStrings.LocalizedText292(), false, string.Empty);
	private Button2 copyExtensionsButton = AppStartup.notifier.CreateButton((EventHandler)null, LocalizedStrings.rjv());
	private IOptionItem extensionsText = AppStartup.notifier.CreateNamedItem(EncodedStringTable.LookupString(-2032654364), string.Empty);
	private IOptionItem modulesText = AppStartup.notifier.CreateNamedItem(EncodedStringTable.LookupString(-2032654348), string.Empty);
	public DiagnosticsPanel()
		: base(EncodedStringTable.LookupString(-2032444407), LocalizedStrings.LocalizedText029(), (SkiaSharp.SKBitmap)null)
	{
	}
	public override void OnActivate()
	{
		settingsFrame.SetValues(new float[2] { 70f, 30f });
		// Controls appear in the order they are applied: a heading with its copy button, then the
		// text area below it.
		settingsFrame.ApplyValues(LocalizedStrings.LocalizedText2032496455(), copyInfoButton);
		infoText.SetFlag(true);
		// Each text area is given a height of 150.
		infoText.SetItemHeight(150);
		infoText.SetVisible3(true);
		settingsFrame.ApplyValues(infoText);
		settingsFrame.ApplyValues(LocalizedStrings.LocalizedText2032496484());
		settingsFrame.ApplyValues(logGlErrorsCheckBox, copyExtensionsButton);
		extensionsText.SetFlag(true);
		extensionsText.SetVisible3(true);
		extensionsText.SetItemHeight(150);
		settingsFrame.ApplyValues(extensionsText);
		modulesText.SetFlag(true);
		modulesText.SetVisible3(true);
		modulesText.SetItemHeight(150);
		settingsFrame.ApplyValues(LocalizedStrings.LocalizedText293());
		settingsFrame.ApplyValues(modulesText);
		GetResource().AddControls(settingsFrame);
	}
	private void OnCopyExtensionsClick(object sender, EventArgs e)
	{
		AppStartup.GetCommandRouter().CopyToClipboard(extensionsText.GetTitle());
	}
	private void OnCopyInfoClick(object sender, EventArgs e)
	{
		AppStartup.GetCommandRouter().CopyToClipboard(infoText.GetTitle());
	}
	/// <summary>
	/// Finds the marker in the informational version and parses what follows it with an exact
	/// format and the invariant culture. Any miss returns DateTime.MinValue.
	/// </summary>
	private static DateTime GetBuildDate(System.Reflection.Assembly assembly)
	{
		System.Reflection.AssemblyInformationalVersionAttribute customAttribute = assembly.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>();
		if (customAttribute != null && customAttribute.InformationalVersion != null)
		{
			string informationalVersion = customAttribute.InformationalVersion;
			int num = informationalVersion.IndexOf(EncodedStringTable.LookupString(-2032654396));
			// A marker at index 0 is rejected as well as a missing one.
			if (num > 0)
			{
				// Skips six characters counted from the marker's start; the remaining text must
				// match the format completely.
				informationalVersion = informationalVersion.Substring(num + 6);
				if (DateTime.TryParseExact(informationalVersion, EncodedStringTable.LookupString(-2032654375), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var result))
				{
					return result;
				}
			}
		}
		return default(DateTime);
	}
	public override void OnDeactivate()
	{
		logGlErrorsCheckBox.SetBoxChecked(SceneState.GetSettings().LogOpenGLErrors);
		// Copy handlers read the text area at click time, so they copy whatever was composed last.
		copyInfoButton.AddActivatedHandler(OnCopyInfoClick);
		copyExtensionsButton.AddActivatedHandler(OnCopyExtensionsClick);
		infoText.SetTitle(AppStartup.GetMainWindow().SceneView.GetStatusText());
		IOptionItem info = infoText;
		string text = info.GetTitle();
		string obj = EncodedStringTable.LookupString(-2032654810);
		// Appended as True or False, showing whether the OS is Windows 10 or later.
		bool flag = OperatingSystem.IsWindowsVersionAtLeast(10, 0, 0, 0);
		info.SetTitle(text + obj + flag.ToString() + Environment.NewLine);
		IOptionItem info2 = infoText;
		string text2 = info2.GetTitle();
		string obj2 = EncodedStringTable.LookupString(-2032654834);
		DateTime dateTime = GetBuildDate(System.Reflection.Assembly.GetExecutingAssembly());
		info2.SetTitle(text2 + obj2 + dateTime.ToString() + Environment.NewLine);
		string text3 = string.Empty;
		string[] glslExtensions = DebugDraw.GlExtensions;
		foreach (string str in glslExtensions)
		{
			// One extension per line.
			text3 = text3 + str + Environment.NewLine;
		}
		string text4 = string.Empty;
		ShaderProgram[] modules = ServiceRegistry.Modules.ToArray();
		foreach (ShaderProgram module in modules)
		{
			// Reports are joined with no separator added here.
			text4 += module.GetReport();
		}
		modulesText.SetTitle(text4);
		// Misty rose flags any dirty module; light green means none.
		if (ServiceRegistry.AnyModuleDirty())
		{
			modulesText.SetTint(SkiaSharp.SKColors.MistyRose);
		}
		else
		{
			modulesText.SetTint(SkiaSharp.SKColors.LightGreen);
		}
		extensionsText.SetTitle(text3);
	}
	/// <summary>
	/// Saves the checkbox state to settings and always returns false.
	/// </summary>
	public override bool IsReady()
	{
		FCore.code.PelleRia pelleRia = SceneState.GetSettings();
		bool logOpenGLErrors = logGlErrorsCheckBox.IsBoxChecked();
		pelleRia.LogOpenGLErrors = logOpenGLErrors;
		return false;
	}
	public override void OnRefresh()
	{
	}
}
