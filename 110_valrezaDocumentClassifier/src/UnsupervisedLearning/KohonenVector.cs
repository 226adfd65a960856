/*
 * Represents a document's features as a fixed-length vector over a sorted feature list, stored as
 * booleans or as doubles depending on the binary flag fixed at construction. The indexer reads and
 * writes both forms as doubles, and in binary mode it turns any nonzero write into true. Distance
 * sums per-position differences, which is a Hamming count when both vectors are binary.
 * PercentDistance divides that sum by a length measure taken from this vector alone, and both
 * methods return -1 when the lengths differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
   [Serializable]
   public class KohonenVector
   {

      /// <summary>
      /// Used only when binary is true, and realVector only when it is false; only the array
      /// matching the mode is allocated.
      /// </summary>
      private Boolean[] vector;
      private Double[] realVector;
      private Boolean binary;
      /// <summary>
      /// In binary mode reads return 1.0 or 0.0; both modes throw IndexOutOfRangeException for an
      /// index outside 0..Length-1.
      /// </summary>
      public Double this[Int32 i]
      {
         get
         {
            Double result = 0.0;
            if (binary)
            {
               if (i < 0 || i >= vector.Length)
               {
                  throw new IndexOutOfRangeException("Der übergebene Index für den Kohonenvektor ist ausserhalb des zulaessigen Bereichs. " +
                  "\nMöglich: 0 - " + (vector.Length - 1).ToString() + "\nAngegeben: " + i.ToString());
               }
               else
                  if (vector[i])
                  result = 1;
            }
            else
            {

               if (i < 0 || i >= realVector.Length)
               {
                  throw new IndexOutOfRangeException("Der übergebene Index für den Kohonenvektor ist ausserhalb des zulaessigen Bereichs. " +
                  "\nMöglich: 0 - " + (realVector.Length - 1).ToString() + "\nAngegeben: " + i.ToString());
               }
               else
                  result = realVector[i];


            }
            return result;

         }
         set
         {
            if (binary)
            {
               if (i < 0 || i >= vector.Length)
               {
                  throw new IndexOutOfRangeException("Der übergebene Index für den Kohonenvektor ist ausserhalb des zulaessigen Bereichs. " +
                  "\nMöglich: 0 - " + (vector.Length - 1).ToString() + "\nAngegeben: " + i.ToString());
               }
               else
               {
                  Boolean b2 = true;
                  // Any nonzero value, negatives and 0.5 included, is stored as true, so writing
                  // 0.5 and reading it back gives 1.0.
                  if (value == 0) b2 = false;
                  vector[i] = b2;
               }
            }
            else
            {
               if (i < 0 || i >= realVector.Length)
               {
                  throw new IndexOutOfRangeException("Der übergebene Index für den Kohonenvektor ist ausserhalb des zulaessigen Bereichs. " +
                  "\nMöglich: 0 - " + (realVector.Length - 1).ToString() + "\nAngegeben: " + i.ToString());
               }
               else
                  realVector[i] = (Double)value;
            }
         }
      }
      public Int32 Length
      {
         get
         {
            if (binary)
               return vector.Length;
            else
               return realVector.Length;
         }
      }
      public Boolean Binary
      {
         get
         {
            return binary;
         }
      }

      /// <summary>
      /// Builds one position per entry of validFeaturesSorted, setting it to true or 1.0 when the
      /// node's FeatureList holds a feature with that Text, and then attaches itself to the node as
      /// its Vector. For example, sorted [a,b,c] with node features {c,a} gives [1,0,1].
      /// </summary>
      public KohonenVector(FeatureInputVektor node, Boolean binary, List<String> validFeaturesSorted)
      {

         List<String> temp = new List<String>();

         foreach (var item in node.FeatureList)
         {
            temp.Add(item.Text);
         }
         // A null list throws only after the node's features have been read; the order of
         // validFeaturesSorted decides where each feature sits.
         if (validFeaturesSorted != null)
         {
            if (binary)
            {
               vector = new Boolean[validFeaturesSorted.Count];
               for (int s = 0; s < validFeaturesSorted.Count; s++)
               {
                  if (temp.Contains(validFeaturesSorted[s]))
                     vector[s] = true;
                  else
                     vector[s] = false;
               }
               node.Vector = this;
            }
            else
            {
               realVector = new Double[validFeaturesSorted.Count];
               for (int s = 0; s < validFeaturesSorted.Count; s++)
               {
                  if (temp.Contains(validFeaturesSorted[s]))
                     realVector[s] = 1.0;
                  else
                     realVector[s] = 0.0;
               }
               node.Vector = this;
            }
            this.binary = binary;
         }
         else
            throw new Exception("Das statische Feld validFeaturesSorted darf nicht null sein.");
      }

      /// <summary>
      /// Creates an all-false or all-zero vector of the given size.
      /// </summary>
      public KohonenVector(Int32 size, Boolean binary)
      {
         if (binary)
         {
            vector = new Boolean[size];
            for (int i = 0; i < vector.Length; i++)
            {
               vector[i] = false;
            }
         }
         else
         {
            realVector = new Double[size];
            for (int i = 0; i < realVector.Length; i++)
            {
               realVector[i] = 0.0;
            }
         }
         this.binary = binary;
      }

      /// <summary>
      /// Two binary vectors give the number of positions that differ. Any other pair sums absolute
      /// differences through the indexer, so a binary vector is read as 0/1 values; [1,0,1] against
      /// [0.5,0,0] gives 0.5+0+1 = 1.5.
      /// </summary>
      public Double Distance(KohonenVector otherVector)
      {
         Double saveDistance = 0;

         if (binary && otherVector.binary)
         {
            if (vector.Length != otherVector.vector.Length)
               return -1;
            else
               for (int i = 0; i < vector.Length; i++)
               {
                  if (vector[i] != otherVector.vector[i])
                     saveDistance++;
               }
         }
         else
         {
            if (Length != otherVector.Length)
               return -1;
            else
               for (int i = 0; i < Length; i++)
               {
                  saveDistance += Math.Abs(this[i] - otherVector[i]);
               }
         }
         return saveDistance;
      }

      /// <summary>
      /// For binary pairs the divisor is the element count, so 3 differing positions out of 10 give
      /// 0.3.
      /// </summary>
      public Double PercentDistance(KohonenVector otherVector)
      {
         Double length = 0;
         Double distance = Distance(otherVector);
         Double saveDistance;



         if (binary && otherVector.binary)
         {
            if (vector.Length != otherVector.vector.Length)
               return -1;
            else
               length = this.Length;
         }
         else
         {
            if (Length != otherVector.Length)
               return -1;
            else
            {
               // Each value v ≥ 0 adds the larger of v and 1-v, and a negative v adds 1-v. For
               // example, this [0.8,0.2] against [0,0] gives distance 1.0 and length 1.6, so the
               // result is 0.625.
               for (int i = 0; i < Length; i++)
               {
                  if (this[i] >= 0)
                  {
                     if (this[i] >= 0.5)
                        length += this[i];
                     else
                        length += 1 - this[i];

                  }
                  else
                  {
                     length += 1 - this[i];
                  }
               }
            }
         }
         // An empty vector gives 0/0, which is NaN for doubles.
         saveDistance = distance / length;
         return saveDistance;
      }
   }
}
