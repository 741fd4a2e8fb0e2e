/*
 * Cuts a FaceMesh's triangles against a plane given by testPoint and lastPoint. Every resulting
 * triangle goes to one side by the sign of Vector3.Dot(point − testPoint, lastPoint). Triangles
 * that don't cross stay whole, and crossing ones are split at their edge intersections. Each cut
 * segment is recorded as an EdgeCut with its triangle index, edge numbers and neighbor faces. The
 * two triangle lists then become two FaceMeshes pushed apart along lastPoint, all returned in one
 * PlaneCutResult.
 */
using System;
using System.Collections.Generic;
using FCore.objects;

internal sealed class TriangleSlicer2
{
	/// <summary>
	/// Edge j of a face runs from vertex j to vertex j+1, wrapping, so edge 0 is A–B, edge 1 is B–C
	/// and edge 2 is C–A. FirstEdge and SecondEdge use this numbering.
	/// </summary>
	public static PlaneCutResult SliceTriangles(RenderContext myOriginal,
		Vector3 testPoint, Vector3 lastPoint, FaceMesh slicingPlane, bool cl)
	{
		PlaneCutResult myResult = new PlaneCutResult()
		{
			currentItem = slicingPlane,
			startSettings = lastPoint,
			endSettings = testPoint
		};
		var _myPoints = slicingPlane.GetWorldVertices();
		var _myTester = new AxiralleToor(lastPoint, testPoint);
		for (int i = 0; i < slicingPlane.GetTriangleCount(); i++)
		{
			var _myLine = slicingPlane.GetTriangle(i, Guid.Empty);
			// Corners are replaced by world-space vertices looked up through VertexIndices, so all
			// splitting happens in world coordinates.
			_myLine.SetA(_myPoints[slicingPlane.GetFaces()[i].VertexIndices[0]]);
			_myLine.SetB(_myPoints[slicingPlane.GetFaces()[i].VertexIndices[1]]);
			_myLine.SetC(_myPoints[slicingPlane.GetFaces()[i].VertexIndices[2]]);
			var _myOriginalEntry = slicingPlane.GetFaces()[i];
			var _mySlicingResult = GeometryIntersection.ClassifyAgainstPlane(_myLine, _myTester);
			if (!_mySlicingResult.Crosses)
			{
				// Only vertex A decides here. With testPoint (0,0,0) and lastPoint (0,0,1), A =
				// (1,2,3) gives 3 > 0 and goes to sceneNodes, while a dot of exactly 0 goes to
				// highlightedNodes.
				if (Vector3.Dot(_myLine.GetA() - testPoint, lastPoint) > 0)
				{
					myResult.sceneNodes.Add(_myLine);
				}
				else
				{
					myResult.highlightedNodes.Add(_myLine);
				}
			}
			else
			{
				var _myList = new List<Triangle>(3);
				// A coplanar triangle builds no pieces, so it ends up in neither list and in no
				// profile.
				if (!_mySlicingResult.IsCoplanar())
				{
					if (_mySlicingResult.TouchesPlane())
					{
						// The centroid is used because a vertex may lie on the plane and give a
						// zero dot product.
						if (Vector3.Dot(_myLine.GetCentroid() - testPoint, lastPoint) > 0)
						{
							myResult.sceneNodes.Add(_myLine);
						}
						else
						{
							myResult.highlightedNodes.Add(_myLine);
						}
					}
					else if (_mySlicingResult.HasVertexOnPlane())
					{
						// With A on the plane, only the opposite edge B–C (edge 1) is cut, giving
						// two triangles that share A and the hit point. SecondEdge = -1 marks a
						// cut ending at a vertex. If IntersectEdge returns -1, the triangle yields
						// no pieces.
						if (_mySlicingResult.DistanceA == 0)
						{
							var _myFactor = _myTester.IntersectEdge(_myLine.GetB(), _myLine.GetC());
							if (_myFactor != -1)
							{
								// The hit point is start + (end − start)·t; for B = (0,0,−1), C =
								// (0,0,1) and t = 0.5 it is (0,0,0).
								Vector3 _myIntersection = _myLine.GetB() + (_myLine.GetC() - _myLine.GetB()) * _myFactor;
								var _myHelper = new EdgeCut(GeometryExtensions.ToVector3f(_myIntersection), GeometryExtensions.ToVector3f(_myLine.GetA()));
								_myHelper.TriangleIndex = i;
								_myHelper.FirstEdge = 1;
								_myHelper.FirstNeighbor = slicingPlane.GetFaces()[i].NeighborIndices[_myHelper.FirstEdge];
								_myHelper.SecondEdge = -1;
								myResult.profiles.Add(_myHelper);
								_myList.Add(new Triangle(_myLine.GetA(), _myLine.GetB(), _myIntersection));
								_myList.Add(new Triangle(_myLine.GetA(), _myIntersection, _myLine.GetC()));
							}
						}
						else if (_mySlicingResult.DistanceB == 0)
						{
							// With B on the plane, edge C–A (index 2) is cut.
							var _myFactor = _myTester.IntersectEdge(_myLine.GetA(), _myLine.GetC());
							if (_myFactor != -1)
							{
								Vector3 _myIntersection = _myLine.GetA() + (_myLine.GetC() - _myLine.GetA()) * _myFactor;
								var _myHelper = new EdgeCut(GeometryExtensions.ToVector3f(_myIntersection), GeometryExtensions.ToVector3f(_myLine.GetB()));
								_myHelper.TriangleIndex = i;
								_myHelper.FirstEdge = 2;
								_myHelper.FirstNeighbor = slicingPlane.GetFaces()[i].NeighborIndices[_myHelper.FirstEdge];
								_myHelper.SecondEdge = -1;
								myResult.profiles.Add(_myHelper);
								_myList.Add(new Triangle(_myLine.GetA(), _myLine.GetB(), _myIntersection));
								_myList.Add(new Triangle(_myLine.GetB(), _myLine.GetC(), _myIntersection));
							}
						}
						else if (_mySlicingResult.DistanceC == 0)
						{
							// With C on the plane, edge A–B (index 0) is cut.
							var _myFactor = _myTester.IntersectEdge(_myLine.GetA(), _myLine.GetB());
							if (_myFactor != -1)
							{
								Vector3 _myIntersection = _myLine.GetA() + (_myLine.GetB() - _myLine.GetA()) * _myFactor;
								var _myHelper = new EdgeCut(GeometryExtensions.ToVector3f(_myIntersection), GeometryExtensions.ToVector3f(_myLine.GetC()));
								_myHelper.TriangleIndex = i;
								_myHelper.FirstEdge = 0;
								_myHelper.FirstNeighbor = slicingPlane.GetFaces()[i].NeighborIndices[_myHelper.FirstEdge];
								_myHelper.SecondEdge = -1;
								myResult.profiles.Add(_myHelper);
								_myList.Add(new Triangle(_myLine.GetA(), _myIntersection, _myLine.GetC()));
								_myList.Add(new Triangle(_myLine.GetB(), _myLine.GetC(), _myIntersection));
							}
						}
					}
					else
					{
						// Edge hits are taken in edge order. The hit found while FirstNeighbor is
						// -1 fills the First fields, and the next fills the Second fields and adds
						// the cut to profiles.
						EdgeCut _myCut = new EdgeCut(Coordinate3D.Zero, Coordinate3D.Zero);
						myResult.startIndex++;
						for (int j = 0; j < 3; j++)
						{
							int _myNext = j == 2 ? 0 : j + 1;
							Vector3 _myStart = _myPoints[_myOriginalEntry.VertexIndices[j]];
							Vector3 _myEnd = _myPoints[_myOriginalEntry.VertexIndices[_myNext]];
							float _myFactor = _myTester.IntersectEdge(_myStart, _myEnd);
							if (_myFactor != -1)
							{
								Vector3 _myIntersection = _myStart + (_myEnd - _myStart) * _myFactor;
								if (_myCut.FirstNeighbor == -1)
								{
									_myCut.TriangleIndex = i;
									_myCut.FirstNeighbor = slicingPlane.GetFaces()[i].NeighborIndices[j];
									_myCut.FirstPoint = new Coordinate3D((double)_myIntersection.X, (double)_myIntersection.Y, (double)_myIntersection.Z);
									_myCut.FirstEdge = j;
								}
								else
								{
									_myCut.SecondNeighbor = slicingPlane.GetFaces()[i].NeighborIndices[j];
									_myCut.SecondPoint = new Coordinate3D((double)_myIntersection.X, (double)_myIntersection.Y, (double)_myIntersection.Z);
									_myCut.SecondEdge = j;
									myResult.profiles.Add(_myCut);
								}
							}
						}
						// FirstEdge + SecondEdge names the vertex cut off alone: 0+1 = 1 is B, 1+2
						// = 3 is C and 0+2 = 2 is A. That vertex gets a tip triangle, and the
						// remaining quadrilateral is split into two.
						if (_myCut.FirstEdge + _myCut.SecondEdge == 1)
						{
							if (_myCut.FirstEdge == 1)
							{
								_myCut.Swap();
							}
							_myList.Add(new Triangle(GeometryExtensions.ToVector3d(_myCut.FirstPoint), _myLine.GetB(), GeometryExtensions.ToVector3d(_myCut.SecondPoint)));
							_myList.Add(new Triangle(_myLine.GetA(), GeometryExtensions.ToVector3d(_myCut.FirstPoint), GeometryExtensions.ToVector3d(_myCut.SecondPoint)));
							_myList.Add(new Triangle(_myLine.GetA(), GeometryExtensions.ToVector3d(_myCut.SecondPoint), _myLine.GetC()));
						}
						else if (_myCut.FirstEdge + _myCut.SecondEdge == 3)
						{
							if (_myCut.FirstEdge == 2)
							{
								_myCut.Swap();
							}
							_myList.Add(new Triangle(GeometryExtensions.ToVector3d(_myCut.FirstPoint), _myLine.GetC(), GeometryExtensions.ToVector3d(_myCut.SecondPoint)));
							_myList.Add(new Triangle(_myLine.GetA(), GeometryExtensions.ToVector3d(_myCut.FirstPoint), GeometryExtensions.ToVector3d(_myCut.SecondPoint)));
							_myList.Add(new Triangle(_myLine.GetA(), _myLine.GetB(), GeometryExtensions.ToVector3d(_myCut.FirstPoint)));
						}
						else
						{
							if (_myCut.FirstEdge == 2)
							{
								_myCut.Swap();
							}
							_myList.Add(new Triangle(_myLine.GetA(), GeometryExtensions.ToVector3d(_myCut.FirstPoint), GeometryExtensions.ToVector3d(_myCut.SecondPoint)));
							_myList.Add(new Triangle(GeometryExtensions.ToVector3d(_myCut.FirstPoint), _myLine.GetB(), _myLine.GetC()));
							_myList.Add(new Triangle(GeometryExtensions.ToVector3d(_myCut.SecondPoint), GeometryExtensions.ToVector3d(_myCut.FirstPoint), _myLine.GetC()));
						}
					}
				}
				// Each piece is sorted by its centroid, since its cut points lie on the plane.
				foreach (var _myEntry in _myList)
				{
					if (Vector3.Dot(_myEntry.GetCentroid() - testPoint, lastPoint) > 0)
					{
						myResult.sceneNodes.Add(_myEntry);
					}
					else
					{
						myResult.highlightedNodes.Add(_myEntry);
					}
				}
			}
		}
		var _myResultAbove = new FaceMesh(myResult.currentItem.GetContext(), myResult.sceneNodes);
		var _myResultBelow = new FaceMesh(myResult.currentItem.GetContext(), myResult.highlightedNodes);
		// The halves move apart by lastPoint × GridSizeMm / 2 each way; with lastPoint (0,0,1) and
		// GridSizeMm 10, one shifts +5 along Z and the other −5.
		_myResultAbove.Transform(Matrix4.CreateTranslation(lastPoint * AppSettings.GetCurrent().GridSizeMm / 2f));
		_myResultBelow.Transform(Matrix4.CreateTranslation(lastPoint * AppSettings.GetCurrent().GridSizeMm / -2f));
		myResult.modelItems.Add(_myResultAbove);
		myResult.modelItems.Add(_myResultBelow);
		return myResult;
	}
}

/// <summary>The cut of TriangleSlicer2: the cut mesh, the plane, the pieces on each side, the cut edges and the two halves.</summary>
internal sealed class PlaneCutResult
{
	public FaceMesh currentItem;
	/// <summary>
	/// Holds lastPoint, the vector every side test dots against.
	/// </summary>
	public Vector3 startSettings;
	/// <summary>
	/// Holds testPoint, the point subtracted before each side test.
	/// </summary>
	public Vector3 endSettings;
	/// <summary>
	/// Triangles with a positive dot; these become the first mesh in modelItems.
	/// </summary>
	public List<Triangle> sceneNodes = new List<Triangle>();
	/// <summary>
	/// Triangles whose dot is zero or negative; these become the second mesh.
	/// </summary>
	public List<Triangle> highlightedNodes = new List<Triangle>();
	public List<EdgeCut> profiles = new List<EdgeCut>();
	/// <summary>
	/// Counts triangles cut through two edges; vertex-on-plane cuts don't raise it.
	/// </summary>
	public int startIndex;
	public List<FaceMesh> modelItems = new List<FaceMesh>();
}
