/*
 * Runs the NORRETIA pre-input batch processing end to end on temporary folders and inspects the
 * XML it exports. One folder per client holds an MT940 or a camt.053 file. The profile gives the
 * export path and a comma-separated list that pairs each folder name with a value after the
 * underscore. A processed statement is expected as XML under Kontoauszüge/Exportiert and moved to
 * Importiert. A statement whose export fails must end up under Error, with the input removed.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace NORRETIA.Tests
{
    public class PreInputProcessingTests
    {
        /// <summary>
        /// Two bookings: a credit of 250,5 whose purpose line contains 4711, which reappears as the
        /// credit's account, and a debit of 99. The opening 1000,00 plus 250,50 minus 99,00 gives
        /// the closing 1151,50.
        /// </summary>
        private const string Mt940 =
@":20:STARTUMS
:25:37040044/532013000EUR
:28C:00012/001
:60F:C240301EUR1000,00
:61:2403050305C250,5NTRFNONREF
:86:166?00GUTSCHRIFT?20ACMS K4711-A12-R900?21Danke?32Max Mustermann
:61:2403060306D99,NTRFNONREF
:86:166?00LASTSCHRIFT?20Miete Maerz?32Hausverwaltung
:62F:C240306EUR1151,50
-
";

        /// <summary>
        /// A single debit of 120.00 takes the opening 500.00 to the closing 380.00.
        /// </summary>
        private const string Camt053 =
@"<?xml version=""1.0"" encoding=""UTF-8""?>
<Document xmlns=""urn:iso:std:iso:20022:tech:xsd:camt.053.001.08"">
 <BkToCstmrStmt>
  <GrpHdr><MsgId>MSG-1</MsgId></GrpHdr>
  <Stmt>
   <ElctrncSeqNb>7</ElctrncSeqNb>
   <Bal><Tp><CdOrPrtry><Cd>OPBD</Cd></CdOrPrtry></Tp><Amt Ccy=""EUR"">500.00</Amt><CdtDbtInd>CRDT</CdtDbtInd><Dt><Dt>2024-04-01</Dt></Dt></Bal>
   <Bal><Tp><CdOrPrtry><Cd>CLBD</Cd></CdOrPrtry></Tp><Amt Ccy=""EUR"">380.00</Amt><CdtDbtInd>CRDT</CdtDbtInd><Dt><Dt>2024-04-02</Dt></Dt></Bal>
   <Ntry>
    <Amt Ccy=""EUR"">120.00</Amt><CdtDbtInd>DBIT</CdtDbtInd>
    <BookgDt><Dt>2024-04-02</Dt></BookgDt><ValDt><Dt>2024-04-02</Dt></ValDt>
    <NtryDtls><TxDtls>
     <RltdPties><Cdtr><Pty><Nm>ACMS Leasing</Nm></Pty></Cdtr></RltdPties>
     <RmtInf><Ustrd>Vertrag 2068906</Ustrd></RmtInf>
    </TxDtls></NtryDtls>
   </Ntry>
  </Stmt>
 </BkToCstmrStmt>
</Document>";

        [Fact]
        public void ConvertsMt940AndCamt053OfEachClientFolderToXbaBookingXml()
        {
            // The culture is set on the test thread so the head text is written with comma
            // decimals whatever the machine's culture is.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var input = Path.Combine(root, "in");
            var export = Path.Combine(root, "out");
            Directory.CreateDirectory(Path.Combine(input, "APR"));
            Directory.CreateDirectory(Path.Combine(input, "KRD"));
            File.WriteAllText(Path.Combine(input, "APR", "auszug.txt"), Mt940);
            File.WriteAllText(Path.Combine(input, "KRD", "auszug.xml"), Camt053);
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BankBookingXmlExport_Path, export);
            // APR pairs with 1363, KRD with NULL and FP with 1264. FP has no folder here.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BankBookingMandant_Path, "APR_1363,KRD_NULL,FP_1264");

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("NORRETIA.PreInputProcessing, NORRETIA.Export").Process(input, profile);

            var statements = Path.Combine(export, "Kontoauszüge");
            var mt940 = XElement.Load(Path.Combine(statements, "Exportiert", "APR", "Bankbuchungen_mt940_contoso.xml"));
            var head = mt940.Element("Table").Element("row");
            Assert.Equal("01.03.2024", (string)head.Element("Buchungsdatum"));
            // The text carries the statement number 00012 from :28C: and the opening and closing
            // balances, each followed by H.
            Assert.Equal("Commerzbank 123456789000 - Auszug 00012 - AB 1000,00H EB 1151,50H", (string)head.Element("Text"));
            var groups = head.Element("Table").Elements("group").ToList();
            Assert.Equal(2, groups.Count);
            // The voucher joins the year, the month and the statement number.
            Assert.Equal("BB-2024-3-00012", (string)groups[0].Attribute("Beleg"));
            var credit = groups[0].Element("row");
            Assert.Equal("1211", (string)credit.Element("KontoSoll"));
            Assert.Equal("4711", (string)credit.Element("KontoHaben")); // customer number of the open item
            // Betrag is written with a dot despite the German culture, while the head text uses
            // commas.
            Assert.Equal("250.50", (string)credit.Element("Betrag"));
            var debit = groups[1].Element("row");
            // The debit booking has no reference in its purpose text. It gets 9999 on the debit
            // side and 1211 on the credit side, the reverse of the credit booking.
            Assert.Equal("9999", (string)debit.Element("KontoSoll"));
            Assert.Equal("1211", (string)debit.Element("KontoHaben"));
            Assert.True(File.Exists(Path.Combine(statements, "Importiert", "APR", "auszug.txt")));

            var camt = XElement.Load(Path.Combine(statements, "Exportiert", "KRD", "Bankbuchungen_camt53_contoso.xml"));
            var camtHead = camt.Element("Table").Element("row");
            // The Replace accepts either decimal separator in the camt head text.
            Assert.Equal("Commerzbank 123456789000 - Auszug 7 - AB 500.00H EB 380.00H", ((string)camtHead.Element("Text")).Replace(",", "."));
            var row = camtHead.Element("Table").Element("group").Element("row");
            Assert.Equal("1462", (string)row.Element("KontoSoll")); // account picked from the text in the NULL mode
            Assert.Equal("1211", (string)row.Element("KontoHaben"));
            // The booking text joins the creditor name and the remittance text with a space.
            Assert.Equal("ACMS Leasing Vertrag 2068906", (string)row.Element("Buchungstext"));
            Assert.True(File.Exists(Path.Combine(statements, "Importiert", "KRD", "auszug.xml")));
        }

        [Fact]
        public void MovesStatementThatFailsInTheExportToErrorFolder()
        {
            // A booking without its :86: purpose line reads, but has no booking text for the export.
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "in", "APR"));
            // This statement has no :86: line and no :62F: closing balance.
            File.WriteAllText(Path.Combine(root, "in", "APR", "auszug.txt"), ":20:STARTUMS\n:25:37040044/532013000EUR\n:28C:00012/001\n:60F:C240301EUR1000,00\n:61:2403050305C250,5NTRFNONREF\n-\n");
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BankBookingXmlExport_Path, Path.Combine(root, "out"));
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BankBookingMandant_Path, "APR_1363");

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("NORRETIA.PreInputProcessing, NORRETIA.Export").Process(Path.Combine(root, "in"), profile);

            // The input file is moved, not copied, so it is gone from the client folder.
            Assert.False(File.Exists(Path.Combine(root, "in", "APR", "auszug.txt")));
            Assert.True(File.Exists(Path.Combine(root, "out", "Kontoauszüge", "Error", "APR", "auszug.txt")));
        }
    }
}
