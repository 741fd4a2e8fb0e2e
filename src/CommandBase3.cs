/*
 * Abstract command base that puts each subclass in the category from ResourceStrings2.nij at
 * construction, and offers one call that passes false to IsVisible on seven CommandRegistry view
 * entries.
 */
using System.Windows.Forms;


internal abstract class CommandBase3 : CommandBase
{
	public CommandBase3 (string caption) : base (caption)
	{
		SetCategory (ResourceStrings2.nij ());
	}

	public void DisableSwitches ()
	{
		CommandRegistry.TopView.IsVisible (false);
		CommandRegistry.FrontView.IsVisible (false);
		CommandRegistry.LeftView.IsVisible (false);
		CommandRegistry.IsometricView.IsVisible (false);
		CommandRegistry.PerspectiveView.IsVisible (false);
		CommandRegistry.BottomView.IsVisible (false);
		CommandRegistry.RightView.IsVisible (false);
	}
}
