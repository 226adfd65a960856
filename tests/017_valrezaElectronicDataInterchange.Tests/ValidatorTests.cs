/*
 * Validates a minimal CII invoice first against the schema and then against the Schematron rules.
 * Each case changes one value or removes one element to make a single stage fail. GRAND in the
 * sample is a placeholder that each case replaces with the grand total it needs.
 */
using System;
using System.Linq;
using System.Xml;
using valreza.CaptureThis.Common.Enums;
using valreza.ElectronicDataInterchange.Validation;
using Xunit;

namespace valreza.ElectronicDataInterchange.Tests
{
    public class ValidatorTests
    {
        /// <summary>
        /// The line totals 100.00 and the tax 19.00, so 119.00 is the consistent grand total. The
        /// recognition tests reuse this text with the same replacement.
        /// </summary>
        internal const string Cii = @"<rsm:CrossIndustryInvoice xmlns:rsm='urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100' xmlns:ram='urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100' xmlns:udt='urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100'>
<rsm:ExchangedDocumentContext/>
<rsm:ExchangedDocument><ram:ID>RE-4711</ram:ID><ram:TypeCode>380</ram:TypeCode><ram:IssueDateTime><udt:DateTimeString format='102'>20250309</udt:DateTimeString></ram:IssueDateTime></rsm:ExchangedDocument>
<rsm:SupplyChainTradeTransaction>
<ram:IncludedSupplyChainTradeLineItem><ram:AssociatedDocumentLineDocument><ram:LineID>1</ram:LineID></ram:AssociatedDocumentLineDocument><ram:SpecifiedTradeProduct><ram:Name>Schrauben</ram:Name></ram:SpecifiedTradeProduct><ram:SpecifiedLineTradeDelivery><ram:BilledQuantity unitCode='H87'>2</ram:BilledQuantity></ram:SpecifiedLineTradeDelivery><ram:SpecifiedLineTradeSettlement><ram:SpecifiedTradeSettlementLineMonetarySummation><ram:LineTotalAmount>100.00</ram:LineTotalAmount></ram:SpecifiedTradeSettlementLineMonetarySummation></ram:SpecifiedLineTradeSettlement></ram:IncludedSupplyChainTradeLineItem>
<ram:ApplicableHeaderTradeAgreement><ram:SellerTradeParty><ram:Name>Lieferant GmbH</ram:Name></ram:SellerTradeParty><ram:BuyerTradeParty><ram:Name>Kunde AG</ram:Name></ram:BuyerTradeParty></ram:ApplicableHeaderTradeAgreement>
<ram:ApplicableHeaderTradeSettlement><ram:InvoiceCurrencyCode>EUR</ram:InvoiceCurrencyCode><ram:PaymentReference>Bitte zahlen</ram:PaymentReference>
<ram:SpecifiedTradeSettlementHeaderMonetarySummation><ram:TaxBasisTotalAmount>100.00</ram:TaxBasisTotalAmount><ram:TaxTotalAmount currencyID='EUR'>19.00</ram:TaxTotalAmount><ram:GrandTotalAmount>GRAND</ram:GrandTotalAmount></ram:SpecifiedTradeSettlementHeaderMonetarySummation>
</ram:ApplicableHeaderTradeSettlement>
</rsm:SupplyChainTradeTransaction>
</rsm:CrossIndustryInvoice>";

        /// <summary>
        /// Parses the text into an XmlDocument and validates it as CII 3.0. The directory change
        /// below is process-wide and stays in effect after the call.
        /// </summary>
        private static ValidationResult Validate(string xml)
        {
            // The Schematron stylesheets are read from the program folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var document = new XmlDocument();
            document.LoadXml(xml);
            return new ElectronicDataInterchangeValidator().Validate(document, null, FileTypeVersion.CII_Invoice_3_0);
        }

        [Fact]
        public void SchemaThenSchematronRulesAreChecked()
        {
            var valid = Validate(Cii.Replace("GRAND", "119.00"));
            // 120.00 is well formed but breaks 100.00 + 19.00 = 119.00, so only the rules fail.
            var wrongTotal = Validate(Cii.Replace("GRAND", "120.00"));
            // Removing IssueDateTime breaks the schema. The wrong total is kept, so empty
            // RuleIssues proves the rules never ran.
            var noDate = Validate(Cii.Replace("GRAND", "120.00").Replace("<ram:IssueDateTime><udt:DateTimeString format='102'>20250309</udt:DateTimeString></ram:IssueDateTime>", ""));

            Assert.True(valid.SchemaIsValid && valid.RulesAreValid, string.Join("; ", valid.SchemaIssues.Concat(valid.RuleIssues).Select(i => i.Message)));
            Assert.True(wrongTotal.SchemaIsValid);
            Assert.False(wrongTotal.RulesAreValid);
            // Exactly one rule issue, naming the total rule BR-CO-15.
            Assert.Contains("BR-CO-15", wrongTotal.RuleIssues.Single().Message);
            // A schema error stops before the rules.
            Assert.False(noDate.SchemaIsValid);
            Assert.Empty(noDate.RuleIssues);
        }
    }
}
