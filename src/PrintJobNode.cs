/*
 * Tree node that shows one print job, identified by the job id passed to the base node. Its state
 * fields copy the job's enabled, finished and ready flags. Three icons let the user toggle
 * visibility, pick a color and toggle transparency. Each handler finds the job in
 * SceneState.extraObjects by comparing its id with FObjectId, changes the job, updates the node's
 * own copy, and publishes an OptionFlags message.
 */
using SkiaSharp;
using System;
using System.Linq;

internal sealed class PrintJobNode : FTreeListObjects.FTreeNode
{
	bool visible;

	SKColor color;

	bool transparent;

	public PrintJobNode(PrintJob a) : base(LocalizedStrings.LocalizedText1273() + EncodedStringTable.LookupString(-2032513939) + a.GetFileExtension(), a.GetJobId())
	{ FVisible = a.IsEnabled(); 
		FTransparent = a.IsFinished();
		FColor = SKColors.White;
		base.FSelected = a.IsReady();

		int i, tn;

		// The Add calls below set the child order as parent node, preview list, then layer list.
		ParentNode sl = new ParentNode(base.FObjectId.GetValueOrDefault());
		FTreeListObjects.FTreeNode tn5 = new FTreeListObjects.FTreeNode(LocalizedStrings.LocalizedText1273(), default(Guid?));
		FTreeListObjects.FTreeNode ps = new FTreeListObjects.FTreeNode(LocalizedStrings.LocalizedText0982(), default(Guid?));

		// One layer child is added per index below LayerCount, and each takes its name from the
		// matching slice.
		for (i = 0; i < a.LayerCount; i++)
		{
			tn5.Add(new LayerTreeNode(a.Slices[i].GetFilenameOrDefault(), i, base.FObjectId.GetValueOrDefault()));
		}

		for (tn = 0; tn < a.GetPreviewBitmaps().Count; tn++)
		{
			ps.Add(new ImageTreeNode(LocalizedStrings.LocalizedText0962() + EncodedStringTable.LookupString(-2032513257) + tn.ToString(), tn, base.FObjectId.GetValueOrDefault()));
		}

		base.FChildren.Add(sl);
		base.FChildren.Add(ps);
		base.FChildren.Add(tn5);

		// Each icon pairs an image builder, a caption function and a click action with a localized
		// text, and the visibility image is chosen anew from FVisible on every call.
		base.FIcon1 = new FTreeListObjects.FTreeIcon(
			() =>
			{
				if (FVisible == false)
					return IconCache.GetIcon(typeof(CircleDrawer), null);

				return IconCache.GetIcon(typeof(TargetIcon), null);
			},
			VisibilityCaption,
			ToggleVisibility,
			LocalizedStrings.ResourceText1182(),
			null);

		base.FTreeIcons.Add(base.FIcon1);

		base.FIcon2 = new FTreeListObjects.FTreeIcon(BuildColorIcon,
			ColorHexText,
			PickColor,
			LocalizedStrings.rio(),
			null);

		base.FTreeIcons.Add(base.FIcon2);

		base.FIcon3 = new FTreeListObjects.FTreeIcon(BuildTransparencyIcon,
			TransparencyText,
			ToggleTransparency,
			LocalizedStrings.ResourceText0412(),
			null);

		base.FTreeIcons.Add(base.FIcon3);
	}
	public bool FVisible
	{
		get => visible;
		set => visible = value;
	}

	public SKColor FColor
	{
		get => color;
		set => color = value;
	}
	
	public bool FTransparent
	{
		get => transparent;
		set => transparent = value;
	}

	public void Refresh(PrintJob a)
	{ FVisible = a.IsEnabled(); 
		FTransparent = a.IsFinished();
		// The color is reset to white here rather than read from the job, so a color set by
		// PickColor is not kept on the node across refreshes.
		FColor = SKColors.White;
		base.FSelected = a.IsReady();

		base.Update(LocalizedStrings.LocalizedText1273() + EncodedStringTable.LookupString(-2032513939) + a.GetFileExtension());
	}

	
	
	public override void Click()
	{
		base.Click();
		SelectObject();
	}

	public SKBitmap BuildColorIcon() => DrawingHelpers.CreateShapeIcon(FColor, 18, 18, false);
	
	public string ColorHexText() => DrawingHelpers.ToHexString(FColor);

	public SKBitmap BuildTransparencyIcon()
	{
		if (FTransparent)
			return IconCache.GetIcon(typeof(CanvasBackground), null);
		else
			return IconCache.GetIcon(typeof(ShapeIconType), null);
	}

	public string TransparencyText() => FTransparent.ToString() + EncodedStringTable.LookupString(-2032610701);

	public void SelectObject()
	{
		AppHost.log.wxd(false);
		PrintJob a = SceneState.extraObjects.FirstOrDefault(MatchesSelectedJob);
		if (a != null)
			a.SelectLayer(0);

		MessageBus.GetInstance().Publish(new OptionFlags());
	}

	public string VisibilityCaption() => EncodedStringTable.LookupString(-2032610721) + FVisible;
	
	public void ToggleVisibility()
	{
		PrintJob a = SceneState.extraObjects.FirstOrDefault(MatchesVisibilityJob);
		// A job that is enabled and ready is finished before it is disabled.
		if (a.IsEnabled())
		{
			if (a.IsReady())
				a.Finish();
		}
		a.SetEnabled(!a.IsEnabled());

		// The node flag is flipped on its own and not read back from the job.
		FVisible = !FVisible;

		SceneState.objectSelection.CommitSelection();
		SceneState.RefreshSlicing();

		MessageBus.GetInstance().Publish(new OptionFlags());
	}

	public void ToggleTransparency()
	{
		PrintJob a = SceneState.extraObjects.FirstOrDefault(MatchesTransparencyJob);
		a.SetFinished(!a.IsFinished());
		FTransparent = !FTransparent;

		SceneState.objectSelection.CommitSelection();
		SceneState.RefreshSlicing();

		MessageBus.GetInstance().Publish(new OptionFlags());
	}

	public void PickColor()
	{
		PrintJob d = SceneState.extraObjects.FirstOrDefault(MatchesColorJob);
		using (ColorPicker o = AppStartup.dialogFactory.CreateStore())
		{
			SKColor t = o.ChooseColor(FColor);
			// An empty color from the dialog leaves both the job and the node unchanged, and the
			// message is published either way.
			if (t != SKColor.Empty)
			{
				d.Color = t;
				FColor = d.Color;
			}
		}
		MessageBus.GetInstance().Publish(new OptionFlags());
	}
	/// <summary>
	/// All four match predicates compare the job id with this node's FObjectId.
	/// </summary>
	private bool MatchesSelectedJob(PrintJob a) => a.GetJobId().Equals(base.FObjectId);

	private bool MatchesTransparencyJob(PrintJob a) => a.GetJobId() == base.FObjectId;
	
	private bool MatchesVisibilityJob(PrintJob a) => a.GetJobId() == base.FObjectId;
	private bool MatchesColorJob(PrintJob a) => a.GetJobId() == base.FObjectId;
}
