/*
 * Exercises update steps against the kernel built from the real repository, service and
 * version-updater modules. Individual services are swapped for Moq mocks through Rebind, so no
 * step writes to a database. Because the kernel is static, every test starts with SetUpKernel. It
 * resets the kernel, registers the modules and points the connection factory at a SQL Server that
 * cannot be reached. Rebinding done after that replaces the registered service. The mocks hold
 * their state in local lists and dictionaries, so a test can inspect what a step wrote: lookup
 * tables, fields, value lists and the calls it made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.SQL;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation.Service;
using valreza.VersionUpdater.Helper;
using valreza.VersionUpdater.VersionUpdates._4._12._00;
using Xunit;

namespace valreza.VersionUpdater.Tests
{
    // The kernel is static: the tests that set it up run one after another.
    [Collection("Kernel")]
    public class DefaultsAndPermanentStepsTests
    {
        /// <summary>The kernel as the supervisor (071) sets it up, with the SQL Server at a closed port.</summary>
        private static IServiceFactory SetUpKernel()
        {
            // With module search off, only the modules registered explicitly below are bound after
            // the reset.
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            Kernel.Instance.Register(new VersionUpdaterModule());
            // Nothing listens on port 1 of the loopback, so any path that still reaches SQL Server
            // fails quickly instead of touching a database. The two-second timeout keeps that
            // failure short.
            Kernel.Instance.Get<valreza.Data.IDBConnectionFactory>().Setup("Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2");
            // The factory is taken from the freshly built kernel. Steps given it resolve whatever
            // is bound at the time they ask, including mocks rebound after this call.
            return Kernel.Instance.Get<IServiceFactory>();
        }

        [Fact]
        public void ThePermanentStepNamesTheLookupTablesThatHaveNoInternalNameFromTheirDisplayNames()
        {
            var serviceFactory = SetUpKernel();
            // Covers every case. Four display names that map to an internal name, including a
            // numbered one whose digit carries over. One table that already has InternalName set.
            // One name with no mapping.
            var tables = new List<LookupTable>
            {
                new LookupTable { Name = "Kostenstelle Zugriff" },
                new LookupTable { Name = "Freigabe Genehmigung" },
                new LookupTable { Name = "Empfänger" },
                new LookupTable { Name = "Zahlungsdaten", InternalName = "Custom" },
                new LookupTable { Name = "Sonstiges" },
                new LookupTable { Name = "Projektspezifisch2" },
            };
            var lookupTables = new Mock<ILookupTableService>();
            lookupTables.Setup(x => x.GetLookupTables()).Returns(tables);
            // Rebind replaces the service the ServiceModule registered, so the step reads and
            // writes only this list.
            Kernel.Instance.Rebind<ILookupTableService>().ToConstant(lookupTables.Object);

            new LookupTableInternalNameUpdater().UpdateLookupTableInternalNames(serviceFactory);

            // Names are set on the LookupTable objects themselves, so they are read back from the
            // same list. An existing "Custom" is kept, and an unmapped display name stays null.
            Assert.Equal(new[] { "Accounting", "ApprovalWorkflow", "Receiver", "Custom", null, "ProjectSpecific2" }, tables.Select(x => x.InternalName));
            // Only the tables that got a name are written back.
            lookupTables.Verify(x => x.UpdateLookupTable(It.IsAny<LookupTable>()), Times.Exactly(4));
            // The table that already had a name and the unmatched one are both skipped. Together
            // with the four writes, that accounts for all six tables.
            lookupTables.Verify(x => x.UpdateLookupTable(tables[3]), Times.Never);
            lookupTables.Verify(x => x.UpdateLookupTable(tables[4]), Times.Never);
        }

        [Fact]
        public void AStepGoesOnPastAScriptWhoseErrorsItHandlesAsWarnings()
        {
            SetUpKernel();
            // The profile service is a mock with no setups, so Moq answers its calls with default
            // values instead of going to the closed server.
            Kernel.Instance.Rebind<IProfileService>().ToConstant(new Mock<IProfileService>().Object);
            var runner = new Mock<ISqlScriptRunner>();
            // The columns to drop are gone already: that script fails, the next one runs.
            runner.SetupSequence(x => x.RunScriptFile(It.IsAny<string>(), false, false)).Throws(new InvalidOperationException("gone")).Returns(1);
            // The runner is handed in through the step's SqlScriptRunner property, so the sequence
            // above replaces real script execution.
            var step = new UpdateV_4_12_00_20893_DocumentAndRuleField { SqlScriptRunner = runner.Object };

            // Success is true although the first script threw. The runner was called exactly
            // twice, so the step neither stopped at the error nor retried the failed script.
            Assert.True(step.ExecuteUpdate(Kernel.Instance.Get<IServiceFactory>()).Success);
            runner.Verify(x => x.RunScriptFile(It.IsAny<string>(), false, false), Times.Exactly(2));
        }

        [Fact]
        public void TheProductDefaultsCreateTheJobNumberFieldsWithTheirValueListsOnAnEmptyBookingDatabase()
        {
            var serviceFactory = SetUpKernel();
            var translations = new Mock<ITranslationService>();
            // Translate returns its third argument, so anything built from a translation comes out
            // as the untranslated text and can be asserted literally.
            translations.Setup(x => x.Translate(It.IsAny<string>(), It.IsAny<int>(), It.IsAny<string>())).Returns((string key, int lcid, string text) => text);
            Kernel.Instance.Rebind<ITranslationService>().ToConstant(translations.Object);
            var statistics = new Mock<IStatisticService>();
            Kernel.Instance.Rebind<IStatisticService>().ToConstant(statistics.Object);
            // The empty-database flag lives on the UpdaterSession singleton, so it is set directly
            // rather than through the kernel.
            UpdaterSession.Instance.IsDatabaseEmpty = true;

            // The field types are the product's defaults; fields and lists are kept by the mocked services.
            var fieldTypes = FieldTypeCreator.CreateDefaultFieldtypes();
            var fieldTypeService = new Mock<IFieldTypeService>();
            fieldTypeService.Setup(x => x.GetFieldTypeByInternalName(It.IsAny<string>())).Returns((string name) => fieldTypes.FirstOrDefault(t => t.InternalName == name));
            var fields = new List<Field>();
            var fieldService = new Mock<IFieldService>();
            fieldService.Setup(x => x.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => fields.FirstOrDefault(f => f.InternalName == name));
            // InsertOrUpdate mimics the database. A field with Id 0 or below gets the count plus
            // one and is stored, so the first insert gets Id 1 and the second Id 2. A field that
            // already has an id is left as it is.
            fieldService.Setup(x => x.InsertOrUpdate(It.IsAny<Field>())).Callback((Field f) => { if (f.Id <= 0) { f.Id = fields.Count + 1; fields.Add(f); } });
            var lists = new Dictionary<int, IValueList>();
            var valueListService = new Mock<IValueListService>();
            valueListService.Setup(x => x.CreateValueListForField(It.IsAny<Field>(), It.IsAny<ValueListType.Value>()))
                .Returns((Field f, ValueListType.Value type) => new ValueList { Name = f.Name, InternalName = f.InternalName + "_ValueList", ListType = type });
            // Lists are keyed by id, so GetValueList returns the very instance that was written.
            // An update with an existing id overwrites its entry.
            valueListService.Setup(x => x.InsertOrUpdate(It.IsAny<IValueList>())).Callback((IValueList l) => { if (l.Id <= 0) l.Id = lists.Count + 1; lists[l.Id] = l; });
            valueListService.Setup(x => x.GetValueList(It.IsAny<int>())).Returns((int id) => lists[id]);

            // The no-op lambda discards the helper's messages.
            new DefaultFieldAndValuelistCreationHelper(fieldService.Object, serviceFactory, fieldTypeService.Object, message => { },
                valueListService.Object, new Profile { Name = "Buchhaltung" }).CreateFieldsAndListsForJobNumber();

            // Field order is the order of first insertion, since new fields are appended to the
            // list when they get their id.
            Assert.Equal(new[] { "JobNumber", "JobPositionData", "MainJobNumber1", "MainJobNumber2", "MainJobNumber3", "JobReference1", "JobReference2", "JobReference3" },
                fields.Select(f => f.InternalName));
            Assert.All(fields, f => Assert.Equal(FieldValueType.Value.ValueList, f.ValueType.ValueType));
            Assert.All(fields, f => Assert.Equal("Text", f.FieldTypes.Single().InternalName));
            var jobNumbers = (ValueList)fields[0].ValueLists.Single();
            Assert.Equal(ValueListType.Value.Database, jobNumbers.ListType);
            var columns = jobNumbers.ValueListDescription.ValueListColumnDescriptions;
            // The booking product's columns and the company levels 2 to 5 are there; the job number is recognised and exported.
            Assert.Contains(columns, c => c.ColumnName == "Absender2");
            Assert.Contains(columns, c => c.ColumnName == "CompanyOrganizationalUnit5");
            var jobNumber = columns.Single(c => c.ColumnName == "Auftragsnummer");
            Assert.True(jobNumber.UseForColumnValueForRecognition);
            // Each main job number's list links its job number column back to the job number field.
            var mainJobNumber = fields.Single(f => f.InternalName == "MainJobNumber2").ValueLists.Single().ValueListDescription.ValueListColumnDescriptions;
            Assert.True(mainJobNumber.Single(c => c.ColumnName == "Hauptauftragsnummer 2").UseForColumnValueForRecognition);
            Assert.Equal("JobNumber", mainJobNumber.Single(c => c.ColumnName == "Auftragsnummer").LinkedInternalNameOfField);
            // Every field has its own value list id, so no two fields share a list.
            Assert.Equal(fields.Count, fields.Select(f => f.ValueLists.Single().Id).Distinct().Count());
            // The job number field is left out of every supplier's statistics.
            statistics.Verify(x => x.AddIgnoringFieldForAllSuppliers(fields[0].Id), Times.Once);
        }
    }
}
