/*
 * Maps the six company organization levels between internal field names, value-list names, level
 * indexes and key column names, and reads and writes the rows of the value list behind each level.
 * A read resolves a field to its first value list and turns the list's columns into a gap-filled,
 * index-ordered name list. It then fetches rows through a repository inside a unit of work and
 * converts each raw row into a typed organizational unit row by column name. A write goes the
 * other way: the typed row is flattened into positional "ValueN" entries using the same column
 * name list, then saved and committed. Filtering and deletion values are delegated to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValuelistRows;
using valreza.Learning.Domain.ValueObjects.Addresses;


namespace valreza.Learning.Core.Services.OrganizationLevel
{
    /// <summary>
    /// The level lookups below must stay in step. Indexes 0 to 5 correspond to fields
    /// CompanyOrganizationvalreZa2 to 7, to their "_ValueList" names and to key columns
    /// CompanyOrganizationalUnit2 to 7, so adding a level means extending all four switches.
    /// </summary>
    public class CompanyOrganizationvalreZaService : OrganizationvalreZaServiceBase, ICompanyOrganizationvalreZaService
    {
        /// <summary>
        /// The two services are handed to the base class in the reverse order of this constructor's
        /// parameters. The methods below use them as the inherited _fieldService and
        /// _valueListService.
        /// </summary>
        public CompanyOrganizationvalreZaService(IValueListService valueListService, IFieldService fieldService) : base(fieldService, valueListService)
        {
        }

        /// <summary>
        /// Unknown names, null included, fall to index 5, the same index as level 7, so this lookup
        /// never reports a missing level. The value-list lookup below returns -1 instead.
        /// </summary>
        protected override int GetLevelIndexByInternalFieldName(string internalName)
        {
            switch (internalName)
            {
                case "CompanyOrganizationvalreZa2":
                    return 0;
                case "CompanyOrganizationvalreZa3":
                    return 1;
                case "CompanyOrganizationvalreZa4":
                    return 2;
                case "CompanyOrganizationvalreZa5":
                    return 3;
                case "CompanyOrganizationvalreZa6":
                    return 4;
                case "CompanyOrganizationvalreZa7":
                    return 5;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// -1 marks any name outside the six level value lists.
        /// </summary>
        protected override int GetLevelIndexByInternalValueListName(string internalName)
        {
            switch (internalName)
            {
                case "CompanyOrganizationvalreZa2_ValueList":
                    return 0;
                case "CompanyOrganizationvalreZa3_ValueList":
                    return 1;
                case "CompanyOrganizationvalreZa4_ValueList":
                    return 2;
                case "CompanyOrganizationvalreZa5_ValueList":
                    return 3;
                case "CompanyOrganizationvalreZa6_ValueList":
                    return 4;
                case "CompanyOrganizationvalreZa7_ValueList":
                    return 5;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Out-of-range indexes, including the -1 from the value-list lookup, return an empty
        /// string rather than throwing.
        /// </summary>
        protected override string GetValueListKeyColumnNameByLevelIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "CompanyOrganizationalUnit2";
                case 1:
                    return "CompanyOrganizationalUnit3";
                case 2:
                    return "CompanyOrganizationalUnit4";
                case 3:
                    return "CompanyOrganizationalUnit5";
                case 4:
                    return "CompanyOrganizationalUnit6";
                case 5:
                    return "CompanyOrganizationalUnit7";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Inverse of GetLevelIndexByInternalFieldName for indexes 0 to 5. For example, index 2
        /// gives CompanyOrganizationvalreZa4, which maps back to 2.
        /// </summary>
        protected override string GetInternalFieldNameByLevelIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "CompanyOrganizationvalreZa2";
                case 1:
                    return "CompanyOrganizationvalreZa3";
                case 2:
                    return "CompanyOrganizationvalreZa4";
                case 3:
                    return "CompanyOrganizationvalreZa5";
                case 4:
                    return "CompanyOrganizationvalreZa6";
                case 5:
                    return "CompanyOrganizationvalreZa7";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Appends "_ValueList" for the six known fields only; any other name yields an empty
        /// string.
        /// </summary>
        protected override string GetInternalValueListNameByInternalFieldName(string internalFieldname)
        {
            switch (internalFieldname)
            {
                case "CompanyOrganizationvalreZa2":
                    return "CompanyOrganizationvalreZa2_ValueList";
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
        /// The filter is the same for every profile: each level filters on the company levels above it.
        /// </summary>
        public DatabaseSearchCacheFilter GetFilter(Profile profile, Dictionary<string, Tuple<IValueRow, string>> olnFieldValues, Field targetCompanyOrganizationvalreZa)
        {
            return GetFilter(olnFieldValues, targetCompanyOrganizationvalreZa);
        }

        /// <summary>
        /// Keys without a client are resolved as the global client, which sees the rows of all clients.
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete, Dictionary<string, string> currentKeysByFieldName)
        {
            return CreateValuesToSetForDeletion(internalFieldNameToDelete, currentKeysByFieldName, Client.ValbeNorlientId);
        }

        /// <summary>
        /// Returns null when the field is missing or is not a value list, but an empty list when
        /// its first value list id is negative, so callers must handle both outcomes. Only the
        /// first id in ValueListIds is used, and First throws InvalidOperationException if that
        /// collection is empty.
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
        /// A value list that cannot be loaded yields an empty list, not null. The column names are
        /// worked out from the list's own column definitions before the query and handed to the
        /// repository together with the list id and field name.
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
            // Reading and writing both build their column order through
            // GetValueListColumnNamesOrderdByIndex on the same list, which keeps the positions
            // consistent between the two paths.
            columns.AddRange(this.GetValueListColumnNamesOrderdByIndex(valueList));

            using (var unitOfWork = new UnitOfWorkHelper().CreateUnitOfWork(UnitOfWorkType.Learning, null))
            {
                // The repository is created for this unit of work and does not outlive the using
                // block.
                var repo = new CompanyOrganizationvalreZaRepository(unitOfWork);
                var valueListRows = repo.GetAllValueListRows(valuelistId, columns, internalFieldName);
                // Convert is a lazy iterator. AddRange enumerates it here, inside the using block,
                // so every row is converted before the unit of work is committed and disposed.
                result.AddRange(Convert(valueListRows));
                // Commit runs even though this path only reads. An exception in the query or
                // conversion skips it, and the using block still disposes the unit of work.
                unitOfWork.Commit();
            }

            return result;
        }

        /// <summary>
        /// Resolves the field to its first value list. It throws OperationCanceledException, with a
        /// German message naming the field, if no value list is configured or the configured list
        /// cannot be loaded; otherwise the write goes through the private overload.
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
        /// The row is flattened with the same column-name ordering used when reading, so each
        /// property lands in the ValueN slot of its own column. The repository then receives the
        /// flattened row and the list id, and the unit of work is committed.
        /// </summary>
        private void Update(CompanyOrganizationalUnitValueRow valueRow, IValueList valueList)
        {
            List<string> columnNames = new List<string>();
            columnNames.AddRange(this.GetValueListColumnNamesOrderdByIndex(valueList));
            var dataRow = Convert(valueRow, columnNames);

            using (var unitOfWork = new UnitOfWorkHelper().CreateUnitOfWork(UnitOfWorkType.Learning, null))
            {
                var repo = new CompanyOrganizationvalreZaRepository(unitOfWork);

                repo.Update(dataRow, valueList.Id);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Resolves a field the same way as the public read method, but turns both the
        /// missing-field and the non-value-list cases into -1, so Update needs only a single check.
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
        /// Deferred: nothing is converted until the sequence is enumerated, and enumerating it
        /// twice converts the rows twice.
        /// </summary>
        private IEnumerable<CompanyOrganizationalUnitValueRow> Convert(IEnumerable<SimpleValueListDataRow> simpleValueListDataRows)
        {
            foreach (SimpleValueListDataRow simpleValueListDataRow in simpleValueListDataRows)
            {
                yield return Convert(simpleValueListDataRow);
            }
        }

        /// <summary>
        /// Maps each named column onto the typed row. Units 3 to 7 are each read together with
        /// their Text companion column, and numbered bank fields are read by names without a space,
        /// such as "Iban2" and "BankCode5".
        /// </summary>
        private CompanyOrganizationalUnitValueRow Convert(SimpleValueListDataRow simpleValueListDataRow)
        {
            var result = new CompanyOrganizationalUnitValueRow(simpleValueListDataRow.NameOfOrganizationvalreZa);
            result.DynamicValues = simpleValueListDataRow.DynamicColums;
            // Id and ClientId travel with the row, and the reverse Convert copies them back
            // unchanged, so a read-modify-Update round trip keeps them.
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
        /// Only properties whose names appear in columnNames are written. A value list without, for
        /// example, a TaxNumber column simply gets no entry for it, and no error occurs.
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
        /// Stores the value under "Value" plus the column's position, not under its name. For
        /// ordered names ["Company", "n/a", "City"], City goes to key "Value2". Empty and null
        /// values both become a null entry, so the slot is present with a null value instead of
        /// being left out. Dictionary Add throws ArgumentException if that key is already in
        /// DynamicColums.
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
        /// Produces one name for each position from 0 to the highest ColumnIndex, filling gaps with
        /// "n/a" and removing spaces, so a name's position in this sequence equals its column's
        /// ColumnIndex. For columns {0: "Company", 2: "Bank Code 2"} the result is "Company",
        /// "n/a", "BankCode2". Columns with a negative index are never emitted, and an empty
        /// Columns collection makes Last throw InvalidOperationException.
        /// </summary>
        private IEnumerable<string> GetValueListColumnNamesOrderdByIndex(IValueList valueList)
        {
            int lastColumnIndex = valueList.Columns.OrderBy(col => col.ColumnIndex).Last().ColumnIndex;
            for (int index = 0; index <= lastColumnIndex; index++)
            {
                // Every index scans all columns, so the cost grows with the column count times the
                // highest index. If two columns share an index, only the first one found is used.
                var colummn = valueList.Columns.FirstOrDefault(col => col.ColumnIndex == index);
                if (colummn == null)
                {
                    yield return "n/a";
                    continue;
                }

                yield return colummn.ColumnName.Replace(" ", string.Empty);
            }
        }

    }
}
