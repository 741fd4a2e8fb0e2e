/*
 * Runs in the background and arranges visible parts and linked copies inside the XY rectangle that
 * bounds the first nest area. Items are grouped by angle rounded to three decimals, and each group
 * is laid out separately. Within a group, NestPlacement places items largest diagonal first, and
 * each placement avoids the ones already made. Each item is then moved so its box center lands on
 * the returned point and its lowest Z sits at zero. BatchUpdateActive stays set while items move
 * and is cleared before ApplyMoveGroup and the completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.pelleria;

internal sealed class NestingLayout
	: BackgroundJob
{
	public NestingLayout(
		LogCallback a,
		ExportContext2 d,
		NestingSettings o
	) : base( d, a )
	{
		linkedCopies = o.linkedCopies;
		parts = o.selectedParts;
		margin = o.Margin;

		// Only NestAreas[0] is read, and its points are reduced to an axis-aligned box.
		minX = o.NestAreas[0].Min( t => t.X );
		maxX = o.NestAreas[0].Max( t => t.X );
		minY = o.NestAreas[0].Min( t => t.Y );
		maxY = o.NestAreas[0].Max( t => t.Y );

		partOrder = o.PartOrder;
		origin = o.Origin;
	}

	protected override void Execute()
	{
		var fFilter    = parts.Where( t => t.GetAlignment() == DisplayLayer.Single && t.IsShown );
		var volumeList = fFilter.Select( a => (float)Math.Round( a.GetAngle(), 3 ) );

		SceneState.BatchUpdateActive = true;

		foreach ( var volume in volumeList.Distinct().ToList() )
		{
			// A fresh rectangle and empty placement list for each angle group means groups may
			// overlap one another.
			var vBlock = new BoundingBox3( new Vector2( minX, minY ), new Vector2( maxX, maxY ) );
			var rList  = new List<BoundingBox3>();

			foreach ( var t in parts.Where( o => o.GetAlignment() == DisplayLayer.Single && o.IsShown && (float)Math.Round( o.GetAngle(), 3 ) == volume ).ToList() )
			{
				rList.Add( new BoundingBox3( t.GetSecondaryBounds().GetMin().Xy(), t.GetSecondaryBounds().GetMax().Xy(), t.Id ) );
			}

			// Copies come from the settings list, or from the scene when that list is null. A copy
			// joins the group when its scale, rounded to a whole number, equals the key.
			var groupCopies = ( linkedCopies ?? SceneState.linkedCopies ).Where( o => o.IsVisible && (float)Math.Round( o.GetScale() ) == volume ).ToList();

			foreach ( var clone in groupCopies )
			{
				rList.Add( new BoundingBox3( clone.CreateLabel( true ).MinCorner().Xy(), clone.CreateLabel( true ).GetMax().Xy(), clone.Id ) );
			}

			// Items are placed in descending order of Size.Length(), and each one sees all earlier
			// placements.
			rList = rList.OrderByDescending( t => t.Size.Length() ).ToList();

			var wShape = new List<BoundingBox3>();

			for ( var r = 0; r < rList.Count; r++ )
			{
				var wCloud = rList[ r ];
				// Shifts the box center to the origin so that adding the nest result places the
				// center there. For example, center (10,5) with result (40,20) gives a move of
				// (30,15).
				var zVoid  = new Vector33( -wCloud.Center.X, -wCloud.Center.Y, 0f );

				var bTriad = new NestPlacement(
						wCloud, wShape, vBlock, origin, margin
					)
					.Nest();

				Vector33 wVoid;

				if ( SceneState.stlObjects.Any( a => a.Id.Equals( wCloud.Id ) ) )
				{
					var fStl = SceneState.stlObjects.FirstOrDefault( a => a.Id.Equals( wCloud.Id ) );
					// Cancels the lowest Z, so a minimum of 2 gives a Z move of -2.
					var dParam = new Vector33( 0, 0, -fStl.GetSecondaryBounds().GetMin().Z );
					wVoid = zVoid + dParam + new Vector33( bTriad.X, bTriad.Y, 0 );
					fStl.Translate( wVoid.X, wVoid.Y, wVoid.Z );
				}
				else if ( SceneState.linkedCopies.Any( a => a.Id.Equals( wCloud.Id ) ) )
				{
					var fLink = SceneState.linkedCopies.FirstOrDefault( a => a.Id.Equals( wCloud.Id ) );
					var dParam = new Vector33( 0, 0, -fLink.CreateLabel( true ).MinCorner().Z );
					wVoid = zVoid + dParam + new Vector33( bTriad.X, bTriad.Y, 0 );
					fLink.Translate( wVoid.X, wVoid.Y, wVoid.Z );
				}

				// Added to the list so that later, smaller items are placed around it.
				wShape.Add( wCloud );
				GetStatusCallback()?.Invoke( LocalizedStrings.LocalizedText198(), r, rList.Count, string.Empty );
			}
		}

		SceneState.BatchUpdateActive = false;
		SceneState.ApplyMoveGroup( false );
		isRunning = false;
		completionCallback?.Invoke( false, null );
	}


	/// <summary>
	/// Passed to each NestPlacement as the spacing setting.
	/// </summary>
	private float margin = 1;
	private System.Collections.Generic.List<FCore.objects.ObjectGroup> parts;
	private List<FLinkedCopy> linkedCopies;

	private FCore.pelleria.NestOrigin origin;
	private FCore.pelleria.NestingPartOrder partOrder;
	private float minX;
	private float maxX;
	private float minY;
	private float maxY;
}
