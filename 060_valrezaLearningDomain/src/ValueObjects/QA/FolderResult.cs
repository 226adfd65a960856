using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.QA;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.Learning.Domain.ValueObjects.QA
{
    /// <summary>
    /// Header QA results of one folder (or of all folders): the analysed results per field name.
    /// </summary>
    [Serializable]
    public class FolderResult
    {
        public string FolderName { get; set; }

        public Dictionary<string, List<AnalyzingResult>> ResultsByField { get; } = new Dictionary<string, List<AnalyzingResult>>();

        // used by the QA's field analysis (037)
        public Dictionary<string, List<AnalyzingResult>> Results => ResultsByField;

        public void AddResult(AnalyzingResult result, string fieldName)
        {
            if (!ResultsByField.TryGetValue(fieldName, out var results))
                ResultsByField.Add(fieldName, results = new List<AnalyzingResult>());
            results.Add(result);
        }

        /// <summary>
        /// One row per file and one column per configured field, holding the value stored under
        /// valueKey (e.g. "Nacherfassung").
        /// </summary>
        public DataTable ToDatatable(string valueKey, HeaderConfig headerConfig)
        {
            var table = new DataTable(FolderName);
            table.Columns.Add("FileName");
            var rows = new Dictionary<string, DataRow>();
            foreach (ColumnFieldRelation rel in headerConfig.ColumnFieldRelations)
            {
                if (!table.Columns.Contains(rel.Fieldname))
                    table.Columns.Add(rel.Fieldname);
                if (!ResultsByField.TryGetValue(rel.Fieldname, out var results))
                    continue;
                foreach (var result in results)
                {
                    if (!rows.TryGetValue(result.FileName, out var row))
                    {
                        row = table.NewRow();
                        row["FileName"] = result.FileName;
                        table.Rows.Add(row);
                        rows.Add(result.FileName, row);
                    }
                    row[rel.Fieldname] = result.results.TryGetValue(valueKey, out var value) ? value : null;
                }
            }
            return table;
        }
    }
}
