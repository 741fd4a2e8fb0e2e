/*
 * Builds and maintains a multi-sprue support made of several object contact nodes and one shared
 * junction node, joined to an end node by a single fixed-diameter middle line. BuildSupports
 * creates this geometry from points and directions. OnSettingsChanged only resizes the existing
 * nodes and the middle line; it moves nothing. The serialize pair writes the full base state, or
 * only the depth data when minimized, so both sides must run with the same minimized setting.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.io;
using FCore.objects;

[FileType(FTypes.FSprueMulti)]
internal sealed class MultiSprueSupport : AttachedLineObject, ISerializableSettings
{
	public new void Serialize(SettingsWriter stream)
	{
		if (!SerializationHelper.IsMinimized)
		{
			base.Serialize(stream);
		}

		SerializationHelper.ApplyDepth(stream, PropertyCount);
	}

	public new void Deserialize(IValueReader stream)
	{
		if (!SerializationHelper.IsMinimized)
		{
			base.Deserialize(stream);
		}

		SerializationHelper.LoadDepth(stream);
	}

	public new short PropertyCount => 0;
	
	public new MultiSprueSupport Copy()
	{
		return (MultiSprueSupport)CopyState();
	}

	protected override ObjectCopy CopyState()
	{
		MultiSprueSupport t = (MultiSprueSupport)base.CopyState();
		t.SetSettings(GetSettings().CreateInstance());
		return t;
	}

	
	/// <summary>
	/// Clears the previous lists first, so calling this again replaces the geometry rather than
	/// adding to it. An empty objects or junctionsIn list makes LINQ Average throw
	/// InvalidOperationException.
	/// </summary>
	public void BuildSupports(List<Vector33> objects, List<Vector33> junctionsIn)
	{
		ResetLists();
		
		
		FSprueMultiSettings set = (FSprueMultiSettings)GetSettings();
		
		var junctionPointCenter= new Vector33(
			objects.Average(p => p.X),
			objects.Average(p => p.Y),
			  objects.Average(p => p.Z)
		);
		
		junctionsIn.ForEach(let => let.Normalize());

		// Calculate the junction point(s)
		var junctionCenter= new Vector33(
			junctionsIn.Average(p => p.X),
			junctionsIn.Average(p => p.Y),
			junctionsIn.Average(p => p.Z)
		);

		// The averaged unit directions are not renormalized. For two opposite directions the
		// average is zero, so both the junction and the end point fall on the centroid of the
		// object points.
		Vector33 junction = junctionPointCenter + junctionCenter * set.DistanceJunction;
		Vector33 endPoint = junction + junctionCenter * set.Length;
		
		SupportNode junctionMeta = new SupportNode(GetOwner(), EndKind.Junction, junction, set.DiameterJunction, 0, Anchor.None, 1);
		
		
		
		// Each object point gets its own node, but every link ends at the same junctionMeta, so
		// the junction is one node with objects.Count incoming lines.
		for (int i = 0; i < objects.Count; i++)
		{
			SupportNode posMeta = new SupportNode(GetOwner(), EndKind.Object, objects[i],  set.DiameterObject, 0, Anchor.None, 1);

			NodeLine2 middle = new NodeLine2
				( LinkKind.Object, posMeta, junctionMeta, -1, ConnectionFlags.None);
			AddJoint(middle);
		}
		
		
		SupportNode endMeta = new SupportNode(GetOwner(), EndKind.End, endPoint,  set.DiameterEnd, 0, Anchor.None, 1);
		
		NodeLine2 junctionMiddle = new NodeLine2
			( LinkKind.Middle, junctionMeta, endMeta, set.DiameterMiddle, ConnectionFlags.FixedDiameter);
		AddJoint(junctionMiddle);
	}
	
	public override void OnSettingsChanged(FAttachedObjectSettings setIn)
	{
		FSprueMultiSettings set = (FSprueMultiSettings)setIn;
		SetSettings(set);

		var objectsSpot = GetSegments().Where(let => let.GetKind() == EndKind.Object);
		foreach (SupportNode node in objectsSpot)
		{
			node.ScaleToHeight(set.DiameterObject, true);
		}

		GetSegments().Where(let => let.GetKind() == EndKind.Junction).FirstOrDefault()
			.ScaleToHeight(set.DiameterJunction, false);

		GetJoints().Where(let => let.GetDocument() == LinkKind.Middle).FirstOrDefault()
			.SetLineWidth(set.DiameterMiddle);

		GetSegments().Where(let => let.GetKind() ==  EndKind.End).FirstOrDefault()
			.ScaleToHeight(set.DiameterEnd, false);
	}
}
