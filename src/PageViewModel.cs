/// <summary>
/// Toggles one triangle's presence in a MeshBuilder: Revert removes it and Stop adds it if absent.
/// Each then posts ProgressArgs with the triangle as the second or the first argument. Start and
/// Pause both call Revert.
/// </summary>
internal sealed class PageViewModel : BindingBase, IControlHandle
{
	private Triangle page;

	public PageViewModel(Triangle triangle)
	{
		SetPage(triangle);
	}

	public Triangle GetPage()
	{
		return page;
	}

	public void SetPage(Triangle triangle)
	{
		page = triangle;
	}

	public void Revert()
	{
		MeshBuilder builder = AppHost.ajpy().pdd.aabv;
		builder.TryRemoveTriangle(GetPage());
		EventBus.Instance().Register(new ProgressArgs((Triangle)null, GetPage()));
	}

	public void Stop()
	{
		MeshBuilder builder = AppHost.ajpy().pdd.aabv;
		builder.AddIfAbsent(GetPage());
		EventBus.Instance().Register(new ProgressArgs(GetPage(), (Triangle)null));
	}

	public void Pause()
	{
		Revert();
	}

	public System.String GetDescription()
	{
		return ResourceStrings.GetString(1582524847);
	}

	public void Start() => Revert();
	public string? Title() => GetDescription();
}
