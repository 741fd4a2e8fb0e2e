using Axtra3D.Bridge.SDK;
using System;
using System.Dynamic;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Holds one height change for a linked copy so it can be undone and redone. Both heights are fixed
/// at construction, because their setters are private.
/// </summary>
internal sealed class LinkedCopyMover : BindingBase, IControlHandle
{
	private FCore.fobject.FLinkedCopy copy;

	private float fromHeight;

	private float toHeight;

	public LinkedCopyMover(FCore.fobject.FLinkedCopy copy, float fromHeight, float toHeight)
	{
		this.SetCopy(copy);
		this.SetFromHeight(fromHeight);
		this.SetToHeight(toHeight);
	}

	public FCore.fobject.FLinkedCopy GetCopy()
	{
		return this.copy;
	}

	public void SetCopy(FCore.fobject.FLinkedCopy value)
	{
		this.copy = value;
	}

	private float GetFromHeight()
	{
		return this.fromHeight;
	}

	private void SetFromHeight(float value)
	{
		this.fromHeight = value;
	}

	private float GetToHeight()
	{
		return this.toHeight;
	}

	private void SetToHeight(float value)
	{
		this.toHeight = value;
	}

	/// <summary>
	/// Applies the change. The copy's height is set to the target, then the copy is shifted on the
	/// Z axis by from - to. For from = 10 and to = 4, the shift is +6.
	/// </summary>
	public void __n6699959ffabbf6f7c2845efa()
	{
		this.GetCopy().aonk(this.GetToHeight());
		float num = this.GetFromHeight() - this.GetToHeight();
		this.GetCopy().__nd231c1e674d7a8d4d6a97607(0f, 0f, num);
		AppSettings.vnl();
		AppSettings.vod();
	}

	/// <summary>
	/// Reverses the change made by the method above. The height goes back to fromHeight and the Z
	/// shift is the negated amount, so running both leaves the copy where it started.
	/// </summary>
	public void Stop()
	{
		this.GetCopy().aonk(this.GetFromHeight());
		float num = this.GetFromHeight() - this.GetToHeight();
		this.GetCopy().__nd231c1e674d7a8d4d6a97607(0f, 0f, -num);
		AppSettings.vnl();
		AppSettings.vod();
	}

	/// <summary>
	/// Redo repeats the forward step above exactly, so both use the same heights.
	/// </summary>
	public void Pause()
	{
		this.__n6699959ffabbf6f7c2845efa();
	}

	/// <summary>
	/// Label text built from the copy's aseg value and the target height.
	/// </summary>
	public string __n49b6bb8ce25f6bb78b0eace3()
	{
		return ResourceStrings.GetString(1582525186)
						+ this.GetCopy().aseg + ResourceStrings.GetString(1582525233) + this.GetToHeight().ToString();
	}
}
