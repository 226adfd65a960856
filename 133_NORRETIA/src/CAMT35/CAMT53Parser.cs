/*
 * Turns a camt.053 bank statement XML file into the Document model. ReadCAMT53 takes the root
 * element's namespace and keeps it in _ns, which every helper uses to find elements. So ReadCAMT53
 * must set it before any statement is read, and each call replaces it. Each Stmt becomes one
 * account statement with its balances and entries. Amounts and dates go through shared helpers
 * that return null for missing elements.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using valreza.CAMT35.Models;

namespace valreza.CAMT35
{
    /// <summary>
    /// Reads a camt.053 statement file into its document model. Elements are read in the namespace
    /// of the file's root, so statements of the other camt.053 versions with the same elements read
    /// the same way.
    /// </summary>
    public class CAMT53Parser
    {
        private XNamespace _ns;

        public Document ReadCAMT53(string file)
        {
            var root = XDocument.Load(file).Root;
            _ns = root.Name.Namespace;
            var statement = root.Element(_ns + "BkToCstmrStmt");
            // A root without BkToCstmrStmt is refused with a FormatException naming the file.
            if (statement == null) throw new FormatException("Keine camt.053 Datei: " + file);
            return new Document
            {
                BkToCstmrStmt = new BankToCustomerStatementV08
                {
                    GrpHdr = new GroupHeader81 { MsgId = (string)statement.Element(_ns + "GrpHdr")?.Element(_ns + "MsgId") },
                    Stmt = statement.Elements(_ns + "Stmt").Select(ReadStatement).ToArray()
                }
            };
        }

        private AccountStatement9 ReadStatement(XElement stmt)
        {
            var sequence = (string)stmt.Element(_ns + "ElctrncSeqNb");
            // A missing sequence number becomes 0; otherwise it is parsed with the invariant
            // culture, so "12" gives 12. For each debtor or creditor, the first Nm is kept as a
            // party name and blank names are dropped; Ustrd collects every remittance line found
            // anywhere in the entry.
            return new AccountStatement9
            {
                ElctrncSeqNb = sequence == null ? 0 : decimal.Parse(sequence, CultureInfo.InvariantCulture),
                Bal = stmt.Elements(_ns + "Bal").Select(bal => new CashBalance8
                {
                    Tp = new BalanceType13 { CdOrPrtry = new BalanceType10Choice { Item = (string)bal.Element(_ns + "Tp")?.Element(_ns + "CdOrPrtry")?.Elements().FirstOrDefault() } },
                    Amt = ReadAmount(bal.Element(_ns + "Amt")),
                    CdtDbtInd = ReadCreditDebit(bal),
                    Dt = ReadDate(bal.Element(_ns + "Dt"))
                }).ToArray(),
                Ntry = stmt.Elements(_ns + "Ntry").Select(ntry => new ReportEntry10
                {
                    Amt = ReadAmount(ntry.Element(_ns + "Amt")),
                    CdtDbtInd = ReadCreditDebit(ntry),
                    BookgDt = ReadDate(ntry.Element(_ns + "BookgDt")),
                    ValDt = ReadDate(ntry.Element(_ns + "ValDt")),
                    AddtlNtryInf = (string)ntry.Element(_ns + "AddtlNtryInf"),
                    RltdPtyNames = ntry.Descendants(_ns + "RltdPties").Elements()
                        .Where(p => p.Name == _ns + "Dbtr" || p.Name == _ns + "Cdtr")
                        .Select(p => (string)p.Descendants(_ns + "Nm").FirstOrDefault())
                        .Where(n => !string.IsNullOrWhiteSpace(n)).ToArray(),
                    Ustrd = ntry.Descendants(_ns + "Ustrd").Select(u => u.Value).ToArray()
                }).ToArray()
            };
        }

        private CreditDebitCode ReadCreditDebit(XElement parent)
        {
            // The CdtDbtInd text must equal a CreditDebitCode member name; Enum.Parse throws when
            // it does not, or when the element is missing.
            return (CreditDebitCode)Enum.Parse(typeof(CreditDebitCode), (string)parent.Element(_ns + "CdtDbtInd"));
        }

        private static ActiveOrHistoricCurrencyAndAmount ReadAmount(XElement amount)
        {
            // A missing Amt element gives null. The value is parsed with the invariant culture, so
            // a decimal point is expected, as in 1234.56.
            if (amount == null) return null;
            return new ActiveOrHistoricCurrencyAndAmount
            {
                Ccy = (string)amount.Attribute("Ccy"),
                Value = decimal.Parse(amount.Value, CultureInfo.InvariantCulture)
            };
        }

        private static DateAndDateTime2Choice ReadDate(XElement date)
        {
            // The first child of the date element is used, whether it holds a date or a date-time;
            // Unspecified mode keeps the time as written, with no time zone conversion.
            var value = date?.Elements().FirstOrDefault();
            if (value == null) return null;
            return new DateAndDateTime2Choice { Item = XmlConvert.ToDateTime(value.Value, XmlDateTimeSerializationMode.Unspecified) };
        }
    }
}
