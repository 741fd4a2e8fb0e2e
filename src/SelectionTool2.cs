/*
 * Registers a toolbox element whose change event switches the scene to a selection tool in Select
 * mode, reusing the active SelectionTool when there is one.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FCore;

sealed class SelectionTool2 : ElementBase2
{

    public SelectionTool2() : base(EncodedStringTable.LookupString(-2032649242))
    {
        SetCategory(EncodedStringTable.LookupString(-2032481041));
        SetDescription(EncodedStringTable.LookupString(-2032481041));
        SetElementType(typeof(bqf));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText3022();
    }

    /// <summary>
    /// Returns the same localized text as GetTag, not the value passed to SetDescription.
    /// </summary>
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText3022();
    }

    protected override void OnChanged(EventArgs args)
    {
        base.OnChanged(args);

        if (SceneState.IsToolOfType(typeof(SelectionTool)))
        {
            ((SelectionTool)SceneState.activeMode).ApplyMode(DialogMode.Select);
            return;
        }

        // Otherwise a new SelectionTool is installed, and the option flags are published only when
        // SetTool reports success.
        if (SceneState.SetTool(new SelectionTool(DialogMode.Select, null, null), false))
        {
            MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));
        }
    }
}
