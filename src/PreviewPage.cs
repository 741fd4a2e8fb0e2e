/*
 * Builds a pink test mesh each time the element changes and passes it, wrapped in an ObjectGroup,
 * to the undo history as a ModelRegistrar step. BuildPreviewModel models a 50 by 16 slab whose top
 * drops by one print layer, adds 16 numeric labels, lifts it onto ridges and returns it as a Mesh;
 * BuildGridRows gives the ridge paths and SweepTriangles extrudes a cross-section along each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class PreviewPage : ElementBase2
{
	public PreviewPage() : base(EncodedStringTable.LookupString(-2032633308))
	{
		SetCategory(EncodedStringTable.LookupString(-2032633308));
		SetDescription(EncodedStringTable.LookupString(-2032633308));
		SetModified(true);
		IsSelected = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return EncodedStringTable.LookupString(-2032633308);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return EncodedStringTable.LookupString(-2032633308);
	}

	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		Mesh mesh = BuildPreviewModel();
		ObjectGroup group = new ObjectGroup(EncodedStringTable.LookupString(-2032633329), mesh);
		SceneState.undoHistory.RunStep(new ModelRegistrar(group), false);
	}

	public Mesh BuildPreviewModel()
	{
		float width = 50f;
		float depth = 16f;
		float thickness = 2f;
		// LayerThickness divided by 1000; for example 50 gives 0.05, the drop used for the ramp
		// and step on the top face.
		float layerHeight = SceneState.GetPrintProfile().LayerThickness / 1000f;

		Vector33 origin = new Vector33(0f, 0f, 0f);
		Vector33 bottomRight = new Vector33(width, 0f, 0f);
		Vector33 bottomFarRight = new Vector33(width, depth, 0f);
		Vector33 bottomFar = new Vector33(0f, depth, 0f);
		Vector33 topOrigin = new Vector33(0f, 0f, thickness);
		Vector33 stepRight = new Vector33(width, 0f, thickness - layerHeight);
		Vector33 stepFarRight = new Vector33(width, depth, thickness - layerHeight);
		Vector33 topFar = new Vector33(0f, depth, thickness);
		// These midpoints split the top face at y = 8: the front half ramps from z = thickness at
		// x = 0 down to thickness - layerHeight at x = width, and the back half stays at thickness
		// up to x = 25, then steps down one layer.
		Vector33 stepRightMid = new Vector33(width, depth / 2f, thickness - layerHeight);
		Vector33 stepFarMid = new Vector33(width / 2f, depth, thickness - layerHeight);
		Vector33 stepCenter = new Vector33(width / 2f, depth / 2f, thickness - layerHeight);
		// halfStepCenter is the ramp's height at mid-width; the last two triangles use it to close
		// the gaps along the y = 8 seam between ramp and step.
		Vector33 halfStepCenter = new Vector33(width / 2f, depth / 2f, thickness - layerHeight / 2f);
		Vector33 topCenter = new Vector33(width / 2f, depth / 2f, thickness);
		Vector33 topFarMid = new Vector33(width / 2f, depth, thickness);
		Vector33 topLeftMid = new Vector33(0f, depth / 2f, thickness);

		List<Triangle6> triangles = new List<Triangle6>();
		// Bottom face, then front, right, back and left walls, fanned through the midpoints so
		// their edges meet the split top face.
		triangles.Add(new Triangle6(origin, bottomFar, bottomRight));
		triangles.Add(new Triangle6(bottomRight, bottomFar, bottomFarRight));
		triangles.Add(new Triangle6(origin, bottomRight, topOrigin));
		triangles.Add(new Triangle6(bottomRight, stepRight, topOrigin));
		triangles.Add(new Triangle6(stepRightMid, stepRight, bottomRight));
		triangles.Add(new Triangle6(stepFarRight, stepRightMid, bottomFarRight));
		triangles.Add(new Triangle6(bottomRight, bottomFarRight, stepRightMid));
		triangles.Add(new Triangle6(bottomFarRight, bottomFar, stepFarRight));
		triangles.Add(new Triangle6(stepFarRight, bottomFar, stepFarMid));
		triangles.Add(new Triangle6(stepFarMid, bottomFar, topFar));
		triangles.Add(new Triangle6(stepFarMid, topFar, topFarMid));
		triangles.Add(new Triangle6(bottomFar, origin, topLeftMid));
		triangles.Add(new Triangle6(origin, topOrigin, topLeftMid));
		triangles.Add(new Triangle6(bottomFar, topLeftMid, topFar));
		triangles.Add(new Triangle6(topLeftMid, topOrigin, stepRight));
		triangles.Add(new Triangle6(stepRight, stepRightMid, topLeftMid));
		triangles.Add(new Triangle6(stepFarMid, stepCenter, stepRightMid));
		triangles.Add(new Triangle6(stepFarMid, stepRightMid, stepFarRight));
		triangles.Add(new Triangle6(topFar, topLeftMid, topCenter));
		triangles.Add(new Triangle6(topFar, topCenter, topFarMid));
		triangles.Add(new Triangle6(topFarMid, topCenter, stepCenter));
		triangles.Add(new Triangle6(topFarMid, stepCenter, stepFarMid));
		triangles.Add(new Triangle6(halfStepCenter, stepRightMid, stepCenter));
		triangles.Add(new Triangle6(topCenter, topLeftMid, halfStepCenter));

		float glyphScale = 0.01f;
		float glyphSize = 0.25f;
		// Sixteen labels count down by 16 from 255: index 0 gives "255", index 1 "239", index 15
		// "15".
		for (int index = 0; index < 16; index++)
		{
			string label = (255 - index * 16).ToString();
			List<Glyph> glyphs = new List<Glyph>();
			foreach (char character in label)
			{
				// Each character is its own glyph of size 0.25, scaled by 0.01 on every axis and
				// shifted vertically by thickness - glyphSize/5 = 1.95.
				Glyph glyph = new Glyph(character.ToString(), EncodedStringTable.LookupString(-2032516328), glyphSize);
				glyph.Build();
				glyph.UpdateTransformationValues(glyphScale, glyphScale, glyphScale);
				glyph.ShiftVertical(thickness - glyphSize / 5f);
				glyphs.Add(glyph);
			}
			float averageHeight = glyphs.Average(glyph => glyph.GetSize().Y);
			// This x is the middle of one of 16 equal columns, e.g. index 2 gives 2 * 3.125 +
			// 1.5625 = 7.8125; the path then runs from y = 12 (3/4 of depth) to 16 at that x plus
			// half the average glyph height.
			float left = index * width / 16f + width / 32f;
			List<Vector2> path = new List<Vector2>();
			path.Add(new Vector2(left + averageHeight / 2f, 3f * depth / 4f));
			path.Add(new Vector2(left + averageHeight / 2f, depth));
			foreach (Glyph placed in Glyph.DistributeAlongPath(path, glyphs))
			{
				triangles.AddRange(placed.GetTriangles());
			}
		}

		// Translate with a 0.8 Z offset is called on every triangle gathered so far, labels
		// included; 0.8 equals the top z of the ridge profile swept below.
		float baseHeight = 0.8f;
		foreach (Triangle6 triangle in triangles)
		{
			triangle.Translate(new Vector33(0f, 0f, baseHeight));
		}

		// Rows sit at x = 0, 0.8, 1.6 and on while below 50; each zigzags ±0.75 in x over y =
		// 0.75, 2.75 up to 14.75, eight points.
		List<List<Vector33>> rows = BuildGridRows(origin.Xy(), bottomFarRight.Xy(), 2f, 1.5f, 0.8f);
		List<Vector33> profile = new List<Vector33>();
		profile.Add(new Vector33(0.3f, 0f, 0f));
		profile.Add(new Vector33(0.5f, 0f, 0f));
		profile.Add(new Vector33(0.8f, 0f, baseHeight));
		profile.Add(new Vector33(0f, 0f, baseHeight));
		foreach (List<Vector33> row in rows)
		{
			triangles.AddRange(SweepTriangles(row, profile, true));
			// SweepTriangles only follows the differences between path points, so the profile's
			// own x fixes where each sweep starts; shifting it by 0.8 per row keeps pace with
			// rowStep.
			for (int i = 0; i < profile.Count; i++)
			{
				profile[i] = new Vector33(profile[i].X + 0.8f, profile[i].Y, profile[i].Z);
			}
		}
		return new Mesh(SkiaSharp.SKColors.Pink, triangles);
	}

	public List<Triangle6> BuildBandTriangles(List<Vector33> points, float width, float height, float depth)
	{
		return new List<Triangle6>();
	}

	/// <summary>
	/// Each path segment copies the current ring moved by that segment's offset and joins both
	/// rings with two triangles per profile edge, the index wrapping to 0 to close the ring. With
	/// closeEnds, fans from the first point cap both ends, the end cap in reversed order; under
	/// three profile points gives no caps, under two path points gives only caps.
	/// </summary>
	public List<Triangle6> SweepTriangles(List<Vector33> path, List<Vector33> profile, bool closeEnds)
	{
		List<Triangle6> triangles = new List<Triangle6>();
		List<Vector33> current = profile;
		if (closeEnds)
		{
			for (int i = 0; i < profile.Count - 2; i++)
			{
				triangles.Add(new Triangle6(profile[0], profile[i + 1], profile[i + 2]));
			}
		}
		for (int step = 1; step < path.Count; step++)
		{
			Vector33 offset = path[step] - path[step - 1];
			List<Vector33> next = new List<Vector33>(current.Count);
			foreach (Vector33 point in current)
			{
				next.Add(point + offset);
			}
			for (int i = 0; i < current.Count; i++)
			{
				int following = (i + 1) % current.Count;
				triangles.Add(new Triangle6(current[i], next[i], next[following]));
				triangles.Add(new Triangle6(current[following], current[i], next[following]));
			}
			current = next;
		}
		if (closeEnds)
		{
			for (int i = 0; i < current.Count - 2; i++)
			{
				triangles.Add(new Triangle6(current[0], current[i + 2], current[i + 1]));
			}
		}
		return triangles;
	}

	/// <summary>
	/// x steps from min.X by rowStep while below max.X, y starts at amplitude/2 and steps by
	/// spacing while below max.Y, and points alternate between x - amplitude/2 and x + amplitude/2;
	/// both steps must be positive for the loops to end.
	/// </summary>
	public List<List<Vector33>> BuildGridRows(Vector2 min, Vector2 max, float spacing, float amplitude, float rowStep)
	{
		List<List<Vector33>> rows = new List<List<Vector33>>();
		for (float x = min.X; x < max.X; x += rowStep)
		{
			int pointIndex = 0;
			float halfAmplitude = amplitude / 2f;
			List<Vector33> row = new List<Vector33>();
			for (float y = amplitude / 2f; y < max.Y; y += spacing)
			{
				float pointX = x + (pointIndex % 2 == 0 ? -halfAmplitude : halfAmplitude);
				row.Add(new Vector33(pointX, y, 0f));
				pointIndex++;
			}
			rows.Add(row);
		}
		return rows;
	}
}
