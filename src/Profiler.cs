/*
 * Collects static UI helpers that act on shared application state. RunOnUiThread and IsUiThread
 * compare thread ids with AppHost.UiThreadId to decide whether work runs inline or goes to the
 * host. The RegenerateSelected methods inspect AppSettings.LoadedModels and either reset selection
 * masks and announce the change through EventBus, or report through the error logger. The tooltip
 * getters clamp settings to fixed ranges. ClearSupports and ClearBases collect removal commands
 * into one SupportBatch for AppSettings.UndoHistory, but only after the logger's prompt call
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FCore.objects;

internal static partial class Profiler
{
    public static PreviewRenderer Preview;

    /// <summary>
    /// Runs inline when AppHost.RunsInConsole is set or when already on the UI thread; otherwise it is
    /// handed to the host, and it is dropped if there is no host.
    /// </summary>
    public static void RunOnUiThread(Action action)
    {
        if (AppHost.RunsInConsole)
        {
            action();
            return;
        }

        if (IsUiThread())
        {
            action();
            return;
        }

        AppHost.ajpy()?.pfc(action);
    }

    public static bool IsUiThread()
    {
        return Thread.CurrentThread.ManagedThreadId.Equals(AppHost.UiThreadId);
    }

    public static void ViewFromFront()
    {
        var host = AppHost.ajpy();
        host.pew(CursorKind.VIEW_FROM_FRONT);
    }

    public static void ViewFromAbove()
    {
        var host = AppHost.ajpy();
        host.pew(CursorKind.VIEW_FROM_ABOVE);
    }

    /// <summary>
    /// Returns true at once if any shown model in Model mode is marked. Otherwise, when exactly one
    /// such model is shown and apply is set, it zeroes that model's selection mask, sends a
    /// ChangedMessage and returns true; every other case reports through the error logger and
    /// returns false.
    /// </summary>
    public static bool RegenerateSelectedBase(bool apply)
    {
        var models = AppSettings.LoadedModels;
        if (models.Where(model => model.IsMarked() && model.GetMode() == ItemKind3.Model && model.IsShown).Count() > 0)
        {
            return true;
        }
        var candidates = AppSettings.LoadedModels;
        // The single & computes the count even when apply is false, with the same outcome as &&.
        // Example: nothing marked, one shown model and apply false give false.
        if (candidates.Where(model => model.GetMode() == ItemKind3.Model && model.IsShown).Count() == 1 & apply)
        {
            var targets = AppSettings.LoadedModels;
            targets.Where(model => model.GetMode() == ItemKind3.Model && model.IsShown).First()
                .SetSelectionMask(0u);
            EventBus.Instance()
                .Send<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
            return true;
        }
        AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mil(), ResourceStrings2.mqs());
        return false;
    }

    /// <summary>
    /// Makes the same logger call, with the same two strings, as the failing path of both
    /// RegenerateSelected methods.
    /// </summary>
    public static void ShowSelectionHint()
    {
        AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mil(), ResourceStrings2.mqs());
    }

    /// <summary>
    /// Accepts 1000 to 30000 inclusive from settings; null settings or an out-of-range value such
    /// as 500 give 5000.
    /// </summary>
    public static int GetToolTipShowTime()
    {
        if (AppSettings.GetAppSettings() != null)
        {
            int showTimeMs = AppSettings.GetAppSettings().ToolTipShowTimeMs;
            if (showTimeMs >= 1000 && showTimeMs <= 30000)
            {
                return showTimeMs;
            }
        }

        return 5000;
    }

    /// <summary>
    /// Accepts 50 to 1000 inclusive; null settings or a value such as 2000 give 250.
    /// </summary>
    public static int GetToolTipDelay()
    {
        if (AppSettings.GetAppSettings() != null)
        {
            int delayMs = AppSettings.GetAppSettings().ToolTipDelayMs;
            if (delayMs >= 50 && delayMs <= 1000)
            {
                return delayMs;
            }
        }

        return 250;
    }

    /// <summary>
    /// Follows RegenerateSelectedBase with thresholds above one. More than one marked shown model
    /// returns true, and with apply and two or more shown models every shown model's mask is
    /// zeroed. Example: two shown, one marked and apply true clear both masks.
    /// </summary>
    public static bool RegenerateSelectedBases(bool apply)
    {
        var models = AppSettings.LoadedModels;
        if (models.Where(model => model.IsMarked() && model.GetMode() == ItemKind3.Model && model.IsShown).Count() > 1)
        {
            return true;
        }
        var candidates = AppSettings.LoadedModels;
        if (candidates.Where(model => model.GetMode() == ItemKind3.Model && model.IsShown).Count() > 1 & apply)
        {
            var targets = AppSettings.LoadedModels;
            foreach (RenderContext model in targets.Where(model => model.GetMode() == ItemKind3.Model && model.IsShown))
            {
                model.SetSelectionMask(0u);
            }

            EventBus.Instance()
                .Send<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
            return true;
        }

        AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.mil(), ResourceStrings2.mqs());
        return false;
    }

    public static bool ClearSupports(RenderContext model)
    {
        var models = new List<RenderContext>();
        models.Add(model);
        return ClearSupports(models);
    }

    /// <summary>
    /// A total of zero children, including for an empty list, returns true without prompting, so
    /// true means either nothing to remove or a batch was recorded.
    /// </summary>
    public static bool ClearSupports(List<RenderContext> models)
    {
        int supportCount = 0;
        foreach (RenderContext model in models)
        {
            supportCount += model.GetChildren().Count;
        }

        if (supportCount == 0)
        {
            return true;
        }

        // Nothing changes unless the logger's prompt call returns true. A listed model's base is
        // also removed whenever it has an Overlay, even if that model itself had no children.
        if (AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(ResourceStrings2.nce(), ResourceStrings2.kut() + ResourceStrings.GetString(1582503830)))
        {
            var batch = new SupportBatch();
            foreach (RenderContext model in models)
            {
                batch.Commands.AddRange(model.ExtractChildren(true, false).Commands);
                if (model.Overlay != null)
                {
                    batch.Commands.Add(new RemoveBaseStep(model));
                }
            }
            // Commands from every model share one batch, so the history gets a single step for the
            // whole call.
            AppSettings.UndoHistory.AddStep(batch, false);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts models with an Overlay; zero returns true without prompting. After confirmation, one
    /// RemoveBaseStep per such model goes into a single history step; a declined prompt returns
    /// false.
    /// </summary>
    public static bool ClearBases(List<RenderContext> models)
    {
        int baseCount = 0;
        foreach (RenderContext model in models)
        {
            if (model.Overlay != null)
            {
                baseCount++;
            }
        }

        if (baseCount == 0)
        {
            return true;
        }

        if (AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(ResourceStrings2.mme(), ResourceStrings2.kut() + ResourceStrings.GetString(1582503830)))
        {
            var batch = new SupportBatch();
            foreach (RenderContext model in models)
            {
                if (model.Overlay != null)
                {
                    batch.Commands.Add(new RemoveBaseStep(model));
                }
            }
            AppSettings.UndoHistory.AddStep(batch, false);
            return true;
        }

        return false;
    }
}
