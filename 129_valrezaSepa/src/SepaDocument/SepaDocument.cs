/*
 * An XmlSerializer object model for a pain.001.002.03 credit transfer, rooted at SepaDocument.
 * Serialize turns the whole graph into one XML string. Nested objects are created by the property
 * initialisers, so a caller can assign deep members directly. Any such object that stays non-null
 * is written even when its fields are empty, which gives, for example, an empty UltmtDbtr element.
 * Optional value-type elements follow the XmlSerializer "XxxSpecified" pattern: the element
 * appears only when its companion flag is true. Enum member names are written verbatim as the
 * element text.
 */
namespace valreza.Sepa.SepaDocument {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    // pain.001.002.03 Überweisungsauftrag (Document/CstmrCdtTrfInitn), nur die Elemente, die SepaExport befüllt.
    [XmlRoot("Document", Namespace = Ns), XmlType(Namespace = Ns)]
    public class SepaDocument {
        /// <summary>
        /// Every type below uses this constant in its XmlType, so all elements share one namespace;
        /// changing it changes the schema version the output claims.
        /// </summary>
        public const string Ns = "urn:iso:std:iso:20022:tech:xsd:pain.001.002.03";
        /// <summary>
        /// Created up front so callers can fill GrpHdr and PmtInf without null checks.
        /// </summary>
        public CustomerCreditTransferInitiationV03 CstmrCdtTrfInitn { get; set; } = new CustomerCreditTransferInitiationV03();

