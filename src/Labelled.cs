/// <summary>
/// Pairs an optional label with a value. Each constructor sets only one of them and leaves the
/// other at null or its default.
/// </summary>
sealed class Labelled<T0>
{
	private string label;

	private T0 value;

	public Labelled(string label)
	{
		SetLabel(label);
	}

	public Labelled(T0 value)
	{
		SetValue(value);
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string label)
	{
		this.label = label;
	}

	public T0 GetValue()
	{
		return value;
	}

	public void SetValue(T0 value)
	{
		this.value = value;
	}

	public bool HasLabel()
	{
		return !string.IsNullOrEmpty(GetLabel());
	}

	/// <summary>
	/// If a label is set, it is sent to the logger from AppHost.GetErrorLogger and the method returns true. A
	/// null or empty label returns false without logging.
	/// </summary>
	public bool TryWriteLabel()
	{
		if (!HasLabel())
		{
			return false;
		}
		if (!string.IsNullOrEmpty(GetLabel()))
		{
			ILogger logger = AppHost.GetErrorLogger();
			logger.Notify(GetLabel());
		}
		return true;
	}
}
