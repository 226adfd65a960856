using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.ElectronicDataInterchange;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.ElectronicDataInterchange.Validation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.XmlRecognition;
using valreza.Translation.Service;
using valreza.Workflow.Core.Document;
using Xunit;

// The tests bind services in the one kernel of the program, so they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Recognition.Tests
{
    // Answers the calls of a learning-service interface through one delegate (the services read the database).
    internal class H40ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        private H40ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static T Create(Func<string, object[], object> answer = null) => (T)new H40ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy();
        public static void Bind(Func<string, object[], object> answer = null) => Kernel.Instance.Rebind<T>().ToConstant(Create(answer));
    }

    public class XmlRecognitionTests
    {
        private const string Cii = @"<rsm:CrossIndustryInvoice xmlns:rsm='urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100' xmlns:ram='urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100' xmlns:udt='urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100'>
<rsm:ExchangedDocumentContext/>
<rsm:ExchangedDocument><ram:ID>RE-4711</ram:ID><ram:TypeCode>380</ram:TypeCode><ram:IssueDateTime><udt:DateTimeString format='102'>20250309</udt:DateTimeString></ram:IssueDateTime></rsm:ExchangedDocument>
<rsm:SupplyChainTradeTransaction>
<ram:IncludedSupplyChainTradeLineItem><ram:AssociatedDocumentLineDocument><ram:LineID>1</ram:LineID></ram:AssociatedDocumentLineDocument><ram:SpecifiedTradeProduct><ram:Name>Schrauben</ram:Name></ram:SpecifiedTradeProduct><ram:SpecifiedLineTradeDelivery><ram:BilledQuantity unitCode='H87'>2</ram:BilledQuantity></ram:SpecifiedLineTradeDelivery><ram:SpecifiedLineTradeSettlement><ram:SpecifiedTradeSettlementLineMonetarySummation><ram:LineTotalAmount>100.00</ram:LineTotalAmount></ram:SpecifiedTradeSettlementLineMonetarySummation></ram:SpecifiedLineTradeSettlement></ram:IncludedSupplyChainTradeLineItem>
<ram:ApplicableHeaderTradeAgreement><ram:SellerTradeParty><ram:Name>Lieferant GmbH</ram:Name></ram:SellerTradeParty><ram:BuyerTradeParty><ram:Name>Kunde AG</ram:Name></ram:BuyerTradeParty></ram:ApplicableHeaderTradeAgreement>
<ram:ApplicableHeaderTradeSettlement><ram:InvoiceCurrencyCode>EUR</ram:InvoiceCurrencyCode>
<ram:SpecifiedTradeSettlementHeaderMonetarySummation><ram:TaxBasisTotalAmount>100.00</ram:TaxBasisTotalAmount><ram:TaxTotalAmount currencyID='EUR'>19.00</ram:TaxTotalAmount><ram:GrandTotalAmount>GRAND</ram:GrandTotalAmount></ram:SpecifiedTradeSettlementHeaderMonetarySummation>
</ram:ApplicableHeaderTradeSettlement>
</rsm:SupplyChainTradeTransaction>
</rsm:CrossIndustryInvoice>";

        // Runs the e-invoice recognition as RecognitionAdapter does: validation (017), schema mapping onto the
        // fields, doctype from the type code; the learning services that read the database answer through fakes.
        // What the recognition wrote into the document log (a failure there ends it without a readable copy).
        private static readonly List<string> Logged = new List<string>();

        private static RecognitionDocument Recognize(string grandTotal, List<DocumentContainerFile> humanReadable)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var fields = new Dictionary<string, Field>();
            Field GetField(string name)
            {
                if (!fields.TryGetValue(name, out var field))
                {
                    field = new Field(fields.Count + 1) { InternalName = name, Name = name };
                    if (name.EndsWith("Status"))
                    {
                        field.ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList);
                        field.ValueLists.Add(H40ServiceFake<IValueList>.Create());
                    }
                    fields[name] = field;
                }
                return field;
            }

            H40ServiceFake<ILogService>.Bind((m, a) => { Logged.Add(string.Join(" | ", a)); return null; });
            H40ServiceFake<IFullTextRecognitionService>.Bind();
            H40ServiceFake<IFieldFormatParser>.Bind((m, a) => new ParseResult { Matched = true, ParsedValue = a[1], ParsedText = (string)a[1] });
            H40ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctypeByName" && (string)a[0] == "Rechnung" ? new Doctype { Id = 3, Name = "Rechnung" } : null);
            var cache = H40ServiceFake<IDatabaseSearchCache>.Create();
            H40ServiceFake<IValueListService>.Bind((m, a) => m == "CreateDatabaseSearchCache" ? cache : null);
            Kernel.Instance.Rebind<IElectronicDataInterchangeValidator>().To<ElectronicDataInterchangeValidator>();
            Kernel.Instance.Rebind<ITranslationService>().To<TranslationService>();
            var fieldService = H40ServiceFake<IFieldService>.Create((m, a) =>
                m == "GetFieldByInternalName" ? GetField((string)a[0]) : m == "GetDoctypeField" ? new Field(99) { DoctypeId = (int)a[0] } : null);

            var file = new DocumentContainerFile("Rechnung.xml", Encoding.UTF8.GetBytes(Cii.Replace("GRAND", grandTotal)));
            file.WriteFileTypeVersion(FileTypeVersion.CII_Invoice_3_0);
            // On the recognition server a readable PDF copy of the e-invoice is made (021, 022) when the profile asks for it.
            var document = new RecognitionDocument { Mode = ManagerMode.ServerRecognition };
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Enable_CompactRepresentation_Generation, true);
            var manager = new XmlRecognitionManager(fieldService, new XmlFreeformRecognition(), profile, Kernel.Instance.Get<ITranslationService>());
            manager.ProcessXmlFile(new RecognitionContainer(document), file, ref document, ref humanReadable);
            return document;
        }

        [Fact]
        public void EInvoiceXmlIsValidatedMappedTypedAndGetsAReadableCopy()
        {
            var copies = new List<DocumentContainerFile>();
            var valid = Recognize("119.00", copies);
            var wrongTotal = Recognize("120.00", new List<DocumentContainerFile>());

            var head = valid.XmlDefaultMappingData.HeadData;
            Assert.Equal("RE-4711", head.GetFirstOrDefaultRecognitionResultByInternalName("InvoiceNumber").Text);
            Assert.Equal("Rechnung", valid.GetFinalResultByInternalNameOrFieldName("Doctype").Text);
            // The rule BR-CO-15 (gross = net + tax) is broken: its message lands in the logical validation text.
            Assert.True(string.IsNullOrEmpty(head.GetFirstOrDefaultRecognitionResultByInternalName("ElectronicDataInterchangeLogicalValidationResultText")?.Text));
            Assert.True(copies.Count == 1, string.Join("\n", Logged));
            var copy = copies[0];
            Assert.Equal("Rechnung.xml_Ersatzdarstellung.pdf", copy.FileName);
            Assert.Equal("%PDF", Encoding.ASCII.GetString(copy.FileContent, 0, 4));
            Assert.Contains("BR-CO-15", wrongTotal.XmlDefaultMappingData.HeadData.GetFirstOrDefaultRecognitionResultByInternalName("ElectronicDataInterchangeLogicalValidationResultText").Text);
        }
    }
}
