/*
 * One result row per region: a fixed set of named columns, each holding a list of candidate texts,
 * plus the region's text hash and type.
 */
using System.Collections.Generic;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Classes;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    public class ExtractionResultRow
    {


        public ExtractionResultRow()
        {
            // Every row gets the same thirteen keys in the same order; ImportRow relies on this
            // when it looks up columns by key.
            CreateColumns();
        }
        public int Hash { get; set; }

        public int RegionType { get; set; }

        public ExtractionResultRowColumnList Columns { get; set; } = new ExtractionResultRowColumnList();

        /// <summary>
        /// Columns are matched by key, so this order only sets index positions. Ignored comes last.
        /// </summary>
        private void CreateColumns()
        {
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Name));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.CompanyName));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Salutation));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Title));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.FirstName));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.LastName));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Department));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Street));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.ZipCode));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.City));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Country));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Undefined));
            Columns.Add(new ExtractionResultRowColumn(ExtractionResultColumnKeyNameMapper.Ignored));
        }


        /// <summary>
        /// Replaces this row's values with those of another row, including its Hash and RegionType.
        /// </summary>
        public void ImportRow(ExtractionResultRow row)
        {
            ClearAllValues();
            Hash = row.Hash;

            RegionType = row.RegionType;

            // The loop stops at Count - 1, so with thirteen columns it copies indexes 0 to 11; the
            // last column, Ignored, is not copied.
            for (var i = 0; i < row.Columns.Count - 1; i++)
            {
                // GetByKey returns null if this row has no column with that key.
                var col = Columns.GetByKey(row.Columns[i].Key);

                // The source row's values are appended, so both rows end up holding the same
                // strings.
                col.Values.AddRange(row.Columns[i].Values);
            }
        }

        private void ClearAllValues()
        {
            // The same bound applies here, so Ignored keeps its values.
            for (var i = 0; i < Columns.Count - 1; i++)
            {
                Columns[i].Values.Clear();
            }
        }
    }
}
