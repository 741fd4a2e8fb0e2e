/*
 * Static helpers shared by panels: running an action on the UI thread, switching the main window's
 * cursor, checking or making a selection among the visible objects on the Default layer, and
 * reading tooltip timings limited to fixed ranges. ConfirmAndQueueItems asks before it records one
 * StateBinding for each item that has supports, as a single undo step.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class SelectionHelper
{

    public static ContentPanel SharedState;

    public static void InvokeOnUiThread(System.Action action)
    {
        // In console mode the action always runs at once on the calling thread.
        if (AppStartup.consoleMode)
        {
            action.Invoke();

            return;
        }

        // On the UI thread the action runs at once, before this method returns.
        if (IsOnUiThread())
        {
            action.Invoke();

            return;
        }

        // From other threads the action is handed to the main window; when GetMainWindow returns
        // null, the action is not run.
        AppStartup.GetMainWindow()?.RunOnUiThread(action);
    }

    /// <summary>
    /// The current thread counts as the UI thread only when its managed id equals
    /// AppStartup.OwnerThreadId.
    /// </summary>
    public static bool IsOnUiThread() =>
        System.Threading.Thread.CurrentThread.ManagedThreadId.Equals(AppStartup.OwnerThreadId);

    public static void SetModeThree() =>
        AppStartup.GetMainWindow().ApplyCursorShape(CursorShape.Wait);

    public static void SetModeOne() =>
        AppStartup.GetMainWindow().ApplyCursorShape(CursorShape.Arrow);

    /// <summary>
    /// Candidates are objects on the part layer (Default) with atpr set. This returns true without changes when
    /// any candidate already passes xhf. With apply set and exactly one candidate, it acts on that
    /// one and publishes OptionFlags. With zero or several candidates, or apply false, it logs the
    /// error and returns false.
    /// </summary>
    public static bool TryApplySelection(bool apply)
    {
        // Any visible Default-layer object that is already selected is enough for this to return
        // true.
        if (
            SceneState.stlObjects
                .Where(item => item.GetSelected() && item.GetAlignment() == DisplayLayer.Default && item.IsShown)
                .Count() > 0
        ) {return true;}
        if (
            SceneState.stlObjects
                .Where(item => item.GetAlignment() == DisplayLayer.Default && item.IsShown)
                .Count() == 1
            && apply
        ) {
            // Only reached when exactly one visible Default-layer object exists, so First always
            // finds it.
            SceneState.stlObjects
                .Where(item => item.GetAlignment() == DisplayLayer.Default && item.IsShown)
                .First()
                .Select(0);

            MessageBus.GetInstance().Publish(
                new OptionFlags(
                    true,
                    true,
                    false,
                    true,
                    false,
                    true))
            ;

            return true;
        }

        // Reached with zero or several visible candidates, or when apply is false. It shows the
        // same message as ReportStatus.
        AppStartup.GetErrorLogger().ShowInfo(
            LocalizedStrings.LocalizedText0672(),
            LocalizedStrings.LocalizedText2902());

        return false;
    }

    public static void ReportStatus() => AppStartup.GetErrorLogger().ShowInfo(
        LocalizedStrings.LocalizedText0672(),
        LocalizedStrings.LocalizedText2902());

    public static int GetToolTipShowTime()
    {
        if (SceneState.GetSettings() != null)
        {
            int showTime = SceneState.GetSettings().ToolTipShowTimeMs;

            // Values from 1000 to 30000 ms are used as they are. Anything else, such as 500, falls
            // back to 5000, and so does missing settings.
            if (showTime >= 1000 && showTime <= 30000) return showTime;
        }

        return 5000;
    }

    public static int GetToolTipDelay()
    {
        if (SceneState.GetSettings() != null)
        {
            int  delay = SceneState.GetSettings().ToolTipDelayMs;

            // Accepts 50 to 1000 ms and falls back to 250 otherwise.
            if (delay >= 50 && delay <= 1000) return delay;
        }

        return 250;
    }

    public static bool TrySelectMultipleItems(bool apply)
    {
        // This needs at least two selected objects. If only one is selected while several are
        // visible and apply is set, all of them get selected below.
        if (
            SceneState.stlObjects
                .Where(item => item.GetSelected() && item.GetAlignment() == DisplayLayer.Default && item.IsShown)
                .Count() > 1
        ) {return true;}
        if (
            SceneState.stlObjects
                .Where(item => item.GetAlignment() == DisplayLayer.Default && item.IsShown)
                .Count() > 1
            && apply
        ) {
            // Every visible Default-layer object is selected, and OptionFlags is published once
            // after the loop.
            foreach (FCore.objects.ObjectGroup stl in
                SceneState.stlObjects.Where(
                    item =>
                        item.GetAlignment() == DisplayLayer.Default &&
                        item.IsShown))
            {
                stl.Select(0);
            }

            MessageBus.GetInstance().Publish(
                new OptionFlags(
                    true,
                    true,
                    false,
                    true,
                    false,
                    true))
            ;

            return true;
        }

        AppStartup.GetErrorLogger().ShowInfo(
            LocalizedStrings.LocalizedText0672(),
            LocalizedStrings.LocalizedText2902());

        return false;
    }

    public static bool TrySelectItem(FCore.objects.ObjectGroup item)
    {
        List<FCore.objects.ObjectGroup> items = [item];

        // ValidateSelection returns true for any input, so TrySelectItem always returns true.
        return ValidateSelection(
            items,
            false);
    }

    public static bool ValidateSelection(List<FCore.objects.ObjectGroup> items, bool silent) => true;

    /// <summary>
    /// Only items with a non-null PartSupports count. With none, it returns true without asking. A declined
    /// prompt returns false and queues nothing. Accepted items are recorded together in one group.
    /// </summary>
    public static bool ConfirmAndQueueItems(List<FCore.objects.ObjectGroup> items)
    {
        int count = 0;

        // This first pass only counts, so that the prompt is skipped when no item has supports.
        foreach (FCore.objects.ObjectGroup stl in items)
        {
            if (stl.PartSupports != null) count++;
        }

        if (count == 0) return true;

        if (
            AppStartup.GetErrorLogger().AskYesNo(
                LocalizedStrings.LocalizedText1682(),
                LocalizedStrings.rjg() + EncodedStringTable.LookupString(-2032513910)))
        {
            CompositeGroup group = new CompositeGroup();

            foreach (FCore.objects.ObjectGroup stl in items)
            {
                // Items without supports are skipped, so the group ends up with exactly count
                // children.
                if (stl.PartSupports != null) group.Children.Add(new StateBinding(stl));

            }

            SceneState.undoHistory.RunStep(group, false);

            return true;
        }

        return false;
    }
}
