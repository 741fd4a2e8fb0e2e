using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the mesh-edge struct Bounds (SB_ZERO_DECISION_SLICE_SBL_V1.aircondition.cs),
/// in the order they are declared there (FirstIndex = ghh ... FourthValue = gho,
/// ResolveValues = ghp ... ComputeDeltaNegated = ghs).
/// </summary>
public partial struct Bounds
{
	public int ghh { readonly get => FirstIndex; set => FirstIndex = value; }

	public int ghi { readonly get => SecondIndex; set => SecondIndex = value; }

	public int ghj { readonly get => ThirdIndex; set => ThirdIndex = value; }

	public int ghk { readonly get => FourthIndex; set => FourthIndex = value; }

	public Vector3 ghl { readonly get => FirstValue; set => FirstValue = value; }

	public Vector3 ghm { readonly get => SecondValue; set => SecondValue = value; }

	public Vector3 gho { readonly get => FourthValue; set => FourthValue = value; }

	public Bounds ghp(Mesh mesh) => ResolveValues(mesh);

	public float ghr() => ComputeDeltaMagnitude();

	public Vector3 ghs() => ComputeDeltaNegated();
}
