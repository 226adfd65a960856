/*
 * Checks the capture-intelligence services: compiled CI rules, normalizations found by their
 * attribute, default formats, OCR amount correction, a dark-processing condition and action,
 * line-item and invoice validations, and an ODBC order-history check. Services that the code
 * resolves through the shared Ninject kernel are rebound to ServiceFake proxies, whose delegate
 * answers each call by method name. Kernel.Instance is static, so these bindings stay in place
 * after a test ends. Each test builds its inputs with the Container and Table helpers or by hand,
 * makes one service call, and then asserts on the objects that the call changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.CaptureIntelligence.Services.CustomSettings.Actions;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureIntelligence.Services.Normalizations;
using valreza.CaptureIntelligence.Services.ODBC;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureIntelligence.Services.Validations;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.CaptureIntelligence.Services.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the learning services).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its argument array. Whatever it returns becomes
        /// the call's return value, so one delegate can serve every member of T by switching on the
        /// name.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// RealProxy builds its transparent proxy for the type given to the base constructor, which
        /// must be an interface or a MarshalByRefObject.
        /// </summary>
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call on the returned transparent proxy is routed to Invoke; this object is what
        /// gets bound in the kernel.
        /// </summary>
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            // Calls through a transparent proxy arrive as method-call messages, so this cast holds
            // for every member of T.
            var call = (IMethodCallMessage)msg;
            // No out arguments are passed (null, count 0), so out and ref parameters of T's
            // methods are not filled by the delegate.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    // A CI rule as the rule compiler writes it: one ProcessCi<Id> method that calls the CI methods.
    public class CompiledRule : CiClassBaseService
    {
        /// <summary>
        /// The result the rule rewrites. ProcessCi7 takes no result argument, so tests set it
        /// before ProcessCi and read it afterwards.
        /// </summary>
        public RecognitionResult Target;

        /// <summary>
        /// The number in the name matches the rule's Id: the test builds CiRule with Id 7, and its
        /// results show that the base ProcessCi reaches this method for that rule.
        /// </summary>
        public void ProcessCi7(RecognitionDocument document, CiRule rule)
        {
            // Both CI classes get the base (this) and change Target in place; together they turn
            // "ab 12 c" into "AB12C".
            new ToUpper(this).GROSSBUCHSTABEN(Target);
            new RemoveBlanks(this).GLÄTTEN(Target);
        }
    }

    public class CaptureIntelligenceTests
    {
        /// <summary>
        /// Holds the argument array of every ILogService.Insert call. xUnit creates a new instance
        /// of the class for each test, so each test starts with an empty list.
        /// </summary>
        private readonly List<object[]> _logInserts = new List<object[]>();

        public CaptureIntelligenceTests()
        {
            // Rebind replaces the earlier binding instead of adding a second one, which Ninject
            // would treat as ambiguous when resolving ILogService.
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) =>
            {
                // Only Insert is recorded; every other log method returns null.
                if (m == "Insert") _logInserts.Add(a);
                return null;
            }).Service);
        }

        /// <summary>
        /// Builds a container with a fresh document id and one field per pair, keyed by name. A
        /// repeated name overwrites the earlier field, because the indexer assigns.
        /// </summary>
        private static DocumentContainer Container(params (string name, string text)[] fields)
        {
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            doc.FieldCollection = new Dictionary<string, DocumentField>();
            foreach (var (name, text) in fields)
            {
                // Both names are set to the same string, so a lookup by either one finds the
                // field.
                var field = new DocumentField { FieldName = name, InternalNameOfField = name };
                // The text also serves as the value, so the field's value is the string itself,
                // such as "true".
                field.Set(text, text);
                doc.FieldCollection[name] = field;
            }
            return doc;
        }

        /// <summary>
        /// Runs one compiled rule for two profiles. Rule 7 is valid for profile 3, so a run with
        /// profile 3 gives "AB12C", while a run with profile 4 leaves "ab 12 c" unchanged.
        /// </summary>
        [Fact]
        public void ProcessCi_runs_the_rule_only_where_its_validity_matches()
        {
            var document = new RecognitionDocument();
            document.Pages.Add(1, new RecognitionPage { Page = 1 });
            var rule = new CiRule { Id = 7 };
            // The two ProcessCi calls below compare the profile they get against this value.
            rule.ValidityContainer.ProfileId = 3;

            var ci = new CompiledRule { Target = new RecognitionResult { Text = "ab 12 c" } };
            ci.ProcessCi(document, new Profile { Id = 3 }, null, rule, null, null);
            Assert.Equal("AB12C", ci.Target.Text);

            // A second instance with its own Target, so the first run's uppercase text cannot leak
            // into this check.
            var otherProfile = new CompiledRule { Target = new RecognitionResult { Text = "ab 12 c" } };
            otherProfile.ProcessCi(document, new Profile { Id = 4 }, null, rule, null, null);
            Assert.Equal("ab 12 c", otherProfile.Target.Text);
        }

        /// <summary>
        /// Returns the one public method, inherited ones included, that carries a
        /// CiMainMethodAttribute for the given CiType; inherit is false. Single throws if none or
        /// several match, so a type with two main methods of one kind fails here.
        /// </summary>
        private static MethodInfo CiMethod(Type type, CiType ciType)
        {
            return type.GetMethods().Single(m => m.GetCustomAttributes(typeof(CiMainMethodAttribute), false)
                .Cast<CiMainMethodAttribute>().Any(a => a.CiType == ciType));
        }

        /// <summary>
        /// Each normalization is called by reflection through its attribute, not by name, and its
        /// rewritten text is checked.
        /// </summary>
        [Fact]
        public void Normalizations_found_by_their_attributes_rewrite_the_result()
        {
            var classBase = new CiClassBaseService();
            var amount = new RecognitionResult { Text = "1234,5" };
            // The main method takes the result and the number 3; from "1234,5" the test expects
            // "1,234.50".
            CiMethod(typeof(NormalizeAmount), CiType.Normalization).Invoke(new NormalizeAmount(classBase), new object[] { amount, 3 });
            Assert.Equal("1,234.50", amount.Text);

            // the date is read in the culture of the machine, as on a German workstation
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is switched before the call and restored in finally, so a throwing
            // normalization cannot leave de-DE on the thread for later tests.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            var date = new RecognitionResult { Text = "24.12.10" };
            try
            {
                // Under de-DE, the two-digit year in "24.12.10" is expected to come out as 2010.
                CiMethod(typeof(NormalizeDate), CiType.Normalization).Invoke(new NormalizeDate(classBase), new object[] { date, 0 });
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal("24.12.2010", date.Text);

            var text = new RecognitionResult { Text = "Re-Nr: 4711/A" };
            CiMethod(typeof(RemoveSpecialChars), CiType.Normalization).Invoke(new RemoveSpecialChars(classBase), new object[] { text });
            // Only the removal of "/" is checked, not the full text that comes out.
            Assert.DoesNotContain("/", text.Text);
            // Text without a number gives null instead of a formatted amount.
            Assert.Null(new NormalizeAmount(classBase).ProcessCi("kein Betrag", 0));
        }

        [Fact]
        public void DefaultFormats_build_working_formats_from_the_resource()
        {
            // The test expects eight formats from the resource, each one predefined and named.
            var formats = new DefaultFormatCreator().CreateDefaultFormats();

            Assert.Equal(8, formats.Count);
            Assert.All(formats, f => Assert.True(f.IsPredefinedFormat && !string.IsNullOrEmpty(f.Name)));
            var date = (DateTimeFormatProvider)formats.First(f => f.FormatProvider is DateTimeFormatProvider).FormatProvider;
            // The date provider reads "24.12.2010" as 24 December 2010.
            Assert.Equal(new DateTime(2010, 12, 24), date.Parse("24.12.2010"));

            var amounts = formats.Select(f => f.FormatProvider).OfType<AmountFormatProvider>().ToList();
            // The first amount provider reads "." as the thousands separator and "," as the
            // decimal separator, so "1.234,56" gives 1234.56.
            Assert.Equal(1234.56m, amounts[0].Parse("1.234,56"));
            // Two translations of the same provider compare equal. The cast below selects the
            // CompareTo overload that takes IFormatProviderBase, and the first and second amount
            // providers differ.
            var plain = amounts[0].Translate();
            Assert.IsType<AmountFormatProviderBase>(plain);
            Assert.True(plain.CompareTo(amounts[0].Translate()));
            Assert.False(amounts[0].CompareTo((valreza.CaptureThis.FormatProvider.IFormatProviderBase)amounts[1]));
        }

        [Fact]
        public void Amount_ocr_correction_replaces_misread_letters()
        {
            var provider = new AmountFormatProvider { Lcid = 1031, HasThousands = true, DecimalDigits = 2 };
            // Initialize runs after the properties are set and before the provider is used for
            // normalizing or parsing.
            provider.Initialize();

            // The misread "S" in "1.234,S6" becomes "6", and the same provider then parses the
            // output to 1234.56.
            Assert.True(new SimpleAmountNormalizationProvider().TryNormalize("1.234,S6", provider, out var output));
            Assert.Equal("1.234,56", output);
            Assert.Equal(1234.56m, provider.Parse(output));
        }

        /// <summary>
        /// The condition passes when ReceiverVatIdFromDbFoundOnDocument reads "true" and fails on
        /// "false". The failing check logs an Insert whose arguments include "RVAT".
        /// </summary>
        [Fact]
        public void Dark_processing_condition_and_action()
        {
            var condition = new ReceiverVatIdAndDatabaseVatIdEqualCheck();
            var passing = Container(("DebitorNumber", "10001"), ("ReceiverVatIdFromDbFoundOnDocument", "true"));
            Assert.True(condition.CheckCondition(passing, new CustomSettingCondition(), new InternalCustomSettingsResult()));

            var failing = Container(("DebitorNumber", "10001"), ("ReceiverVatIdFromDbFoundOnDocument", "false"));
            Assert.False(condition.CheckCondition(failing, new CustomSettingCondition(), new InternalCustomSettingsResult()));
            // Contains on each captured array compares the argument values by equality.
            Assert.Contains(_logInserts, a => a.Contains("RVAT"));

            // The action runs on the container that passed. It sets CanProcessDark, copies the
            // setting's CreatedBy into the ExportedByUser result and returns a Default reaction.
            var reaction = new SetDocumentDark().Run(passing, new CustomSetting { Id = 5, CreatedBy = "anna" }, SetDocumentDark.Create(), new InternalCustomSettingsResult());
            Assert.True(passing.CanProcessDark);
            Assert.Equal("anna", passing.GetResultByInternalName("ExportedByUser").Text);
            Assert.Equal(CustomSettingReactionType.Default, reaction.ReactionType);
        }

        /// <summary>
        /// Builds a table with Quantity, UnitPrice and TotalPrice columns and one row per tuple,
        /// each cell holding text and value. Quantity is parsed with the invariant culture, so
        /// "1500" gives 1500 on any machine.
        /// </summary>
        private static LineItemDataTable Table(params (string quantity, decimal unit, decimal total)[] rows)
        {
            var table = new LineItemDataTable("Positionen");
            foreach (var name in new[] { "Quantity", "UnitPrice", "TotalPrice" })
                table.Columns.Add(name);
            foreach (var (quantity, unit, total) in rows)
            {
                // The helper never adds rows itself, yet the tests index table.Rows, so
                // CreateNewRow is what attaches each row to the table.
                var row = table.CreateNewRow();
                row.AddDataCell("Quantity", quantity, decimal.Parse(quantity, System.Globalization.CultureInfo.InvariantCulture));
                // unit.ToString() uses the current culture, so the text may show a different
                // decimal separator than the invariant one.
                row.AddDataCell("UnitPrice", unit.ToString(), unit);
                row.AddDataCell("TotalPrice", total.ToString(), total);
            }
            return table;
        }

        /// <summary>
        /// Row 0: 3 × 20 = 60, so all three cells come back. Row 1: 1500 × 2 ≠ 30, but a quantity
        /// of 15 gives 15 × 2 = 30, so the row is confirmed and its Quantity value is rewritten to
        /// 15. Row 2: 3 × 20 ≠ 70, so no cells come back.
        /// </summary>
        [Fact]
        public void LineItemRowValidation_confirms_rows_whose_price_adds_up()
        {
            var table = Table(("3", 20m, 60m), ("1500", 2m, 30m), ("3", 20m, 70m));
            var validation = new LineItemRowValidation { QuantityColumn = "Quantity", UnitPriceColumn = "UnitPrice", TotalPriceColumn = "TotalPrice" };

            Assert.Equal(3, validation.ValidateRow(table.Rows[0], table).Count);
            Assert.True(table.Rows[0].PriceCalculationPossible);
            Assert.Equal(3, validation.ValidateRow(table.Rows[1], table).Count);
            Assert.Equal(15m, (decimal)table.Rows[1]["Quantity"].InternalValue);
            Assert.Empty(validation.ValidateRow(table.Rows[2], table));
        }

        /// <summary>
        /// The field service names the net field "Netto", the document's "Netto" result reads
        /// "90,00", and 60 + 30 = 90, so every TotalPrice cell ends up Safe.
        /// </summary>
        [Fact]
        public void Total_price_check_validates_the_column_that_adds_up_to_the_net_field()
        {
            // The IFieldService proxy below returns the same one-field list for every method it is
            // asked.
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new ServiceFake<IFieldService>((m, a) =>
                new List<Field> { new Field { Name = "Netto", InternalName = "Net" } }).Service);
            var type = new LineItemType();
            type.AddField(new Field { Name = "TotalPrice", InternalName = "TotalPrice" });
            var table = Table(("3", 20m, 60m), ("1", 30m, 30m));
            // The linked structure gives the table a type that holds a TotalPrice field.
            table.LinkedLineItemTable = new LineItemTable { Types = { type } };
            var classBase = new CiClassBaseService { Document = new RecognitionDocument() };
            classBase.Document.Results["Netto"] = new RecognitionResult { Text = "90,00" };

            new LineItemValidations(classBase).GESAMTPREIS(table);

            Assert.All(table.Columns["TotalPrice"], c => Assert.Equal(ValidityState.Safe, c.Validity.State));
        }

        /// <summary>
        /// 100 net + 19 VAT = 119 gross, so gross and net are Safe. With a gross of 120 the sum
        /// fails, and that gross is not Safe.
        /// </summary>
        [Fact]
        public void InvoiceValidator_marks_amounts_that_add_up_as_safe()
        {
            // A local function that puts the same number into the text and the internal value.
            RecognitionResult Amount(decimal value) => new RecognitionResult { Text = value.ToString(), InternalValue = value };
            var invoice = new InvoiceValidationContainer { NetResult1 = Amount(100m), VatResult1 = Amount(19m), GrossResult = Amount(119m) };
            var wrong = new InvoiceValidationContainer { NetResult1 = Amount(100m), VatResult1 = Amount(19m), GrossResult = Amount(120m) };

            var result = new InvoiceValidator(new CiClassBaseService()).Validate(invoice);
            Assert.Contains(invoice.GrossResult, result.SafeResults);
            Assert.Contains(invoice.NetResult1, result.SafeResults);
            Assert.DoesNotContain(wrong.GrossResult, new InvoiceValidator(new CiClassBaseService()).Validate(wrong).SafeResults);
        }

        /// <summary>
        /// The check reads the ODBC settings exactly once and picks the one whose Description is
        /// "ERP". The test asserts only that count and that the call returns, not what the query
        /// finds.
        /// </summary>
        [Fact]
        public void OrderHistory_check_runs_up_to_the_erp_connection()
        {
            var asked = 0;
            Kernel.Instance.Rebind<IODBCSettingService>().ToConstant(new ServiceFake<IODBCSettingService>((m, a) =>
            {
                // Counts every call on the service, whatever the method.
                asked++;
                return new List<ODBCSetting> { new ODBCSetting { Description = "ERP", ConnectionString = "Driver={SQL Server};Server=127.0.0.1,1;Database=erp" } };
            }).Service);
            var table = Table(("3", 20m, 60m));
            // An empty structure with no types or fields is linked to the table.
            var structure = new LineItemTable();
            table.LinkedLineItemTable = structure;

            new ODBCValidator(new CiClassBaseService()).BESTELLHISTORIE("ERP", table);

            Assert.Equal(1, asked);
        }
    }
}
