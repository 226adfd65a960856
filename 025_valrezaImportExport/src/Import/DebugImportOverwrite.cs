/*
 * Gives a by-ref hook on the data-to-sync list whose body runs only when DebugTools.IsDeveloperPC
 * returns true, and then reads the lowercased machine name.
 */
using System;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import
{
    public static class DebugImportOverwrite
    {
        public static void DataToSync(ref DataToSyncList dataToSyncList)
        {
            if (DebugTools.IsDeveloperPC())
            {
                var machineName = Environment.MachineName.ToLower();
            }
        }
    }
}
