/*
 * Checks format providers, OCR normalization providers, the column-to-field amount relation
 * service, line-item validations and normalizations, the two-rate path of the invoice validator
 * and the AutomatischeRegel action. Table and Row build a line-item table that is linked to a
 * structure and filled with typed rows. Services reached through the shared kernel are rebound to
 * the ServiceFake proxies declared in the other test class of this namespace. Each test prepares
 * its inputs, makes one call, and asserts on the result or on the cells that the call wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.CaptureIntelligence.Services.CustomSettings.Actions;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureIntelligence.Services.Normalizations;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureIntelligence.Services.Validations;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Workflow.Core;
using Xunit;

// The tests of this project bind fakes in the shared kernel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.CaptureIntelligence.Services.Tests
{
    public class FormatsNormalizationsAndAmountChecksTests
    {
        /// <summary>
        /// Creates an empty table with the given columns and links it to the structure, whose types
        /// hold the fields that services look up.
        /// </summary>
        private static LineItemDataTable Table(LineItemTable structure, params string[] columns)
        {
            var table = new LineItemDataTable("Positionen") { LinkedLineItemTable = structure };
            foreach (var column in columns)
                table.Columns.Add(column);
            return table;
        }

        /// <summary>
        /// Creates a row in the table, gives it the type id and adds one cell per tuple. A null
        /// value leaves only the text for the code under test to read.
        /// </summary>
        private static LineItemDataRow Row(LineItemDataTable table, int typeId, params (string column, string text, object value)[] cells)
        {
            var row = table.CreateNewRow();
            row.LineItemTypeId = typeId;
            foreach (var (column, text, value) in cells)
                row.AddDataCell(column, text, value);
            return row;
        }

        /// <summary>
        /// The "dd.MM.yyyy" provider still reads the one-digit month in "24.5.2010", and the long
        /// English pattern reads a weekday name; both give 24 May 2010.
        /// </summary>
        [Fact]
        public void Dates_with_a_single_digit_month_or_an_english_weekday_are_read()
        {
            var german = new DateTimeFormatProvider { FormatString = "dd.MM.yyyy", Lcid = 1031 };
            Assert.Equal(new DateTime(2010, 5, 24), german.Parse("24.5.2010"));

            var english = new DateTimeFormatProvider { FormatString = "dddd, MMMM d, yyyy", Lcid = 1033 };
            Assert.Equal(new DateTime(2010, 5, 24), english.Parse("Monday, May 24, 2010"));
        }

        /// <summary>
        /// The format asks for HH:mm, so the normalized "24.12.2010 00:00" keeps its time and
        /// parses to midnight on 24 December 2010.
        /// </summary>
        [Fact]
        public void Date_normalization_keeps_a_midnight_time_that_the_format_asks_for()
        {
            var provider = new DateTimeFormatProvider { FormatString = "dd.MM.yyyy HH:mm", Lcid = 1031 };

            Assert.True(new SimpleDateNormalizationProvider().TryNormalize("24.12.2010 00:00", provider, out var output));
            Assert.Equal(new DateTime(2010, 12, 24), provider.Parse(output));
        }

        /// <summary>
        /// With thousands off, 1234567.89 prints as "1234567,89" with no group separator;
        /// StartsWith leaves the currency part unchecked. The second provider takes an extra
        /// trailing 2, and its clone still reads "-5,00" as 5, so Clone carries that sign handling
        /// over.
        /// </summary>
        [Fact]
        public void Amounts_without_thousands_lose_every_group_separator_and_copies_keep_the_sign_style()
        {
            var euro = new AmountFormatProvider(false, 1031, "€", 2, false, false, "-", "", true, false, null, false, false, false);
            Assert.StartsWith("1234567,89", euro.ToString(1234567.89m));

            var alwaysPositive = new AmountFormatProvider(false, 1031, "", 2, false, false, "-", "", true, false, null, false, false, false, 2);
            Assert.Equal(5m, ((AmountFormatProvider)alwaysPositive.Clone()).Parse("-5,00"));
        }

        /// <summary>
        /// NoDigitsBeforeDecimalSeperator drops the leading zero and StartsWithNegativeSign puts
        /// "-" first, so -0.95 prints as "-,95".
        /// </summary>
        [Fact]
        public void Fraction_only_numbers_show_a_negative_value_with_its_sign()
        {
            var provider = new NumberAndUnitFormatProvider(new NumberAnalyzationSettings
            {
                Lcid = 1031, DecimalDigitCount = 2, DecimalSeperator = ",", NegativeSign = "-",
                StartsWithNegativeSign = true, NoDigitsBeforeDecimalSeperator = true
            });

            Assert.Equal("-,95", provider.ToString(new GenericValueAndValueListInternalFormat { InternalValue = -0.95m }));
        }

        [Fact]
        public void Currency_normalization_works_without_a_value_list_and_with_any_of_its_signs()
        {
            // A value list proxy, whose every call returns null, is handed out only for id 4; the
            // temp service answers GetAllSynonymsAndValues with "€" and "$".
            Kernel.Instance.Rebind<IValueListService>().ToConstant(new ServiceFake<IValueListService>((m, a) =>
                m == "GetValueList" && Equals(a[0], 4) ? new ServiceFake<IValueList>((m2, a2) => null).Service : null).Service);
            Kernel.Instance.Rebind<IValueListServiceTemp>().ToConstant(new ServiceFake<IValueListServiceTemp>((m, a) =>
                m == "GetAllSynonymsAndValues" ? new List<object> { "€", "$" } : null).Service);
            var settings = new NumberAnalyzationSettings { Lcid = 1031, DecimalDigitCount = 2, DecimalSeperator = "," };

            // Without a value list, the "O" in "12,5O" is read as 0, giving "12,50".
            Assert.True(new SimpleCurrencyNormalizationProvider().TryNormalize("12,5O", new NumberAndUnitFormatProvider(settings), out var plain));
            Assert.Equal("12,50", plain);

            var dollars = new NumberAndUnitFormatProvider(settings) { ValueListId = 4 };
            // With list 4, the blank in "12 50$" becomes the decimal separator and the "$" is
            // kept.
            Assert.True(new SimpleCurrencyNormalizationProvider().TryNormalize("12 50$", dollars, out var withSign));
            Assert.Equal("12,50$", withSign);
        }

        /// <summary>
        /// A total that two combinations of amounts explain is left without AttachedAmounts. For
        /// 50, both the amount 50 and 20 + 30 fit; for 60, both 10 + 50 and 10 + 20 + 30 fit.
        /// </summary>
        [Fact]
        public void Column_totals_are_retried_and_ambiguous_sums_get_no_assignment()
        {
            var service = new ColumnAndFieldAmountRelationService();

            // 30 is ambiguous (10 + 20 or 7 + 23) until 1007 has taken 1000 and 7.
            var retried = service.GetColumnFieldAmountRelationContainer(new List<decimal>(), new List<decimal> { 30m, 1007m }, new List<decimal> { 10m, 20m, 7m, 23m, 1000m }, 0m);
            // OrderBy makes the check independent of the order in which the service attaches the
            // amounts.
            Assert.Equal(new[] { 10m, 20m }, retried.ColumnFieldAmountRelationResults.Single(r => r.Amount == 30m).AttachedAmounts.OrderBy(v => v));

            var singleAfterPair = service.GetColumnFieldAmountRelationContainer(new List<decimal>(), new List<decimal> { 50m }, new List<decimal> { 20m, 30m, 50m }, 0m);
            Assert.Null(singleAfterPair.ColumnFieldAmountRelationResults.Single().AttachedAmounts);

            var nested = service.GetColumnFieldAmountRelationContainer(new List<decimal>(), new List<decimal> { 60m }, new List<decimal> { 10m, 20m, 30m, 50m }, 0m);
            Assert.Null(nested.ColumnFieldAmountRelationResults.Single().AttachedAmounts);
        }

        /// <summary>
        /// An empty Discount cell counts as no discount, so 3 × 20 = 60 is valid. With 10 in
        /// Discount, 60 less 10 % is 54, and 54 − 60 = −6 is written into DiscountValue, a column
        /// that the type does not list as a field.
        /// </summary>
        [Fact]
        public void Row_check_takes_an_empty_discount_and_derives_the_discount_of_all_units()
        {
            var type = new LineItemType();
            var id = 1;
            foreach (var name in new[] { "Quantity", "UnitPrice", "TotalPrice", "Discount" })
                type.AddField(new Field { Id = id++, Name = name, InternalName = name });
            var table = Table(new LineItemTable { Types = { type } }, "Quantity", "UnitPrice", "TotalPrice", "Discount", "DiscountValue");
            var plain = Row(table, 0, ("Quantity", "3", 3m), ("UnitPrice", "20", 20m), ("TotalPrice", "60", 60m), ("Discount", "", null));
            var discounted = Row(table, 0, ("Quantity", "3", 3m), ("UnitPrice", "20", 20m), ("TotalPrice", "54", 54m), ("Discount", "10", 10m));

            new LineItemValidations(new CiClassBaseService()).ZEILENNBETRÄGE(table);

            Assert.True(plain.PriceCalculationValid);
            Assert.Equal(-6m, (decimal)discounted["DiscountValue"].InternalValue);
        }

        /// <summary>
        /// GESAMTPREIS passes over a cell that belongs to the column but to no row, and it still
        /// marks both row cells Safe because 60 + 30 = 90 matches "Netto".
        /// </summary>
        [Fact]
        public void Total_price_check_skips_a_header_cell_that_has_no_row()
        {
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) =>
                new List<Field> { new Field { Name = "Netto", InternalName = "Net" } }).Service);
            var type = new LineItemType();
            type.AddField(new Field { Name = "TotalPrice", InternalName = "TotalPrice" });
            var table = Table(new LineItemTable { Types = { type } }, "TotalPrice");
            Row(table, 0, ("TotalPrice", "60", 60m));
            Row(table, 0, ("TotalPrice", "30", 30m));
            // The test stores this cell nowhere, so its only link to the table is ParentColumn.
            new LineItemDataCell(new RecognitionResult { Text = "Gesamtpreis" }) { ParentColumn = table.Columns["TotalPrice"] };
            var classBase = new CiClassBaseService { Document = new RecognitionDocument() };
            classBase.Document.Results["Netto"] = new RecognitionResult { Text = "90,00" };

            new LineItemValidations(classBase).GESAMTPREIS(table);

            Assert.All(table.Rows, r => Assert.Equal(ValidityState.Safe, r["TotalPrice"].Validity.State));
        }

        /// <summary>
        /// 19 / 100 gives a rate of 19 % and 3.5 / 50 gives 7 %, and 100 + 19 + 50 + 3.5 = 172.5
        /// matches the gross. The result table therefore holds one row per rate, 19 and then 7,
        /// under the name of the tax-rate field.
        /// </summary>
        [Fact]
        public void InvoiceValidator_builds_a_tax_row_for_each_rate_of_a_two_rate_invoice()
        {
            RecognitionResult Amount(decimal value) => new RecognitionResult { Text = value.ToString(), InternalValue = value };
            var invoice = new InvoiceValidationContainer
            {
                NetResult1 = Amount(100m), VatResult1 = Amount(19m), NetResult2 = Amount(50m), VatResult2 = Amount(3.5m),
                GrossResult = Amount(172.5m), RecognizedLineItems = new LineItemDataTable("Steuer")
            };
            var taxRate = new Field { Id = 1, Name = "Steuersatz", InternalName = "TaxRate" };
            var net = new Field { Id = 2, Name = "Netto", InternalName = "Net" };

            var result = new InvoiceValidator(new CiClassBaseService()).Validate(invoice, taxRate, null, null, null, net, null,
                new LineItemTable(), null, true, DocumentInputType.Unknown, null);

            Assert.Equal(new[] { 19m, 7m }, result.LineItemDataTable.Rows.Select(r => (decimal)r["Steuersatz"].InternalValue));
        }

        [Fact]
        public void Bradeto_spreads_each_labour_summary_over_its_own_rows_and_discounts_whole_part_lines()
        {
            var structure = new LineItemTable();
            // Type ids follow the list order, 1 to 5, and only the last type, ÖL, gets the fields.
            foreach (var name in new[] { "AW Zusammenfassung", "Rabatt", "Lohn", "Teile", "ÖL" })
                structure.Types.Add(new LineItemType { Id = structure.Types.Count + 1, Name = name });
            var columns = new[] { "Quantity", "Discount", "TotalPrice", "UnitPrice", "ArticleNo", "Verknüpfungselement" };
            foreach (var name in columns)
                structure.Types.Last().AddField(new Field { Id = structure.Types.Last().Fields.Count + 1, Name = name, InternalName = name });
            var table = Table(structure, columns);
            // Values are left null, so the numbers exist only as text, such as "300,00".
            Row(table, 3, ("Quantity", "2", null));
            Row(table, 3, ("Quantity", "4", null));
            Row(table, 1, ("Quantity", "6", null), ("TotalPrice", "300,00", null));
            // The first summary (type 1) covers the two type 3 rows before it, 2 + 4 = 6 units,
            // which matches its quantity of 6. This row is the only one before the second summary,
            // so it gets all 80.
            var secondGroup = Row(table, 3, ("Quantity", "1", null));
            Row(table, 1, ("Quantity", "1", null), ("TotalPrice", "80,00", null));
            // The discount row carries RG123 and a Discount of 10; this part row, with 123, ends
            // with 3 × 20,00 less 10 %, that is "54,00".
            var part = Row(table, 4, ("Quantity", "3", null), ("UnitPrice", "20,00", null), ("Verknüpfungselement", "123", null));
            Row(table, 2, ("UnitPrice", "20,00", null), ("Discount", "10", null), ("TotalPrice", "18,00", null), ("Verknüpfungselement", "RG123", null));

            new LineItemNormalizations(new CiClassBaseService()).BRADETO(table);

            Assert.Equal(80m, decimal.Parse(secondGroup["TotalPrice"].Text));
            Assert.Equal("54,00", part["TotalPrice"].Text);
        }

        [Fact]
        public void Dalrodex_cleans_article_numbers_when_the_last_type_lacks_the_columns()
        {
            // Only the first type has the article fields; the last type has none, and DALRODEX
            // still strips the brackets from "(4711234)".
            var articles = new LineItemType { Id = 1 };
            articles.AddField(new Field { Id = 1, Name = "Artikel", InternalName = "ArticleNo" });
            articles.AddField(new Field { Id = 2, Name = "Text", InternalName = "Description" });
            var table = Table(new LineItemTable { Types = { articles, new LineItemType { Id = 2 } } }, "Artikel");
            var row = Row(table, 1, ("Artikel", "(4711234)", null));

            new LineItemNormalizations(new CiClassBaseService()).DALRODEX(table);

            Assert.Equal("4711234", row["Artikel"].Text);
        }

        [Fact]
        public void Deduction_rule_writes_a_row_for_a_field_that_the_field_service_does_not_know()
        {
            // Every call on the field service returns null, so the service knows no field called
            // Nachlass.
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) => null).Service);
            var field = new DocumentField { FieldName = "Nachlass" };
            field.Set("120,50", 120.50m);
            var internalResult = new InternalCustomSettingsResult();
            // The checked name and the amount flag sit at the same position in their two lists,
            // matching the one checked field.
            internalResult.ConditionResults.Add(new ConditionResult { DocumentField = field, CheckedFieldNames = { "Nachlass" }, CheckedFieldIsAmount = { true } });
            var container = new DocumentContainer();

            // Even for the unknown field, the action adds an Abzüge table whose one row has the
            // Oberkategorie "Sonstige Abzüge".
            new AutomatischeRegel().Run(container, new CustomSetting(), new CustomSettingAction { RuleName = "Diff. Abzug", CheckValue = "20" }, internalResult);

            var row = container.LineItemData.Values.Single(t => t.TableName == "Abzüge").Rows.Single();
            Assert.Equal("Sonstige Abzüge", row["Oberkategorie"].Text);
        }
    }
}
