/*
 * Maps internal field names to column names read from one or more CSV files, using each file's
 * InternalName column as key and its Spaltenname column as value. LoadConfig must run before
 * GetFieldName, and a later LoadConfig call replaces all earlier mappings.
 */
using System.Collections.Generic;
using valreza.AF.Common.CSV;
using valreza.CaptureThis.Common.Tools;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class InternalNameFieldNameMap
    {
        List<Dictionary<string, string>> _listOfDictionaries;

        public void LoadConfig(params string[] configFiles)
        {
            CSVtoDictionary converter = new CSVtoDictionary();
            _listOfDictionaries = new List<Dictionary<string, string>>();

            foreach (string csvFilename in configFiles)
            {
                Dictionary<string, string> tmp = converter.ReadFromCSV(csvFilename, "InternalName", "Spaltenname");
                _listOfDictionaries.Add(tmp);
            }

        }

        /// <summary>
        /// Files are searched in the order given to LoadConfig, so the first file containing the
        /// name wins. An unmapped or blank name is returned unchanged: "Amount" with no entry comes
        /// back as "Amount".
        /// </summary>
        public string GetFieldName(string internalNameOfField)
        {
            if (!string.IsNullOrWhiteSpace(internalNameOfField))
            {
                foreach (Dictionary<string, string> dic in _listOfDictionaries)
                {
                    if (dic.ContainsKey(internalNameOfField))
                    {
                        return dic[internalNameOfField];
                    }
                }
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Mapping not found: " + internalNameOfField);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("InternalNameOfField is empty!");
            }
            return internalNameOfField;
        }
    }

}
