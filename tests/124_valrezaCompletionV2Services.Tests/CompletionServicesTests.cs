/*
 * Tests the completion services one at a time: arithmetic input, validity-status rules, moving
 * line-item cells between pages, the time log, script creation by type name, the value-list cache,
 * duplicate addresses, comparing completed with recognized values, and lookup tables. Services the
 * code under test resolves are bound through ServiceFake<T>.Bind with a delegate that picks its
 * answer by method name. Bind returns the bound instance, so a test can pass it on directly or
 * refer to it inside its own delegate.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.Services.Validation;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.TimeLog;
using Xunit;

namespace valreza.CompletionV2.Services.Tests
{
    public class CompletionServicesTests
    {
        [Fact]
        public void CalculationsSolveGermanAndEnglishNumbersAndRejectText()
        {
            // "1.234,50" is read with German separators as 1234.50, and adding 10 gives 1244.5. On
            // success the message is empty.
            Assert.Equal(1244.5m, Calculations.SolveText("1.234,50 + 10", out var message));
            Assert.Equal("", message);
            // Parentheses come first: 3+4 is 7, and 2*7 is 14.
            Assert.Equal(14m, Calculations.SolveText("2*(3+4)", out message));
            // Text gives null and a message instead of a number.
            Assert.Null(Calculations.SolveText("abc", out message));
            Assert.Equal("Es wurde kein Zahlenwert eingegeben", message);
        }

        [Fact]
        public void StatusChangeKeepsUserValidationAndRejectsCopyOnAmountFields()
        {
            // The returned proxy goes straight into the engine's constructor. GetDefaultProfile
            // answers with a profile named "Rechnung".
            var profileService = ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? new Profile { Name = "Rechnung" } : null);
            var engine = new CanStatusBeChangedEngine(profileService);
            var amount = new Field { Id = 1, InternalName = FieldInternalName.Gross };
            // A certified validity whose source is Copy.
            var copy = new ValidityContainer(ValidityState.Certified, ValiditySource.Copy);

            // On the amount field, a user-validated value is not changed by a database-safe one,
            // and a calculation-safe value cannot be validated by the user.
            Assert.False(engine.CanBeChangedByValidation(amount, ValidityContainer.ValidatedByUser, ValidityContainer.SafeByDatabase));
            Assert.False(engine.CanBeValidatedByUser(amount, ValidityContainer.SafeByCalculation));
            // With the copy validity as the third argument the change is refused on the amount
            // field, and as the second argument it is allowed.
            Assert.False(engine.CanBeChangedByValidation(amount, ValidityContainer.UnsafeByRecognition, copy));
            Assert.True(engine.CanBeChangedByValidation(amount, copy, ValidityContainer.UnsafeByRecognition));
            // The same call is allowed on an invoice-number field, so the refusal belongs to the
            // amount field.
            Assert.True(engine.CanBeChangedByValidation(new Field { Id = 2, InternalName = FieldInternalName.InvoiceNumber }, ValidityContainer.UnsafeByRecognition, copy));
        }

        [Fact]
        public void PageRegionMoverShiftsCellsBetweenOldAndNewPage()
        {
            var table = new LineItemDataTable("Positionen", 1);
            table.Columns.Add("A", "A", null, 1);
            // One cell on each of pages 1 to 5, kept in a list so their pages can be read after
            // the move.
            var pages = new[] { 1, 2, 3, 4, 5 };
            var cells = new List<LineItemDataCell>();
            foreach (var page in pages)
            {
                var row = new LineItemDataRow();
                table.Rows.Add(row);
                var cell = row.GetOrCreateCell("A");
                cell.Page = page;
                cells.Add(cell);
            }

            new PageRegionMover().Execute(2, 4, new[] { table });

            // Moving page 2 to 4 puts page 2's cell on 4 and shifts pages 3 and 4 down one:
            // 1,2,3,4,5 becomes 1,4,2,3,5. Page 1 and page 5 stay.
            Assert.Equal(new[] { 1, 4, 2, 3, 5 }, cells.Select(c => c.Page).ToArray());
        }

        [Fact]
        public void TimeLogEntryCarriesTheUserOfTheSessionSetUp()
        {
            TimeLogEntry inserted = null;
            ITimeLogFactory factory = null;
            // Setup returns the factory itself, which is why the delegate refers to the variable
            // holding the proxy. Create yields an entry for A1.
            factory = ServiceFake<ITimeLogFactory>.Bind((m, a) => m == "Setup" ? factory : m == "Create" ? new TimeLogEntry { ArchiveId = "A1" } : (object)null);
            ServiceFake<ITimeLogService>.Bind((m, a) => { if (m == "Insert") inserted = (TimeLogEntry)a[0]; return null; });
            ServiceFake<ISystemLogService>.Bind();
            ServiceFake<IDocumentService>.Bind();
            var service = new CompletionService();

            // The session is set up with user 7, "anna", whom the time-log entry must carry.
            CompletionSession.Instance.Setup(service, null, null, new Profile { Name = "Rechnung" }, null, new User { Id = 7, Name = "anna" });
            service.CreateTimeLogEntry("A1", TimeLogActionType.ErfassungAbgeschlossen);

            Assert.Equal("anna", inserted.UserName);
            Assert.Equal(7, inserted.UserId);
            Assert.Same(service, CompletionSession.Instance.CompletionService);
        }

        [Fact]
        public void ScriptObjectIsCreatedByItsTypeName()
        {
            // The object is created from the assembly-qualified name of its type.
            var script = new CompletionService().GetInterfaceObject(typeof(PageRegionMover).AssemblyQualifiedName);

            Assert.IsType<PageRegionMover>(script);
        }

        [Fact]
        public void ValueListFieldCacheKeepsTheFieldsValueListBehavior()
        {
            // The value-list service returns an empty cache list for CreateDatabaseSearchCache.
            ServiceFake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? new DatabaseSearchCacheList() : null);
            CompletionSession.Instance.ChosenProfile = new Profile { Name = "Rechnung" };
            var field = new Field { Id = 1, InternalName = FieldInternalName.InvoiceNumber };
            field.CompletionAndTrainingsSettings.ValueListBehavior = ValueListBehavior.CanAddValue;
            var clientIds = new List<int>();

            // clientIds is passed by ref and starts empty.
            var cache = new DatabaseSearchCacheHelper().GetDatabaseSearchCache(field, ref clientIds, 0);

            Assert.Equal(ValueListBehavior.CanAddValue, cache.ValueListBehavior);
        }

        [Fact]
        public void DuplicateChosenByTheUserIsUpdatedInsteadOfTheContact()
        {
            Address updated = null;
            ServiceFake<IAddressService>.Bind((m, a) =>
            {
                // Only client number "K2" resolves to an existing address, id 42.
                if (m == "GetByClient" && (string)a[0] == "K2") return new Address { Id = 42 };
                if (m == "Update" && a[0] is Address address) updated = address;
                return null;
            });
            // The duplicate finder reports both K1, the contact's own number, and K2.
            ServiceFake<IDublicateAddressFinder>.Bind((m, a) => new DuplicateAddressResult { Dublicates = new List<string> { "K1", "K2" } });
            var service = new ContactService();
            DuplicateAddressesFoundEventArgs offered = null;
            var changed = 0;
            // The handler chooses to update the existing address and names K2 as the chosen
            // number.
            service.DuplicateAddressesFound += (sender, e) => { offered = e; e.Action = AddressConflictAction.UPDATE_EXISTING; e.ManualChosenNumber = "K2"; };
            service.AddressInsertedOrUpdated += (sender, e) => changed++;
            var contact = new ContactContainer { ExternalNumber = "K1" };

            Assert.True(service.UpdateContact(1, AddressType.Sender, 3, new AddressConnectionConfiguration { UseValrezaConnection = true }, contact, false));

            // The contact's own number K1 is not offered as a duplicate.
            Assert.Equal(new[] { "K2" }, offered.Duplicates.Dublicates);
            // The contact's address object itself is updated, after being given the id 42 of the
            // chosen address.
            Assert.Same(contact.Address, updated);
            Assert.Equal(42, updated.Id);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void CompletedValuesAreComparedWithTheRecognizedFields()
        {
            var recognized = new Dictionary<string, DocumentField>
            {
                ["Rechnungsnummer"] = new DocumentField(0, "Rechnungsnummer", "InvoiceNumber") { Text = "R-1" },
                ["Betrag"] = new DocumentField(0, "Betrag", "Gross") { Text = "10,00" }
            };
            var checker = new RecognitionAndCompletionChecker();
            ICollection<RecognitionAndCompletionCheckResult> differences = new List<RecognitionAndCompletionCheckResult>();

            // All values match the recognized fields, so AreEqual is true.
            Assert.True(checker.AreEqual(new Dictionary<string, string> { ["Rechnungsnummer"] = "R-1", ["Betrag"] = "10,00" }, recognized));
            Assert.False(checker.AreEqual(new Dictionary<string, string> { ["Rechnungsnummer"] = "R-2", ["Betrag"] = "10,00" }, recognized, ref differences));
            // Two entries end up in differences, though only the invoice number differs.
            Assert.Equal(2, differences.Count);
        }

        [Fact]
        public void LookupTablesOfTheFieldAreOfferedFirstForTraining()
        {
            var ofField = new LookupTable { Name = "Kreditor", IsActive = true };
            // Only this table refers to field 5, the field the lookup is being added for.
            ofField.Fields.Add(new FieldForLookup { Id = 5 });
            var other = new LookupTable { Name = "Kostenstelle", IsActive = true };
            var inactive = new LookupTable { Name = "Alt", IsActive = false };
            ServiceFake<ILookupTableService>.Bind((m, a) => m == "GetLookupTables" ? new List<LookupTable> { other, ofField, inactive } : null);
            LookupCompletionService.Clear();
            var service = new LookupCompletionService();
            OnChoosePossibleLookupTablesEventArgs offer = null;
            service.ChoosePossibleLookupTables += (sender, e) => offer = e;

            service.TryToAddLookup(5, new System.Drawing.Point(1, 1), 2, 3);

            // The table referring to the field is recommended, other active tables are offered
            // apart, and the inactive one is left out.
            Assert.Equal(new[] { ofField }, offer.RecommendedTables);
            Assert.Equal(new[] { other }, offer.OtherTables);
            Assert.Equal(5, offer.FieldId);
        }

        [Fact]
        public void LookupResultsAreWrittenBackIntoTheContainer()
        {
            ServiceFake<IFieldService>.Bind();
            ServiceFake<ILookupRecognitionService>.Bind((m, a) =>
            {
                if (m == "RecognizeLookupRules")
                {
                    var document = (valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument)a[0];
                    var supplier = document.Results["Kreditor"].Text;
                    // The added Kostenstelle result depends on the Kreditor text the service
                    // received, so the test shows the container's value went into the recognition.
                    document.AddFinalResult("Kostenstelle", new RecognitionResult { FieldName = "Kostenstelle", Text = supplier == "70001" ? "4711" : "0" });
                }
                return null;
            });
            var container = new DocumentContainer();
            // The container gets one document file before the lookups are checked.
            container.DocumentFiles.Add(new valreza.Workflow.Core.Document.DocumentContainerFile("scan.pdf"));
            container.FieldCollection["Kreditor"] = new DocumentField(0, "Kreditor", "SupplierRefId") { Text = "70001" };

            new LookupCompletionService().CheckLookups(-1, null, -1, -1, new Profile { Id = 3, Name = "Rechnung" }, container, null);

            // The lookup result becomes a new Kostenstelle field, and the input field keeps its
            // text.
            Assert.Equal("4711", container.FieldCollection["Kostenstelle"].Text);
            Assert.Equal("70001", container.FieldCollection["Kreditor"].Text);
        }
    }
}
