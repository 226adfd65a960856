/*
 * Keeps a five-level company organization hierarchy consistent and reads and writes the rows of
 * its value lists. Levels are addressed by an index from 0 to 4. Private switch helpers turn that
 * index into field names, value-list names and the CompanyOrganizationalUnit3 to 7 column names,
 * and both planners keep a five-slot key array indexed the same way. The deletion and insertion
 * planners take the current row per field, either directly or resolved from stored keys through
 * GetValueRows. They return a field-name-to-key map in which string.Empty means clear that field
 * and omitted fields get no value. Row listing and updating find the list through the field and
 * value-list services, then call a repository inside a unit of work, converting between typed rows
 * and positional Value{n} columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValuelistRows;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Core.Services.ValueLists
{
    /// <summary>
    /// Builds on ServiceBase, whose CreateUnitOfWork supplies repository access. Its only state is
    /// the two injected services, so each method works from its arguments and those services alone.
    /// </summary>
    public class CompanyOrganizationvalreZaService : valreza.Learning.Core.ServiceBase.ServiceBase, ICompanyOrganizationvalreZaService
    {
        /// <summary>
        /// Finds value lists by name or id and creates the search caches that resolve stored keys
        /// to rows.
        /// </summary>
        private readonly IValueListService _valueListService;
        /// <summary>
        /// Resolves internal field names to field definitions. It stays null with the one-argument
        /// constructor, so GetAllCompanyOrganizationalUnitRows(string) and Update(row, string) need
        /// an instance built with the two-argument constructor.
        /// </summary>
        private readonly IFieldService _fieldService;

        /// <summary>
        /// Enough for every method that does not consult the field service: the two planners,
        /// GetValueRows, GetFilter and the id-based row listing.
        /// </summary>
        public CompanyOrganizationvalreZaService(IValueListService valueListService)
        {
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
            _fieldService = null;
        }

        /// <summary>
        /// Both services are required here, and null is rejected immediately with
        /// ArgumentNullException.
        /// </summary>
        public CompanyOrganizationvalreZaService(IValueListService valueListService, IFieldService fieldService)
        {
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
            _fieldService = fieldService ?? throw new ArgumentNullException(nameof(fieldService));
        }

        /// <summary>
        /// Plans which hierarchy fields to clear when internalFieldNameToDelete is removed; only
        /// that level and the levels after it (higher index) are examined. A level present with a
        /// null row is cleared outright, and a level with a row is cleared when that row holds a
        /// value in the deleted level's column. Example: deleting CompanyOrganizationvalreZa4
        /// (index 1) while the CompanyOrganizationvalreZa6 row has a CompanyOrganizationalUnit4
        /// value yields {"CompanyOrganizationvalreZa6": ""}, and level 0 never appears.
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete,
            Dictionary<string, IValueRow> currentValueRowsByFieldName)
        {
            Dictionary<string, string> orgLevelKeysByFieldName = new Dictionary<string, string>();
            // One slot per level from 0 to 4: null means leave the field out of the result, and
            // string.Empty means clear it.
            var orgLevelKeys = new List<string>() { null, null, null, null, null };
            var valueRows = new List<IValueRow>();

            // Recognises field names only, not value-list names; the loop below starts at this
            // index, so the deleted level itself is included.
            int deletedValueListIndex = GetIndexByCoeInternalFieldName(internalFieldNameToDelete);
            for (int i = deletedValueListIndex; i < 5; i++)
            {
                string internalFieldNameOfOrgLevel = GetCoeInternalFieldNameByIndex(i);
                // Fields missing from the map are neither collected nor cleared.
                if (currentValueRowsByFieldName.ContainsKey(internalFieldNameOfOrgLevel))
                {
                    var valueRow = currentValueRowsByFieldName[internalFieldNameOfOrgLevel];
                    if (valueRow == null)
                    {
                        // A null row stands for a level that is present but has no resolved entry,
                        // and it is cleared without further checks.
                        orgLevelKeys[i] = string.Empty;
                    }
                    else
                    {
                        valueRows.Add(valueRow);
                    }
                }
            }

            foreach (var valueRow in valueRows)
            {
                // Reads the deleted level's column from the collected row; a null result means the
                // row is not linked to that level, so it is kept.
                var deletedCoeValue = valueRow.TryGetRowData(new string[] { GetCoeValueListColumnNameByIndex(deletedValueListIndex) });
                if (deletedCoeValue == null)
                {
                    continue;
                }

                // The row's own level comes from its value-list name, not from the map key it was
                // stored under.
                var deletedIndex = GetIndexByInternalNameOfCoeValueList(valueRow.InternalNameOfValueList);
                orgLevelKeys[deletedIndex] = string.Empty;
            }

            // Only slots that were set become entries, so the result is empty when nothing needs
            // clearing.
            for (int i = 0; i < orgLevelKeys.Count; i++)
            {
                if (orgLevelKeys[i] != null)
                {
                    orgLevelKeysByFieldName.Add(GetCoeInternalFieldNameByIndex(i), orgLevelKeys[i]);
                }
            }

            return orgLevelKeysByFieldName;
        }

        /// <summary>
        /// Overload that takes stored keys: GetValueRows turns them into rows first and drops keys
        /// it cannot resolve. Those levels therefore count as absent, not as null rows, and the
        /// null-row rule does not clear them.
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete, Dictionary<string, string> currentKeysByFieldName)
        {
            var currentValueRowsByFieldName = GetValueRows(currentKeysByFieldName);
            return CreateValuesToSetForDeletion(internalFieldNameToDelete, currentValueRowsByFieldName);
        }

        /// <summary>
        /// Plans the values to set when valueRowToInsert is chosen: its own level gets its Key,
        /// parent levels (lower index) are filled from its unit columns, and child levels whose
        /// current row points to another entry at this level are cleared. Example: inserting a
        /// CompanyOrganizationvalreZa5_ValueList row with Key "K" and unit columns 3 "A" and 4 "B",
        /// while the level-6 row has CompanyOrganizationalUnit5 "X", gives valreZa3 "A", valreZa4
        /// "B", valreZa5 "K" and valreZa6 "".
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, IValueRow> currentValueRowsByFieldName)
        {
            Dictionary<string, string> keysToSetByIndex = new Dictionary<string, string>();
            var orgLevelKeys = new List<string>() { null, null, null, null, null };
            var valueRows = new List<IValueRow>();

            // Accepts value-list names as well as field names; an unknown list gives -1, and the
            // method returns an empty map so nothing is set.
            int actIndex = GetIndexByInternalNameOfCoeValueList(valueRowToInsert.InternalNameOfValueList);
            if (actIndex < 0)
            {
                return keysToSetByIndex;
            }

            orgLevelKeys[actIndex] = valueRowToInsert.Key;
            // Walks upwards from the inserted level's parent. A blank or missing parent column
            // leaves that slot null, so the parent field is left out of the result rather than
            // cleared.
            for (int i = actIndex - 1; i >= 0; i--)
            {
                var valueListColumnName = GetCoeValueListColumnNameByIndex(i);
                // The null-conditional ToString lets a null value stored in RowData count as blank
                // instead of throwing.
                if (!string.IsNullOrWhiteSpace(valueListColumnName) && valueRowToInsert.RowData.ContainsKey(valueListColumnName) &&
                    !string.IsNullOrWhiteSpace(valueRowToInsert.RowData[valueListColumnName]?.ToString()))
                {
                    orgLevelKeys[i] = valueRowToInsert.RowData[valueListColumnName].ToString();
                }
            }

            // nothing may be created in one of the following hierachy levels
            for (int i = actIndex + 1; i < 5; i++)
            {
                string internalFieldNameOfOrgLevel = GetCoeInternalFieldNameByIndex(i);
                // Children with null rows are skipped here, unlike in deletion, so they are
                // neither checked nor cleared.
                if (currentValueRowsByFieldName.ContainsKey(internalFieldNameOfOrgLevel) && currentValueRowsByFieldName[internalFieldNameOfOrgLevel] != null)
                {
                    valueRows.Add(currentValueRowsByFieldName[internalFieldNameOfOrgLevel]);
                }
            }

            foreach (var valueRow in valueRows)
            {
                // Prefers the inserted row's value in its own level column and falls back to its
                // Key, so the comparison works whether or not the row repeats its own key in that
                // column.
                var actValue = valueRowToInsert.TryGetRowData(new string[] { GetCoeValueListColumnNameByIndex(actIndex) }) ?? valueRowToInsert.Key;
                // Reads the same level column from the child row; a child without a value there is
                // not linked to this level and is kept.
                var valueRowValue = valueRow.TryGetRowData(new string[] { GetCoeValueListColumnNameByIndex(actIndex) });
                if (valueRowValue == null)
                {
                    continue;
                }

                // A child that already points to the inserted entry keeps its value; Equals uses
                // the runtime type's equality, so both values must be equal as objects.
                if (actValue.Equals(valueRowValue))
                {
                    continue;
                }

                // Clears the conflicting child's own level, found from its value-list name.
                var deletedIndex = GetIndexByInternalNameOfCoeValueList(valueRow.InternalNameOfValueList);
                orgLevelKeys[deletedIndex] = string.Empty;
            }

            // Same collection rule as in deletion: null slots are omitted and string.Empty means
            // clear.
            for (int i = 0; i < orgLevelKeys.Count; i++)
            {
                if (orgLevelKeys[i] != null)
                {
                    keysToSetByIndex.Add(GetCoeInternalFieldNameByIndex(i), orgLevelKeys[i]);
                }
            }

            return keysToSetByIndex;
        }

        /// <summary>
        /// Overload that takes stored keys; keys that GetValueRows cannot resolve are dropped, so
        /// those children are not checked for conflicts.
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, string> currentKeysByFieldName)
        {
            var currentValueRowsByFieldName = GetValueRows(currentKeysByFieldName);
            return CreateValuesToSetForInsertion(valueRowToInsert, currentValueRowsByFieldName);
        }

        /// <summary>
        /// Resolves each field's stored key to its row: the field name is mapped to its value-list
        /// name, the list is looked up by that name, and a new search cache fetches the entry by
        /// key. Fields whose list or entry cannot be found are omitted, so the result can be
        /// smaller than the input and never holds null rows.
        /// </summary>
        public Dictionary<string, IValueRow> GetValueRows(Dictionary<string, string> coeKeysByFieldName)
        {
            Dictionary<string, IValueRow> valueRows = new Dictionary<string, IValueRow>();
            foreach (var keyPair in coeKeysByFieldName)
            {
                string valuelistName = GetInternalValuelistnameByInternalFieldname(keyPair.Key);
                IValueList valuelist = _valueListService.GetValueListByName(valuelistName);
                if (valuelist != null)
                {
                    IDatabaseSearchCache cache = _valueListService.CreateDatabaseSearchCache(valuelist);
                    // Set before the lookup so the client filter does not narrow the key search.
                    cache.IgnoreClientFilter = true;
                    IValueRow valueRow = cache.GetEntryByKey(keyPair.Value);
                    if (valueRow != null)
                    {
                        valueRows.Add(keyPair.Key, valueRow);
                    }
                }
            }

            return valueRows;
        }

        /// <summary>
        /// Maps the five hierarchy field names to indexes 0 to 4; anything else, including
        /// value-list names, gives -1.
        /// </summary>
        private int GetIndexByCoeInternalFieldName(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case "CompanyOrganizationvalreZa3":
                    return 0;

                case "CompanyOrganizationvalreZa4":
                    return 1;

                case "CompanyOrganizationvalreZa5":
                    return 2;

                case "CompanyOrganizationvalreZa6":
                    return 3;

                case "CompanyOrganizationvalreZa7":
                    return 4;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Like GetIndexByCoeInternalFieldName but also accepts the _ValueList names, so it works
        /// with a row's InternalNameOfValueList as well as with a field name; unknown input gives
        /// -1.
        /// </summary>
        private int GetIndexByInternalNameOfCoeValueList(string internalFieldName)
        {
            switch (internalFieldName)
            {
                case "CompanyOrganizationvalreZa3_ValueList":
                case "CompanyOrganizationvalreZa3":
                    return 0;

                case "CompanyOrganizationvalreZa4_ValueList":
                case "CompanyOrganizationvalreZa4":
                    return 1;

                case "CompanyOrganizationvalreZa5_ValueList":
                case "CompanyOrganizationvalreZa5":
                    return 2;

                case "CompanyOrganizationvalreZa6_ValueList":
                case "CompanyOrganizationvalreZa6":
                    return 3;

                case "CompanyOrganizationvalreZa7_ValueList":
                case "CompanyOrganizationvalreZa7":
                    return 4;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Maps an index to the row-data column that holds that level's key; for example, 2 gives
        /// CompanyOrganizationalUnit5, and indexes outside 0 to 4 give string.Empty.
        /// </summary>
        private string GetCoeValueListColumnNameByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "CompanyOrganizationalUnit3";

                case 1:
                    return "CompanyOrganizationalUnit4";

                case 2:
                    return "CompanyOrganizationalUnit5";

                case 3:
                    return "CompanyOrganizationalUnit6";

                case 4:
                    return "CompanyOrganizationalUnit7";

                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Inverse of GetIndexByCoeInternalFieldName: indexes 0 to 4 give the five field names, and
        /// any other index gives string.Empty.
        /// </summary>
        private string GetCoeInternalFieldNameByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "CompanyOrganizationvalreZa3";

                case 1:
                    return "CompanyOrganizationvalreZa4";

                case 2:
                    return "CompanyOrganizationvalreZa5";

                case 3:
                    return "CompanyOrganizationvalreZa6";

                case 4:
                    return "CompanyOrganizationvalreZa7";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps each of the five value-list names back to its field name; any other name gives
        /// string.Empty.
        /// </summary>
        private string GetInternalFieldNameByInternalNameOfValueList(string internalValueListName)
        {
            switch (internalValueListName)
            {
                case "CompanyOrganizationvalreZa3_ValueList":
                    return "CompanyOrganizationvalreZa3";

                case "CompanyOrganizationvalreZa4_ValueList":
                    return "CompanyOrganizationvalreZa4";

                case "CompanyOrganizationvalreZa5_ValueList":
                    return "CompanyOrganizationvalreZa5";

                case "CompanyOrganizationvalreZa6_ValueList":
                    return "CompanyOrganizationvalreZa6";

                case "CompanyOrganizationvalreZa7_ValueList":
                    return "CompanyOrganizationvalreZa7";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Adds the _ValueList suffix for the five hierarchy fields only; any other field name
        /// gives string.Empty.
        /// </summary>
        private string GetInternalValuelistnameByInternalFieldname(string internalFieldname)
        {
            switch (internalFieldname)
            {
                case "CompanyOrganizationvalreZa3":
                    return "CompanyOrganizationvalreZa3_ValueList";

                case "CompanyOrganizationvalreZa4":
                    return "CompanyOrganizationvalreZa4_ValueList";

                case "CompanyOrganizationvalreZa5":
                    return "CompanyOrganizationvalreZa5_ValueList";

                case "CompanyOrganizationvalreZa6":
                    return "CompanyOrganizationvalreZa6_ValueList";

                case "CompanyOrganizationvalreZa7":
                    return "CompanyOrganizationvalreZa7_ValueList";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Lists every row of the first value list configured for a field, using the field service.
        /// Returns null when the field is unknown or is not a value list, but an empty list when
        /// that first id is negative, so callers must handle both results. First throws when
        /// ValueListIds is empty.
        /// </summary>
        public IEnumerable<CompanyOrganizationalUnitValueRow> GetAllCompanyOrganizationalUnitRows(string internalFieldName)
        {
            int valuelistId = -1;
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null || field.IsValueList == false)
            {
                return null;
            }

            valuelistId = field.ValueListIds.First();
            if (valuelistId < 0)
            {
                return new List<CompanyOrganizationalUnitValueRow>();
            }

            return GetAllCompanyOrganizationalUnitRows(valuelistId, internalFieldName);
        }

        /// <summary>
        /// Loads all rows of one list by id; a missing list gives an empty result. The list's
        /// column names, ordered by column index, are passed to the repository together with the
        /// field name.
        /// </summary>
        public IEnumerable<CompanyOrganizationalUnitValueRow> GetAllCompanyOrganizationalUnitRows(int valuelistId, string internalFieldName)
        {
            var result = new List<CompanyOrganizationalUnitValueRow>();

            var valueList = _valueListService.GetValueList(valuelistId);
            if (valueList == null)
            {
                return result;
            }

            List<string> columns = new List<string>();
            columns.AddRange(this.GetValueListColumnNamesOrderdByIndex(valueList));

            using (var unitOfWork = this.CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.Learning))
            {
                var repo = new CompanyOrganizationvalreZaRepository(unitOfWork);
                var valueListRows = repo.GetAllValueListRows(valuelistId, columns, internalFieldName);
                // AddRange enumerates the lazy Convert sequence here, so all rows are built before
                // Commit and before the unit of work is disposed.
                result.AddRange(Convert(valueListRows));
                unitOfWork.Commit();
            }

            return result;
        }

        /// <summary>
        /// Writes one typed row back to the first value list configured for the field.
        /// OperationCanceledException is thrown when the field has no list or the list cannot be
        /// loaded, and nothing is written in either case.
        /// </summary>
        public void Update(CompanyOrganizationalUnitValueRow valueRow, string internalFieldName)
        {
            var valuelistId = GetvaluelistIdByInternalFieldName(internalFieldName);

            if (valuelistId < 0)
            {
                throw new OperationCanceledException("Keine Werteliste für Feld " + internalFieldName + " vonfiguriert");
            }

            var valueList = _valueListService.GetValueList(valuelistId);

            if (valueList == null)
            {
                throw new OperationCanceledException("Werteliste für Feld " + internalFieldName + " nicht vorhanden");
            }

            Update(valueRow, valueList);
        }

        /// <summary>
        /// Converts the typed row into positional Value{n} columns using the list's current column
        /// order, then updates it by list id inside a committed unit of work; properties without a
        /// matching column are not written.
        /// </summary>
        private void Update(CompanyOrganizationalUnitValueRow valueRow, IValueList valueList)
        {
            List<string> columnNames = new List<string>();
            columnNames.AddRange(this.GetValueListColumnNamesOrderdByIndex(valueList));
            var dataRow = Convert(valueRow, columnNames);

            using (var unitOfWork = this.CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.Learning))
            {
                var repo = new CompanyOrganizationvalreZaRepository(unitOfWork);

                repo.Update(dataRow, valueList.Id);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Same field lookup as the string overload of GetAllCompanyOrganizationalUnitRows, but it
        /// returns -1 for a missing field or one that is not a value list, and Update turns that
        /// into an exception.
        /// </summary>
        private int GetvaluelistIdByInternalFieldName(string internalFieldName)
        {
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null || field.IsValueList == false)
            {
                return -1;
            }

            return field.ValueListIds.First();
        }

        /// <summary>
        /// Lazy mapping: each row is converted only when the sequence is enumerated.
        /// </summary>
        private IEnumerable<CompanyOrganizationalUnitValueRow> Convert(IEnumerable<SimpleValueListDataRow> simpleValueListDataRows)
        {
            foreach (SimpleValueListDataRow simpleValueListDataRow in simpleValueListDataRows)
            {
                yield return Convert(simpleValueListDataRow);
            }
        }

        /// <summary>
        /// Builds the typed row from a data row: the name, dynamic columns, Id and ClientId are
        /// taken over directly, and each named property is read with GetValueByName under its own
        /// name. The reverse Convert below uses the same names, so a value survives a round trip
        /// only if both methods list it.
        /// </summary>
        private CompanyOrganizationalUnitValueRow Convert(SimpleValueListDataRow simpleValueListDataRow)
        {
            var result = new CompanyOrganizationalUnitValueRow(simpleValueListDataRow.NameOfOrganizationvalreZa);
            result.DynamicValues = simpleValueListDataRow.DynamicColums;
            result.Id = simpleValueListDataRow.Id;
            result.ClientId = simpleValueListDataRow.ClientId;

            result.City = simpleValueListDataRow.GetValueByName("City");
            result.Company = simpleValueListDataRow.GetValueByName("Company");
            result.Country = simpleValueListDataRow.GetValueByName("Country");
            result.Description = simpleValueListDataRow.GetValueByName("Description");
            result.Email = simpleValueListDataRow.GetValueByName("Email");
            result.Number = simpleValueListDataRow.GetValueByName("Number");
            result.Salutation = simpleValueListDataRow.GetValueByName("Salutation");
            result.Street = simpleValueListDataRow.GetValueByName("Street");
            result.Surname = simpleValueListDataRow.GetValueByName("Surname");
            result.Title = simpleValueListDataRow.GetValueByName("Title");
            result.Zipcode = simpleValueListDataRow.GetValueByName("Zipcode");
            result.CompanySynonyms = simpleValueListDataRow.GetValueByName("CompanySynonyms");
            result.DescriptionSynonyms = simpleValueListDataRow.GetValueByName("DescriptionSynonyms");
            result.FirstName = simpleValueListDataRow.GetValueByName("FirstName");
            result.StreetSynonyms = simpleValueListDataRow.GetValueByName("StreetSynonyms");
            result.CompanyOrganizationalUnit3 = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit3");
            result.CompanyOrganizationalUnit3Text = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit3Text");
            result.CompanyOrganizationalUnit4 = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit4");
            result.CompanyOrganizationalUnit4Text = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit4Text");
            result.CompanyOrganizationalUnit5 = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit5");
            result.CompanyOrganizationalUnit5Text = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit5Text");
            result.CompanyOrganizationalUnit6 = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit6");
            result.CompanyOrganizationalUnit6Text = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit6Text");
            result.CompanyOrganizationalUnit7 = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit7");
            result.CompanyOrganizationalUnit7Text = simpleValueListDataRow.GetValueByName("CompanyOrganizationalUnit7Text");
            result.Number2 = simpleValueListDataRow.GetValueByName("Number2");
            result.SalesTaxId = simpleValueListDataRow.GetValueByName("SalesTaxId");
            result.TaxNumber = simpleValueListDataRow.GetValueByName("TaxNumber");
            result.Iban = simpleValueListDataRow.GetValueByName("Iban");
            result.AccountNumber = simpleValueListDataRow.GetValueByName("AccountNumber");
            result.BankCode = simpleValueListDataRow.GetValueByName("BankCode");
            result.Iban2 = simpleValueListDataRow.GetValueByName("Iban2");
            result.AccountNumber2 = simpleValueListDataRow.GetValueByName("AccountNumber2");
            result.BankCode2 = simpleValueListDataRow.GetValueByName("BankCode2");
            result.Iban3 = simpleValueListDataRow.GetValueByName("Iban3");
            result.AccountNumber3 = simpleValueListDataRow.GetValueByName("AccountNumber3");
            result.BankCode3 = simpleValueListDataRow.GetValueByName("BankCode3");
            result.Iban4 = simpleValueListDataRow.GetValueByName("Iban4");
            result.AccountNumber4 = simpleValueListDataRow.GetValueByName("AccountNumber4");
            result.BankCode4 = simpleValueListDataRow.GetValueByName("BankCode4");
            result.Iban5 = simpleValueListDataRow.GetValueByName("Iban5");
            result.AccountNumber5 = simpleValueListDataRow.GetValueByName("AccountNumber5");
            result.BankCode5 = simpleValueListDataRow.GetValueByName("BankCode5");
            return result;
        }

        /// <summary>
        /// Reverse of the Convert above: only the name, Id and ClientId are set directly. Every
        /// other property goes into DynamicColums under the Value key of its column's position, and
        /// properties whose name is not in columnNames are dropped.
        /// </summary>
        private SimpleValueListDataRow Convert(CompanyOrganizationalUnitValueRow unitValueRow, List<string> columnNames)
        {
            var result = new SimpleValueListDataRow(unitValueRow.NameOfOrganizationvalreZa);
            result.Id = unitValueRow.Id;
            result.ClientId = unitValueRow.ClientId;

            this.AddValueXColumn(result, unitValueRow.City, "City", columnNames);
            AddValueXColumn(result, unitValueRow.Company, "Company", columnNames);
            AddValueXColumn(result, unitValueRow.Country, "Country", columnNames);
            AddValueXColumn(result, unitValueRow.Description, "Description", columnNames);
            AddValueXColumn(result, unitValueRow.Email, "Email", columnNames);
            AddValueXColumn(result, unitValueRow.Number, "Number", columnNames);
            AddValueXColumn(result, unitValueRow.Salutation, "Salutation", columnNames);
            AddValueXColumn(result, unitValueRow.Street, "Street", columnNames);
            AddValueXColumn(result, unitValueRow.Surname, "Surname", columnNames);
            AddValueXColumn(result, unitValueRow.Title, "Title", columnNames);
            AddValueXColumn(result, unitValueRow.Zipcode, "Zipcode", columnNames);
            AddValueXColumn(result, unitValueRow.CompanySynonyms, "CompanySynonyms", columnNames);
            AddValueXColumn(result, unitValueRow.DescriptionSynonyms, "DescriptionSynonyms", columnNames);
            AddValueXColumn(result, unitValueRow.FirstName, "FirstName", columnNames);
            AddValueXColumn(result, unitValueRow.StreetSynonyms, "StreetSynonyms", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit3, "CompanyOrganizationalUnit3", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit3Text, "CompanyOrganizationalUnit3Text", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit4, "CompanyOrganizationalUnit4", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit4Text, "CompanyOrganizationalUnit4Text", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit5, "CompanyOrganizationalUnit5", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit5Text, "CompanyOrganizationalUnit5Text", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit6, "CompanyOrganizationalUnit6", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit6Text, "CompanyOrganizationalUnit6Text", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit7, "CompanyOrganizationalUnit7", columnNames);
            AddValueXColumn(result, unitValueRow.CompanyOrganizationalUnit7Text, "CompanyOrganizationalUnit7Text", columnNames);
            AddValueXColumn(result, unitValueRow.Number2, "Number2", columnNames);
            AddValueXColumn(result, unitValueRow.SalesTaxId, "SalesTaxId", columnNames);
            AddValueXColumn(result, unitValueRow.TaxNumber, "TaxNumber", columnNames);
            AddValueXColumn(result, unitValueRow.Iban, "Iban", columnNames);
            AddValueXColumn(result, unitValueRow.AccountNumber, "AccountNumber", columnNames);
            AddValueXColumn(result, unitValueRow.BankCode, "BankCode", columnNames);
            AddValueXColumn(result, unitValueRow.Iban2, "Iban2", columnNames);
            AddValueXColumn(result, unitValueRow.AccountNumber2, "AccountNumber2", columnNames);
            AddValueXColumn(result, unitValueRow.BankCode2, "BankCode2", columnNames);
            AddValueXColumn(result, unitValueRow.Iban3, "Iban3", columnNames);
            AddValueXColumn(result, unitValueRow.AccountNumber3, "AccountNumber3", columnNames);
            AddValueXColumn(result, unitValueRow.BankCode3, "BankCode3", columnNames);
            AddValueXColumn(result, unitValueRow.Iban4, "Iban4", columnNames);
            AddValueXColumn(result, unitValueRow.AccountNumber4, "AccountNumber4", columnNames);
            AddValueXColumn(result, unitValueRow.BankCode4, "BankCode4", columnNames);
            AddValueXColumn(result, unitValueRow.Iban5, "Iban5", columnNames);
            AddValueXColumn(result, unitValueRow.AccountNumber5, "AccountNumber5", columnNames);
            AddValueXColumn(result, unitValueRow.BankCode5, "BankCode5", columnNames);

            return result;
        }

        /// <summary>
        /// Places a value at its column's position: with columnNames Company, n/a, City, the City
        /// value is stored under "Value2". Names not in the list add nothing, and null or empty
        /// values are stored as null rather than as an empty string.
        /// </summary>
        private void AddValueXColumn(SimpleValueListDataRow simpleValueListDataRow, string columnValue, string columnName, List<string> columnNames)
        {
            var index = columnNames.IndexOf(columnName);
            if (index < 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(columnValue))
            {
                simpleValueListDataRow.DynamicColums.Add(string.Format("Value{0}", index), null);
            }
            else
            {
                simpleValueListDataRow.DynamicColums.Add(string.Format("Value{0}", index), columnValue);
            }
        }

        /// <summary>
        /// Yields one name per column position from 0 to the highest ColumnIndex, with spaces
        /// removed, so a column titled "Zip code" matches "Zipcode". Gaps yield "n/a", so each
        /// name's position equals its ColumnIndex: columns at indexes 0 and 2 named Company and
        /// City give Company, n/a, City. Last throws once enumerated if the list has no columns.
        /// </summary>
        private IEnumerable<string> GetValueListColumnNamesOrderdByIndex(IValueList valueList)
        {
            int lastColumnIndex = valueList.Columns.OrderBy(col => col.ColumnIndex).Last().ColumnIndex;
            for (int index = 0; index <= lastColumnIndex; index++)
            {
                var colummn = valueList.Columns.FirstOrDefault(col => col.ColumnIndex == index);
                if (colummn == null)
                {
                    yield return "n/a";
                    continue;
                }

                yield return colummn.ColumnName.Replace(" ", string.Empty);
            }
        }

        /// <summary>
        /// Builds the search filter for a target field from the rows already chosen in its parent
        /// levels. Each level filters on the unit columns of the levels above it:
        /// CompanyOrganizationvalreZa6 and PostingAccount on units 3 to 5, ActivityNumber on all
        /// five, and any unlisted field on unit 3 only. A parent with no chosen row adds no column,
        /// so the filter narrows only as far as selections go.
        /// </summary>
        public DatabaseSearchCacheFilter GetFilter(Profile profile, Dictionary<string, Tuple<IValueRow, string>> olnFieldValues,
                                            Field targetCompanyOrganizationvalreZa)
        {
            var filter = new DatabaseSearchCacheFilter();
            switch (targetCompanyOrganizationvalreZa.InternalName)
            {
                case "CompanyOrganizationvalreZa3":
                    // JUST Clientfilter
                    break;
                case "CompanyOrganizationvalreZa4":
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues));
                    break;
                case "CompanyOrganizationvalreZa5":
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues));
                    break;
                case "PostingAccount":
                case "CompanyOrganizationvalreZa6":
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa5", "CompanyOrganizationalUnit5", olnFieldValues));
                    break;
                case "CompanyOrganizationvalreZa7":
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa5", "CompanyOrganizationalUnit5", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa6", "CompanyOrganizationalUnit6", olnFieldValues));
                    break;
                case "ActivityNumber":
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa5", "CompanyOrganizationalUnit5", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa6", "CompanyOrganizationalUnit6", olnFieldValues));
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa7", "CompanyOrganizationalUnit7", olnFieldValues));
                    break;
                default:
                    filter.FilterColumns.Add(CreateFilterColumn("CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues));
                    break;
            }

            // CreateFilterColumn returns null for parents with no chosen row, and those nulls must
            // be removed before the filter is returned.
            RemoveNullvaluesFromFilter(filter);
            return filter;
        }

        /// <summary>
        /// Remove deletes one null per call and returns false once none is left, so the empty loop
        /// removes every null.
        /// </summary>
        private void RemoveNullvaluesFromFilter(DatabaseSearchCacheFilter filter)
        {
            while (filter.FilterColumns.Remove(null))
            {
            }
        }

        /// <summary>
        /// Looks up the chosen row of the parent field, using only Item1 of the tuple, and filters
        /// on that row's value in the given unit column. Returns null when the field is missing or
        /// its row is null.
        /// </summary>
        private DatabaseSearchCacheFilterColumn CreateFilterColumn(string internalFieldName, string valueListColumnName, Dictionary<string, Tuple<IValueRow, string>> olnFieldValues)
        {
            IValueRow valueRow = null;
            if (olnFieldValues.ContainsKey(internalFieldName))
            {
                valueRow = olnFieldValues[internalFieldName].Item1;
            }

            if (valueRow != null)
            {
                // This value may itself be null; the column is still added to the filter, with a
                // null value.
                var filterValue = olnFieldValues[internalFieldName].Item1.TryGetRowData<string>(new string[] { valueListColumnName });
                var filterColumn = new DatabaseSearchCacheFilterColumn
                {
                    ColumnName = valueListColumnName,
                    Value = filterValue,
                    IncludeNullValueInSearch = true
                };
                return filterColumn;
            }

            return null;
        }
    }
}
