/*
 * Exercises the Gutachten deduction check, the free-form translation and the database-backed
 * services. Table builds line-item tables from string arrays and is shared with
 * CalculationAndDeductionTests. The translation test binds the services it resolves through
 * ServiceFake. The last test registers the repository module against a port where nothing listens,
 * and it counts any operation that fails with SqlException somewhere down its inner exceptions as
 * having reached the database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Gutachten.Gutachten.Domain;
using valreza.Gutachten.Gutachten.Repositories;
using valreza.Gutachten.Gutachten.Services;
using valreza.Gutachten.Gutachten.SQL;
using valreza.Gutachten.ImportExport;
using valreza.Gutachten.Regeln.Differenzabzuege;
using valreza.ImportExport.Tests;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Gutachten.Tests
{
    public class GutachtenTests
    {
        /// <summary>
        /// The first array is the header and the rest are data rows aligned with it by position;
        /// column positions start at 1. A table given only a header has no rows.
        /// </summary>
        internal static LineItemDataTable Table(string name, int id, params string[][] rows)
        {
            var table = new LineItemDataTable(name, id);
            var columns = rows[0];
            for (var c = 0; c < columns.Length; c++) table.Columns.Add(columns[c], columns[c], null, c + 1);
            foreach (var values in rows.Skip(1))
            {
                var row = new LineItemDataRow();
                table.Rows.Add(row);
                for (var c = 0; c < columns.Length; c++)
                    row.AddDataCell(columns[c], values[c], decimal.TryParse(values[c], out var d) ? (object)d : values[c]);
            }
            return table;
        }

        [Fact]
        public void DeductionCheckTakesTheTransferOutOfItsBlockAndTheSurchargeOutOfTheParts()
        {
            var document = new DocumentContainer();
            // The row with booking code 0200 is the one taken out of the paint block, as its
            // asserted amount 120 shows; the row with 1000 stays in.
            document.AddResult(Table("LackierungEP", 1, new[] { "BookingCode", "TotalPrice" }, new[] { "1000", "300" }, new[] { "0200", "120" }));
            document.AddResult(Table("ErsatzteileESK", 2, new[] { "PartFinalCategory", "TotalPrice" }, new[] { "Ersatzteile", "119" }, new[] { "Kleinersatzteile", "100" }));
            document.FieldCollection["Summe Lackierung"] = new DocumentField { FieldName = "Summe Lackierung", Text = "850", InternalValue = 850m };
            document.FieldCollection["UPE-Aufschlag"] = new DocumentField { FieldName = "UPE-Aufschlag", Text = "10", InternalValue = 10m };

            var result = new DifferenzAbzugsprüfung().Check(document);

            Assert.Equal("Lackierung", result.Verbringung.Block);
            Assert.Equal(120m, result.Verbringung.Betrag);
            // The block total 850 minus the transfer 120 gives 730.
            Assert.Equal(730m, result.Verbringung.KorrigierteBlockSumme);
            // The surcharge of 10 is removed by dividing: 119 / 1.10 = 108.18 after rounding to
            // cents, which leaves 10.82 deducted; the small parts give 100 / 1.10 = 90.91.
            Assert.Equal(108.18m, result.Upe.KorrigierterTeilepreis);
            Assert.Equal(10.82m, result.Upe.AbgezogenerTeilepreis);
            Assert.Equal(90.91m, result.Upe.KorrigierterKleinersatzteilepreis);
            // The document has no wage tables, so the wage check produces no lines.
            Assert.Empty(result.Lohnprüfung.Lohnzeilen);
        }

        [Fact]
        public void TranslateMapsTheFreeFormSumsOntoTheCaptureFieldsAndSetsTheCalculationSystem()
        {
            var fields = new Dictionary<string, Field>();
            // Same on-demand field creation as in CalculationAndDeductionTests, kept in a local
            // dictionary so the asserts can read the ids by name.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetField" && a[0] is string name
                ? (fields.TryGetValue(name, out var f) ? f : fields[name] = new Field { Id = fields.Count + 1, Name = name, InternalName = name })
                : null);
            ServiceFake<IValueListService>.Bind((m, a) => new ValueList());
            ServiceFake<IValueService>.Bind((m, a) => m == "GetInternalValue" ? a[1] : a[1]?.ToString());
            ServiceFake<ILookupRecognitionService>.Bind();
            var freeForm = new RecognitionResultSet { Variables = new Dictionary<string, object>() };
            freeForm.Fields.Add("NetCash", new RecognitionResult { FieldName = "NetCash", Text = "1.234,50", Page = 2 });
            var document = new RecognitionDocument { ClientId = 1, FreeFormResults = freeForm };
            document.Pages[2] = new RecognitionPage { ClassifierResults = new List<string> { "Kalkulation_DAT" } };

            var translated = new CalculationTranslater().Translate(document, new Profile { Id = 3, Name = "Gutachten" }, null);

            // The document is changed in place and returned, not copied.
            Assert.Same(document, translated);
            // NetCash from page 2 lands on the field Netto Gesamt of page 2 with its text
            // unchanged, German number format included.
            Assert.Equal("1.234,50", translated.Pages[2].Results[fields["Netto Gesamt"].Id].Single().Text);
            // The calculation system comes from the classification of page 2 but is written on
            // page 1.
            Assert.Equal("DAT", translated.Pages[1].Results[fields["Kalkulationssystem"].Id].Single().Text);
        }

        [Fact]
        public void AddressInformationTheTableScriptAndTheDocumentExportGoToTheDatabase()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            // Nothing listens on port 1 of the loopback address, so every connection attempt fails
            // within the 2-second timeout.
            Kernel.Instance.Get<IDBConnectionFactory>().Setup("Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2");
            Kernel.Instance.Bind<IAddressInformationRepository>().To<AddressInformationRepository>();
            IAddressInformationService service = new AddressInformationService();

            // Each call must reach the database; a failure of any other kind, or no failure at
            // all, fails the test.
            AssertStopsAtTheDatabase(() => service.GetAddressInformation(4));
            AssertStopsAtTheDatabase(() => service.Insert(new AddressInformation { AddressId = 4 }));
            AssertStopsAtTheDatabase(() => new GutachtenUpdater().ExecuteUpdate());
            AssertStopsAtTheDatabase(() => new DocumentExportService().Export("A-1", "BC-1", new byte[] { 1 }));
        }

        private static void AssertStopsAtTheDatabase(Action job)
        {
            var exception = Record.Exception(job);
            // Wrapping exceptions are walked through InnerException until a SqlException or the
            // end of the chain. If none is found the variable ends as null and the type check
            // fails, just as it does when the job raised nothing.
            while (exception != null && !(exception is SqlException))
                exception = exception.InnerException;
            Assert.IsType<SqlException>(exception);
        }
    }
}
