/*
 * Tests the field migrator. Two tests run the program against a SQL Server address that refuses
 * connections and check that both the console run and the window stop there. Three tests check
 * that lookup tables, lookup rules and trained table cells take the target field of a mapping. The
 * learning-database services are replaced by transparent proxies that answer from a lambda keyed
 * on the method name; they are bound into the shared static kernel or passed to constructors.
 * Tests share that kernel and the WinForms application state, so parallel test runs are turned
 * off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Ninject;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.Migrations;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Tests.Shared;
using Xunit;
using Kernel = valreza.AF.Common.IoC_Kernel.Kernel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.FieldMigrator.Tests
{
    public class FieldMigratorTests
    {
        // Program ist internal: Zugriff über die Assembly des Programms.
        static readonly Type Program = typeof(MainForm).Assembly.GetType("valreza.FieldMigrator.Program", true);

        // No SQL Server here: a closed port on this machine.
        const string Connection = "Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=x;Connect Timeout=3";

        [Fact]
        public void Console_RunsUpToTheSqlServerConnectionAndEndsWithItsMessage()
        {
            // The console run must end with the general error text, the exception type and the
            // method where the connection failed.
            var result = ProgramRunner.Run(Program, null, "/console", "/LearningDB=" + Connection, "/MigrateExportedDocuments=false");

            Assert.Contains("Es ist ein unerwarteter Fehler aufgetreten.", result.Output);
            Assert.Contains("SqlException", result.Output);
            Assert.Contains("MainForm.InitDbConnection", result.Output);
        }

        [Fact]
        public void Window_TakesTheArgumentsAndConnectStopsAtTheSqlServer()
        {
            // InitKernel is static and invoked by reflection, because Program is reached only
            // through its assembly; it sets up the program's bindings before the form exists.
            Program.GetMethod("InitKernel").Invoke(null, null);
            using (var form = new MainForm(new[] { "/LearningDB=" + Connection, "/Workflow=wfhost", "/Port=8740" }))
            {
                form.Show();
                Assert.Equal(Connection, form.Controls.Find("txtConnectionString", true).Single().Text);
                // Host, port and false are expected from the /Workflow and /Port arguments.
                Assert.Equal(("wfhost", "8740", false), form.GetWorkflowConfiguration());

                // The error of the connection is shown in a window of its own, which the test closes.
                Form shown = null;
                // A WinForms timer ticks on the UI thread even while the modal error window runs
                // its own message loop, so it can close that window; otherwise PerformClick would
                // never return.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // Any visible form other than the main form counts as the error window.
                    var box = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f != form && f.Visible);
                    if (box == null) return;
                    timer.Stop();
                    shown = box;
                    box.Close();
                };
                timer.Start();
                ((Button)form.Controls.Find("btnConnect", true).Single()).PerformClick();
                // Reached only after the error window is closed and the click handler has
                // returned.
                timer.Dispose();

                Assert.NotNull(shown);
                // The connection stays editable for a retry; the fields stay locked.
                Assert.True(form.Controls.Find("panConnectionString", true).Single().Enabled);
                Assert.False(form.Controls.Find("panFields", true).Single().Enabled);
            }
        }

        [Fact]
        public void LookupTables_GetTheTargetFieldInPlaceOfTheSourceField()
        {
            var source = new Field { Id = 11, Name = "Kostenstelle alt", InternalName = "CostCentreOld" };
            var target = new Field { Id = 12, Name = "Kostenstelle", InternalName = "CostCentre" };
            var other = new Field { Id = 13, Name = "Projekt", InternalName = "Project" };
            var table = new LookupTable { Name = "Kontierung" };
            table.Fields.Add(FieldForLookup.Convert(source));
            table.Fields.Add(FieldForLookup.Convert(other));
            // The source field sits in both the field list and the virtual field list, so both
            // replacements are checked.
            table.VirtualFields.Add(FieldForLookup.Convert(source));
            var saved = new List<LookupTable>();

            Program.GetMethod("InitKernel").Invoke(null, null);
            // Rebind replaces what InitKernel bound. GetLookupTables yields the one table and
            // UpdateLookupTable records its argument; every other call returns null, or a default
            // value for value types.
            Kernel.Instance.Rebind<ILookupTableService>().ToConstant(Fake<ILookupTableService>.Create((m, a) =>
                m == "GetLookupTables" ? new List<LookupTable> { table } : m == "UpdateLookupTable" ? Record(saved, a[0]) : null));
            Kernel.Instance.Rebind<ILookupRuleService>().ToConstant(Fake<ILookupRuleService>.Create((m, a) => m == "GetAllRules" ? new List<LookupRule>() : null));
            Kernel.Instance.Rebind<ICustomSettingService>().ToConstant(Fake<ICustomSettingService>.Create((m, a) => m == "GetCustomSettings" ? new List<CustomSetting>() : null));
            Kernel.Instance.Rebind<IProfileService>().ToConstant(Fake<IProfileService>.Create((m, a) => m == "GetDefaultProfile" ? new Profile() : null));
            var config = new MigrationConfiguration();
            // Maps field 11 to field 12, with the option flags passed as they stand.
            config.AddMappingIfNotEmpty(source, target, true, false, true, false, false, false);
            var progress = new List<string>();

            // Resolved from the kernel so the migrator receives the fakes bound above.
            Kernel.Instance.Get<ILookupRulesFieldMigrator>().MigrateLookupRules(config, new Progress(progress));

            Assert.Same(table, saved.Single());
            // Fields [11, 13] must become [13, 12]: the source is removed and the target comes
            // after the remaining field.
            Assert.Equal(new[] { 13, 12 }, table.Fields.Select(f => f.Id));
            Assert.Equal(new[] { 12 }, table.VirtualFields.Select(f => f.Id));
            Assert.Contains(progress, p => p.Contains("Kontierung"));
        }

        [Fact]
        public void LookupRules_AChainOfMappingsMovesAFieldOnlyOnce()
        {
            // Condition and output both use field 21, the start of the chain in ChainConfig.
            var condition = new RuleCondition { FieldId = 21, IsActive = true, CheckValue = "x" };
            var output = new OutputMapping { FieldId = 21, IsActive = true, OutputValue = "y" };
            var rule = new LookupRule();
            rule.RuleConditions.Add(condition);
            var group = new OutputMappingGroup();
            group.OutputMappings.Add(output);
            rule.OutputMappingGroups.Add(group);

            // GetFieldByInternalName answers every name with Id 99, which must not appear in the
            // result.
            var migrator = new LookupRulesFieldMigrator(
                Fake<ILookupRuleService>.Create((m, a) => m == "GetAllRules" ? new List<LookupRule> { rule } : null),
                Fake<ILookupTableService>.Create((m, a) => m == "GetLookupTables" ? new List<LookupTable>() : null),
                Fake<ICustomSettingService>.Create((m, a) => m == "GetCustomSettings" ? new List<CustomSetting>() : null),
                null, null, Fake<IProfileService>.Create((m, a) => m == "GetDefaultProfile" ? new Profile() : null),
                Fake<IFieldService>.Create((m, a) => m == "GetFieldByInternalName" ? new Field { Id = 99 } : null),
                Fake<IClientService>.Create((m, a) => null));

            migrator.MigrateLookupRules(ChainConfig(), new Progress(new List<string>()));

            // 21 must move to 22 and stop there; applying the second mapping to the already moved
            // value would carry it on to 23.
            Assert.Equal(22, condition.FieldId);
            Assert.Equal(22, output.FieldId);
        }

        [Fact]
        public void TrainedTables_AChainOfMappingsMovesACellOnlyOnce()
        {
            var item = new TrainedLineItem();
            // The key and FieldId are both 21, so the migration has to re-key the dictionary as
            // well as change the cell.
            item.Data.TrainedCells.Add(21, new TrainedLineItemCellData { FieldId = 21, ColumnId = 21 });
            // Bound in the shared kernel, where the migrator built with its parameterless
            // constructor must find its line items.
            Kernel.Instance.Rebind<ILineItemService>().ToConstant(Fake<ILineItemService>.Create((m, a) => m == "GetAllTrainedLineItems" ? new List<TrainedLineItem> { item } : null));

            new TraindLineItemDataFieldFieldMigrator().ChangeFieldOnAllTraindLineItemData(ChainConfig(), new Progress(new List<string>()));

            // Only key 22 remains: key 21 is gone and the cell did not move on to 23.
            Assert.Equal(new[] { 22 }, item.Data.TrainedCells.Keys);
            Assert.Equal(22, item.Data.TrainedCells[22].FieldId);
        }

        // Field 21 moves to 22, and 22 (a field of its own) moves to 23.
        static MigrationConfiguration ChainConfig()
        {
            var config = new MigrationConfiguration();
            config.AddMappingIfNotEmpty(new Field { Id = 21, InternalName = "A" }, new Field { Id = 22, InternalName = "B" }, false, true, true, false, false, false);
            config.AddMappingIfNotEmpty(new Field { Id = 22, InternalName = "B" }, new Field { Id = 23, InternalName = "C" }, false, true, true, false, false, false);
            return config;
        }

        /// <summary>
        /// Returns null as the faked result of UpdateLookupTable.
        /// </summary>
        static object Record(List<LookupTable> saved, object table)
        {
            saved.Add((LookupTable)table);
            return null;
        }

        class Progress : IProgress<MigrationProgressLog>
        {
            readonly List<string> _reports;
            public Progress(List<string> reports) { _reports = reports; }
            /// <summary>
            /// Records Log, or Scope when Log is empty, so progress checks see either text.
            /// </summary>
            public void Report(MigrationProgressLog value) => _reports.Add(string.IsNullOrEmpty(value.Log) ? value.Scope : value.Log);
        }

        // A service of the learning database, answered by the test.
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> _answer;
            /// <summary>
            /// The proxy stands for interface T; every call on the transparent proxy arrives in
            /// Invoke.
            /// </summary>
            Fake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
            public static T Create(Func<string, object[], object> answer) => (T)new Fake<T>(answer).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var result = _answer(call.MethodName, call.Args);
                var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                // Null can't be unboxed into a value-type return, so a default instance is created
                // instead, e.g. 0 for int or false for bool; void calls keep null.
                if (result == null && type.IsValueType && type != typeof(void)) result = Activator.CreateInstance(type);
                // Returns the answer with no out arguments, in the context of the call.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
