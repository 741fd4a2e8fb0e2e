/*
 * Groups support nodes, model items, three integer lists and a SupportSurface. It serializes them
 * as six values, can re-point them at a mesh, clone them onto a new mesh, and dispose the model
 * items. Serialize and Deserialize use the same fixed order after a depth entry carrying
 * PropertyCount, so a new field needs matching changes in both methods and in PropertyCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using OpenTK.Mathematics;

[FileType(FCore.io.FTypes.FSupporterObjects)]
public sealed partial class SupportObjectSet : ISerializableSettings, IDisposable
{

   private List<Node> objects;

   private List<int> indexesOne;

   private List<int> indexesTwo;

   private List<ModelItem> operations;

   private List<int> indexesThree;

   private SupportSurface supportSettings;

   /// <summary>
   /// Every list starts empty and non-null, and the SupportSurface starts null.
   /// </summary>
   public SupportObjectSet()
   {

       SetObjects(new List<Node>());
       SetOperations(new List<ModelItem>());
       SetIndexesOne(new List<int>());
       SetIndexesTwo(new List<int>());
       SetIndexesThree(new List<int>());

   }

   public List<Node> GetObjects()
   {

       return this.objects;
   }

   public void SetObjects(List<Node> value)
   {

       this.objects = value;
   }

   public List<int> GetIndexesOne()
   {

       return this.indexesOne;
   }

   public void SetIndexesOne(List<int> value)
   {

       this.indexesOne = value;
   }

   public List<int> GetIndexesTwo()
   {

       return this.indexesTwo;
   }

   public void SetIndexesTwo(List<int> value)
   {

       this.indexesTwo = value;
   }

   public List<ModelItem> GetOperations()
   {

       return this.operations;
   }

   public void SetOperations(List<ModelItem> value)
   {

       this.operations = value;
   }

   public List<int> GetIndexesThree()
   {

       return this.indexesThree;
   }

   public void SetIndexesThree(List<int> value)
   {

       this.indexesThree = value;
   }

   public SupportSurface GetSupportSettings()
   {

       return this.supportSettings;
   }

   public void SetSupportSettings(SupportSurface value)
   {

       this.supportSettings = value;
   }

   /// <summary>
   /// This is the number of values Serialize writes after the depth entry, and it must match the
   /// six writes below.
   /// </summary>
   public short PropertyCount => 6;

   public void Serialize(SettingsWriter ostream)
   {

       SerializationHelper.ApplyDepth(ostream, PropertyCount);

       // The write order is: nodes, first index list, second index list, model items, third index
       // list, SupportSurface.
       ostream.Write<Node>(this.GetObjects());
       ostream.Write(this.GetIndexesOne());
       ostream.Write(this.GetIndexesTwo());
       ostream.Write<ModelItem>(this.GetOperations());
       ostream.Write(this.GetIndexesThree());
       ostream.Write<SupportSurface>(this.GetSupportSettings());

   }

   /// <summary>
   /// Reads the six values in the order Serialize writes them.
   /// </summary>
   public void Deserialize(IValueReader istream)
   {

       SerializationHelper.LoadDepth(istream);

       this.SetObjects(istream.ReadComponents<Node>());
       this.SetIndexesOne(istream.ReadInts());
       this.SetIndexesTwo(istream.ReadInts());
       this.SetOperations(istream.ReadComponents<ModelItem>());
       this.SetIndexesThree(istream.ReadInts());
       this.SetSupportSettings(istream.ReadComponent<SupportSurface>());

   }

   /// <summary>
   /// Reassigns every node and model item in place to the given mesh, and leaves the index lists
   /// and SupportSurface untouched.
   /// </summary>
   public void ApplyStyle(ObjectGroup mesh)
   {

       foreach (Node sfv in this.GetObjects())
       {

           sfv.OwnerStructure = mesh;

       }

       foreach (ModelItem tube in this.GetOperations())
       {

           tube.SetModel(mesh);

       }

   }

   /// <summary>
   /// The index lists are copied into new lists, and each node and model item is cloned against the
   /// given mesh. As a result, the new set shares no lists with this one.
   /// </summary>
   public SupportObjectSet CloneWithStyle(ObjectGroup mesh)
   {

       SupportObjectSet result = new SupportObjectSet();

       result.SetIndexesOne(this.GetIndexesOne().ToList<int>());
       result.SetIndexesTwo(this.GetIndexesTwo().ToList<int>());
       result.SetIndexesThree(this.GetIndexesThree().ToList<int>());

       foreach (Node sfv in this.GetObjects())
       {

           result.GetObjects().Add(sfv.CloneForStructure(mesh));

       }

       foreach (ModelItem tube in this.GetOperations())
       {

           result.GetOperations().Add(tube.CloneWithModel(mesh));

       }

       return result;


   }

   public void IterateObjects()
   {

       foreach (var supp in this.GetObjects())
       {


       }

   }

   public void Dispose()
   {

       // Loops over a snapshot of the operations list, so the loop is unaffected if disposing an
       // item changes that list. Nodes are not disposed here.
       foreach (var tube in this.GetOperations().ToList())
       {

           tube.Dispose();

       }

   }

}
