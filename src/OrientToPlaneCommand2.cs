/*
 * Orients a selected part so that a plane fitted through three or more picked points faces
 * straight down. OnChanged installs a BatchSpawner tool that calls ApplyOrientationToPlane when
 * the pick ends and CancelSelection when it is cancelled. ApplyOrientationToPlane fits the plane
 * through each picked item's StartKind, sums their EndKind vectors to choose which side of the
 * plane counts as outward, then transforms the owning model and adjusts its height, running a
 * workflow update after each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[ImageAttribute(SettingsPage.Move, "The orient to plane command allows you to select 3 or more points on a part to align it to the plane closest to those points", 0)]
internal sealed class OrientToPlaneCommand2 : CommandBase
{
	private sealed class NormalAccumulator
	{
		public Vector3 sum;

		internal void AccumulateNormal(ItemModel item)
		{
			sum += item.EndKind;
		}
	}

	[Serializable]
	private sealed class NormalSelector
	{
		public static Func<ItemModel, Vector3> Selector;

		public static readonly NormalSelector Instance = new NormalSelector();

		internal Vector3 SelectNormal(ItemModel item)
		{
			return item.StartKind;
		}
	}

	public OrientToPlaneCommand2()
		: base(ResourceStrings.GetString(1582521971))
	{
		SetLabel(ResourceStrings.GetString(1582434754));
		SetTooltip(ResourceStrings.GetString(1582434754));
		SetItemType(typeof(ShapeScene2));
		SetCategory(ResourceStrings2.mey());
		DefaultSize = 1038;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.mfc();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string GetDescriptionText()
	{
		return ResourceStrings2.mfd();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// Enabling and showing the command happen only when AppSettings.SetTool accepts the new
		// tool.
		if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.lzv(), ApplyOrientationToPlane, CancelSelection, true, 0, false), false))
		{
			SetIsEnabled(true);
			IsVisible(true);
		}
	}

	public void CancelSelection()
	{
		IsVisible(false);
	}

	public void ApplyOrientationToPlane()
	{
		// A count of zero does nothing; one or two items log an error and stop, since a plane
		// needs three points.
		if (AppHost.ajpy().pdd.aabw.alvt() > 0)
		{
			if (AppHost.ajpy().pdd.aabw.alvt() < 3)
			{
				AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.mrd());
				return;
			}
			// The model to move is the owner of the first picked item; a non-zero mode resets the
			// tool instead.
			RenderContext model = ((List<ItemModel>)AppHost.ajpy().pdd.aabw.alvs).First().Owner;
			if (model.GetMode() != 0)
			{
				AppSettings.ResetTool();
				return;
			}
			if (!Profiler.ClearSupports(model))
			{
				return;
			}
			List<ItemModel> items = AppHost.ajpy().pdd.aabw.alvs;
			Func<ItemModel, Vector3> selector = NormalSelector.Selector;
			if (selector == null)
			{
				selector = NormalSelector.Instance.SelectNormal;
				NormalSelector.Selector = selector;
			}
			// FitPlane returns null when no plane can be fitted, and then the model is left
			// unchanged.
			AxiralleToor? plane = GeometryIntersection.FitPlane(items.Select(selector).ToList());
			if (plane.HasValue)
			{
				NormalAccumulator accumulator = new NormalAccumulator();
				accumulator.sum = Vector3.Zero2;
				((List<ItemModel>)AppHost.ajpy().pdd.aabw.alvs).ForEach(accumulator.AccumulateNormal);
				AxiralleToor projector = plane.Value;
				Vector3 direction = projector.GetDirection();
				Vector3 sum = accumulator.sum;
				projector = plane.Value;
				// Example: a plane direction of (0,0,1) with summed EndKind (0,0,-3) gives an
				// angle of 180, above 90, so the direction becomes (0,0,-1).
				if (MathUtil.AngleBetween(sum, projector.GetDirection()) > 90f)
				{
					projector = plane.Value;
					direction = projector.GetDirection() * -1f;
				}
				Profiler.Begin();
				AppSettings.IsSliceEnabled = true;
				// The transform gets the chosen direction, the target (0,0,-1) and the primary box
				// center; IsSliceEnabled is set only while each model change runs and is cleared
				// before the workflow update.
				model.ApplyTransform(direction, new Vector3(0f, 0f, -1f), model.GetPrimaryBox().Center());
				AppSettings.IsSliceEnabled = false;
				AppSettings.RunWorkflowUpdate(false);
				AppSettings.IsSliceEnabled = true;
				model.AdjustHeight(0f);
				AppSettings.IsSliceEnabled = false;
				AppSettings.RunWorkflowUpdate(false);
			}
			Profiler.End();
		}
	}
}
