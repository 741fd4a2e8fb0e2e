using System;
using System.Collections.Generic;
using System.IO;

[ImageAttribute("Open", SettingsPage.File, "Open a file of any of the aviable types. This clears the build platform with any current work.", 0)]
internal sealed class OpenFileCommand : CommandBase
{

  public void OpenImportFile(bool a, bool d) => OpenFiles(a, d);

  // AppHost.Importer's name (the advanced import); its one caller gives no callback.
  public void ShowImport(bool a, bool d, Action<ModelImporter> c) => OpenFiles(a, d);

  public OpenFileCommand()
    : base(ResourceStrings.GetString(1582518621))
  {
    this.SetLabel(ResourceStrings.GetString(1582531467));
    this.SetTooltip(ResourceStrings.GetString(1582531467));
    this.SetItemType(typeof (PolygonPainter));
    this.AssignShortcut(FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F3 | FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
    this.SetIsLoaded(true);
    this.SetIndex(1);
    this.SetCategory(ResourceStrings2.mes());
  }

  public override string Code() => ResourceStrings2.mes();

  public override string GetDescriptionText() => ResourceStrings2.mes();

  protected override void OnChanged(EventArgs a)
  {
    base.OnChanged(a);
    // When iso() reports zero, files open without asking.
    if (AppSettings.UndoStack.iso() == 0)
    {
      this.OpenFiles(false, false);
      return;
    }
    bool? nullable = AppHost.GetErrorLogger().__n8d05bf96465b23e77b15ecd4(ResourceStrings2.mot(), ResourceStrings2.moo());
    bool? flag = nullable;
    // A null answer means the dialog was dismissed, and nothing happens.
    if (!flag.HasValue)
      return;
    // A true answer runs SaveWithFlags and does not open files.
    if (flag.GetValueOrDefault())
    {
      CommandRegistry.Save.SaveWithFlags(false, true);
      return;
    }
    flag = nullable;
    bool flag1 = false;
    if (!(flag.GetValueOrDefault() == flag1 & flag.HasValue))
      return;
    this.OpenFiles(false, false);
  }

  public void OpenFiles(bool a, bool d)
  {
    using (ProfileFileDialog dialog = AppHost.Locator.__n9fb38ac9727929f0677769e7())
    {
      if (!dialog.__na237b08343d77cf55d1a1ba0(AppHost.ModelFileFilters(), true, true, a ? ResourceStrings2.lno() : ResourceStrings2.mes(), AppSettings.GetSettings().OpenDialogFilterIndex))
        return;
      // Saves the chosen filter index so the next dialog starts on it.
      AppSettings.GetSettings().OpenDialogFilterIndex = dialog.GetChosenFilterIndex();
      // The workspace is cleared only when replacing work and at least one file was chosen. It is
      // cleared before any file loads.
      if (!a && dialog.GetChosenFiles().Length != 0)
        FileWorkflow.ResetWorkspace();
      string[] files = dialog.GetChosenFiles();
      // While SupportsImported is set, paths without SupportFilesSuffix open first and paths with it open after. The a and d
      // flags are not passed on here. Clearing SupportsImported afterwards limits this ordering to a single
      // open.
      if (CommandRegistry.ThinSupportImport.SupportsImported)
      {
        List<string> stringList1 = new List<string>();
        List<string> stringList2 = new List<string>();
        foreach (string path in files)
        {
          if (path.Contains(CommandRegistry.ThinSupportImport.SupportFilesSuffix))
            stringList2.Add(path);
          else
            stringList1.Add(path);
        }
        foreach (string path in stringList1)
          FileWorkflow.OpenFile(path, false, false, false, false, null);
        foreach (string path in stringList2)
          FileWorkflow.OpenFile(path, false, false, false, false, null);
        CommandRegistry.ThinSupportImport.SupportsImported = false;
      }
      else
      {
        foreach (string path in files)
          FileWorkflow.OpenFile(path, false, false, a, d, null);
      }
    }
  }

  public CommandResult OpenPath(PathSettings a)
  {
    // A missing path reports Error. Otherwise the call returns BackgroundWorkStarted once the open
    // has been started.
    if (string.IsNullOrEmpty(a.Path) || a.Path.Length == 0)
    {
      AppHost.WriteCommandOutput(ResourceStrings.GetString(1582374381));
      return CommandResult.Error;
    }
    FileWorkflow.OpenFile(a.Path, false, false, false, false, null);
    return CommandResult.BackgroundWorkStarted;
  }

  public override CommandResult Execute(params string[] a)
  {
    PathSettings a1 = new PathSettings();
    // Arguments that fail to parse give InvalidArguments without opening anything.
    return a1.Parse(a) ? this.OpenPath(a1) : CommandResult.InvalidArguments;
  }

  public override void Commit()
  {
    PathSettings settings = new PathSettings();
    AppHost.WriteCommandOutput(this.GetCommandIdentifier().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + settings.GetUsage());
  }
}
