using System.Windows.Forms;


internal abstract class CommandBase3 : CommandBase
{
	public CommandBase3 (string caption) : base (caption)
	{
		SetCategory (ResourceStrings2.nij ());
	}

	/// <summary>
	/// Each entry is a static CommandRegistry field, so hiding it affects every user of that entry,
	/// not only this command.
	/// </summary>
	public void DisableSwitches ()
	{
		CommandRegistry.adls.IsVisible (false);
		CommandRegistry.adlw.IsVisible (false);
		CommandRegistry.adlu.IsVisible (false);
		CommandRegistry.adlx.IsVisible (false);
		CommandRegistry.adly.IsVisible (false);
		CommandRegistry.adlt.IsVisible (false);
		CommandRegistry.adlv.IsVisible (false);
	}
}
