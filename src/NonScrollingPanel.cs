/*
 * Panel that keeps its scroll position when a child control gets focus.
 */
using System.Drawing;
using System.Windows.Forms;

public class NonScrollingPanel : Panel
	{
		protected override Point ScrollToControl(Control activeControl)
		{
			return base.DisplayRectangle.Location;
		}
	}
