/*
 * Wraps a file path for display, showing only the text after its last backslash; ListDocTypeObject
 * holds no state.
 */
using System;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
   public class ListDocTypeObject
   {
      public ListDocTypeObject()
      {

      }
   }

   public class ListFileObject
   {
      private String fileName;

      public ListFileObject(String path)
      {
         this.FileName = path;
      }
      public String FileName
      {
         get
         {
            return fileName;
         }
         set
         {
            fileName = value;
         }
      }

      public override string ToString()
      {
         // With no backslash LastIndexOf returns -1, so Substring(0) shows the whole path;
         // "C:\d\a.txt" shows "a.txt".
         return FileName.Substring(FileName.LastIndexOf('\\') + 1);
      }
   }
}
