/*
 * Runs the NORRETIA pre-input batch processing on a camt.053 statement with two debit entries that
 * differ only in the contract number in their remittance text, then checks the debit account of
 * each exported booking. The processor is loaded by its assembly-qualified name through
 * AssemblyService. It reads the KRD client folder under the input root and writes the booking XML
 * under the export path.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace NORRETIA.Tests
{
    public class AcmsAccountSelectionTests
    {
        /// <summary>
        /// Builds one Ntry element whose unstructured remittance text carries the given contract
        /// number. Amount, dates and creditor stay the same, so entries differ only there.
        /// </summary>
        private static string Entry(string contract) =>
@"   <Ntry>
    <Amt Ccy=""EUR"">120.00</Amt><CdtDbtInd>DBIT</CdtDbtInd>
    <BookgDt><Dt>2024-04-02</Dt></BookgDt><ValDt><Dt>2024-04-02</Dt></ValDt>
    <NtryDtls><TxDtls>
     <RltdPties><Cdtr><Pty><Nm>ACMS Leasing</Nm></Pty></Cdtr></RltdPties>
     <RmtInf><Ustrd>Vertrag " + contract + @"</Ustrd></RmtInf>
    </TxDtls></NtryDtls>
   </Ntry>
";

        [Fact]
        public void AcmsBookingWithoutAKnownContractGoesToTheDefaultAccountNotToThePreviousOne()
        {
            // A random temp folder keeps runs from reading each other's files.
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "in", "KRD"));
            File.WriteAllText(Path.Combine(root, "in", "KRD", "auszug.xml"),
@"<?xml version=""1.0"" encoding=""UTF-8""?>
<Document xmlns=""urn:iso:std:iso:20022:tech:xsd:camt.053.001.08"">
 <BkToCstmrStmt>
  <GrpHdr><MsgId>MSG-1</MsgId></GrpHdr>
  <Stmt>
   <ElctrncSeqNb>7</ElctrncSeqNb>
   <Bal><Tp><CdOrPrtry><Cd>OPBD</Cd></CdOrPrtry></Tp><Amt Ccy=""EUR"">500.00</Amt><CdtDbtInd>CRDT</CdtDbtInd><Dt><Dt>2024-04-01</Dt></Dt></Bal>
   <Bal><Tp><CdOrPrtry><Cd>CLBD</Cd></CdOrPrtry></Tp><Amt Ccy=""EUR"">260.00</Amt><CdtDbtInd>CRDT</CdtDbtInd><Dt><Dt>2024-04-02</Dt></Dt></Bal>
" + Entry("2068906") + Entry("7000001") + @"  </Stmt>
 </BkToCstmrStmt>
</Document>");
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BankBookingXmlExport_Path, Path.Combine(root, "out"));
            // Maps the KRD folder to NULL instead of a number.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.BankBookingMandant_Path, "KRD_NULL");

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("NORRETIA.PreInputProcessing, NORRETIA.Export").Process(Path.Combine(root, "in"), profile);

            var export = XElement.Load(Path.Combine(root, "out", "Kontoauszüge", "Exportiert", "KRD", "Bankbuchungen_camt53_contoso.xml"));
            // Each group under the head row holds one booking row, in entry order.
            var rows = export.Element("Table").Element("row").Element("Table").Elements("group").Select(g => g.Element("row")).ToList();
            // The first entry's contract yields 1462. The second must get 9999 rather than keep
            // the account chosen for the entry before it.
            Assert.Equal(new[] { "1462", "9999" }, rows.Select(r => (string)r.Element("KontoSoll")));
        }
    }
}
