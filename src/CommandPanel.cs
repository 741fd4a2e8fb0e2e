/*
 * CommandPanel defines a tool titled "Modify Properties" with its shader setup, and Submit writes
 * each call's values into the named parameters: an identity model transform, the point, the scene
 * move delta, and the two endpoints with their weights packed into Vector4s.
 */
using System;

internal sealed class CommandPanel : ToolBase
{
	public PointWriter origin = new PointWriter("Attachment CollarStripe");

	public OffsetApplier identity = new OffsetApplier("FMaterial_OpacityValue");

	public PointWriter startPoint = new PointWriter("FMaterial_PrimaryColorValue");

	public PointWriter endPoint = new PointWriter("FMaterial_SecondaryColorValue");

	public IntInput result = new IntInput("Toolz_Selected");

	public CommandPanel() : base("Modify Properties")
	{
		String str = "FMaterial_Undo";
		DefineVertexShader("Change Stl Position", new String[] 
			{
				"StlName",
				"StlPath"
			});
		DefineFragmentShader(str);
	}

	public void Submit(Vector33 start, float startWeight, Vector33 end, float endWeight, Vector4 point, UInt32 curCStlIndex)
	{
		Matrix42 matrix = Matrix42.IdentityTransform;
		SetModelTransform(ref matrix);
		origin.SubmitVertex(ref point);
		Vector33 delta = SceneState.GetMoveDelta();
		identity.ApplyOffset(ref delta);
		Vector4 startVertex = new Vector4(start, startWeight);
		startPoint.SubmitVertex(ref startVertex);
		Vector4 endVertex = new Vector4(end, endWeight);
		endPoint.SubmitVertex(ref endVertex);
		// The index is reported only while SceneState.isBusyFlag is set, otherwise -1; the cast to
		// int makes indices above int.MaxValue negative.
		if (SceneState.isBusyFlag)
			result.SetInt((int)curCStlIndex);
		else
			result.SetInt(-1);
	}
}
