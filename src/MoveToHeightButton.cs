using System;
using FCore.objects;
using OpenTK.Mathematics;

[ToolbarHint(CommandCategory.Move, "This button allows you to quickly move your object " +
   "to a fixed height from the build platform. You can use absolute translation " +
   "if you need another specific amount.", 0)]
internal sealed class MoveToHeightButton : ScaledItemHost
{

   public MoveToHeightButton() : base(EncodedStringTable.LookupString(-2032532978))
   {

       this.SetCategory(EncodedStringTable.LookupString(-2032447657));
       this.SetDescription(EncodedStringTable.LookupString(-2032447657));
       this.SetModified(true);

       this.SetElementType(typeof(DemoShapeDrawing));
       this.SetHelpText(LocalizedStrings.LocalizedText166());
   }

   public override string GetTag()
   {

       return LocalizedStrings.LocalizedText172();

   }

   public override string GetDescription()
   {

       return LocalizedStrings.LocalizedText172();

   }

   protected override void OnChanged(EventArgs e)
   {

       base.OnChanged(e);

       // The height is read from the current machine on every click, so a machine change applies
       // without rebuilding the button. Base handling runs first. With no selected part in the scene the window's parts are
       // moved, by the window's step to the window machine's distance, as its high button moves them.
       if (!SceneState.stlObjects.Exists(part => part.GetSelected()))
       {
           ModelProcessor.ProcessModels(AppSettings.GetSelectedMachine().BuildTableDistanceLow);
           return;
       }
       this.ApplyScale(SceneState.GetMachine().BuildTableDistanceLow);

   }

}
