/*
 * A command whose ClearSupports sets the support flags of each given object group to zero and then
 * announces the change on the message bus, with nee forwarding to it unchanged. The constructor
 * takes its name, category, description and help text from looked-up strings, and OnChanged only
 * calls the base.
 */
using FCore.objects;
using System;
using System.Collections.Generic;

internal sealed class ClearSupportsCommand : ElementBase2
{
    // The name the scene layer's callers use (AppHost.lok.nee).
    public void nee(List<ObjectGroup> stls) => ClearSupports(stls);

    public ClearSupportsCommand() : base(EncodedStringTable.LookupString(-2032649291))
    {
        SetCategory(EncodedStringTable.LookupString(-2032649319));
        SetDescription(EncodedStringTable.LookupString(-2032649319));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        }


    public override string GetTag()
    {
        return EncodedStringTable.LookupString(-2032649319);
    }

    public override string GetDescription()
    {
        return EncodedStringTable.LookupString(-2032649319);
    }

    public void ClearSupports(List<ObjectGroup> stls)
    {
        foreach (var fstl in stls)
        {
            // Zero clears every flag at once. An empty list changes no object, but both messages
            // below are still sent.
            fstl.SetSupportFlags(0U);
        }

        MessageBus.GetInstance().SetSticky<ChangedMessage2>(new ChangedMessage2());
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
    }
}
