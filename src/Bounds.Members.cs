using System;
using System.Collections.Generic;

/// <summary>
/// Names callers use for the members of the mesh-edge struct Bounds: its two end vertices, its two
/// faces, its end points and its edge normal.
/// </summary>
public partial struct Bounds
{
	public int StartVertex { readonly get => FirstIndex; set => FirstIndex = value; }

	public int EndVertex { readonly get => SecondIndex; set => SecondIndex = value; }

	public int FirstFace { readonly get => ThirdIndex; set => ThirdIndex = value; }

	public int SecondFace { readonly get => FourthIndex; set => FourthIndex = value; }

	public Vector3 StartPoint { readonly get => FirstValue; set => FirstValue = value; }

	public Vector3 EndPoint { readonly get => SecondValue; set => SecondValue = value; }

	public Vector3 EdgeNormal { readonly get => FourthValue; set => FourthValue = value; }
}
