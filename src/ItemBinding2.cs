/*
 * Keeps a RenderContext and the overlay it had at construction in Source; ClearOverlay, Start and
 * Pause null the context's overlay, and Stop puts Source back.
 */
using FCore.objects;

internal sealed class ItemBinding2 : BindingBase, IControlHandle
{
	private RenderContext model;

	private SupportData source;

	public ItemBinding2(RenderContext context)
	{
		Model = context;
		Source = context.overlay;
	}

	public RenderContext Model
	{
		get
		{
			return model;
		}
		set
		{
			model = value;
		}
	}

	public SupportData Source
	{
		get
		{
			return source;
		}
		set
		{
			source = value;
		}
	}

	public void ClearOverlay()
	{
		Model.overlay = null;
	}

	public void Stop()
	{
		// Restores whatever Source holds now, so setting Source after construction changes what
		// Stop restores.
		Model.overlay = Source;
	}

	public void Pause()
	{
		ClearOverlay();
	}

	public string GetDisplayName()
	{
		return ResourceStrings.GetString(1582525335) + Model.ModelName;
	}

	public void Start() => ClearOverlay();
	public string? Title() => GetDisplayName();
}
