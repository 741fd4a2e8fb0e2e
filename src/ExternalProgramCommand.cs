/*
 * Toolbar command that starts the external program set in the current machine profile, optionally
 * giving it the path of a slice result. The toolbar path goes through OnChanged, which calls
 * RunProgram with no path. RunProgram checks the machine's ExternalProgram flag, resolves the
 * executable with GetProgramPath, builds the argument string and starts the process.
 * GetProgramPath tries up to three locations and reports every one it tried when none exists.
 */
using System;
using System.Diagnostics;
using System.IO;

[ToolbarHint(CommandCategory.Slice, "\nWith this tool you can start an external program. \nAn example usage could be a print controller that you use to control your machine from your PC. \nThe path to this program is set in the print profile. If the path is set, the program will try to start up the program automatically after slicing has completed.\nThe first argument given to the external program is the full path to the slice result. (zip or folder)\n", 0)]
internal sealed class ExternalProgramCommand : ElementBase2
{
	public ExternalProgramCommand()
		: base(EncodedStringTable.LookupString(-2032662860))
	{
		SetCategory(EncodedStringTable.LookupString(-2032462462));
		SetDescription(EncodedStringTable.LookupString(-2032462462));
		SetElementType(typeof(ArrowSymbol));
		SetHelpText(LocalizedStrings.LocalizedText2032478615());
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText1783();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText1783();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// With a null path the argument string stays empty and the template block below is
		// skipped, so the program starts with no arguments.
		RunProgram(null);
	}

	public void RunProgram(string slicePath)
	{
		if (!SceneState.GetMachine().ExternalProgram)
		{
			AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText2032500713());
			return;
		}
		string programPath = GetProgramPath();
		if (string.IsNullOrEmpty(programPath))
		{
			return;
		}
		string arguments = string.Empty;
		if (!string.IsNullOrEmpty(slicePath))
		{
			// By default the only argument is the quoted slice path.
			arguments = FileSystemHelper.QuoteArgument(slicePath, false);
		}
		// The template is only expanded when both the template and a slice path are set. Without a
		// slice path, any template is ignored.
		if (!string.IsNullOrEmpty(SceneState.GetMachine().ExternalProgramArguments) && !string.IsNullOrEmpty(slicePath))
		{
			// When the template holds the token that is later replaced by the full slice path, the
			// default quoted path is dropped so the path is not passed twice.
			if (SceneState.GetMachine().ExternalProgramArguments.Contains(EncodedStringTable.LookupString(-2032662887)))
			{
				arguments = string.Empty;
			}
			// Built from the grandparent of the slice path plus a suffix from the string table.
			// Slash-converted copies of it and of the path are made for the tokens below.
			string directory = FileSystemHelper.GetGrandparentDirectory(slicePath) + EncodedStringTable.LookupString(-2032505361);
			string directorySlashed = directory.Replace('\\', '/');
			string pathSlashed = slicePath.Replace('\\', '/');
			// DirectoryInfo.Name yields the last path segment, whether the slice result is a file
			// or a folder.
			string name = new DirectoryInfo(slicePath).Name;
			// Each space-separated template part has every token replaced, is quoted on its own,
			// and is appended after a separator from the string table.
			foreach (string part in SceneState.GetMachine().ExternalProgramArguments.Split(' ', StringSplitOptions.None))
			{
				string argument = part.Replace(EncodedStringTable.LookupString(-2032662805), name);
				argument = argument.Replace(EncodedStringTable.LookupString(-2032662799), directorySlashed);
				argument = argument.Replace(EncodedStringTable.LookupString(-2032662821), pathSlashed);
				argument = argument.Replace(EncodedStringTable.LookupString(-2032663263), directory);
				argument = argument.Replace(EncodedStringTable.LookupString(-2032662887), slicePath);
				arguments = arguments + EncodedStringTable.LookupString(-2032513257) + FileSystemHelper.QuoteArgument(argument, false);
			}
			// Trimming removes spaces left at either end of the joined string.
			arguments = arguments.TrimEnd(' ');
			arguments = arguments.TrimStart(' ');
		}
		ProcessStartInfo startInfo = new ProcessStartInfo(programPath);
		// With shell execution off, the path must name an executable that can be started directly.
		startInfo.UseShellExecute = false;
		startInfo.Arguments = arguments;
		new Process
		{
			StartInfo = startInfo
		}.Start();
	}

	private string GetProgramPath()
	{
		string path = SceneState.GetMachine().ExternalProgramPath;
		// Collects each candidate that failed, separated by blank lines, for the error message.
		string triedPaths = string.Empty;
		if (!File.Exists(path))
		{
			triedPaths = triedPaths + path + Environment.NewLine + Environment.NewLine;
			// Second try: the configured value taken relative to the application's executable
			// directory.
			path = AppStartup.GetExecutableDirectory() + FileSystemHelper.GetSeparator() + SceneState.GetMachine().ExternalProgramPath;
			if (!File.Exists(path))
			{
				triedPaths = triedPaths + path + Environment.NewLine + Environment.NewLine;
				// Third try: the same value under a subfolder of the executable directory.
				path = AppStartup.GetExecutableDirectory() + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032511621) + FileSystemHelper.GetSeparator() + SceneState.GetMachine().ExternalProgramPath;
				if (!File.Exists(path))
				{
					triedPaths = triedPaths + path + Environment.NewLine + Environment.NewLine;
					// The error lists all three tried paths. The empty return makes RunProgram
					// stop without starting anything.
					AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032478530() + EncodedStringTable.LookupString(-2032513250) + LocalizedStrings.LocalizedText243() + EncodedStringTable.LookupString(-2032509569) + Environment.NewLine + Environment.NewLine + LocalizedStrings.LocalizedText2592() + EncodedStringTable.LookupString(-2032513939) + Environment.NewLine + Environment.NewLine + triedPaths);
					return string.Empty;
				}
			}
		}
		return path;
	}
}
