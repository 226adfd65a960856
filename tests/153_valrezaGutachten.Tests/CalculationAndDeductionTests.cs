/*
 * Checks the Gutachten calculation translation and the wage part of the deduction check. Translate
 * binds the field, value list, value, line-item and lookup services in the shared kernel to
 * delegates, classifies page 1 with the given doctype and runs CalculationTranslater. Fields are
 * created on demand and remembered in _fields, so tests can find the field ids the translation
 * used by name afterwards. The wage test builds its tables with GutachtenTests.Table and calls the
 * deduction check directly, without services.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Gutachten.Regeln.Differenzabzuege;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Recognition.Recognition.Analyzer;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Gutachten.Tests
{
    public class CalculationAndDeductionTests
    {
        private readonly Dictionary<string, Field> _fields = new Dictionary<string, Field>();

        private RecognitionDocument Translate(RecognitionResultSet freeForm, string doctypeOfPage1)
        {
            // A field is made on first request and reused afterwards. The object initializer runs
            // before the indexer assignment, so the first name gets Id 1 (Count 0 + 1) and the
            // second Id 2. Other methods, or a non-string argument, answer null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetField" && a[0] is string name
                ? (_fields.TryGetValue(name, out var f) ? f : _fields[name] = new Field { Id = _fields.Count + 1, Name = name, InternalName = name })
                : null);
            ServiceFake<IValueListService>.Bind((m, a) => new ValueList());
            // GetInternalValue returns its second argument unchanged; every other value call
            // returns that argument as text.
            ServiceFake<IValueService>.Bind((m, a) => m == "GetInternalValue" ? a[1] : a[1]?.ToString());
            // Each line-item table gets an id equal to the length of its name.
            ServiceFake<ILineItemService>.Bind((m, a) => new LineItemTable { Id = ((string)a[0]).Length });
            ServiceFake<ILookupRecognitionService>.Bind();
            var document = new RecognitionDocument { ClientId = 1, FreeFormResults = freeForm };
            document.Pages[1] = new RecognitionPage { ClassifierResults = new List<string> { doctypeOfPage1 } };
            return new CalculationTranslater().Translate(document, new Profile { Id = 3, Name = "Gutachten" }, null);
        }

        [Fact]
        public void DatLabourGroupGivesOneCalculationRowPerItem()
        {
            var elektrik = new Untertyp { Name = "Elektrik", Page = 1 };
            elektrik.Untertypen.Add(new Untertyp { Name = "Kabel", Gesamt = 50m, Page = 1 });
            elektrik.Untertypen.Add(new Untertyp { Name = "Stecker", Gesamt = 20m, Page = 1 });
            var labour = new Kalkulationstyp();
            labour.Untertypen.Add(elektrik);
            var freeForm = new RecognitionResultSet { Variables = new Dictionary<string, object>() };
            freeForm.Variables["Kalkulation"] = new Endsummenkalkulation { Typ = Typ.DAT, Page = 1, Arbeitslohn = labour };

            var translated = Translate(freeForm, "Kalkulation_DAT");

            var calculation = translated.PossibleDataTables.Values.SelectMany(t => t).Single(t => t.TableName == "ArbeitslohnESK");
            // Each leaf gets one row, named as parent and child joined with an underscore; the
            // group Elektrik gets no row of its own.
            Assert.Equal(new[] { "Elektrik_Kabel", "Elektrik_Stecker" }, calculation.Rows.Select(r => r["BezeichnungESK"].Text));
        }

        [Fact]
        public void PowerLosesTheStandardKilowattSpelling()
        {
            var freeForm = new RecognitionResultSet { Variables = new Dictionary<string, object>() };
            freeForm.PageResults[1] = new Dictionary<string, RecognitionResult> { ["Leistung"] = new RecognitionResult { FieldName = "Leistung", Text = "110 kW", Page = 1 } };

            var translated = Translate(freeForm, "Gutachten_DAT");

            // The unit and the space are cut from the text: 110 kW becomes 110.
            Assert.Equal("110", translated.Pages[1].Results[_fields["Leistung"].Id].Single().Text);
        }

        [Fact]
        public void WageTransferInUnitsIsDeductedInHoursWhenTheHourlyRateWasDivided()
        {
            var document = new DocumentContainer();
            // Header row first, then data rows: the final wage table holds 5 units of class K1 at
            // 120 each.
            document.AddResult(GutachtenTests.Table("ArbeitslohnESK", 1, new[] { "WageFinalCategory", "Quantity", "UnitPrice", "TotalPrice" }, new[] { "K1", "5", "120", "600" }));
            document.AddResult(GutachtenTests.Table("NebenkostenESK", 2, new[] { "AddCostFinalCategory" }));
            // The single-item row with booking code 0200 holds 20 units of K1 costing 240, which
            // is 12 per unit.
            document.AddResult(GutachtenTests.Table("ArbeitslohnEP", 3, new[] { "BookingCode", "WageCategory", "Quantity", "TotalPrice" }, new[] { "0200", "K1", "20", "240" }));
            document.FieldCollection["Zeitbasis Arbeitslohn"] = new DocumentField { FieldName = "Zeitbasis Arbeitslohn", Text = "10" };

            var wages = new DifferenzAbzugsprüfung().Check(document).Lohnprüfung.Lohnzeilen.Single(z => z.Klasse == "K1");

            // Traced with time base 10: price 120 / 10 = 12, deducted 20 units / 10 = 2 hours,
            // corrected quantity 5 - 2 = 3.
            Assert.Equal(12m, wages.Einzelpreis);
            Assert.Equal(2m, wages.AbgezogeneAnzahl);
            Assert.Equal(3m, wages.KorrigierteAnzahl);
        }
    }
}
