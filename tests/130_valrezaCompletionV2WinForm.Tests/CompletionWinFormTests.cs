/*
 * Tests the completion WinForms layer against fakes. Fake<T> is a RealProxy that answers interface
 * calls through one delegate and can bind itself into the shared Ninject kernel. Before each test,
 * the constructor binds field, value-list, translation and exception-handler fakes. The tests
 * drive real controls: a line-item grid, the validation mapper, search and value-list forms, the
 * sender IBAN check, an input field control, the lookup context menu and the custom info window.
 * They then check what lands in a DocumentContainer or is reported through fakes. Several tests
 * set state on the shared CompletionSession.Instance, so each sets what it needs itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.CompletionV2.WinForm.Tests
{
    // Answers the calls of an interface through one delegate (services of the database layer, a value list).
    internal class Fake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its arguments; what it returns becomes the call's
        /// return value.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public Fake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public T Object => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The declared return type is read from the call's method so that a null answer can be
            // replaced by a default value.
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type return such as bool or int becomes its default
            // (false, 0), because null cannot be unboxed into a value type; void methods keep
            // null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Creates the proxy and makes it the kernel's binding for T, replacing any earlier one, so
        /// code that resolves T gets this fake; the instance is also returned for tests that pass
        /// it on directly.
        /// </summary>
        public static T Bind(Func<string, object[], object> answer)
        {
            var service = new Fake<T>(answer).Object;
            Kernel.Instance.Rebind<T>().ToConstant(service);
            return service;
        }
    }

    // A customer script as a plug-in writes it: the plate typed into "Kennzeichen" is stored without blanks, in capitals.
    public class PlateScript : CompletionEventBase
    {
        /// <summary>
        /// Runs for every field that is left, but only changes the one with internal name
        /// LicensePlate: spaces are removed and the rest upper-cased invariantly, e.g. "b ab 123"
        /// gives "BAB123".
        /// </summary>
        public override void OnFieldLeaving(object sender, FieldLeavingEventArgs e)
        {
            if (e.Field.InternalName == "LicensePlate")
                SetFieldValue("LicensePlate", e.Value.Replace(" ", "").ToUpperInvariant());
        }
    }

    public class CompletionWinFormTests
    {
        /// <summary>
        /// Static, so it gathers handled exceptions across every test of the class, not only the
        /// current one.
        /// </summary>
        private static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>
        /// The fake field service matches these fields by id, display name or internal name; grid
        /// columns are keyed by the display names.
        /// </summary>
        private static readonly Field Plate = new Field { Id = 7, Name = "Kennzeichen", InternalName = "LicensePlate" };
        private static readonly Field Net = new Field { Id = 1, Name = "Netto", InternalName = "TotalPrice" };
        private static readonly Field Gross = new Field { Id = 2, Name = "Brutto", InternalName = "Gross" };
        private static readonly Field TaxRate = new Field { Id = 3, Name = "Steuersatz", InternalName = "TaxRate" };
        private static readonly Field TaxRateKey = new Field { Id = 4, Name = "Steuerschluessel", InternalName = "TaxRateKey" };

        public CompletionWinFormTests()
        {
            var fields = new[] { Plate, Net, Gross, TaxRate, TaxRateKey };
            // Both lookup methods search the known fields by internal name, display name or id;
            // Equals on boxed values lets an int id match only an int argument. An unknown key
            // yields a new field named after the key instead of null.
            Fake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" || m == "GetField"
                ? fields.FirstOrDefault(f => Equals(f.InternalName, a[0]) || Equals(f.Name, a[0]) || Equals(f.Id, a[0])) ?? new Field { Name = a[0]?.ToString(), InternalName = a[0]?.ToString() }
                : null);
            // Every value-list call answers null, or a default for value-type returns through
            // Invoke.
            Fake<IValueListService>.Bind((m, a) => null);
            // Translate returns its first string argument, so texts appear untranslated.
            Fake<valreza.Translation.Service.ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().FirstOrDefault() : null);
            // Each handler call adds its first Exception argument; a call without one adds null,
            // which the search test filters out.
            Fake<valreza.AF.Common.Exceptionhandling.ExceptionHandlers.IExceptionHandler>.Bind((m, a) => { Errors.Add(a.OfType<Exception>().FirstOrDefault()); return null; });
            // Each test starts from a fresh profile object on the shared session.
            CompletionSession.Instance.ChosenProfile = new Profile();
        }

        [Fact]
        public void PlugInScriptCreatedByTypeNameSetsTheFieldItLeaves()
        {
            var document = new DocumentContainer();
            // The script is created from its assembly-qualified type name, the same path a plug-in
            // takes, and initialized with the document and session but without a control
            // container.
            var script = new AssemblyService().GetInterfaceObject<ICompletionEvents>(typeof(PlateScript).FullName + ", " + typeof(PlateScript).Assembly.GetName().Name);
            ((CompletionProgrammabilityBase)script).Initialize(document, (CompletionControlContainer)null, CompletionSession.Instance);

            // The event args carry the field and the typed value "b ab 123"; the script reads only
            // Field and Value.
            script.OnFieldLeaving(this, new FieldLeavingEventArgs(Plate, null, "b ab 123", true, false, "user"));

            // SetFieldValue must have written the cleaned plate into the document as the
            // LicensePlate result.
            Assert.Equal("BAB123", document.GetResultByInternalName("LicensePlate").Text);
        }

        /// <summary>
        /// Puts every column field into one line-item type keyed by id. The linked table's
        /// InternalName "Invoice Line Items" is the name the validation-mapper test looks up. Grid
        /// columns are keyed by the field's display name, and LineItemTableId 5 is the key
        /// LoadTable stores the data under.
        /// </summary>
        private static CompletionDataGridView CreateGrid(params Field[] columns)
        {
            var type = new LineItemType();
            foreach (var field in columns) type.Fields.Add(field.Id, field);
            var linked = new LineItemTable { TableName = "Positionen", InternalName = "Invoice Line Items" };
            linked.Types.Add(type);
            var grid = new CompletionDataGridView { LinkedTable = linked, LineItemTableId = 5 };
            foreach (var field in columns)
                grid.Columns.Add(new DataGridViewValidatedTextColumn { FieldName = field.Name, InternalNameOfField = field.InternalName, FieldId = field.Id });
            return grid;
        }

        private static void AddRow(CompletionDataGridView grid, LineItemDataTable table, params object[] values)
        {
            // Values are assigned to columns by position, so the i-th value goes to the i-th
            // validated column. Fewer values than columns leave the rest without cells; more
            // values than columns would index past the column list.
            var dataRow = table.CreateNewRow();
            var columns = grid.Columns.OfType<DataGridViewValidatedTextColumn>().ToList();
            for (var i = 0; i < values.Length; i++)
            {
                var cell = dataRow.GetOrCreateCell(columns[i].FieldName);
                // The text is Convert.ToString of the value, so a null value gives empty text with
                // a null internal value.
                cell.Set(Convert.ToString(values[i]), values[i]);
                // The field id ties the cell to its column's field.
                cell.FieldId = columns[i].FieldId;
            }
        }

        /// <summary>
        /// Builds a table with one column per grid column, fills the rows, and stores it in a new
        /// document under the grid's table id before loading that document into the grid. The table
        /// is returned so tests can read verdicts written back into it.
        /// </summary>
        private static LineItemDataTable LoadTable(CompletionDataGridView grid, params object[][] rows)
        {
            var document = new DocumentContainer();
            var table = grid.CreateDataTable();
            foreach (var column in grid.Columns.OfType<DataGridViewValidatedTextColumn>())
                table.Columns.Add(column.FieldName, column.InternalNameOfField, null, column.FieldId);
            foreach (var values in rows) AddRow(grid, table, values);
            document.LineItemData[grid.LineItemTableId] = table;
            grid.LoadData(document, new ErrorProvider());
            return table;
        }

        [Fact]
        public void LineItemGridComputesGrossFromNetAndTaxRate()
        {
            using (var grid = CreateGrid(Net, Gross, TaxRate, TaxRateKey))
            using (var form = new Form())
            {
                form.Controls.Add(grid);
                // Values go by column order: net 100, gross empty, tax rate 19; the tax-rate key
                // column gets no cell.
                LoadTable(grid, new object[] { 100m, null, 19m });

                // Expected gross is 100 plus 19 % of 100, which is 119.
                grid.BerechneBruttoSpalte(grid.Rows[0]);

                Assert.Equal(119m, ((CompletionTextBoxCell)grid.Rows[0].Cells["Brutto"]).InternalDecimal);
            }
        }

        // A quantity committed in its cell gives the unit price as total / quantity; a quantity of 0
        // gives none, and the script hooks still hear that the cell was left.
        [Fact]
        public void LeavingTheQuantityComputesTheUnitPriceAndAZeroQuantityStillReachesTheHooks()
        {
            var quantity = new Field { Id = 5, Name = "Menge", InternalName = "Quantity" };
            var unitPrice = new Field { Id = 6, Name = "Einzelpreis", InternalName = "UnitPrice" };
            var left = new List<string>();
            using (var grid = CreateGrid(Net, quantity, unitPrice))
            using (var form = new Form())
            {
                form.Controls.Add(grid);
                // Row 0 has a total of 10 and a quantity of 4; row 1 has a total of 10 and a
                // quantity of 0.
                LoadTable(grid, new object[] { 10m, 4m }, new object[] { 10m, 0m });
                // Records the internal name of every field left, as a script hook would receive
                // it.
                grid.CompletionEvents.Add(new Fake<ICompletionEvents>((m, a) =>
                {
                    if (m == "OnFieldLeaving") left.Add(((FieldLeavingEventArgs)a[1]).Field.InternalName);
                    return null;
                }).Object);
                // Set only around the edits and reset in finally, so a failing edit cannot leave
                // the shared session flag on for later tests.
                CompletionSession.Instance.DocumentLoaded = true;
                try
                {
                    // Making the quantity cell current and committing it counts as leaving it,
                    // once per row.
                    grid.CurrentCell = grid.Rows[0].Cells["Menge"];
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    grid.CurrentCell = grid.Rows[1].Cells["Menge"];
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
                finally { CompletionSession.Instance.DocumentLoaded = false; }

                // 10 / 4 = 2.5.
                Assert.Equal(2.5m, ((CompletionTextBoxCell)grid.Rows[0].Cells["Einzelpreis"]).InternalDecimal);
                // A quantity of 0 leaves the unit price without a value instead of dividing by
                // zero.
                Assert.Null(((CompletionTextBoxCell)grid.Rows[1].Cells["Einzelpreis"]).InternalDecimal);
                // Both commits reached the hook, the zero quantity included.
                Assert.Equal(new[] { "Quantity", "Quantity" }, left);
            }
        }

        [Fact]
        public void ValidationMappingCarriesGridRowsIntoTheInputAndVerdictsBack()
        {
            using (var grid = CreateGrid(Net))
            using (var form = new Form())
            {
                form.Controls.Add(grid);
                var table = LoadTable(grid, new object[] { 250m });
                var input = new ValidationInputContainer();
                var mapper = new ValidationInputContainerTableMapper(input);

                // Copies the grid rows into the input table named after the linked table's
                // InternalName, with cells named by field internal name, here TotalPrice.
                mapper.UiToValidation(grid);
                var row = input.GetLineItemTable("Invoice Line Items").Rows.Single();
                Assert.Equal(250m, row.GetCells().Single(c => c.Name == "TotalPrice").Value);

                // A Wrong verdict set on the validation cell must come back onto the data-table
                // cell, which is addressed there by the display name Netto.
                row.GetCells().Single(c => c.Name == "TotalPrice").Validity = new ValidityContainer(ValidityState.Wrong);
                mapper.ValidationToUi(grid);

                Assert.Equal(ValidityState.Wrong, table.Rows[0]["Netto"].Validity.State);
            }
        }

        // Two suppliers as the value-list cache of the learning services serves them (search by name).
        private static IDatabaseSearchCacheList SupplierList()
        {
            // The lists of each column run in parallel: index i across all columns forms row i,
            // and Nummer is the key column.
            var values = new ValuesPerColumnList("Lieferanten", "Nummer")
            {
                { "Nummer", new List<object> { "70001", "70002" } },
                { "Name", new List<object> { "Müller GmbH", "Schulz AG" } }
            };
            // Property getters reach the proxy as get_ methods, so the table name, key column and
            // display settings are answered under those names.
            var cache = new Fake<IDatabaseSearchCache>((m, a) =>
            {
                switch (m)
                {
                    case "get_InternalNameOfValueList": return "Lieferanten";
                    case "get_TableName": return "Lieferanten";
                    case "get_KeyColumnName": return "Nummer";
                    case "get_ColumnDisplaySettings": return new Dictionary<string, ColumnDisplaySettings>
                    {
                        { "Nummer", new ColumnDisplaySettings("Nummer", "Nummer", true, true, 0, ValueListColumnType.Key) },
                        { "Name", new ColumnDisplaySettings("Name", "Name", true, true, 1, ValueListColumnType.Text) }
                    };
                    case "GetAllEntries": return values;
                    // Matches on a case-sensitive substring of Name; for each matching index it
                    // copies that row's value from every column into an empty copy with the same
                    // columns. The search test's text matches only the second row.
                    case "GetValues":
                        var hits = values.CreateEmptyCopy();
                        for (var i = 0; i < values["Name"].Count; i++)
                            if (values["Name"][i].ToString().Contains((string)a[0]))
                                foreach (var column in values.Keys) hits[column].Add(values[column][i]);
                        return hits;
                    // The value row is built from the table name and the two call arguments as
                    // they are given.
                    case "GetEntryByKey": return new ValueRow("Lieferanten", (string)a[0], (int)a[1]);
                    default: return null;
                }
            }).Object;
            // The fake cache is handed out wrapped in a cache list.
            return new DatabaseSearchCacheList().Add(cache);
        }

        [Fact]
        public void SearchFormFindsTheTypedTextAndTakesKeyAndRowOfTheChosenLine()
        {
            var list = SupplierList();

            using (var form = DatabaseSearchFormWithGrid.Create(list, new List<int> { 1 }, null))
            {
                form.SearchText = "Schulz";
                // Comparing the joined texts with "" instead of asserting emptiness prints the
                // full exception texts on failure; null entries are skipped.
                Assert.Equal("", string.Join("\n", Errors.Where(e => e != null).Select(e => e.ToString())));

                // Exactly one row matches; taking it must set both Key and the value-list item's
                // key to the second supplier's number.
                Assert.Equal(1, form.ResultGrid.RowCount);
                form.ResultGrid.CurrentCell = form.ResultGrid.Rows[0].Cells["Nummer"];
                form.TakeCurrentRow();
                Assert.Equal("70002", form.Key);
                Assert.Equal("70002", form.ValueListItem.Key);
            }
        }
        [Fact]
        public void SenderIbanValidationShowsTheStoredPrefixAndAcceptsTheRightLastCharacters()
        {
            var document = new DocumentContainer();
            // The document holds the sender's stored IBAN and, in a second field, the stored IBANs
            // separated by a semicolon.
            document.GetOrCreateDocumentField("SenderIbanFromDatabase", "SenderIbanFromDatabase", 11).Set("DE89370400440532013000", null);
            document.GetOrCreateDocumentField("SenderIbansFromDatabase", "SenderIbansFromDatabase", 12).Set("AT611904300234573201;DE89370400440532013000", null);
            CompletionSession.Instance.CurrentDocument = document;
            CompletionSession.Instance.ChosenProfile = new Profile();
            // Four last characters are to be checked, so the label shows the first 18 of the
            // stored IBAN's 22 characters and the user types the last 4.
            CompletionSession.Instance.ChosenProfile.CustomSettings["SENDER_DATABASE_VALIDATION_IBAN_LASTCHARS_TO_CHECK"] = "4";

            using (var form = new frmSenderIbanValidation())
            {
                var succeeded = false;
                form.ValidationInCheckFormSuccessful += (s, e) => succeeded = true;
                form.Show();
                form.Initialize();
                Assert.Equal("DE8937040044053201", form.Controls.Find("lblFirstIbanChars", true)[0].Text);

                // Wrong last characters must not raise the success event.
                form.Controls.Find("txtIban", true)[0].Text = "9999";
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
                Assert.False(succeeded);

                // The matching last four characters raise the event, and the typed text is stored
                // as SenderCheckedIbanChars.
                form.Controls.Find("txtIban", true)[0].Text = "3000";
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
                Assert.True(succeeded);
                Assert.Equal("3000", document.GetResult("SenderCheckedIbanChars").Text);
            }
        }
        [Fact]
        public void ValueListFormShowsTheFieldsListWithTheCurrentRowSelectedAndNarrowsBySearch()
        {
            // CreateDatabaseSearchCache answers with the two-row supplier list; every other
            // value-list call gets null.
            Fake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? SupplierList() : null);
            // Cleared so that the assertion below shows the form registering itself in the
            // session.
            CompletionSession.Instance.ValueListForm = null;
            using (var form = new valreza.CompletionV2.WinForm.Controls.ValueLists.frmValueList())
            {
                // The field's current value is the row with key 70002, which the grid must select
                // once shown.
                form.Initialize(new Field { Name = "Lieferant" }, new ValueRow("Lieferanten", "70002", 1), "Lieferant");
                form.Show();
                Assert.Equal(2, form.Grid.RowCount);
                Assert.Equal("70002", form.Grid.SelectedRows[0].Cells["Nummer"].Value);
                Assert.Same(form, CompletionSession.Instance.ValueListForm);

                // Setting the text narrows the grid to rows whose name contains it; only the first
                // supplier remains.
                form.SetText("Müller", System.Drawing.Rectangle.Empty, 1);
                Assert.Equal(1, form.Grid.RowCount);
                Assert.Equal("70001", form.Grid.Rows[0].Cells["Nummer"].Value);
                // Closing must clear the session's reference again; this is checked after the
                // using block.
                form.Close();
            }
            Assert.Null(CompletionSession.Instance.ValueListForm);
        }
        [Fact]
        public void FieldControlShowsTheDocumentValueAndWritesTypedValueAndVerdictBack()
        {
            var document = new DocumentContainer();
            // Stored under internal name LicensePlate, display name Kennzeichen and id 7, matching
            // the Plate field linked to the control.
            document.GetOrCreateDocumentField("LicensePlate", "Kennzeichen", 7).Set("B-AB 12", "B-AB 12");
            using (var form = new Form())
            using (var control = new InputFieldControl { LinkedField = Plate })
            {
                form.Controls.Add(control);
                control.LoadData(document, new ErrorProvider());
                Assert.Equal("B-AB 12", control.GetText());

                // The typed text, internal value and Safe verdict must reach both the document and
                // the control.
                control.SetText(new SetTextContainer { Text = "M-XY 1", InternalValue = "M-XY 1", Validity = new ValidityContainer(ValidityState.Safe), DisableEvents = false });

                Assert.Equal("M-XY 1", document.GetResultByInternalName("LicensePlate").Text);
                Assert.Equal(ValidityState.Safe, control.Validity.State);
            }
        }
        [Fact]
        public void VerdictThatChangedTheValueIsWrittenIntoTheFieldWithItsStatusAndTheChangeIsReported()
        {
            // Every question to the status-change check is answered with true.
            Fake<valreza.Learning.Core.IServices.Completion.Validation.ICanStatusBeChangedEngine>.Bind((m, a) => true);
            var document = new DocumentContainer();
            document.GetOrCreateDocumentField("LicensePlate", "Kennzeichen", 7).Set("B-AB 12", "B-AB 12");
            using (var form = new Form())
            using (var control = new InputFieldControl { LinkedField = Plate })
            {
                form.Controls.Add(control);
                control.LoadData(document, new ErrorProvider());
                var reported = 0;
                control.FieldValueChanged += (s, e) => reported++;
                // The verdict is created for the current value and then changed, so it carries a
                // value different from the field's.
                var verdict = new ValidationInputField<object>("LicensePlate", "B-AB 12") { Validity = new ValidityContainer(ValidityState.Safe) };
                verdict.Value = "B-AB 13";

                // Applying it must write the new text and the Safe status into the control and
                // raise FieldValueChanged exactly once.
                ValidationInputContainerMapper.SetValidationResult(control, verdict);

                Assert.Equal("B-AB 13", control.GetText());
                Assert.Equal(ValidityState.Safe, control.Validity.State);
                Assert.Equal(1, reported);
            }
        }
        [Fact]
        public void LookupMenuOffersTheTablesOfTheFieldAndOpensTheChosenOneForTraining()
        {
            // Table 3 contains a field with the plate's id; table 4 does not.
            var orders = new valreza.Learning.Domain.Entities.Lookup.LookupTable { Id = 3 };
            orders.Fields.Add(new FieldForLookup { Id = Plate.Id });
            var others = new valreza.Learning.Domain.Entities.Lookup.LookupTable { Id = 4 };
            // The lookup-table service returns both tables, while the completion lookup service
            // returns only table 3.
            Fake<valreza.Learning.Core.IServices.Lookup.ILookupTableService>.Bind((m, a) => m == "GetLookupTables"
                ? new List<valreza.Learning.Domain.Entities.Lookup.LookupTable> { orders, others } : null);
            var chosen = new List<object[]>();
            var lookups = new Fake<valreza.Learning.Core.IServices.Completion.ILookupCompletionService>((m, a) =>
            {
                if (m == "GetLookupTables") return new List<valreza.Learning.Domain.Entities.Lookup.LookupTable> { orders };
                // Keeps the arguments of each training choice for the assertions.
                if (m == "ChooseTableForLookupTraining") chosen.Add(a);
                return null;
            }).Object;
            CompletionSession.Instance.LookupCompletionService = lookups;

            using (var strip = new ContextMenuStrip())
            using (var control = new Control())
            {
                // Builds the menu for the plate field with the text "B AB 12".
                LookupContextMenuService.ShowContextMenu(null, Plate, System.Drawing.Point.Empty, "B AB 12", control, lookups, strip, false);

                Assert.Equal(2, strip.Items.Count);
                // the click of the user on the second entry ("new rule" in the field's table)
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(strip, new object[] { new ToolStripItemClickedEventArgs(strip.Items[1]) });
            }

            // Exactly one choice was made: argument 0 is the table, 1 the field id, 6 the search
            // containers holding the typed text, and 7 is false.
            var args = chosen.Single();
            Assert.Same(orders, args[0]);
            Assert.Equal(Plate.Id, args[1]);
            Assert.Equal("B AB 12", ((List<valreza.Learning.Core.IServices.Completion.LookupFormSearchContainer>)args[6]).Single().Value);
            Assert.Equal(false, args[7]);
        }

        // The custom info window keeps its size in a file of its own; a file that holds any other type is not read.
        [Fact]
        public void CustomInfoWindowRestoresItsSavedSizeAndRejectsAFileOfAnotherType()
        {
            // The app-data folder, then FormSizes, then the form's full type name; finally deletes
            // the file so later runs start without a saved size.
            var file = valreza.CaptureThis.Common.CaptureThisPathHelper.GetAppDataPath() + "\\FormSizes\\" + typeof(CustomInfoFormBase).FullName;
            try
            {
                using (var saved = new CustomInfoFormBase())
                {
                    saved.Show();
                    // Closing the resized form stores 432×321, which the second form must restore.
                    saved.Size = new System.Drawing.Size(432, 321);
                    saved.Close();
                }
                using (var restored = new CustomInfoFormBase())
                {
                    restored.SetFormSizeAndPosition();
                    Assert.Equal(new System.Drawing.Size(432, 321), restored.Size);

                    // Overwriting the file with a serialized Version, a type other than the saved
                    // size, must make the next restore throw SerializationException.
                    BinarySerializer.Serialize(new Version(1, 0), file);
                    Assert.Throws<System.Runtime.Serialization.SerializationException>(() => restored.SetFormSizeAndPosition());
                }
            }
            finally { System.IO.File.Delete(file); }
        }
    }
}
