/*
 * Switches the scene to support mode when the element changes. If a SelectionTool is already
 * active, only that tool's mode is changed; otherwise a new SelectionTool in support mode is
 * installed.
 */
using System;

internal sealed class SupportModeTool : ElementBase2
{

   public SupportModeTool() : base(EncodedStringTable.LookupString(-2032649670))
   {

       this.SetCategory(EncodedStringTable.LookupString(-2032481479));
       this.SetDescription(EncodedStringTable.LookupString(-2032481479));
       this.SetElementType(typeof(LayoutView));
       this.SetHelpText(LocalizedStrings.LocalizedText2622());

   }

   public override string GetTag()
   {

       return LocalizedStrings.LocalizedText3042();

   }

   public override string GetDescription()
   {

       return LocalizedStrings.LocalizedText3042();

   }

   protected override void OnChanged(EventArgs e)
   {

       base.OnChanged(e);

       if (SceneState.IsToolOfType(typeof(SelectionTool)))
       {

           ((SelectionTool)SceneState.activeMode).ApplyMode(DialogMode.Support);
           return;

       }

       // The OptionFlags message is published only when SetTool reports success, and always after
       // base handling has run.
       if (SceneState.SetTool(new SelectionTool(DialogMode.Support, null, null), false))
       {

           MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));

       }

   }

}
