/*
 * Tests InvoiceHtmlGenerator. The generator is loaded with line items, document-level objects and
 * an appendix of unmapped fields, and CreateInvoice then returns HTML built from template files
 * read relative to the working folder. Labels come from the translation service bound in the
 * shared kernel. The tests check HTML escaping, the removal of empty optional rows and leftover
 * placeholders, and the grouping of items by their order and job position numbers.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.HumanReadableRepresentation.Conversion;
using valreza.HumanReadableRepresentation.Model;
using valreza.Translation.Service;
using Ninject;
using Xunit;

namespace valreza.HumanReadableRepresentation.HTML.Tests
{
    public class InvoiceHtmlGeneratorTests
    {
        [Fact]
        public void TemplatesAreFilledAndLeftoverPlaceholdersRemoved()
        {
            // The templates are read from the working folder, as in the recognition station.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Rebind makes the real translation service supply the labels, such as
            // Rechnungsnummer, whatever an earlier test bound.
            Kernel.Instance.Rebind<ITranslationService>().To<TranslationService>();
            var generator = new InvoiceHtmlGenerator(new HumanReadableRepresentationConfiguration());

            generator.LoadLineItemLevelObjects(new List<IGroupableInvoiceItem>
            {
                new InvoiceItem { PositionNumber = "1", Description = "Schrauben & Muttern", Quantity = 2 },
                new InvoiceItem { PositionNumber = "2", Description = "Dübel", OrderPositionNumber = "B-7" },
            });
            generator.LoadDocumentLevelObject(new DocumentData { InvoiceNumber = "RE-4711", InvoiceDate = new DateTime(2025, 3, 9) });
            generator.LoadDocumentLevelObject(new AmountValues { Gross = 12.5m });
            // The value "<Hinweis>" must appear escaped in the appendix.
            generator.CreateAppendix(new List<UnmappedField> { new UnmappedField { Key = "Invoice.Note", Value = "<Hinweis>", PositionNumber = "2" } });
            string html = generator.CreateInvoice();

            Assert.Contains("RE-4711", html);
            // The date 9 March 2025 must show its day as "09".
            Assert.Contains("09", html);
            Assert.Contains("Schrauben &amp; Muttern", html);
            Assert.Contains("B-7", html);
            Assert.Contains("&lt;Hinweis&gt;", html);
            Assert.Contains("&ndash;", html);
            Assert.Contains("Rechnungsnummer", html);
            // Optional fields without a value take their table row with them.
            Assert.DoesNotContain("Projektnummer", html);
            // No placeholder may remain in the output.
            Assert.DoesNotContain("{{", html);
        }

        [Fact]
        public void ItemsOfDifferentPositionPairsGetBlocksOfTheirOwn()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Kernel.Instance.Rebind<ITranslationService>().To<TranslationService>();
            var generator = new InvoiceHtmlGenerator(new HumanReadableRepresentationConfiguration());

            // "1" + "23" and "12" + "3" join to the same text.
            generator.LoadLineItemLevelObjects(new List<IGroupableInvoiceItem>
            {
                new InvoiceItem { Description = "Schrauben", OrderPositionNumber = "1", JobPositionNumber = "23" },
                new InvoiceItem { Description = "Dübel", OrderPositionNumber = "12", JobPositionNumber = "3" },
            });
            string html = generator.CreateInvoice();

            // Each group header shows both numbers separated by a space, so "1 23" and "12 3" stay
            // apart even though their plain joins would match.
            Assert.Contains(": 1 23</div>", html);
            Assert.Contains(": 12 3</div>", html);
        }

        [Fact]
        public void CleanupRemovesEachLeftoverPlaceholderAndKeepsTheTextBetween()
        {
            // Each {{Name}} is cut out and the surrounding text kept as it is; removing {{Unit}}
            // leaves the two spaces around it, giving "12,50  / 3".
            Assert.Equal("<td>12,50  / 3</td>", PlaceholderProcessor.CleanupPlaceholders("<td>{{Net}}12,50 {{Unit}} / 3{{Vat}}</td>"));
        }
    }
}
