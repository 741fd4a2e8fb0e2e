/*
 * Records the UTC time at construction and returns it as compact "yyyyMMdd_hhmmss" text for use as
 * a subtitle.
 */
using System;

public class BindingBase
{
	private DateTime createdAt;

	public BindingBase()
	{
		SetCreatedAt(DateTime.UtcNow);
	}

	private DateTime GetCreatedAt()
	{
		return createdAt;
	}

	private void SetCreatedAt(DateTime value)
	{
		createdAt = value;
	}

	public string Subtitle()
	{
		return GetCreatedAt().ToString("yyyyMMdd_hhmmss");
	}
}
