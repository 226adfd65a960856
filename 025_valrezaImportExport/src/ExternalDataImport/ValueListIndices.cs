/*
 * Holds the column positions a value list is read from, and rejects index sets in which the key,
 * text and value columns collide.
 */
using System;

namespace valreza.ImportExport.ExternalDataImport
{
    #region

    public class ValueListIndices
    {
        public ValueListIndices(int keyColumnIndex, int textColumnIndex, int valueColumnIndex,
            int synonymColumnIndex, int externalKeyColumnIndex, int companyOrganizationalUnit3ColumnIndex)
        {
            KeyColumnIndex = keyColumnIndex;
            TextColumnIndex = textColumnIndex;
            ValueColumnIndex = valueColumnIndex;
            SynonymColumnIndex = synonymColumnIndex;
            ExternalKeyColumnIndex = externalKeyColumnIndex;
            CompanyOrganizationalUnit3ColumnIndex = companyOrganizationalUnit3ColumnIndex;

            // Conflicts throw OperationCanceledException, so no instance is created. Example: key
            // 0, text 1 and value 1 pass the first two checks and fail the third. A value of -1
            // skips the value-text check but is still compared with the key. The synonym,
            // external-key and level-3 indices are never checked.
            if (keyColumnIndex == valueColumnIndex)
            {
                throw new OperationCanceledException("Conflict between Key and Value Column");
            }

            if (keyColumnIndex == textColumnIndex)
            {
                throw new OperationCanceledException("Conflict between Key and Text Column");
            }

            if (valueColumnIndex > -1 && valueColumnIndex == textColumnIndex)
            {
                throw new OperationCanceledException("Conflict between Value and Text Column");
            }
        }

        public int KeyColumnIndex { get; }
        public int TextColumnIndex { get; }
        public int ValueColumnIndex { get; }
        public int SynonymColumnIndex { get; }
        public int CompanyOrganizationalUnit3ColumnIndex { get; }
        public int ExternalKeyColumnIndex { get; }
    }

    #endregion
}
