using System;

namespace valreza.CAMT35.Models
{
    // The parts of an ISO 20022 camt.053 bank-to-customer statement (version 08 names) that the
    // bank booking export reads; CAMT53Parser fills them.
    public class Document
    {
        public BankToCustomerStatementV08 BkToCstmrStmt { get; set; }
    }

    public class BankToCustomerStatementV08
    {
        public GroupHeader81 GrpHdr { get; set; }
        public AccountStatement9[] Stmt { get; set; }
    }

    public class GroupHeader81
    {
        public string MsgId { get; set; }
    }

    public class AccountStatement9
    {
        public decimal ElctrncSeqNb { get; set; }
        public CashBalance8[] Bal { get; set; }
        public ReportEntry10[] Ntry { get; set; }
    }

    public class CashBalance8
    {
        public BalanceType13 Tp { get; set; }
        public ActiveOrHistoricCurrencyAndAmount Amt { get; set; }
        public CreditDebitCode CdtDbtInd { get; set; }
        public DateAndDateTime2Choice Dt { get; set; }
    }

    public class BalanceType13
    {
        public BalanceType10Choice CdOrPrtry { get; set; }
    }

    /// <summary>Holds the code (Cd) or the proprietary name (Prtry) of the balance type.</summary>
    public class BalanceType10Choice
    {
        public string Item { get; set; }
    }

    public class ActiveOrHistoricCurrencyAndAmount
    {
        public string Ccy { get; set; }
        public decimal Value { get; set; }
    }

    /// <summary>Holds the date (Dt) or the date and time (DtTm).</summary>
    public class DateAndDateTime2Choice
    {
        public DateTime Item { get; set; }
    }

    public enum CreditDebitCode
    {
        CRDT,
        DBIT
    }

    public class ReportEntry10
    {
        public ActiveOrHistoricCurrencyAndAmount Amt { get; set; }
        public CreditDebitCode CdtDbtInd { get; set; }
        public DateAndDateTime2Choice BookgDt { get; set; }
        public DateAndDateTime2Choice ValDt { get; set; }
        public string AddtlNtryInf { get; set; }
        /// <summary>Names of the debtor and creditor of the entry's transaction details.</summary>
        public string[] RltdPtyNames { get; set; }
        /// <summary>Unstructured remittance lines (RmtInf/Ustrd) of the transaction details.</summary>
        public string[] Ustrd { get; set; }
    }
}
