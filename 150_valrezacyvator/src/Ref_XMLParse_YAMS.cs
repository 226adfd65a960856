namespace valreza.cyvator {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cyvator.eu/xsd/cyvator")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://cyvator.eu/xsd/cyvator", IsNullable=false)]
    public partial class cyvator {
        
        private tyINVO invoField;
        
        private tyINVP[] invpField;
        
        private tyINVA[] invaField;
        
        private tyVersion versionField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyINVO invo {
            get {
                return this.invoField;
            }
            set {
                this.invoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("invp", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyINVP[] invp {
            get {
                return this.invpField;
            }
            set {
                this.invpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("inva", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyINVA[] inva {
            get {
                return this.invaField;
            }
            set {
                this.invaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public tyVersion version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cyvator.eu/xsd/cyvator")]
    public partial class tyINVO {
        
        private string bukrsField;
        
        private string lifnrField;
        
        private System.DateTime bedatField;
        
        private string waersField;
        
        private decimal brubtField;
        
        private decimal netbtField;
        
        private tyRABATT[] rabattField;
        
        private tyRABATT[] zuschlagField;
        
        private decimal taxeuField;
        
        private bool taxeuFieldSpecified;
        
        private System.DateTime redatField;
        
        private bool redatFieldSpecified;
        
        private string renumField;
        
        private string knrlfField;
        
        private string unsknField;
        
        private string bstnrField;
        
        private string notizField;
        
        private tyKOSTEN frachtField;
        
        private tyKOSTEN versandField;
        
        private tyKOSTEN[] skostenField;
        
        private string stcd1Field;
        
        private string stcegField;
        
        private tyBank bankField;
        
        private string abildField;
        
        private string kredi_sgtxtField;
        
        private string rtyp2Field;
        
        private string docidField;
        
        private tyKontierung kontierungField;
        
        private System.DateTime ktwdtField;
        
        private bool ktwdtFieldSpecified;
        
        private string ktblaField;
        
        private string ktgsbField;
        
        private decimal ktsktField;
        
        private bool ktsktFieldSpecified;
        
        private System.DateTime ktzfbField;
        
        private bool ktzfbFieldSpecified;
        
        private string ktzftField;
        
        private tyAdress lifaddrField;
        
        private string werksField;
        
        private string lfsnrField;
        
        private string gruppField;
        
        private string ktbslField;
        
        private System.DateTime eingdField;
        
        private bool eingdFieldSpecified;
        
        private string lerfbField;
        
        private System.DateTime ledatField;
        
        private bool ledatFieldSpecified;
        
        private tySteuer[] steuerField;
        
        private tyXfeld mwstkField;
        
        private bool mwstkFieldSpecified;
        
        private string ocrstField;
        
        private string emailField;
        
        private string vkundField;
        
        private string docid2Field;
        
        private string ztermField;
        
        private tyXfeld nskonField;
        
        private bool nskonFieldSpecified;
        
        private string noti2Field;
        
        private tyXfeld signaField;
        
        private bool signaFieldSpecified;
        
        private string stceg_empfField;
        
        private decimal wt_qbshbField;
        
        private bool wt_qbshbFieldSpecified;
        
        private string vorglnnrField;
        
        private string kndglnnrField;
        
        private tyXfeld revchField;
        
        private bool revchFieldSpecified;
        
        private decimal taxbt_hwField;
        
        private bool taxbt_hwFieldSpecified;
        
        private string waers_taxField;
        
        private string qr_adinfoField;
        
        private string monatField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string bukrs {
            get {
                return this.bukrsField;
            }
            set {
                this.bukrsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string lifnr {
            get {
                return this.lifnrField;
            }
            set {
                this.lifnrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date")]
        public System.DateTime bedat {
            get {
                return this.bedatField;
            }
            set {
                this.bedatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string waers {
            get {
                return this.waersField;
            }
            set {
                this.waersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal brubt {
            get {
                return this.brubtField;
            }
            set {
                this.brubtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal netbt {
            get {
                return this.netbtField;
            }
            set {
                this.netbtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("rabatt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyRABATT[] rabatt {
            get {
                return this.rabattField;
            }
            set {
                this.rabattField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("zuschlag", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyRABATT[] zuschlag {
            get {
                return this.zuschlagField;
            }
            set {
                this.zuschlagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal taxeu {
            get {
                return this.taxeuField;
            }
            set {
                this.taxeuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool taxeuSpecified {
            get {
                return this.taxeuFieldSpecified;
            }
            set {
                this.taxeuFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date")]
        public System.DateTime redat {
            get {
                return this.redatField;
            }
            set {
                this.redatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool redatSpecified {
            get {
                return this.redatFieldSpecified;
            }
            set {
                this.redatFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string renum {
            get {
                return this.renumField;
            }
            set {
                this.renumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string knrlf {
            get {
                return this.knrlfField;
            }
            set {
                this.knrlfField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string unskn {
            get {
                return this.unsknField;
            }
            set {
                this.unsknField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string bstnr {
            get {
                return this.bstnrField;
            }
            set {
                this.bstnrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string notiz {
            get {
                return this.notizField;
            }
            set {
                this.notizField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyKOSTEN fracht {
            get {
                return this.frachtField;
            }
            set {
                this.frachtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyKOSTEN versand {
            get {
                return this.versandField;
            }
            set {
                this.versandField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("skosten", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyKOSTEN[] skosten {
            get {
                return this.skostenField;
            }
            set {
                this.skostenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string stcd1 {
            get {
                return this.stcd1Field;
            }
            set {
                this.stcd1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string stceg {
            get {
                return this.stcegField;
            }
            set {
                this.stcegField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyBank bank {
            get {
                return this.bankField;
            }
            set {
                this.bankField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string abild {
            get {
                return this.abildField;
            }
            set {
                this.abildField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string kredi_sgtxt {
            get {
                return this.kredi_sgtxtField;
            }
            set {
                this.kredi_sgtxtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string rtyp2 {
            get {
                return this.rtyp2Field;
            }
            set {
                this.rtyp2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string docid {
            get {
                return this.docidField;
            }
            set {
                this.docidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyKontierung kontierung {
            get {
                return this.kontierungField;
            }
            set {
                this.kontierungField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date")]
        public System.DateTime ktwdt {
            get {
                return this.ktwdtField;
            }
            set {
                this.ktwdtField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ktwdtSpecified {
            get {
                return this.ktwdtFieldSpecified;
            }
            set {
                this.ktwdtFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktbla {
            get {
                return this.ktblaField;
            }
            set {
                this.ktblaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktgsb {
            get {
                return this.ktgsbField;
            }
            set {
                this.ktgsbField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal ktskt {
            get {
                return this.ktsktField;
            }
            set {
                this.ktsktField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ktsktSpecified {
            get {
                return this.ktsktFieldSpecified;
            }
            set {
                this.ktsktFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date")]
        public System.DateTime ktzfb {
            get {
                return this.ktzfbField;
            }
            set {
                this.ktzfbField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ktzfbSpecified {
            get {
                return this.ktzfbFieldSpecified;
            }
            set {
                this.ktzfbFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktzft {
            get {
                return this.ktzftField;
            }
            set {
                this.ktzftField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyAdress lifaddr {
            get {
                return this.lifaddrField;
            }
            set {
                this.lifaddrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string werks {
            get {
                return this.werksField;
            }
            set {
                this.werksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string lfsnr {
            get {
                return this.lfsnrField;
            }
            set {
                this.lfsnrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string grupp {
            get {
                return this.gruppField;
            }
            set {
                this.gruppField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktbsl {
            get {
                return this.ktbslField;
            }
            set {
                this.ktbslField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date")]
        public System.DateTime eingd {
            get {
                return this.eingdField;
            }
            set {
                this.eingdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eingdSpecified {
            get {
                return this.eingdFieldSpecified;
            }
            set {
                this.eingdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string lerfb {
            get {
                return this.lerfbField;
            }
            set {
                this.lerfbField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date")]
        public System.DateTime ledat {
            get {
                return this.ledatField;
            }
            set {
                this.ledatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ledatSpecified {
            get {
                return this.ledatFieldSpecified;
            }
            set {
                this.ledatFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("steuer", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tySteuer[] steuer {
            get {
                return this.steuerField;
            }
            set {
                this.steuerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyXfeld mwstk {
            get {
                return this.mwstkField;
            }
            set {
                this.mwstkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool mwstkSpecified {
            get {
                return this.mwstkFieldSpecified;
            }
            set {
                this.mwstkFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ocrst {
            get {
                return this.ocrstField;
            }
            set {
                this.ocrstField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vkund {
            get {
                return this.vkundField;
            }
            set {
                this.vkundField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string docid2 {
            get {
                return this.docid2Field;
            }
            set {
                this.docid2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string zterm {
            get {
                return this.ztermField;
            }
            set {
                this.ztermField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyXfeld nskon {
            get {
                return this.nskonField;
            }
            set {
                this.nskonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nskonSpecified {
            get {
                return this.nskonFieldSpecified;
            }
            set {
                this.nskonFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string noti2 {
            get {
                return this.noti2Field;
            }
            set {
                this.noti2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyXfeld signa {
            get {
                return this.signaField;
            }
            set {
                this.signaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool signaSpecified {
            get {
                return this.signaFieldSpecified;
            }
            set {
                this.signaFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string stceg_empf {
            get {
                return this.stceg_empfField;
            }
            set {
                this.stceg_empfField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal wt_qbshb {
            get {
                return this.wt_qbshbField;
            }
            set {
                this.wt_qbshbField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wt_qbshbSpecified {
            get {
                return this.wt_qbshbFieldSpecified;
            }
            set {
                this.wt_qbshbFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vorglnnr {
            get {
                return this.vorglnnrField;
            }
            set {
                this.vorglnnrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string kndglnnr {
            get {
                return this.kndglnnrField;
            }
            set {
                this.kndglnnrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tyXfeld revch {
            get {
                return this.revchField;
            }
            set {
                this.revchField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool revchSpecified {
            get {
                return this.revchFieldSpecified;
            }
            set {
                this.revchFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal taxbt_hw {
            get {
                return this.taxbt_hwField;
            }
            set {
                this.taxbt_hwField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool taxbt_hwSpecified {
            get {
                return this.taxbt_hwFieldSpecified;
            }
            set {
                this.taxbt_hwFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string waers_tax {
            get {
                return this.waers_taxField;
            }
            set {
                this.waers_taxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string qr_adinfo {
            get {
                return this.qr_adinfoField;
            }
            set {
                this.qr_adinfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string monat {
            get {
                return this.monatField;
            }
            set {
                this.monatField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cyvator.eu/xsd/cyvator")]
    public partial class tyRABATT {
        
        private decimal prozField;
        
        private bool prozFieldSpecified;
        
        private decimal wertField;
        
        private bool wertFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal proz {
            get {
                return this.prozField;
            }
            set {
                this.prozField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool prozSpecified {
            get {
                return this.prozFieldSpecified;
            }
            set {
                this.prozFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal wert {
            get {
                return this.wertField;
            }
            set {
                this.wertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wertSpecified {
            get {
                return this.wertFieldSpecified;
            }
            set {
                this.wertFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cyvator.eu/xsd/cyvator")]
    public partial class tyINVA {
        
        private string bezeiField;
        
        private string docidField;
        
        private string dokart_anField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string bezei {
            get {
                return this.bezeiField;
            }
            set {
                this.bezeiField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string docid {
            get {
                return this.docidField;
            }
            set {
                this.docidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dokart_an {
            get {
                return this.dokart_anField;
            }
            set {
                this.dokart_anField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cyvator.eu/xsd/cyvator")]
    public partial class tyKontierungP {
        
        private string ktsakField;
        
        private string ktcokField;
        
        private string ktcoaField;
        
        private string ktcopField;
        
        private string ktcofField;
        
        private string ktcoeField;
        
        private string ktcoprcField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktsak {
            get {
                return this.ktsakField;
            }
            set {
                this.ktsakField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktcok {
            get {
                return this.ktcokField;
            }
            set {
                this.ktcokField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktcoa {
            get {
                return this.ktcoaField;
            }
            set {
                this.ktcoaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktcop {
            get {
                return this.ktcopField;
            }
            set {
                this.ktcopField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktcof {
            get {
                return this.ktcofField;
            }
            set {
                this.ktcofField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktcoe {
            get {
                return this.ktcoeField;
            }
            set {
                this.ktcoeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ktcoprc {
            get {
                return this.ktcoprcField;
            }
            set {
                this.ktcoprcField = value;
            }
        }
    }
}
