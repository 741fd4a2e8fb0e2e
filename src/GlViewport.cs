/*
 * Wraps an OpenTK GLControl as an IViewportHost that fills its parent and re-raises WinForms input
 * and paint events in its own form. Mouse down, move, up and wheel events are turned into
 * ValueChangedArgs, with the position, the wheel delta and the button mapped through MapButton,
 * and passed to the matching handler field. Paint goes to the redraw handlers, so RequestRedraw
 * (Refresh) leads to those handlers drawing, and Present then swaps buffers. Handler lists are
 * changed with lock-free compare-and-swap loops, while Load and Resize subscriptions go straight
 * to the base events.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;

public sealed class GlViewport : GLControl, IViewportHost
{
	/// <summary>
	/// Each of these five delegate fields backs one re-raised event and is changed only through its
	/// Add/Remove pair below.
	/// </summary>
	private EventHandler<ValueChangedArgs> buttonPressedHandlers;

	private EventHandler redrawHandlers;

	private EventHandler<ValueChangedArgs> pointerMovedHandlers;

	private EventHandler<ValueChangedArgs> buttonReleasedHandlers;

	private EventHandler<ValueChangedArgs> wheelTurnedHandlers;

	public GlViewport(GraphicsMode mode)
		: base(mode)
	{
		// With VSync off, Present swaps buffers without waiting for the display refresh.
		base.VSync = false;
		Dock = DockStyle.Fill;
		// Paint, MouseMove, MouseUp and MouseWheel go to named handlers, while MouseDown uses an
		// inline delegate that builds the same ValueChangedArgs.
		base.Paint += OnPaintRequested;
		base.MouseDown += delegate(object sender, MouseEventArgs e)
		{
			this.buttonPressedHandlers(this, new ValueChangedArgs(e.X, e.Y, e.Delta, MapButton(e.Button)));
		};
		base.MouseMove += OnPointerMoved;
		base.MouseUp += OnButtonReleased;
		base.MouseWheel += OnWheelTurned;
	}

	/// <summary>
	/// This is an explicit interface implementation, so it can be reached only through an
	/// IViewportHost reference.
	/// </summary>
	void IViewportHost.SetCursorShape(CursorShape shape)
	{
		Cursor = CursorFactory.GetCursorFor(shape);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetViewWidth()
	{
		return base.Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetViewWidth(int width)
	{
		base.Width = width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetViewHeight()
	{
		return base.Height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetViewHeight(int height)
	{
		base.Height = height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GridPoint GetCursorPosition()
	{
		// Cursor.Position is in screen coordinates, unlike the control-relative e.X/e.Y passed to
		// the mouse handlers, so the two kinds of value should not be mixed.
		Point position = Cursor.Position;
		return new GridPoint(position.X, position.Y);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCursorPosition(GridPoint point)
	{
		Cursor.Position = new Point(point.X, point.Y);
	}

	/// <summary>
	/// Uses exact equality rather than flag tests, so a combined value maps to None. For example,
	/// Left|Right held together during a move gives None, and so does a move with no button
	/// pressed.
	/// </summary>
	public static MouseButtonKind MapButton(MouseButtons button)
	{
		if (button == MouseButtons.Left)
		{
			return MouseButtonKind.Left;
		}
		if (button == MouseButtons.Right)
		{
			return MouseButtonKind.Right;
		}
		if (button == MouseButtons.Middle)
		{
			return MouseButtonKind.Middle;
		}
		return MouseButtonKind.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddRedrawHandler(EventHandler handler)
	{
		// Delegates are immutable, so Combine builds a new list. CompareExchange stores it only if
		// the field still holds the value this loop read; if another thread changed the field in
		// between, the loop retries with the newer list, so no subscription is lost.
		EventHandler current = redrawHandlers;
		EventHandler seen;
		do
		{
			seen = current;
			EventHandler updated = (EventHandler)Delegate.Combine(seen, handler);
			current = Interlocked.CompareExchange(ref redrawHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveRedrawHandler(EventHandler handler)
	{
		// Delegate.Remove returns the same list if the handler is absent, and null once the last
		// handler is removed. The swap loop works the same way as in AddRedrawHandler.
		EventHandler current = redrawHandlers;
		EventHandler seen;
		do
		{
			seen = current;
			EventHandler updated = (EventHandler)Delegate.Remove(seen, handler);
			current = Interlocked.CompareExchange(ref redrawHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddButtonPressedHandler(EventHandler<ValueChangedArgs> handler)
	{
		// Does the same compare-and-swap loop as AddRedrawHandler, on buttonPressedHandlers.
		EventHandler<ValueChangedArgs> current = buttonPressedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Combine(seen, handler);
			current = Interlocked.CompareExchange(ref buttonPressedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveButtonPressedHandler(EventHandler<ValueChangedArgs> handler)
	{
		EventHandler<ValueChangedArgs> current = buttonPressedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Remove(seen, handler);
			current = Interlocked.CompareExchange(ref buttonPressedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddPointerMovedHandler(EventHandler<ValueChangedArgs> handler)
	{
		// The pointer-moved, button-released and wheel-turned pairs below repeat this loop, each
		// on its own field.
		EventHandler<ValueChangedArgs> current = pointerMovedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Combine(seen, handler);
			current = Interlocked.CompareExchange(ref pointerMovedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemovePointerMovedHandler(EventHandler<ValueChangedArgs> handler)
	{
		EventHandler<ValueChangedArgs> current = pointerMovedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Remove(seen, handler);
			current = Interlocked.CompareExchange(ref pointerMovedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddButtonReleasedHandler(EventHandler<ValueChangedArgs> handler)
	{
		EventHandler<ValueChangedArgs> current = buttonReleasedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Combine(seen, handler);
			current = Interlocked.CompareExchange(ref buttonReleasedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveButtonReleasedHandler(EventHandler<ValueChangedArgs> handler)
	{
		EventHandler<ValueChangedArgs> current = buttonReleasedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Remove(seen, handler);
			current = Interlocked.CompareExchange(ref buttonReleasedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddWheelTurnedHandler(EventHandler<ValueChangedArgs> handler)
	{
		EventHandler<ValueChangedArgs> current = wheelTurnedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Combine(seen, handler);
			current = Interlocked.CompareExchange(ref wheelTurnedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveWheelTurnedHandler(EventHandler<ValueChangedArgs> handler)
	{
		EventHandler<ValueChangedArgs> current = wheelTurnedHandlers;
		EventHandler<ValueChangedArgs> seen;
		do
		{
			seen = current;
			EventHandler<ValueChangedArgs> updated = (EventHandler<ValueChangedArgs>)Delegate.Remove(seen, handler);
			current = Interlocked.CompareExchange(ref wheelTurnedHandlers, updated, seen);
		}
		while (current != seen);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddLoadedHandler(EventHandler handler)
	{
		// Load and Resize are passed directly to the base control's events, without the swap loop
		// used for the other events.
		base.Load += handler;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveLoadedHandler(EventHandler handler)
	{
		base.Load -= handler;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddResizedHandler(EventHandler handler)
	{
		base.Resize += handler;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveResizedHandler(EventHandler handler)
	{
		base.Resize -= handler;
	}

	public void RequestRedraw()
	{
		// Refresh invalidates the control and repaints it at once, so Paint, and through it the
		// redraw handlers, runs before this method returns.
		Refresh();
	}

	public void Present()
	{
		// Call this after the redraw handlers have drawn, so the finished back buffer is shown.
		base.SwapBuffers();
	}

	public void Idle()
	{
	}

	public void MakeContextCurrent()
	{
		// Both conditions must hold: a call from a thread other than the owner thread leaves the
		// context as it is, even if the context is not current.
		if (!base.Context.IsCurrent && AppStartup.IsOwnerThread())
		{
			MakeCurrent();
		}
	}

	public float GetScaleFactor()
	{
		// Always returns 1, so no display scaling is applied to the view size.
		return 1f;
	}

	private void OnPaintRequested(object sender, PaintEventArgs e)
	{
		// The PaintEventArgs are not forwarded; redraw handlers get only EventArgs.Empty.
		this.redrawHandlers(this, EventArgs.Empty);
	}

	private void OnPointerMoved(object sender, MouseEventArgs e)
	{
		this.pointerMovedHandlers(this, new ValueChangedArgs(e.X, e.Y, e.Delta, MapButton(e.Button)));
	}

	private void OnButtonReleased(object sender, MouseEventArgs e)
	{
		this.buttonReleasedHandlers(this, new ValueChangedArgs(e.X, e.Y, e.Delta, MapButton(e.Button)));
	}

	private void OnWheelTurned(object sender, MouseEventArgs e)
	{
		// For wheel events, e.Delta carries the wheel turn; the other mouse events pass the same
		// field as well.
		this.wheelTurnedHandlers(this, new ValueChangedArgs(e.X, e.Y, e.Delta, MapButton(e.Button)));
	}
}
