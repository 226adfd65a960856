/*
 * Tests for how values are handled in recognition and lookups. They cover normalization steps
 * ordered by priority and gated by conditions, and value mapping from a semicolon file by context.
 * They also cover delivery positions read from value rows, CSV export and import of lookup rules,
 * and string checks for selection and regex conditions. The last two tests add a synonym to a
 * value list and filter lookup rules by document values. Most services are built directly; tests
 * that need the kernel rebind its services to Moq mocks, and the Kernel collection keeps them
 * apart from other kernel tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    /// <summary>
    /// Shares the Kernel collection because several tests here rebind services on the one
    /// Kernel.Instance.
    /// </summary>
    [Collection("Kernel")]
    public class ValueTests
    {
        /// <summary>
        /// Initializes the passed step with empty setting dictionaries, sets its priority and
        /// returns the same instance, so a ready step takes one call.
        /// </summary>
        private static NormalizationStep Step(NormalizationStep step, int priority)
        {
            step.Initialize(new Dictionary<string, string>(), new Dictionary<string, string>());
            step.Priority = priority;
            return step;
        }

        [Fact]
        public void NormalizationRunsTheStepsByPriorityUnderTheirConditions()
        {
            // Blank removal gets priority 2 and runs only when the input starts with 'DE'.
            var removeBlanks = Step(new RemoveWhitespacesNormalizationStep(), 2);
            removeBlanks.Conditions[NormalizationConditionTypeKey.InputStartsWith] = "DE";
            // Upper-casing has priority 1 but is listed second, so the result shows that steps are
            // ordered by priority, not by list position.
            var container = new NormalizationContainer { Input = "de 12 34", Steps = new List<NormalizationStep> { removeBlanks, Step(new UpperCaseNormalizationStep(), 1) } };

            // Trace: upper-casing first gives 'DE 12 34'. The DE condition then holds, and blank
            // removal gives 'DE1234'.
            Assert.Equal("DE1234", new NormalizationService().ApplyNormalizationSteps(container).Result);
            container.Input = "at 12 34";
            // Trace: 'at 12 34' becomes 'AT 12 34'. The condition fails for this input, so the
            // blanks stay.
            Assert.Equal("AT 12 34", new NormalizationService().ApplyNormalizationSteps(container).Result);
        }

        [Fact]
        public void ValueMappingReadsTheContextsMappingFile()
        {
            // A new folder under a random name keeps the mapping file apart from other runs; the
            // folder is removed at the end.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Waehrung.mapping");
            // A header row, then two entries for the Waehrung context and one for another context.
            File.WriteAllText(file, "Context;InputValue;OutputValue\nWaehrung;eur;978\nWaehrung;USD;840\nLand;DE;276\n");
            var service = new ValueMappingService();

            // Only the two rows of the asked context come back; the third row's context differs.
            var entries = service.GetAllForContext(file, "Waehrung");
            Assert.Equal(2, entries.Count);
            // The context 'waehrung' and input 'EUR' differ in case from the file's 'Waehrung' and
            // 'eur', yet 978 is found, so both compare without regard to case.
            Assert.Equal("978", service.GetMappedValue(entries, "waehrung", "EUR"));
            // An input with no entry in the context maps to the empty string rather than null.
            Assert.Equal("", service.GetMappedValue(entries, "Waehrung", "DE"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ValueMappingFallsBackToTheGlobalEntryWithoutContext()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mapping");
            // The first data row has an empty context, which makes it a global entry.
            File.WriteAllText(file, "Context;InputValue;OutputValue\n;CHF;756\nWaehrung;eur;978\n");
            var service = new ValueMappingService();

            // Trace: CHF has no Waehrung entry, so the lookup falls back to the global row and
            // returns 756.
            Assert.Equal("756", service.GetMappedValue(service.GetAllForContext(file, "Waehrung"), "Waehrung", "CHF"));
            File.Delete(file);
        }
    
        [Fact]
        public void ADeliveryPositionWithZeroQuantityStillReadsItsLaterColumns()
        {
            var row = new valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow("Lieferscheinpositionen", "P1", 1);
            // Row values are keyed by column name; the quantity and the net total are both zero.
            row.RowData["Menge"] = 0m;
            row.RowData["Gesamtpreis Netto"] = 0m;
            row.RowData["WKZ"] = "EUR";
            row.RowData["Sachkonto"] = "4400";

            // The factory must go on reading the currency and posting-account columns even though
            // the quantity is zero.
            var position = new Validation.DeliveryDataFromValueRowFactory().CreateDeliveryPositionDataFromValueRow(row);

            Assert.Equal(new[] { "EUR", "4400" }, new[] { position.WKZ, position.PostingAccount });
        }

        [Fact]
        public void LookupRulesComeBackFromTheirCsvExport()
        {
            // The mocked profile service returns an empty default profile. The binding stays on
            // the shared kernel after this test.
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetDefaultProfile()).Returns(new Profile());
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            var table = new LookupTable();
            // Field 1 is a lookup field and field 2 a virtual field of the table.
            table.Fields.Add(new FieldForLookup { Id = 1, Name = "Lieferant" });
            table.VirtualFields.Add(new FieldForLookup { Id = 2, Name = "Kostenstelle" });
            var rule = new LookupRule();
            // An active StartsWith condition on field 1.
            rule.RuleConditions.Add(new RuleCondition { FieldId = 1, CheckValue = "Müller", CheckType = CheckType.StartsWith, IsActive = true });
            var outputs = new OutputMappingGroup();
            // An active output that sets field 2.
            outputs.OutputMappings.Add(new OutputMapping { FieldId = 2, OutputValue = "4711", IsActive = true });
            rule.OutputMappingGroups.Add(outputs);
            var file = Path.GetTempFileName();
            var csv = new LookupCsvImportExport();

            // Export writes the rule to the temp file, and import reads it back against the same
            // table. The file is deleted before the checks, so the imported rule does not depend
            // on it.
            csv.ExportLookups(file, new List<LookupRule> { rule }, table);
            var imported = csv.ImportLookups(file, table).Single();
            File.Delete(file);

            var condition = imported.RuleConditions.Single();
            // Field id, check value with its umlaut, and check type all survive the round trip.
            Assert.Equal(new object[] { 1, "Müller", CheckType.StartsWith }, new object[] { condition.FieldId, condition.CheckValue, condition.CheckType });
            Assert.Equal("4711", imported.OutputMappingGroups.Single().OutputMappings.Single(o => o.FieldId == 2).OutputValue);
        }

        [Fact]
        public void NotInSelectionDropsOnlyTheConditionsWhoseSelectionHoldsTheInput()
        {
            // A string check serves conditions of one check type. Conditions are added together
            // with their rules, and Initialze is called after all are added and before Check.
            var check = new Lookups.Checks.StringCheck(CheckType.NotInSelection);
            check.Add(new RuleCondition { Id = 1, CheckType = CheckType.NotInSelection, CheckValue = "ab" }, new LookupRule());
            // A selection holds one value per line, so this condition's selection has two values.
            check.Add(new RuleCondition { Id = 2, CheckType = CheckType.NotInSelection, CheckValue = "abc\nxy" }, new LookupRule());
            check.Initialze();

            // "abc" is in the second selection; the first only holds a part of it.
            Assert.Equal(new[] { 1 }, check.Check("abc").Select(r => r.RuleCondition.Id));
        }

        [Fact]
        public void RegexConditionsMatchWhateverCaseTheirLettersAreWrittenIn()
        {
            var check = new Lookups.Checks.StringCheck(CheckType.Regex);
            // Same pattern as the next condition except for the case of its letters.
            check.Add(new RuleCondition { Id = 1, CheckType = CheckType.Regex, CheckValue = "^RE[0-9]+$" }, new LookupRule());
            check.Add(new RuleCondition { Id = 2, CheckType = CheckType.Regex, CheckValue = "^re[0-9]+$" }, new LookupRule());
            check.Initialze();

            // Both conditions match 'RE2024', so regex conditions are evaluated without regard to
            // case.
            Assert.Equal(2, check.Check("RE2024").Count);
        }

        [Fact]
        public void ASynonymAddedToAKeyIsSavedWithItsRow()
        {
            Modules.Register();
            // The learning database factory hands out a mocked connection, so no real database is
            // opened.
            var learningDatabase = new Mock<valreza.Data.IDBConnectionFactory>();
            learningDatabase.Setup(f => f.Create()).Returns(new Mock<valreza.Data.IDBConnection>().Object);
            Kernel.Instance.Rebind<valreza.Data.IDBConnectionFactory>().ToConstant(learningDatabase.Object);
            // Value list 3 with a key column at index 0 and a synonyms column at index 1, each
            // described by its column type.
            var list = new ValueList(3) { Columns = new List<ValueListColumn>(), ValueListDescription = new ValueListDescription() };
            list.Columns.Add(new ValueListColumn { ColumnName = "Key", ColIndex = 0 });
            list.Columns.Add(new ValueListColumn { ColumnName = "Synonyms", ColIndex = 1 });
            list.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Key", ValueListColumnType = ValueListColumnType.Key });
            list.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Synonyms", ValueListColumnType = ValueListColumnType.Synonyms });
            // The list's rows are in SQL Server: the search cache finds row 5 under the key, the repository loads it.
            var cache = new Mock<valreza.Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache>();
            cache.Setup(c => c.IdColumnName).Returns("Id");
            // The cache answers only for the single key 4711, with Id 5 in the Id column.
            cache.Setup(c => c.GetEntriesByKeys(It.Is<List<string>>(k => k.Single() == "4711"), It.IsAny<List<int>>(), null)).Returns(new ValuesPerColumnList("list", "Key") { ["Id"] = new List<object> { 5 } });
            var saved = new List<ValueListRow>();
            var valueLists = new Mock<IValueListService>();
            valueLists.Setup(v => v.GetValueList(3)).Returns(list);
            valueLists.Setup(v => v.GetValueListDescription(list)).Returns(list.ValueListDescription);
            valueLists.Setup(v => v.CreateDatabaseSearchCache(list, false)).Returns(cache.Object);
            // Update records the rows marked Changed at the moment of saving; the test checks
            // these rows.
            valueLists.Setup(v => v.Update(list)).Callback(() => saved.AddRange(list.RowsForDb.Where(r => r.State == ValueListElementDataState.Changed)));
            Kernel.Instance.Rebind<IValueListService>().ToConstant(valueLists.Object);
            var repository = new Mock<valreza.Learning.Data.IRepositories.IValueListRepository>();
            repository.Setup(r => r.ValueTableExists(list)).Returns(true);
            // Row 5 holds key 4711 and the existing synonym Foo, and a fresh row is built on each
            // call.
            repository.Setup(r => r.GetListValue(3, 5, list.Columns)).Returns(() => new ValueListRow { Id = 5, Values = { [0] = "4711", [1] = "Foo" } });
            Kernel.Instance.Rebind<valreza.Learning.Data.IRepositories.IValueListRepository>().ToConstant(repository.Object);

            // Trace: key 4711 leads to Id 5 through the cache. Row 5 comes from the repository,
            // gains Bar in its synonyms, and is saved through Update.
            Kernel.Instance.Get<IValueListServiceTemp>().AddSynonymToValueList("4711", "Bar", 3, 1);

            // Synonyms are joined with ';' with the new one after the existing one, and exactly
            // one changed row is saved.
            Assert.Equal("Foo;Bar", saved.Single().Values[1]);
        }

        [Fact]
        public void ARuleWhoseContainsNotValuesMissTheSupplierPassesTheDocumentFilter()
        {
            var fields = new Mock<IFieldService>();
            fields.Setup(f => f.GetDoctypeFields()).Returns(new List<Field>());
            // The internal name SupplierRefId maps to field id 3, and every other name to id 1.
            fields.Setup(f => f.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => new Field(name == "SupplierRefId" ? 3 : 1) { Name = name, InternalName = name });
            Kernel.Instance.Rebind<IFieldService>().ToConstant(fields.Object);
            var document = new valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument();
            // The document's supplier result reads 4711.
            document.Results["SupplierRefId"] = new valreza.CaptureThis.Common.Recognition.RecognitionResult(valreza.CaptureThis.Common.Recognition.RecognitionSource.Ocr, 3, "SupplierRefId") { Text = "4711" };
            var rule = new LookupRule { Id = 1 };
            // ContainsNot with two values, one per line; neither of them is 4711.
            rule.RuleConditions.Add(new RuleCondition { FieldId = 3, CheckType = CheckType.ContainsNot, CheckValue = "0815\n0816", IsActive = true });

            // The condition holds because the supplier value matches none of the listed values, so
            // the rule stays in the filtered list.
            Assert.Single(new FilterLookupRules().FilterRulesByDocumentValues(new List<LookupRule> { rule }, document));
        }
    }
}
