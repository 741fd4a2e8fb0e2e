/*
 * Builds a cross support wall as triangle meshes through runs of contact points, and adds it with
 * a sphere and a beam per point to this group's meshes. AddSupportGeometry splits the points into
 * runs. FMakeObject offsets each point along its direction, then walks consecutive pairs: FCalc
 * emits a wall segment and returns the lowest height of its top corners, FTraightConnection places
 * a cross brace at the pair's midpoint up to that height, and FTipContact adds the point's sphere
 * and beam. Wall triangles from all runs share one list that becomes a single MeshModel. All sizes
 * come from the group's FSupportCrossSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[FileType(FCore.io.FTypes.FSupportCross)]
internal sealed class SupportCrossObject : AttachedObjectGroup, ISerializableSettings
{
	public Int16 PropertyCount { get { return 0; } }

	public SupportCrossObject() { }

	/// <summary>
	/// A cross support wall through the contact points, each reached along its direction. Surface
	/// based points build one wall per column (points sharing X); other points build one wall in
	/// their order.
	/// </summary>
	public SupportCrossObject(FCore.objects.ObjectGroup owner, List<Vector33> positions, List<Vector33> directions, bool surfaceBased, FCore.objects.FSupportCrossSettings settings)
		: base(owner, settings, LocalizedStrings.LocalizedText2032478070())
	{
		// Pairs each position with the direction at the same index, so directions needs at least
		// as many entries as positions; Minimum holds the position and Maximum the direction, as
		// FMakeObject expects.
		AddSupportGeometry(positions.Select((p, i) => new VectorPair(p, directions[i])).ToList(), surfaceBased);
	}

	public void Serialize(SettingsWriter aWriter)
	{
		// Deserialize repeats these steps in the same order under the same SkipBaseProperties
		// flag, so writer and reader stay in step.
		if (!SerializationHelper.SkipBaseProperties)
		{
			base.Serialize(aWriter);
		}

		SerializationHelper.ApplyDepth(aWriter, this.PropertyCount);
	}

	public void Deserialize(IValueReader aReader)
	{
		if (!SerializationHelper.SkipBaseProperties)
		{
			base.Deserialize(aReader);
		}

		SerializationHelper.LoadDepth(aReader);
	}

	public SupportCrossObject CloneSupportCross()
	{
		return (SupportCrossObject)this.CopyState();
	}

	protected override ObjectCopy CopyState()
	{
		// The copy gets the settings object made by CreateInstance on this object's settings,
		// replacing whatever base.CopyState left on it.
		SupportCrossObject t = (SupportCrossObject)base.CopyState();
		t.SetSettings(GetSettings().CreateInstance());
		return t;
	}

	public override void FSetOGLToDefault()
	{
		foreach (MeshModel item in GetMeshes())
		{
			// Clearing every flag first leaves only the three flags set below switched on.
			item.DisplayOptions.SetAll(false);
			item.DisplayOptions.PrimaryAll = true;
			item.DisplayOptions.PrimaryFirst = true;
			item.DisplayOptions.SecondarySecond = true;
		}
	}

	public void AddSupportGeometry(List<VectorPair> aPositions, bool aCorners)
	{
		FBeginDraw();
		FCore.objects.FSupportCrossSettings aProps = (FCore.objects.FSupportCrossSettings)GetSettings();

		List<Triangle6> aPolys = new List<Triangle6>();

		// Grouping uses exact float equality of position X, and each group keeps its input order;
		// X values 1, 1, 2, 2, 2 give a two-point wall and a three-point wall. A one-point group
		// adds nothing.
		if (aCorners)
		{
			{
				var groups = aPositions.GroupBy(i => i.Minimum.X);
				foreach (var group in groups)
				{
					this.FMakeObject(group.ToList(), aPolys, aProps);
				}
			}
		}
		else
		{
			this.FMakeObject(aPositions, aPolys, aProps);
		}

		// This one mesh holds every group's wall triangles and is added even when aPolys is empty;
		// the tip spheres and beams were already added during FMakeObject.
		MeshModel aPrims = new MeshModel(SceneState.GetSettings().NodeLineColor, aPolys);

		GetMeshes().Add(aPrims);
	}

	private void FMakeObject(List<VectorPair> aPositions, List<Triangle6> aPolys,
		FCore.objects.FSupportCrossSettings aProps)
	{
		// A wall needs two points, so fewer leave aPolys and the meshes unchanged.
		if (aPositions.Count < 2)
		{ return; }

		Int32 ii;
		List<Vector33> aIntendedPositions = new List<Vector33>();

		for (ii = 0; ii < aPositions.Count; ii++)
		{
			// Position (0,0,5), direction (0,0,-2) and WallObjectDistance 1 give (0,0,4).
			Vector33 aPos = aPositions[ii].Minimum + aProps.WallObjectDistance * aPositions[ii].Maximum.Normalized();
			aIntendedPositions.Add(aPos);
		}

		for (ii = 0; ii < aIntendedPositions.Count - 1; ii++)
		{
			Vector33 p1 = aIntendedPositions[ii];
			Vector33 p2 = aIntendedPositions[ii + 1];

			// direction from p1 to p2
			Vector33 diff = p2 - p1;
			// Normalizing happens before Z is dropped, so dir has unit length only when both
			// points share Z; FCalc takes Unit() where it needs exact lengths.
			diff = diff.Normalized();
			Vector22 dir = diff.ToXY();
			// normal from dir
			Matrix2x2 rot = Matrix2x2.Rotation((Single)Math.PI / 2);
			Vector22 normal_binorm = MathUtil.Transform(dir, rot);
			Vector33 wmeshwall = new Vector33(normal_binorm * aProps.Thickness * 0.5f);

			Vector33 mid_point = (p2 + p1) / 2f;

			// FCalc runs first because its returned lowest top-corner height caps the brace built
			// at the midpoint.
			Single maxb = FCalc(aProps, aPolys, aIntendedPositions[ii], aIntendedPositions[ii + 1],
				aPositions[ii].Maximum, aPositions[ii + 1].Maximum, wmeshwall, dir, normal_binorm);

			// The normal goes into FTraightConnection's aDir and the wall direction into aBvec, so
			// CrossWidth runs across the wall.
			FTraightConnection(aProps, aPolys, mid_point, normal_binorm, dir, maxb);

			// Each point gets one tip: point 0 on the first pair with negative set, point ii+1 on
			// every pair with positive set only for the last; three points give tips 0, 1, 2 over
			// two pairs.
			if (ii == 0)
			{
				FTipContact(aProps, aPositions[0].Minimum, aPositions[0].Maximum, 
					aIntendedPositions[ii], dir, true, false);
			}
			FTipContact(aProps, aPositions[ii + 1].Minimum, aPositions[ii + 1].Maximum, aIntendedPositions[ii + 1], 
				dir, false, ii+1 == aIntendedPositions.Count - 1);
		}
	}

	/// <summary>
	/// Base points 0 to 5 are built from XY only: 0 and 1 on the minus side, 3 and 4 on the plus
	/// side, 2 and 5 on the centre line. Points 6 to 11 sit above them in that order, each lifted
	/// along +Z by the absolute intersection time with its end's direction ray, while 8 and 11 are
	/// aP2 and aP1 themselves.
	/// </summary>
	private Single FCalc(FCore.objects.FSupportCrossSettings aProps, List<Triangle6> aPolys, Vector33 aP1, Vector33 aP2,
		Vector33 dir1, Vector33 dir2, Vector33 wmeshwall,
		Vector22 dir, Vector22 normal_binorm)
	{
		List<Vector33> aPoints = new List<Vector33>();

		aPoints.Add(new Vector33(aP1.ToXY()) - wmeshwall); // 0
		aPoints.Add(new Vector33(aP2.ToXY()) - wmeshwall); // 1
		aPoints.Add(new Vector33(aP2.ToXY())); // 2
		aPoints.Add(new Vector33(aP2.ToXY()) + wmeshwall); // 3
		aPoints.Add(new Vector33(aP1.ToXY()) + wmeshwall); // 4
		aPoints.Add(new Vector33(aP1.ToXY())); // 5

		LightRay aL1 = new LightRay(dir1, aP1);
		LightRay aL2 = new LightRay(dir2, aP2);

		for (Int32 ii = 0; ii < 6; ii++)
		{
			InverseRay aL3 = new InverseRay(aPoints[ii], Vector33.UnitZ);

			var dd = (Single)0;
			if (ii == 4 || ii == 0)
			{
				dd = Math.Abs(aL1.IntersectTime(aL3));
				aPoints.Add(aL3.PointAt(dd));
			}
			else if (ii == 3 || ii == 1)
			{
				dd = Math.Abs(aL2.IntersectTime(aL3));
				aPoints.Add(aL3.PointAt(dd));
			}
			else if (ii == 2)
			{
				aPoints.Add(aP2);
			}
			else if (ii == 5)
			{
				aPoints.Add(aP1);
			}
		}

		// At each end the higher outer corner (10 or 9 on a tie) takes that end's centre Z; maxb
		// is then the lowest of the four corners.
		if (aPoints[6].Z > aPoints[10].Z)
		{
			aPoints[6] = new Vector33(aPoints[6].X, aPoints[6].Y, aPoints[11].Z);
		}
		else
		{
			aPoints[10] = new Vector33(aPoints[10].X, aPoints[10].Y, aPoints[11].Z);
		}

		if (aPoints[7].Z > aPoints[9].Z)
		{
			aPoints[7] = new Vector33(aPoints[7].X, aPoints[7].Y, aPoints[8].Z);
		}
		else
		{
			aPoints[9] = new Vector33(aPoints[9].X, aPoints[9].Y, aPoints[8].Z);
		}

		Single maxb = Math.Min(Math.Min(aPoints[6].Z, aPoints[10].Z),
		   Math.Min(aPoints[7].Z, aPoints[9].Z));

		// End faces, split at the centre line, and the two top halves are shared by the solid and
		// hollow forms.
		aPolys.Add(new Triangle6(aPoints[1], aPoints[2], aPoints[8]));
		aPolys.Add(new Triangle6(aPoints[1], aPoints[8], aPoints[7]));

		aPolys.Add(new Triangle6(aPoints[2], aPoints[3], aPoints[9]));
		aPolys.Add(new Triangle6(aPoints[2], aPoints[9], aPoints[8]));

		aPolys.Add(new Triangle6(aPoints[4], aPoints[5], aPoints[11]));
		aPolys.Add(new Triangle6(aPoints[4], aPoints[11], aPoints[10]));

		aPolys.Add(new Triangle6(aPoints[5], aPoints[0], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[5], aPoints[6], aPoints[11]));

		aPolys.Add(new Triangle6(aPoints[6], aPoints[8], aPoints[11]));
		aPolys.Add(new Triangle6(aPoints[6], aPoints[7], aPoints[8]));

		aPolys.Add(new Triangle6(aPoints[11], aPoints[9], aPoints[10]));
		aPolys.Add(new Triangle6(aPoints[11], aPoints[8], aPoints[9]));

		Boolean gap = true;

		// Thickness 1 with WallThickness 0.5 gives 0 here and keeps the wall solid.
		if (((Single)0.5 * (aProps.Thickness - 2 * aProps.WallThickness)) <= 0)
		{
			gap = false;
		}

		Vector33 drib = new Vector33(dir.Unit() * aProps.WallThickness);
		Vector33 mer = new Vector33(normal_binorm.Unit() * aProps.WallThickness);

		List<Vector33> hollowPoints = new List<Vector33>();

		var r1 = (Single)0.5;
		Vector33 line_diff = aP1 - aP2;
		// Length 10, WallThickness 0.5, CrossThickness 2 and Thickness 2 give mis = 0.5*(10-1-2.4)
		// = 3.3, clamped to 3.0, and h = 0.5*(10-2.4) = 3.8, clamped to 3.5.
		var mis = r1 * (line_diff.Length() - 2 * aProps.WallThickness - aProps.CrossThickness * (Single)1.2 );

		var h1 = (Single)0.5;
		line_diff = aP1 - aP2;
		var h = h1*(line_diff.Length() - aProps.CrossThickness * (Single)1.2 );

		if (mis < 0.1f)
		{
			gap = false;
		}
		mis = Math.Min(mis, aProps.Thickness * 1.50f);
		h = Math.Min(h, aProps.Thickness * 1.50f + aProps.WallThickness);

		Vector33 misdir = new Vector33(dir.Unit() * mis);
		Vector33 hdir = new Vector33(dir.Unit() * h);
		Single diz = h;

		// Solid form: full rectangles close both long sides and two quads close the bottom, with
		// no openings.
		if (!aProps.Hollow || !gap)
		{
			aPolys.Add(new Triangle6(aPoints[0], aPoints[1], aPoints[7]));
			aPolys.Add(new Triangle6(aPoints[0], aPoints[7], aPoints[6]));

			aPolys.Add(new Triangle6(aPoints[3], aPoints[4], aPoints[10]));
			aPolys.Add(new Triangle6(aPoints[3], aPoints[10], aPoints[9]));

			aPolys.Add(new Triangle6(aPoints[0], aPoints[5], aPoints[2]));
			aPolys.Add(new Triangle6(aPoints[0], aPoints[2], aPoints[1]));

			aPolys.Add(new Triangle6(aPoints[5], aPoints[4], aPoints[3]));
			aPolys.Add(new Triangle6(aPoints[5], aPoints[3], aPoints[2]));

			return maxb;
		}

		// Inner corners are inset WallThickness along and across the wall, top ones also lowered
		// by it; 8 to 11 move mis inward on the bottom and 12 to 15 sit halfway there, raised by
		// diz.
		hollowPoints.Add(aPoints[0] + drib + mer);
		hollowPoints.Add(aPoints[1] - drib + mer);
		hollowPoints.Add(aPoints[3] - drib - mer);
		hollowPoints.Add(aPoints[4] + drib - mer);
		hollowPoints.Add(aPoints[6] + drib + mer - new Vector33(0, 0, aProps.WallThickness));
		hollowPoints.Add(aPoints[7] - drib + mer - new Vector33(0, 0, aProps.WallThickness));
		hollowPoints.Add(aPoints[9] - drib - mer - new Vector33(0, 0, aProps.WallThickness));
		hollowPoints.Add(aPoints[10] + drib - mer - new Vector33(0, 0, aProps.WallThickness));

		hollowPoints.Add(hollowPoints[0] + misdir);
		hollowPoints.Add(hollowPoints[1] - misdir);
		hollowPoints.Add(hollowPoints[2] - misdir);
		hollowPoints.Add(hollowPoints[3] + misdir);

		hollowPoints.Add(hollowPoints[0] + 0.5f * misdir + new Vector33(0, 0, diz));
		hollowPoints.Add(hollowPoints[1] - 0.5f * misdir + new Vector33(0, 0, diz));
		hollowPoints.Add(hollowPoints[2] - 0.5f * misdir + new Vector33(0, 0, diz));
		hollowPoints.Add(hollowPoints[3] + 0.5f * misdir + new Vector33(0, 0, diz));

		// Inner end faces, inner top, and inner side faces whose lower edge rises through 12 to 15
		// instead of reaching the base.
		aPolys.Add(new Triangle6(hollowPoints[0], hollowPoints[4], hollowPoints[12]));
		aPolys.Add(new Triangle6(hollowPoints[12], hollowPoints[4], hollowPoints[13]));
		aPolys.Add(new Triangle6(hollowPoints[13], hollowPoints[4], hollowPoints[5]));
		aPolys.Add(new Triangle6(hollowPoints[1], hollowPoints[13], hollowPoints[5]));

		aPolys.Add(new Triangle6(hollowPoints[8], hollowPoints[12], hollowPoints[13]));
		aPolys.Add(new Triangle6(hollowPoints[8], hollowPoints[13], hollowPoints[9]));
		aPolys.Add(new Triangle6(hollowPoints[1], hollowPoints[5], hollowPoints[6]));
		aPolys.Add(new Triangle6(hollowPoints[1], hollowPoints[6], hollowPoints[2]));

		aPolys.Add(new Triangle6(hollowPoints[3], hollowPoints[15], hollowPoints[7]));
		aPolys.Add(new Triangle6(hollowPoints[15], hollowPoints[14], hollowPoints[7]));
		aPolys.Add(new Triangle6(hollowPoints[14], hollowPoints[6], hollowPoints[7]));
		aPolys.Add(new Triangle6(hollowPoints[14], hollowPoints[2], hollowPoints[6]));

		aPolys.Add(new Triangle6(hollowPoints[11], hollowPoints[14], hollowPoints[15]));
		aPolys.Add(new Triangle6(hollowPoints[10], hollowPoints[14], hollowPoints[11]));

		aPolys.Add(new Triangle6(hollowPoints[3], hollowPoints[7], hollowPoints[4]));
		aPolys.Add(new Triangle6(hollowPoints[0], hollowPoints[3], hollowPoints[4]));
		aPolys.Add(new Triangle6(hollowPoints[7], hollowPoints[6], hollowPoints[4]));
		aPolys.Add(new Triangle6(hollowPoints[4], hollowPoints[6], hollowPoints[5]));

		// Outer points use h; since inner points already sit WallThickness in, WallThickness + mis
		// equals h before clamping, so inner and outer openings start at the same distance from
		// each end (0.5 + 3.0 = 3.5 above).
		aPoints.Add(aPoints[0] + hdir); // 12
		aPoints.Add(aPoints[1] - hdir); // 13
		aPoints.Add(aPoints[3] - hdir); // 14
		aPoints.Add(aPoints[4] + hdir); // 15
		aPoints.Add(aPoints[0] + 0.5f * hdir + new Vector33(0, 0, diz)); // 16
		aPoints.Add(aPoints[1] - 0.5f * hdir + new Vector33(0, 0, diz)); // 17
		aPoints.Add(aPoints[3] - 0.5f * hdir + new Vector33(0, 0, diz)); // 18
		aPoints.Add(aPoints[4] + 0.5f * hdir + new Vector33(0, 0, diz)); // 19

		aPolys.Add(new Triangle6(aPoints[0], aPoints[16], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[16], aPoints[17], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[17], aPoints[7], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[1], aPoints[7], aPoints[17]));

		aPolys.Add(new Triangle6(aPoints[13], aPoints[17], aPoints[16]));
		aPolys.Add(new Triangle6(aPoints[12], aPoints[13], aPoints[16]));

		aPolys.Add(new Triangle6(aPoints[4], aPoints[10], aPoints[19]));
		aPolys.Add(new Triangle6(aPoints[19], aPoints[10], aPoints[18]));
		aPolys.Add(new Triangle6(aPoints[18], aPoints[10], aPoints[9]));
		aPolys.Add(new Triangle6(aPoints[9], aPoints[3], aPoints[18]));

		aPolys.Add(new Triangle6(aPoints[14], aPoints[19], aPoints[18]));
		aPolys.Add(new Triangle6(aPoints[14], aPoints[15], aPoints[19]));

		// These quads join inner and outer faces around the raised edges; the FFill calls close
		// the bottom strips between outer and inner edges.
		aPolys.Add(new Triangle6(hollowPoints[8], aPoints[12], hollowPoints[12]));
		aPolys.Add(new Triangle6(aPoints[12], aPoints[16], hollowPoints[12]));
		aPolys.Add(new Triangle6(aPoints[0], hollowPoints[0], hollowPoints[12]));
		aPolys.Add(new Triangle6(aPoints[0], hollowPoints[12], aPoints[16]));

		aPolys.Add(new Triangle6(hollowPoints[9], hollowPoints[13], aPoints[17]));
		aPolys.Add(new Triangle6(hollowPoints[9], aPoints[17], aPoints[13]));
		aPolys.Add(new Triangle6(hollowPoints[13], hollowPoints[1], aPoints[17]));
		aPolys.Add(new Triangle6(aPoints[17], hollowPoints[1], aPoints[1]));

		aPolys.Add(new Triangle6(hollowPoints[2], hollowPoints[14], aPoints[3]));
		aPolys.Add(new Triangle6(hollowPoints[14], aPoints[18], aPoints[3]));
		aPolys.Add(new Triangle6(hollowPoints[10], aPoints[14], aPoints[18]));
		aPolys.Add(new Triangle6(aPoints[18], hollowPoints[14], hollowPoints[10]));

		aPolys.Add(new Triangle6(hollowPoints[3], aPoints[4], aPoints[19]));
		aPolys.Add(new Triangle6(hollowPoints[3], aPoints[19], hollowPoints[15]));
		aPolys.Add(new Triangle6(hollowPoints[15], aPoints[19], aPoints[15]));
		aPolys.Add(new Triangle6(hollowPoints[15], aPoints[15], hollowPoints[11]));

		FFill(aPolys, aPoints[3], aPoints[1], hollowPoints[1], hollowPoints[2]);
		FFill(aPolys, aPoints[15], aPoints[14], hollowPoints[10], hollowPoints[11]);
		FFill(aPolys, aPoints[0], aPoints[4], hollowPoints[3], hollowPoints[0]);
		FFill(aPolys, aPoints[13], aPoints[12], hollowPoints[8], hollowPoints[9]);
		return maxb;
	}


	/// <summary>
	/// The two triangles share aP1 and aP3, so the points must go in order around the quad.
	/// </summary>
	private void FFill(List<Triangle6> aPolys, Vector33 aP1, Vector33 aP2, Vector33 aP3, Vector33 aP4)
	{
		aPolys.Add(new Triangle6(aP1, aP2, aP3));
		aPolys.Add(new Triangle6(aP1, aP3, aP4));
	}

	/// <summary>
	/// Builds two blocks on either side of aP along aDir, each spanning aP1 to aP3 out from aP and
	/// CrossThickness along aBvec, from Z 0 up to ad, roofed up to aZ.
	/// </summary>
	private void FTraightConnection(FCore.objects.FSupportCrossSettings aProps, List<Triangle6> aPolys, Vector33 aP, Vector22 aDir,
		Vector22 aBvec, Single aZ)
	{
		Vector33 aP3 = new Vector33(aDir * aProps.CrossWidth * 0.5f);
		// The 0.99 leaves a gap between the two blocks of 0.99 times CrossThickness along aDir.
		Vector33 aP1 = new Vector33(aDir * aProps.CrossThickness * 0.5f * 0.99f);
		Vector33 aP2 = new Vector33(aBvec * aProps.CrossThickness * 0.5f);

		Vector33 aP4 = new Vector33(aP.X, aP.Y, aZ);

		// With aZ 5, CrossWidth 4 and a unit aDir, ad = 3; any aZ below 2 would go negative and
		// falls back to 0.1.
		Single ad = aP4.Z - aP3.Length();
		if (ad < 0)
		{
			ad = (Single)0.1;
		}

		List<Vector33> aPoints = new List<Vector33>();

		Vector33 bottom = new Vector33(aP4.X, aP4.Y, 0);
		Vector33 top = new Vector33(aP4.X, aP4.Y, ad);

		aPoints.Add(bottom - aP2 - aP3); //0
		aPoints.Add(bottom + aP2 - aP3); //1
		aPoints.Add(bottom + aP2 - aP1); //2
		aPoints.Add(bottom - aP2 - aP1); //3
		aPoints.Add(top - aP2 - aP3); //4
		aPoints.Add(top + aP2 - aP3); //5
		aPoints.Add(top + aP2 - aP1); //6
		aPoints.Add(top - aP2 - aP1); //7

		// The apex sits at aZ over the middle of the block's inner bottom edge, so both roofs
		// slope up toward aP.
		aP4 = 0.5f * aPoints[2] + 0.5f * aPoints[3] + new Vector33(0, 0, aZ);
		aPoints.Add(aP4); //8

		aPolys.Add(new Triangle6(aPoints[0], aPoints[3], aPoints[2]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[2], aPoints[1]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[1], aPoints[5]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[5], aPoints[4]));
		aPolys.Add(new Triangle6(aPoints[1], aPoints[2], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[1], aPoints[6], aPoints[5]));
		aPolys.Add(new Triangle6(aPoints[2], aPoints[7], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[2], aPoints[3], aPoints[7]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[4], aPoints[7]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[7], aPoints[3]));
		aPolys.Add(new Triangle6(aPoints[4], aPoints[5], aPoints[8]));
		aPolys.Add(new Triangle6(aPoints[5], aPoints[6], aPoints[8]));
		aPolys.Add(new Triangle6(aPoints[6], aPoints[7], aPoints[8]));
		aPolys.Add(new Triangle6(aPoints[7], aPoints[4], aPoints[8]));

		aPoints.Clear();
		aPoints.Add(bottom - aP2 + aP1); //0
		aPoints.Add(bottom + aP2 + aP1); //1
		aPoints.Add(bottom + aP2 + aP3); //2
		aPoints.Add(bottom - aP2 + aP3); //3
		aPoints.Add(top - aP2 + aP1); //4
		aPoints.Add(top + aP2 + aP1); //5
		aPoints.Add(top + aP2 + aP3); //6
		aPoints.Add(top - aP2 + aP3); //7

		aP4 = 0.5f * aPoints[0] + 0.5f * aPoints[1] + new Vector33(0, 0, aZ);
		aPoints.Add(aP4); //8

		aPolys.Add(new Triangle6(aPoints[0], aPoints[3], aPoints[2]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[2], aPoints[1]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[1], aPoints[5]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[5], aPoints[4]));
		aPolys.Add(new Triangle6(aPoints[1], aPoints[2], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[1], aPoints[6], aPoints[5]));
		aPolys.Add(new Triangle6(aPoints[2], aPoints[7], aPoints[6]));
		aPolys.Add(new Triangle6(aPoints[2], aPoints[3], aPoints[7]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[4], aPoints[7]));
		aPolys.Add(new Triangle6(aPoints[0], aPoints[7], aPoints[3]));
		aPolys.Add(new Triangle6(aPoints[4], aPoints[5], aPoints[8]));
		aPolys.Add(new Triangle6(aPoints[5], aPoints[6], aPoints[8]));
		aPolys.Add(new Triangle6(aPoints[6], aPoints[7], aPoints[8]));
		aPolys.Add(new Triangle6(aPoints[7], aPoints[4], aPoints[8]));
	}

	private void FTipContact(FCore.objects.FSupportCrossSettings aProps, Vector33 aP, Vector33 aDir,
		 Vector33 aP1, Vector22 dir, Boolean negative, Boolean positive)
	{
		// The sphere sits TipContactDepth times aDir back from the contact point, so its offset
		// grows with aDir's length.
		Vector33 diff = aP - aDir * aProps.TipContactDepth;
		SphereMesh aPr = new SphereMesh(aProps.DiameterTop, diff, SceneState.GetSettings().NodeColor, false, false);
		GetMeshes().Add(aPr);

		// The beam ends 0.33 Thickness along aDir from the wall point, half DiameterTop lower; the
		// first and last tips shift half DiameterTop along and against dir, toward the wall's
		// interior.
		Vector33 a2 = aP1 + aDir * 0.33f * aProps.Thickness + new Vector33(0, 0, -aProps.DiameterTop / 2);

		if (negative)
		{
			a2 += new Vector33(dir * aProps.DiameterTop * 0.5f);
		}

		if (positive)
		{
			a2 += new Vector33(dir * aProps.DiameterTop * -0.5f);
		}

		CylinderPrimitive2 aCyl = new CylinderPrimitive2(SceneState.GetSettings().NodeLineColor, aP, aProps.TipBeamDiameter, a2, aProps.TipBeamDiameter, false, false, 0f, false);
		GetMeshes().Add(aCyl);
	}

	public override void Translate(Single aX, Single aY, Single aZ)
	{
		foreach (MeshModel item in GetMeshes())
		{
			item.ApplyScale(aX, aY, aZ);
		}
	}

	public override void ScaleBy(Single aX, Single aY, Single aParameter, Vector33 aTransl)
	{
		// A zero aParameter leaves every mesh unchanged.
		if (aParameter == 0)
		{
			return;
		}

		foreach (MeshModel item in GetMeshes())
		{
			item.ApplyTransform(aX, aY, aParameter, aTransl, false);
		}
	}

	public override void OnSettingsChanged(FCore.objects.FAttachedObjectSettings aProps)
	{
		SphereMesh aPrim;
		Single aa;
		Vector33 bb;

		FCore.objects.FSupportCrossSettings aProps2 = (FCore.objects.FSupportCrossSettings)aProps;

		// Only spheres and beams follow the new settings; the wall MeshModel stays as built.
		foreach (MeshModel item in GetMeshes())
		{
			CylinderPrimitive2 aCyl = item as CylinderPrimitive2;
			if (aCyl != null)
			{
				aCyl.StretchFirstSegment(aProps2.TipBeamDiameter / 2);
				aCyl.StretchSecondSegment(aProps2.TipBeamDiameter / 2);
				continue;
			}

			aPrim = item as SphereMesh;
			if (aPrim == null)
			{ continue; }

			aa = aPrim.ComputeRadius();
			bb = aPrim.ComputeCentroid2();

			// Radius 0.4 with DiameterTop 1.0 gives cs = 1.25; an exact match skips scaling about
			// the centroid.
			var cs = (Single)0.5 * aProps2.DiameterTop / aa;

			if (cs != 1)
			{
				aPrim.ApplyScaleAroundOrigin(cs, cs, cs, bb);
			}
		}
	}
}
