/*
 * Fills planar holes in the selected meshes when the command fires. The first element of each
 * selected item is passed to PathSolver.Solve if it is a Mesh. Failures are logged, and each
 * successful result becomes an ObjectEditCommand in one CompositeGroup, which goes to the undo
 * history as a single entry.
 */
using System.Linq;

[ToolbarHint( CommandCategory.Mesh, "\nThe planar hole fill command fills any planar holes inside your mesh. A planar hole is a hole of which the edges are within 1 plane. \nThis allows you to repair any holes inside your mesh that are the result of plane cuts or other mesh operations. \n", 0 )]

internal sealed class
	PlanarHoleFillCommand
	: ElementBase2
{
	public PlanarHoleFillCommand() : base( EncodedStringTable.LookupString( -2032533367 ) )
	{
		SetCategory( EncodedStringTable.LookupString( -2032484650 ) );
		SetDescription( EncodedStringTable.LookupString( -2032485060 ) );
		SetElementType( typeof( HoleRow ) );
		SetHelpText( LocalizedStrings.LocalizedText1702() );
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string GetTag() => LocalizedStrings.LocalizedText2032484650();

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription() => LocalizedStrings.LocalizedText2032485060();

	protected override void OnChanged( System.EventArgs a )
	{
		base.OnChanged( a );

		// Stops before any scene change if the selection cannot be applied.
		if ( !SelectionHelper.TryApplySelection( true ) ) return;

		var selectedStls = SceneState.GetSelectionForEdit();

		if ( !SelectionHelper.ConfirmAndQueueItems( selectedStls ) ) return;

		SelectionHelper.SetModeThree();

		var uLoop = new CompositeGroup();

		foreach ( var fStl in selectedStls )
		{
			// Only the first element of each item is examined; items whose first element is not a
			// Mesh are skipped silently.
			var xStl = fStl.xgx().First();

			if ( xStl is not Mesh ) continue;

			var wHole = PathSolver.Solve( (Mesh)xStl );

			if ( wHole.Failed )
			{
				AppStartup.GetErrorLogger().__nb9c259b069f3d1d0b3cef8d6( wHole.Message + EncodedStringTable.LookupString( -2032513250 ) + fStl.atpq + EncodedStringTable.LookupString( -2032509569 ) );
			}
			else
			{
				// The solver's Secondary result is cast to MeshModel and becomes the item's
				// replacement through an undoable edit.
				uLoop.AddChild( new ObjectEditCommand( fStl, (MeshModel)wHole.Secondary ) );
			}
		}

		// Nothing is recorded when every mesh failed or was skipped, so no empty undo step
		// appears.
		if ( uLoop.HasChildren() ) SceneState.undoHistory.mdn( uLoop, false );

		// Restores mode one after the SetModeThree switch, whether or not anything changed.
		SelectionHelper.SetModeOne();
	}
}
