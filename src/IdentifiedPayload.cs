/*
 * Pairs any payload object with a Guid. When no id is given, the id stays Guid.Empty.
 */
using System;

internal sealed class IdentifiedPayload
{
	private Guid id;

	private object payload;

	public IdentifiedPayload(object payload, Guid id = default)
	{
		SetId(id);
		SetPayload(payload);
	}

	public Guid GetId()
	{
		return id;
	}

	public void SetId(Guid value)
	{
		id = value;
	}

	public object GetPayload()
	{
		return payload;
	}

	public void SetPayload(object value)
	{
		payload = value;
	}
}
