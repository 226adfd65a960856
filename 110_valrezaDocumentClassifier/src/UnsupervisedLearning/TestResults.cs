/*
 * Collects test records. Add wraps file, type, klassifiziertAls and korrekt into a new TestResult
 * and appends it to a list that starts empty. TestResult itself only stores these four values, and
 * each can be changed later through its property.
 */
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
   public class TestResults
   {
      public void Add(String file, String type, String klassifiziertAls, Boolean korrekt)
      {
         results.Add(new TestResult(file, type, klassifiziertAls, korrekt));
      }
      public List<TestResult> Results
      {
         get { return results; }
         set { results = value; }
      }
      /// <summary>
      /// Created with the object so Add works at once; the Results setter can swap it out, and
      /// setting it to null makes later Add calls throw NullReferenceException.
      /// </summary>
      private List<TestResult> results = new List<TestResult>();
   }

   public class TestResult
   {
      private String klassifiziertAls;
      private String type;
      private String fileName;
      private Boolean korrekt;

      public TestResult(String file, String type, String klassifiziertAls, Boolean korrekt)
      {
         this.klassifiziertAls = klassifiziertAls;
         this.fileName = file;
         this.type = type;
         this.korrekt = korrekt;
      }
      public String KlassifizeritAls
      {
         get { return klassifiziertAls; }
         set { klassifiziertAls = value; }
      }
      public String Type
      {
         get { return type; }
         set { type = value; }
      }
      public String FileName
      {
         get { return fileName; }
         set { fileName = value; }
      }
      public Boolean Korrekt
      {
         get { return korrekt; }
         set { korrekt = value; }
      }
   }
}
