/*
 * Imports prepared parts on a background task, placing each clear of the footprints of shown
 * models and of parts already placed. The first pass scales, renames, places and queues each part
 * and gathers its importer commands into one undo step; bad meshes can then be repaired into that
 * same step. A second pass adds the extra copies, linked or cloned, as a separate undo step, and
 * the callback then reports completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.code;
using FCore.fobject;
using FCore.objects;

internal sealed class ImportJob : BackgroundTask, IComputeJob, IDisposable
{
	private List<ImportPart> parts;

	/// <summary>
	/// True makes extra copies linked copies of the part's model; false makes each one an
	/// independent clone.
	/// </summary>
	private bool linkedCopies;

	private ImportPartPlacement placement;

	private bool repairMeshes;

	/// <summary>
	/// Kept so that Abort can stop the repair job while it runs; it stays null until repair starts.
	/// </summary>
	private MeshRepairJob repairJob;

	public ImportJob(List<ImportPart> parts, NotifyHandler notifyHandler, LogCallback logCallback, bool linkedCopies, ImportPartPlacement placement, bool repairMeshes)
		: base(notifyHandler, logCallback)
	{
		this.parts = parts;
		this.placement = placement;
		this.linkedCopies = linkedCopies;
		this.repairMeshes = repairMeshes;
	}

	protected override void DoWork()
	{
		// Holds the import and repair commands so that they undo together as one step.
		SupportBatch batch = new SupportBatch();
		List<RenderContext> list = new List<RenderContext>();
		List<Placement> list2 = new List<Placement>();
		// A footprint is the XY extent of a shown model's secondary box; only models of this one
		// mode count.
		foreach (RenderContext model in AppSettings.LoadedModels.Where((RenderContext f) => f.IsShown && f.GetMode() == ItemKind3.dje_zRBNBF9Q58S1ZZU7WVPJE037G12B4_ejd))
		{
			list2.Add(new Placement(model.GetSecondaryBox().GetMin().Xy(), model.GetSecondaryBox().GetMax()
				.Xy()));
		}
		int done = 0;
		foreach (ImportPart part in parts)
		{
			// Checked before each part; on abort the batch built so far never reaches the undo
			// stack.
			if (failedFlag)
			{
				callback(true, null);
				return;
			}
			// Scales about the source mesh's bounds centre, applying the factor to the first mesh
			// and both boxes.
			if (part.GetScale() != 1f)
			{
				Vector3 center = part.SourceMesh.GetBounds().Center();
				float num = part.GetScale();
				part.Model.GetMeshList().First().ScaleBy(num, num, num, center);
				part.Model.GetPrimaryBox().ScaleAbout(num, num, num, center);
				part.Model.GetSecondaryBox().ScaleAbout(num, num, num, center);
			}
			if (!string.IsNullOrEmpty(part.GetName()))
			{
				part.Model.ModelName = part.GetName();
			}
			// Only an explicit false marks a bad mesh; a null result leaves the part out of
			// repair.
			if (part.IsMeshGood().HasValue && !part.IsMeshGood().Value)
			{
				list.Add(part.Model);
			}
			// Each new footprint joins the list, so later parts are placed against it too.
			Placement item = ModelImporter.PlaceImportedPart(part.Model, placement, list2);
			list2.Add(item);
			part.Importer.QueueImportedObject(part.Model);
			if (part.Importer.commandQueue.HasAny())
			{
				batch.AddRange(part.Importer.commandQueue.Commands);
			}
			done++;
			this.GetContext()?.Invoke(ResourceStrings2.luz() + ResourceStrings.GetString(1582503020) + part.GetName(), done, parts.Count, string.Empty);
		}
		if (repairMeshes && list.Count > 0)
		{
			repairJob = new MeshRepairJob(this.GetContext(), null, list, false);
			repairJob.Run(true);
			if (repairJob.Output.GetCommands().HasAny())
			{
				batch.AddRange(repairJob.Output.GetCommands().Commands);
			}
		}
		if (failedFlag)
		{
			callback(true, null);
			return;
		}
		if (batch.HasAny())
		{
			AppSettings.UndoStack.AddStep(batch, false);
		}
		SupportBatch copyBatch = new SupportBatch();
		list2.Clear();
		foreach (RenderContext item2 in AppSettings.LoadedModels.Where((RenderContext f) => f.IsShown && f.GetMode() == ItemKind3.dje_zRBNBF9Q58S1ZZU7WVPJE037G12B4_ejd))
		{
			list2.Add(new Placement(item2.GetSecondaryBox().GetMin().Xy(), item2.GetSecondaryBox().GetMax()
				.Xy()));
		}
		foreach (ImportPart part2 in parts)
		{
			if (failedFlag)
			{
				callback(true, null);
				return;
			}
			// GetCopies counts the original, so 3 gives two extra copies and 1 or less gives none.
			if (part2.GetCopies() <= 1)
			{
				continue;
			}
			for (int i = 0; i < part2.GetCopies() - 1; i++)
			{
				if (linkedCopies)
				{
					FLinkedCopy fLinkedCopy = new FLinkedCopy(part2.Model, Vector3.Zero2);
					Placement item3 = ModelImporter.PlaceImportedPart(fLinkedCopy, placement, list2);
					list2.Add(item3);
					copyBatch.Add(new LinkedCopyWrapper(fLinkedCopy));
				}
				else
				{
					RenderContext copy = part2.Model.Clone();
					Placement item4 = ModelImporter.PlaceImportedPart(copy, placement, list2);
					list2.Add(item4);
					copyBatch.Add(new StlItemHolder(copy));
				}
			}
		}
		if (copyBatch.HasAny())
		{
			AppSettings.UndoStack.AddStep(copyBatch, false);
		}
		// The first argument is true on the abort paths above and false here on completion.
		callback?.Invoke(false, null);
	}

	/// <summary>
	/// Stops the nested repair job first, because it runs inside DoWork, then defers to the base
	/// abort.
	/// </summary>
	public override void Abort()
	{
		if (repairJob != null)
		{
			repairJob.Abort();
		}
		base.Abort();
	}
}
