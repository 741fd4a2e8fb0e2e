/*
 * Holds three integers that can be compared for equality, read or written by index 0 to 2, and
 * asked for the component that differs from two given values.
 */
using System;

public struct IntTriple : IEquatable<IntTriple>
{

   public static readonly IntTriple Zero = new IntTriple(0, 0, 0);
   public static readonly IntTriple MinusOne = new IntTriple(-1, -1, -1);

   public int X;
   public int Y;
   public int Z;

   public IntTriple(int all)
   {

       this.X = all;
       this.Y = all;
       this.Z = all;

   }

   public IntTriple(int x, int y, int z)
   {

       this.X = x;
       this.Y = y;
       this.Z = z;

   }

   /// <summary>
   /// Returns the first of X and Y that equals neither argument, or else returns Z without checking
   /// it. For (3, 5, 7) with 3 and 7, X matches 3 and is skipped, so 5 is returned.
   /// </summary>
   public int PickComponent(int dim1, int dim2)
   {

       if (this.X != dim1 && this.X != dim2)
           return this.X;

       if (this.Y != dim1 && this.Y != dim2)
           return this.Y;

       return this.Z;

   }

   public bool Equals(IntTriple other)
   {

       return other.X == this.X &&
           other.Y == this.Y &&
           other.Z == this.Z;

   }

   /// <summary>
   /// Indexes 0, 1 and 2 map to X, Y and Z. Any other index, negatives included, throws
   /// IndexOutOfRangeException with the index appended to the message.
   /// </summary>
   public int this[int index]
   {
       get
       {

           if (index == 0)
           {

               return this.X;

           }
           else if (index == 1)
           {

               return this.Y;

           }
           else if (index == 2)
           {

               return this.Z;

           }

           throw new IndexOutOfRangeException(
               EncodedStringTable.LookupString(-2032477051) + index);

       }

       set
       {

           if (index == 0)
           {

               this.X = value;
               return;

           }
           else if (index == 1)
           {

               this.Y = value;
               return;

           }
           else if (index == 2)
           {

               this.Z = value;
               return;

           }

           throw new IndexOutOfRangeException(
               EncodedStringTable.LookupString(-2032476938) + index);

       }
   }
}
