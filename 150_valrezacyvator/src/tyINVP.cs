namespace valreza.cyvator {
    using System;
    using System.Xml.Serialization;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Schema;


    [XmlType(Namespace = "http://cyvator.eu/xsd/cyvator")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class tyINVP {

        private string ebelnField;

        private string lfsnrField;

        private decimal lmengField;

        private string meinsField;

        private string peinhField;

        private decimal epreiField;

        private bool epreiFieldSpecified;

        private decimal gpreiField;

        private decimal bpreiField;

        private bool bpreiFieldSpecified;

        private tyRABATT[] rabattField;

        private tyRABATT[] zuschlagField;

        private string ptextField;

        private string mwskzField;

        private string artnrField;

        private string ebposField;

        private string zzjobflagField;

        private string zzinsuredstatField;

        private string zzinsurtypeField;

        private string zztransflgField;

        private string psnreField;

        private tyKontierungP kontierungField;

        private string lfsnr1Field;

        private string ktbslField;

        private decimal meng1Field;

        private bool meng1FieldSpecified;

        private string mein1Field;

        private string lerfbField;

        private string herklField;

        private string ktcotField;

        private string zuordField;

        private string pernrField;

        private decimal msatzField;

        private bool msatzFieldSpecified;

        private string gtinField;

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public string ebeln {
            get {
                return this.ebelnField;
            }
            set {
                this.ebelnField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string lfsnr {
            get {
                return this.lfsnrField;
            }
            set {
                this.lfsnrField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 2)]
        public decimal lmeng {
            get {
                return this.lmengField;
            }
            set {
                this.lmengField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 3)]
        public string meins {
            get {
                return this.meinsField;
            }
            set {
                this.meinsField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 4)]
        public string peinh {
            get {
                return this.peinhField;
            }
            set {
                this.peinhField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 5)]
        public decimal eprei {
            get {
                return this.epreiField;
            }
            set {
                this.epreiField = value;
            }
        }

        [XmlIgnore()]
        public bool epreiSpecified {
            get {
                return this.epreiFieldSpecified;
            }
            set {
                this.epreiFieldSpecified = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 6)]
        public decimal gprei {
            get {
                return this.gpreiField;
            }
            set {
                this.gpreiField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 7)]
        public decimal bprei {
            get {
                return this.bpreiField;
            }
            set {
                this.bpreiField = value;
            }
        }

        [XmlIgnore()]
        public bool bpreiSpecified {
            get {
                return this.bpreiFieldSpecified;
            }
            set {
                this.bpreiFieldSpecified = value;
            }
        }

        [XmlElement("rabatt", Form = XmlSchemaForm.Unqualified, Order = 8)]
        public tyRABATT[] rabatt {
            get {
                return this.rabattField;
            }
            set {
                this.rabattField = value;
            }
        }

        [XmlElement("zuschlag", Form = XmlSchemaForm.Unqualified, Order = 9)]
        public tyRABATT[] zuschlag {
            get {
                return this.zuschlagField;
            }
            set {
                this.zuschlagField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 10)]
        public string ptext {
            get {
                return this.ptextField;
            }
            set {
                this.ptextField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 11)]
        public string mwskz {
            get {
                return this.mwskzField;
            }
            set {
                this.mwskzField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 12)]
        public string artnr {
            get {
                return this.artnrField;
            }
            set {
                this.artnrField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 13)]
        public string ebpos {
            get {
                return this.ebposField;
            }
            set {
                this.ebposField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 14)]
        public string zzjobflag {
            get {
                return this.zzjobflagField;
            }
            set {
                this.zzjobflagField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 15)]
        public string zzinsuredstat {
            get {
                return this.zzinsuredstatField;
            }
            set {
                this.zzinsuredstatField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 16)]
        public string zzinsurtype {
            get {
                return this.zzinsurtypeField;
            }
            set {
                this.zzinsurtypeField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 17)]
        public string zztransflg {
            get {
                return this.zztransflgField;
            }
            set {
                this.zztransflgField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 18)]
        public string psnre {
            get {
                return this.psnreField;
            }
            set {
                this.psnreField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 19)]
        public tyKontierungP kontierung {
            get {
                return this.kontierungField;
            }
            set {
                this.kontierungField = value;
            }
        }

        [XmlElement("lfsnr", Form = XmlSchemaForm.Unqualified, Order = 20)]
        public string lfsnr1 {
            get {
                return this.lfsnr1Field;
            }
            set {
                this.lfsnr1Field = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 21)]
        public string ktbsl {
            get {
                return this.ktbslField;
            }
            set {
                this.ktbslField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 22)]
        public decimal meng1 {
            get {
                return this.meng1Field;
            }
            set {
                this.meng1Field = value;
            }
        }

        [XmlIgnore()]
        public bool meng1Specified {
            get {
                return this.meng1FieldSpecified;
            }
            set {
                this.meng1FieldSpecified = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 23)]
        public string mein1 {
            get {
                return this.mein1Field;
            }
            set {
                this.mein1Field = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 24)]
        public string lerfb {
            get {
                return this.lerfbField;
            }
            set {
                this.lerfbField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 25)]
        public string herkl {
            get {
                return this.herklField;
            }
            set {
                this.herklField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 26)]
        public string ktcot {
            get {
                return this.ktcotField;
            }
            set {
                this.ktcotField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 27)]
        public string zuord {
            get {
                return this.zuordField;
            }
            set {
                this.zuordField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 28)]
        public string pernr {
            get {
                return this.pernrField;
            }
            set {
                this.pernrField = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 29)]
        public decimal msatz {
            get {
                return this.msatzField;
            }
            set {
                this.msatzField = value;
            }
        }

        [XmlIgnore()]
        public bool msatzSpecified {
            get {
                return this.msatzFieldSpecified;
            }
            set {
                this.msatzFieldSpecified = value;
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 30)]
        public string gtin {
            get {
                return this.gtinField;
            }
            set {
                this.gtinField = value;
            }
        }
    }
}
