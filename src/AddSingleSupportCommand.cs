/*
 * Defines a string-valued expression parameter, toolbar commands that start placing single
 * supports and base connectors, and a holder for two points. TextParameter2 keeps one string,
 * returns it as its formatted value, and takes over the text of a matching expression.
 * AddSingleSupportCommand installs an interactive tool and opens an editor on the support
 * profile's single-support settings. It stays read-only until the tool calls ClearBusy.
 * BaseConnectorCommand turns every selected model-layer part into a support pad step and runs all
 * the steps together through the undo history.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds one string as its value. The label is set once in the constructor, while the text can be
/// replaced by SetText or by a successful MatchesExpression.
/// </summary>
internal sealed class TextParameter2 : Expression
{
    private string text;
    public TextParameter2(string _name, string _sym) : base(_name)
    {
        SetText(_sym);
        SetLabel(EncodedStringTable.LookupString(-2032483677));
    }
    public string GetText()
    {
        return text;
    }
    public void SetText(string _sym)
    {
        text = _sym;
    }

    /// <summary>
    /// Ignores both the name and the culture and returns the stored text as is, so the result never
    /// depends on locale.
    /// </summary>
    public override string Format(string name, System.Globalization.CultureInfo culture)
    {
        return GetText();
    }
    /// <summary>
    /// Adds nothing to either list, so a text parameter never shows up among the numeric variables.
    /// </summary>
    public override void AddVariables(List<string> names, List<double> values)
    {
    }
    /// <summary>
    /// A match needs equal sources and the exact same runtime type, so the cast below cannot fail.
    /// On success this instance copies Set's text, so matching also changes the receiver.
    /// </summary>
    public override bool MatchesExpression(Expression Set)
    {
        if (!Set.GetSource().Equals(GetSource())) return false;
        if (!Set.GetType().Equals(this.GetType())) return false;
        SetText(((TextParameter2)Set).GetText());
        return true;
    }
}

//------------------------------------------------------------------------------------------
[ToolbarHint(CommandCategory.Supports, "The single support is the most simple support. It has a foot, main column and connecting cylinder to the object. Select the object to place supports. When pressing enter you generate all meshes. When you select a single support you can edit it's properties.", 0)]
internal sealed partial class AddSingleSupportCommand : ElementBase2
{
    /// <summary>
    /// Category and description are both set from the same table entry, and the shortcut combines
    /// its keys as flags with bitwise OR.
    /// </summary>
    public AddSingleSupportCommand() : base(EncodedStringTable.LookupString(-2032523894))
    {
        SetCategory(EncodedStringTable.LookupString(-2032471690));
        SetDescription(EncodedStringTable.LookupString(-2032471690));
        SetElementType(typeof(SinglePoleIcon));
        AssignShortcut(FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
        SetNotifying(true);
        SetHelpText(LocalizedStrings.rab());
    }
    public override string GetTag() { return LocalizedStrings.rab(); }
    public override string GetDescription() { return LocalizedStrings.rab(); }
    /// <summary>
    /// Installs an action tool that takes BuildSupportAt as its per-slice action, ClearBusy as its
    /// closing action and DrawSupportPreview as its message action. The command is hidden, made
    /// read-only and given an editor on the profile's SupportSingleSetting only if SceneState
    /// accepts the tool. Otherwise nothing else changes.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        ActionMenuItem Dlg = new ActionMenuItem(LocalizedStrings.rab(),
            new Action<SliceInfo>(BuildSupportAt), new Action(ClearBusy), true);
        Dlg.SetMessageAction(new Action<ItemSlot>(DrawSupportPreview));
        if (SceneState.SetTool(Dlg, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem supp = AppStartup.dialogFactory.
                CreateFileStore(EncodedStringTable.LookupString(-2032498201), true);
            AttachedObjectEditor edit = new AttachedObjectEditor(supp, true,
                SceneState.GetSupportProfile().SupportSingleSetting);
            AppStartup.GetMainWindow().ActivateTool(edit, supp, true);
        }
    }
    /// <summary>
    /// Called back by the tool when it ends. It only lifts read-only, so the command stays hidden
    /// as set in OnChanged.
    /// </summary>
    public void ClearBusy()
    {
        SetReadOnly(false);
    }
}
//------------------------------------------------------------------------------------------
internal sealed partial class LongPointPair
{
    /// <summary>
    /// Public fields with no checks; the constructor stores the two points as given.
    /// </summary>
    public LongPoint topP;
    public LongPoint bottomP;

    public LongPointPair(LongPoint _topP, LongPoint _bottomP)
    {
        topP = _topP;
        bottomP = _bottomP;
    }
}
[ToolbarHint(CommandCategory.Supports, "The base connector can be added to multiple parts on your build table. It can only be added when you are not inside " +
    "supporting view mode. Select multiple parts and click the connector button to add this item. It will help you to easily peel all your parts from your build table. ", 0)]
internal sealed class BaseConnectorCommand : SupportOptionsBase
{
    public BaseConnectorCommand() : base(EncodedStringTable.LookupString(-2032650331))
    {
        SetCategory(EncodedStringTable.LookupString(-2032477553));
        SetDescription(EncodedStringTable.LookupString(-2032473961));
        SetElementType(typeof(TriangleOutlineIcon));
        SetHelpText(LocalizedStrings.rea());
    }

    public override string GetTag()
        {return LocalizedStrings.rdy();}

    public override string GetDescription()
        { return LocalizedStrings.rdz(); }

    /// <summary>
    /// Lays a base connector with the support profile's settings under every selected part of the
    /// model layer (SelectionFilter), all as one undo step.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        var steps = new CompositeGroup();
        // The ??= builds the delegate bound to SelectionFilter.Instance.Accepts on the first run
        // and reuses it afterwards. Each accepted part gets its own SupportPad from the profile's
        // base-connector settings, wrapped in an ObjectTracker. With no accepted part, an empty
        // group is still executed.
        foreach (FCore.objects.ObjectGroup part in System.Linq.Enumerable.Where(SceneState.stlObjects, SelectionFilter.Predicate ??= SelectionFilter.Instance.Accepts))
            steps.AddChild(new ObjectTracker(part, new SupportPad(part, SceneState.GetSupportProfile().SupportBaseConnectorSetting, GetDescription())));
        SceneState.undoHistory.Execute(steps, false);
    }
    [System.Serializable]
    private sealed class SelectionFilter
    {
        /// <summary>
        /// Null until BaseConnectorCommand.OnChanged first assigns it; being static, it holds one
        /// delegate for every later run.
        /// </summary>
        public static Func<FCore.objects.ObjectGroup, bool> Predicate;
        public static readonly SelectionFilter Instance = new SelectionFilter();
        /// <summary>
        /// Both conditions must hold: a selected part on another display layer is skipped, and so
        /// is an unselected model part.
        /// </summary>
        internal bool Accepts(FCore.objects.ObjectGroup s) 
        {
            if (!s.GetSelected()) return false;
            return s.GetAlignment() == DisplayLayer.Model;
        }
    }
}
