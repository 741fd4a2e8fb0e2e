/*
 * Runs a background job that passes every layer grid through the support lattice into one shared
 * export batch, reporting progress after each layer. If a failure is seen before a layer is
 * handled, it reports with no batch and stops; otherwise it clears the running flag and hands back
 * the filled batch.
 */
using FCore.objects;
using System;
using System.Collections.Generic;

internal sealed class BatchWorker : ContextBase, IProgressReporter, IDisposable
{
	private ObjectGroup objectGroup;
	private List<LayerGrid> layers;
	private SupportLattice lattice;
	private bool splitOption;
	/// <summary>
	/// Stores the inputs only; Execute uses them later.
	/// </summary>
	public BatchWorker(LogCallback log, MessageCallback message, ObjectGroup group, SupportLattice supportLattice, List<LayerGrid> layerList, bool option)
		: base(message, log)
	{
		objectGroup = group;
		lattice = supportLattice;
		layers = layerList;
		splitOption = option;
	}
	protected override void Execute()
	{
		GetContext()(LocalizedStrings.LocalizedText2032496387(), 0, 10, string.Empty);
		ExportBatch batch = new ExportBatch(lattice);
		int num = layers.Count;
		int num2 = 0;
		foreach (LayerGrid layer in layers)
		{
			// Checked before each layer, so a failure discards the partial batch rather than
			// returning it.
			if (HasFailed())
			{
				Context(true, null, null);
				return;
			}
			// With a null lattice nothing is split, but progress still advances and an empty batch
			// is returned.
			lattice?.SplitLattice(ref layer.Mode, splitOption, batch.Parts, batch.Supports, batch.Bases);
			num2++;
			// Progress counts from 1 to the layer count; for 3 layers it reports 1, 2 and 3 of 3.
			GetContext()(LocalizedStrings.LocalizedText2333() + EncodedStringTable.LookupString(-2032513257) + num2 + EncodedStringTable.LookupString(-2032513870) + num, num2, num, string.Empty);
		}
		// Cleared before the final report so that listeners already see the job as finished.
		isRunning = false;
		Context(StopRequested, batch, null);
	}
}
