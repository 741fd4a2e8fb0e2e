/*
 * A supports toolbar command whose constructor sets its name, category, description, help text,
 * priority and ShellCopyTool element type. When it changes, it installs an ActionToggle tool. If
 * SceneState accepts that tool, the command hides itself, becomes read-only and, where the main
 * window allows, places a new SupportEditor in a tool item. OnToolClosed is the toggle's callback
 * and only lifts read-only, so the command stays hidden.
 */
using System;

namespace ZalvaRa
{
    /*
        This shell command allows the copy of supports over more than one shell.
    */
    [ToolbarHint(CommandCategory.Supports, "With the shell copy command for supports you can copy supports over one or more disjoint shells. The algoritm figures out shell orientation automatically based on best fit. This works ideal for chains/prongs and other repetitive patterns.", 0)]
    internal sealed class SupportShellCopyCommand : ElementBase2
    {
        public SupportShellCopyCommand()
            : base(EncodedStringTable.LookupString(-2032650780))
        {
            SetCategory(EncodedStringTable.LookupString(-2032482785));
            SetDescription(EncodedStringTable.LookupString(-2032464198));
            SetElementType(typeof(ShellCopyTool));
            Priority = 1038;
            SetHelpText(LocalizedStrings.ResourceText053());
        }

        public override string GetTag()
        {
            return LocalizedStrings.LocalizedText2553();
        }

        public override string GetDescription()
        {
            return LocalizedStrings.LocalizedText2563();
        }

        protected override void OnChanged(EventArgs e)
        {
            ActionToggle toggle = new ActionToggle(LocalizedStrings.LocalizedText2553(), OnToolClosed);
            toggle.SetIsPaused(false);
            // Hiding, locking and opening the editor all depend on SetTool succeeding; otherwise
            // nothing else happens.
            if (SceneState.SetTool(toggle, false))
            {
                SetHidden(true);
                SetReadOnly(true);
                if (AppStartup.GetMainWindow().CanOpen<SupportEditor>())
                {
                    IToolItem toolItem = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032482785), false);
                    SupportEditor editor = new SupportEditor(toolItem);
                    PlaceElement(editor, toolItem);
                }
            }
        }

        public void OnToolClosed()
        {
            SetReadOnly(false);
        }
    }
}
