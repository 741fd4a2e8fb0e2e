/*
 * Gives every displayed model a new inkjet support through one undoable batch. It also records a
 * group membership for any support a model already has. The whole batch is pushed to the undo
 * stack once, so one undo reverts all models together.
 */
using System;
using System.Linq;
using FCore.objects;

internal sealed class AttachmentTool : CommandBase
{
	public AttachmentTool()
		: base(ResourceStrings.GetString(1582378591))
	{
		SetLabel(ResourceStrings.GetString(1582558556));
		SetTooltip(ResourceStrings.GetString(1582558556));
		SetItemType(typeof(SceneBuilder));
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.AttachmentToolCode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Description()
	{
		return ResourceStrings2.AttachmentToolCode();
	}

	public void QueueAttachments()
	{
		RenderContext model = null;
		SupportBatch batch = new SupportBatch();
		foreach (RenderContext displayModel in AppSettings.GetDisplayModels())
		{
			model = displayModel;
			// If a model already has InkjetSupport children, only the first one found is paired
			// with the model in a ShapeGroupMembership.
			if (model.GetChildren().Where((ChildItem a) => a is InkjetSupport).Count() > 0)
			{
				InkjetSupport support = (InkjetSupport)model.GetChildren().Where((ChildItem a) => a is InkjetSupport).FirstOrDefault();
				batch.Add(new ShapeGroupMembership(model, support));
			}
			InkjetSupport item = new InkjetSupport(ResourceStrings2.AttachmentToolCode(), model, new FAttachedObjectSettings());
			batch.Add(new ModelCommand(model, item));
		}
		// An empty batch, as when there are no display models, is never pushed.
		if (batch.HasItems())
		{
			AppSettings.UndoStack.Push(batch, false);
		}
	}
}
