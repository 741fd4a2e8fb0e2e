/*
 * Base for a chart view bound to a model. The constructor writes the title and state flags to the
 * model and routes the model's primary and secondary change events to two abstract handlers that
 * subclasses supply. BuildChart and BuildChartWithEvents create the same three controls: two image
 * items and one color item. BuildChart ties the image items to the model and adds a
 * display-settings layout only on request. BuildChartWithEvents always builds the layout and sends
 * item clicks to the same two handlers.
 */
using System;
using SkiaSharp;

internal abstract partial class ChartViewBase : IDisposable
{
	private string title;

	/// <summary>
	/// A fresh id for each instance. SetInstanceId can replace it, and subclasses pass it as their
	/// event bus subscription key.
	/// </summary>
	private Guid instanceId = Guid.NewGuid();

	public readonly ItemEventArgs Model;

	protected IImageItem primarySeries;

	protected IImageItem secondarySeries;

	protected IColorItem categoryAxis;

	protected IDisplaySettings layout;

	private bool visible = true;

	protected bool isEnabled;

	public ChartViewBase(ItemEventArgs model, string title, bool ready = true, bool expanded = true, bool collapsible = false)
	{
		model.SetTitle(title);
		model.SetReady(ready);
		model.SetExpanded(expanded);
		model.SetCollapsible(collapsible);
		model.SetInitialized(true);
		Model = model;
		// Handlers are attached after Model is assigned, so a change event reaching them already
		// sees the field set.
		model.AddPrimaryChangedHandler(new EventHandler(OnPrimaryChanged));
		model.AddSecondaryChangedHandler(new EventHandler(OnSecondaryChanged));
	}

	public Guid GetInstanceId()
	{
		return instanceId;
	}

	public void SetInstanceId(Guid id)
	{
		instanceId = id;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	protected void BuildChart(bool withLayout)
	{
		// The left-icon item is activated and the right-icon item deactivated against the model,
		// so the two start in opposite states.
		primarySeries = AppHost.Factory.CreateImageItem(null, ResourceStrings2.GetLeftIcon(), null);
		primarySeries.Activate(Model);
		categoryAxis = AppHost.Factory.CreateColorItem(ResourceStrings.GetString(1582503020));
		secondarySeries = AppHost.Factory.CreateImageItem(null, ResourceStrings2.GetRightIcon(), null);
		secondarySeries.Deactivate(Model);
		if (withLayout)
		{
			layout = AppHost.Factory.CreateDisplaySettings(null);
			// Three palette values summing to 100, the same count as the three-item option row
			// added last.
			layout.SetPalette(new float[3] { 30f, 40f, 30f });
			layout.SetOptions(new object[] { AppHost.Factory.CreateColor(new SKColor((byte)220, (byte)220, (byte)220), 2) });
			layout.SetOptions(new object[] { secondarySeries, categoryAxis, primarySeries });
		}
	}

	protected void BuildChartWithEvents()
	{
		// Unlike BuildChart, this always builds the layout. Item clicks call the same handlers as
		// the model's change events, so both sources share one path.
		layout = AppHost.Factory.CreateDisplaySettings(null);
		primarySeries = AppHost.Factory.CreateImageItem(null, ResourceStrings2.GetLeftIcon(), null);
		primarySeries.AddClickedHandler(new EventHandler(OnPrimaryChanged));
		categoryAxis = AppHost.Factory.CreateColorItem(ResourceStrings.GetString(1582503020));
		secondarySeries = AppHost.Factory.CreateImageItem(null, ResourceStrings2.GetRightIcon(), null);
		secondarySeries.AddClickedHandler(new EventHandler(OnSecondaryChanged));
		layout.SetPalette(new float[3] { 30f, 40f, 30f });
		layout.SetOptions(new object[] { AppHost.Factory.CreateColor(new SKColor((byte)220, (byte)220, (byte)220), 2) });
		layout.SetOptions(new object[] { secondarySeries, categoryAxis, primarySeries });
	}

	public virtual void Dispose()
	{
	}

	public virtual void Refresh()
	{
		Model.Refresh();
	}

	protected abstract void OnPrimaryChanged(object sender, EventArgs e);

	protected abstract void OnSecondaryChanged(object sender, EventArgs e);
}
