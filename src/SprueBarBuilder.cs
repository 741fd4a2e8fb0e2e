/*
 * Builds a sprue bar of support nodes and links. Each object point gets a junction on a straight
 * bar, neighbouring junctions are chained, and an end node sticks out past the first junction.
 * BuildSprue creates this geometry from points and settings. OnSettingsChanged later resizes the
 * existing nodes and the middle link, and serialization adds no properties of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using OpenTK.Mathematics;
using SkiaSharp;

[FileType(FCore.io.FTypes.FSprueBar)]
internal sealed class SprueBarBuilder : AttachedLineObject, ISerializableSettings
{

   /// <summary>
   /// Base state is written only when compatibility overwriting is off, and the depth entry always
   /// follows with PropertyCount 0. Deserialize reads in the same order.
   /// </summary>
   public void Serialize(SettingsWriter ostream)
   {

       if (!SerializationHelper.OverwriteForCompatibility)
       {

           base.Serialize(ostream);

       }

       SerializationHelper.ApplyDepth(ostream, PropertyCount);

   }

   public void Deserialize(IValueReader istream)
   {

       if (!SerializationHelper.OverwriteForCompatibility)
       {

           base.Deserialize(istream);

       }

       SerializationHelper.LoadDepth(istream);

   }

   public short PropertyCount => 0;

   public SprueBarBuilder CloneTyped()
   {

       return (SprueBarBuilder)CopyState();

   }

   protected override ObjectCopy CopyState()
   {

       SprueBarBuilder nwObj = (SprueBarBuilder)base.CopyState();


       // The copy's settings are replaced by a CreateInstance of this object's current settings.
       nwObj.SetSettings(GetSettings().CreateInstance());

       return nwObj;

   }

   public void BuildSprue(List<Vector33> ourSet, List<Vector33> centerVertices)
   {

       ResetLists();

       FSprueBarSettings settings = (FSprueBarSettings)GetSettings();

       // Randpunkte berechnen
       Vector33 distJunctionData = ourSet.First() + centerVertices.First() * settings.DistanceJunction;
       // The bar's two endpoints are found by offsetting the first and last points of ourSet along
       // the first and last centre vectors, scaled by DistanceJunction. For example, (0,0,5) with
       // (0,0,-1) and distance 2 gives (0,0,3). Both lists must be non-empty, because First and
       // Last throw otherwise.
       Vector33 distJunctionData2 = ourSet.Last() + centerVertices.Last() * settings.DistanceJunction;

       List<SupportNode> junctions = new List<SupportNode>();
       List<SupportNode> objects = new List<SupportNode>();


       for (int i = 0; i < ourSet.Count; i++)
       {

           // Each point is projected onto the bar segment, and the first and last junctions are
           // then pinned to the exact endpoints. Because one junction and one object node are
           // added per point, junctions[i] and objects[i] line up by index.
           Vector33 distJunctionData_n = GeometryHelper.ClosestPointOnSegment(distJunctionData, distJunctionData2, ourSet[i]);

           if (i == 0)
           {

               distJunctionData_n = distJunctionData;

           }

           if (i == ourSet.Count - 1)
           {

               distJunctionData_n = distJunctionData2;

           }

           junctions.Add(new SupportNode(GetOwner(), EndKind.Junction, distJunctionData_n, settings.DiameterJunction, 0f, Anchor.None, 1f));
           objects.Add(new SupportNode(GetOwner(), EndKind.Object, ourSet[i], settings.DiameterObject, 0f, Anchor.None, 1f));

       }

       for (int i = 0; i < ourSet.Count; i++)
       {

           // For n points, this makes n object-to-junction links and n - 1 chain links between
           // neighbouring junctions.
           NodeLine2 objectsConnection = new NodeLine2(LinkKind.Connection, objects[i], junctions[i], -1f, ConnectionFlags.None);
           AddJoint(objectsConnection);


           if (i < ourSet.Count - 1)
           {

               NodeLine2 junctionsConnection = new NodeLine2(LinkKind.Chain, junctions[i], junctions[i + 1], -1f, ConnectionFlags.None);
               AddJoint(junctionsConnection);

           }

       }

       // The end node lies Length beyond the first junction, continuing away from the last one.
       // For example, junctions at (0,0,3) and (10,0,3) with Length 4 give (-4,0,3).
       Vector33 middle = distJunctionData + (distJunctionData - distJunctionData2).Normalized() * settings.Length;
       SupportNode speedFactorPoint = new SupportNode(GetOwner(), EndKind.End, middle, settings.DiameterEnd, 0f, Anchor.None, 1f);
       NodeLine2 speedFactorConnection = new NodeLine2(LinkKind.Middle, junctions[0], speedFactorPoint, settings.DiameterMiddle, ConnectionFlags.NonYielding);

       AddJoint(speedFactorConnection);

   }


   public override void OnSettingsChanged(FAttachedObjectSettings _properties)
   {

       FSprueBarSettings settings = (FSprueBarSettings)_properties;

       SetSettings(settings);

       // This must run after BuildSprue. Object nodes resize to DiameterObject and junctions to
       // DiameterJunction. The Middle link and End node are fetched with FirstOrDefault, so if
       // they are missing the calls that follow throw NullReferenceException.
       List<SupportNode> vertices = GetSegments();

       foreach (SupportNode vertex in vertices.Where(z => z.GetKind() == EndKind.Object))
       {

           vertex.ScaleToHeight(settings.DiameterObject, true);

       }

       foreach (SupportNode vertex in GetSegments().Where(z => z.GetKind() == EndKind.Junction))
       {

           vertex.ScaleToHeight(settings.DiameterJunction, false);

       }

       NodeLine2 speedFactor = GetJoints().Where(z => z.GetDocument() == LinkKind.Middle).FirstOrDefault();
       speedFactor.SetLineWidth(settings.DiameterMiddle);

       SupportNode endVertex = GetSegments().Where(z => z.GetKind() == EndKind.End).FirstOrDefault();
       endVertex.ScaleToHeight(settings.DiameterEnd, false);
   }

}
