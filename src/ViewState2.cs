internal partial struct ViewState2
{
	public Point2D Position;
	public bool HasPosition;
	public double Left;
	public double Top;
	public double Right;
	public double Bottom;
	public double Zoom;
	public bool LeftButton;
	public bool MiddleButton;
	public bool RightButton;
	public bool ShiftKey;
	public bool ControlKey;
}
