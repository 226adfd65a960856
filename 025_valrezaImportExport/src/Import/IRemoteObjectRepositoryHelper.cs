using System;
using System.Data;

namespace valreza.ImportExport.Import
{
   public static class IRemoteObjectRepositoryHelper
    {
       /// <summary>
       /// Sources are tried in the given order; the first non-null table is returned, and null if
       /// none returns one.
       /// </summary>
       public static DataTable GetData(this IRemoteObjectRepository repository, params string[] sourceNames)
       {
           foreach (string sourceName in sourceNames)
           {
               // Try to find source
               // No Exception arrived
               repository.IgnoreNonExistingSources = true;

               // Get data
               var dataTable = repository.GetData(sourceName);

               // Loop if no data found for current sourceName
               if (dataTable != null)
               {
                   return dataTable;
               }
           }

           return null;
       }

    }
}
