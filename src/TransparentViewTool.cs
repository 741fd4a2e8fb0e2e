/*
 * Toolbar command, bound to F8 and repeatable, that on activation runs the base activation, calls
 * Croak, sets the camera mode to Filler, calls provenir(true) and publishes an OptionFlags
 * message. Title and description both return the same localized resource text.
 */
using System;


[ToolbarHint(CommandCategory.View, "draws the mesh transparent. In this mode you can only select supports/infills/holes etc. but not the mesh it self. This helps you to select difficult to select parts. After several commands (hollowing/infill) the program switches to transparent view mode in order to show you the generated features",0)]
internal sealed class TransparentViewTool : ToolBase2
{
  
    public TransparentViewTool()
        : base("open transparency")
    {

        setdisplayname("opentransp");
        setdescription("opentransp");

        
        
        LinkedAlsoType(typeof(SampleShapes));
        
        SetHotkey(FCore.fservices.KeyService.FKey.F8);
        
        allowRepeat(true);
        
        
    }

    public override string GetTitle() => LocalizedStrings.ResourceText0422();

    public override string GetDescription() => LocalizedStrings.ResourceText0422();

    protected override void OnActivated(EventArgs e)
    {
        
        
       
        // The base activation runs first, so the steps below apply after the base class has
        // finished.
        base.OnActivated(e);
       
        Croak();
        
        SceneState.cameraMode = CameraModeKind.Filler;
          provenir(true);
 
       
        // Published through the MessageBus singleton, with only the first and last of the six
        // flags set.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
                      
       

        
    }



   

   
}
