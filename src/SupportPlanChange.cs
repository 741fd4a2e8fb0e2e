/// <summary>
/// Reversible change of a render context's overlay support plan. The constructor captures the
/// overlay's current plan as the secondary. Transform, Start and Pause install the primary plan,
/// and Stop puts the secondary back. Each of these does nothing while the context has no overlay.
/// </summary>
internal sealed class SupportPlanChange : BindingBase, IControlHandle
{
    private RenderContext store;

    private SupportPlan primary;

    private SupportPlan secondary;

    public SupportPlanChange(RenderContext objectDataBody, SupportPlan objectMatrix)
	{
		this.SetStore(objectDataBody);
		this.SetPrimary(objectMatrix);
		// If there is no overlay at construction, the secondary stays null. Stop would then
		// install null if an overlay exists by that time.
		if (objectDataBody.overlay != null)
		{
			this.SetSecondary(objectDataBody.overlay.GetPlan());
		}
	}

	public RenderContext GetStore()
	{
		return this.store;
	}

	public void SetStore(RenderContext value)
	{
		this.store = value;
	}

	public SupportPlan GetPrimary()
	{
		return this.primary;
	}

	public void SetPrimary(SupportPlan value)
	{
		this.primary = value;
	}

	public SupportPlan GetSecondary()
	{
		return this.secondary;
	}

	public void SetSecondary(SupportPlan value)
	{
		this.secondary = value;
	}

    public void Transform()
	{
		if (this.GetStore().overlay != null)
		{
			this.GetStore().overlay.SetPlan(this.GetPrimary());
		}
	}

    public void Stop()
	{
		if (this.GetStore().overlay != null)
		{
			this.GetStore().overlay.SetPlan(this.GetSecondary());
		}
	}

    public void Pause()
	{
		this.Transform();
	}

    public string OnButtonTextGet()
	{
		// The button text is a fixed prefix followed by the context's name.
		return ResourceStrings.GetString(1582527555) + this.GetStore().Name;
	}

    public void Start() => Transform();
    public string? Title() => OnButtonTextGet();
}