        /// <summary>
        /// The output goes through a StringWriter, so the XML declaration names utf-16; whoever
        /// writes the string out chooses the actual bytes and must keep that in mind.
        /// </summary>
        public virtual string Serialize() {
            using (StringWriter writer = new StringWriter()) {
                new XmlSerializer(typeof(SepaDocument)).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class CustomerCreditTransferInitiationV03 {
        public GroupHeaderSct GrpHdr { get; set; } = new GroupHeaderSct();
        /// <summary>
        /// XmlElement on the list writes each item as a repeated PmtInf element directly under
        /// CstmrCdtTrfInitn, with no wrapping container element.
        /// </summary>
        [XmlElement("PmtInf")]
        public List<PaymentInstructionInformationSct> PmtInf { get; set; } = new List<PaymentInstructionInformationSct>();
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class GroupHeaderSct {
        public string MsgId { get; set; }
        /// <summary>
        /// Written as xs:dateTime; the DateTime's Kind decides the suffix (Utc gives Z, Local an
        /// offset, Unspecified none).
        /// </summary>
        public DateTime CreDtTm { get; set; }
        /// <summary>
        /// NbOfTxs is a string in the group header but an int in each payment block.
        /// </summary>
        public string NbOfTxs { get; set; }
        public decimal CtrlSum { get; set; }
        /// <summary>
        /// CtrlSum is written only when this flag is true; it defaults to false, so a CtrlSum that
        /// is set but not flagged is silently left out.
        /// </summary>
        [XmlIgnore]
        public bool CtrlSumSpecified { get; set; }
        public PartyIdentificationSepa2 InitgPty { get; set; } = new PartyIdentificationSepa2();
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class PaymentInstructionInformationSct {
        public string PmtInfId { get; set; }
        public PaymentMethodSctCode PmtMtd { get; set; }
        public bool BtchBookg { get; set; }
        /// <summary>
        /// Same pattern: BtchBookg appears only when BtchBookgSpecified is true.
        /// </summary>
        [XmlIgnore]
        public bool BtchBookgSpecified { get; set; }
        public int NbOfTxs { get; set; }
        public decimal CtrlSum { get; set; }
        public PaymentTypeInformationSct1 PmtTpInf { get; set; } = new PaymentTypeInformationSct1();
        /// <summary>
        /// DataType "date" writes only the date part, unlike CreDtTm, which keeps the time.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime ReqdExctnDt { get; set; }
        public PartyIdentificationSepa2 Dbtr { get; set; } = new PartyIdentificationSepa2();
        public CashAccountSepa1 DbtrAcct { get; set; } = new CashAccountSepa1();
        public BranchAndFinancialInstitutionIdentificationSepa1 DbtrAgt { get; set; } = new BranchAndFinancialInstitutionIdentificationSepa1();
        /// <summary>
        /// Always instantiated, so an unset Nm still produces an empty UltmtDbtr element at payment
        /// level.
        /// </summary>
        public PartyIdentificationSepa2 UltmtDbtr { get; set; } = new PartyIdentificationSepa2();
        /// <summary>
        /// A non-nullable enum with no Specified flag, so ChrgBr is always written; with SLEV as
        /// the only member, it is always SLEV.
        /// </summary>
        public ChargeBearerTypeSepaCode ChrgBr { get; set; }
        /// <summary>
        /// Each transaction becomes a repeated CdtTrfTxInf element inside its PmtInf.
        /// </summary>
        [XmlElement("CdtTrfTxInf")]
        public List<CreditTransferTransactionInformationSct> CdtTrfTxInf { get; set; } = new List<CreditTransferTransactionInformationSct>();
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class PaymentTypeInformationSct1 {
        public Priority2Code InstrPrty { get; set; }
        /// <summary>
        /// InstrPrty is omitted unless InstrPrtySpecified is set; the default HIGH is never written
        /// by accident.
        /// </summary>
        [XmlIgnore]
        public bool InstrPrtySpecified { get; set; }
        public ServiceLevelSepa SvcLvl { get; set; } = new ServiceLevelSepa();
        /// <summary>
        /// Always created, so CtgyPurp is emitted, empty when Cd is null.
        /// </summary>
        public CategoryPurposeSepa CtgyPurp { get; set; } = new CategoryPurposeSepa();
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class ServiceLevelSepa {
        public ServiceLevelSepaCode Cd { get; set; }
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class CategoryPurposeSepa {
        public string Cd { get; set; }
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class PartyIdentificationSepa2 {
        public string Nm { get; set; }
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class CashAccountSepa1 {
        public AccountIdentificationSepa Id { get; set; } = new AccountIdentificationSepa();
        public string Ccy { get; set; }
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class BranchAndFinancialInstitutionIdentificationSepa1 {
        public FinancialInstitutionIdentificationSepa1 FinInstnId { get; set; } = new FinancialInstitutionIdentificationSepa1();
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class FinancialInstitutionIdentificationSepa1 {
        public string BIC { get; set; }
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class CreditTransferTransactionInformationSct {
        public PaymentIdentificationSepa PmtId { get; set; } = new PaymentIdentificationSepa();
        public PaymentTypeInformationSct1 PmtTpInf { get; set; } = new PaymentTypeInformationSct1();
        public AmountTypeSepa Amt { get; set; } = new AmountTypeSepa();
        public ChargeBearerTypeSepaCode? ChrgBr { get; set; }
        /// <summary>
        /// ChrgBrSpecified decides whether the transaction-level ChrgBr appears at all.
        /// </summary>
        [XmlIgnore]
        public bool ChrgBrSpecified { get; set; }
        public PartyIdentificationSepa2 UltmtDbtr { get; set; } = new PartyIdentificationSepa2();
        public BranchAndFinancialInstitutionIdentificationSepa1 CdtrAgt { get; set; } = new BranchAndFinancialInstitutionIdentificationSepa1();
        public PartyIdentificationSepa2 Cdtr { get; set; } = new PartyIdentificationSepa2();
        public CashAccountSepa1 CdtrAcct { get; set; } = new CashAccountSepa1();
        public PartyIdentificationSepa2 UltmtCdtr { get; set; } = new PartyIdentificationSepa2();
        public RemittanceInformationSepa1Choice RmtInf { get; set; } = new RemittanceInformationSepa1Choice();
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class PaymentIdentificationSepa {
        public string EndToEndId { get; set; }
    }

    [XmlType(Namespace = SepaDocument.Ns)]
    public class RemittanceInformationSepa1Choice {
        /// <summary>
        /// Only a string is mapped for this choice, and it is written as Ustrd; assigning any other
        /// type makes Serialize fail.
        /// </summary>
        [XmlElement("Ustrd", typeof(string))]
        public object Item { get; set; }
    }

    /// <summary>
    /// XmlSerializer writes enum member names as text, so these names must match the schema codes
    /// exactly.
    /// </summary>
    [XmlType(Namespace = SepaDocument.Ns)]
    public enum PaymentMethodSctCode { TRF }

    [XmlType(Namespace = SepaDocument.Ns)]
    public enum Priority2Code { HIGH, NORM }

    [XmlType(Namespace = SepaDocument.Ns)]
    public enum ServiceLevelSepaCode { SEPA }

    [XmlType(Namespace = SepaDocument.Ns)]
    public enum ChargeBearerTypeSepaCode { SLEV }

    [XmlType(Namespace = SepaDocument.Ns)]
    public enum ActiveOrHistoricCurrencyCodeEur { EUR }
}
