namespace valreza.Jalmevik.KVASys.WSS
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://providing.webservices.kvasy.jalmevik.de/")]
    public class Rechnungsimport
    {
        
        private string buchungstext1Field;
        
        private string zahlwegMandatsreferenzField;
        
        private string bestellungBelegNrField;
        
        private string buchungstext2Field;
        
        private string bankleitzahlField;
        
        private string rechnungDatumField;
        
        private string bicField;
        
        private string kundenNrKreditorField;
        
        private string rappenrundungJNField;
        
        private string bestellungBelegartField;
        
        private string betriebNrField;
        
        private string zahlungstext1Field;
        
        private string zahlungstext2Field;
        
        private string eingangsdatumField;
        
        private string zahlungstext3Field;
        
        private string datumWirtschaftsjahrField;
        
        private string eingangsrechngArtNrField;
        
        private System.Nullable<decimal> betragBruttoField;
        
        private string esrKodierzeileField;
        
        private string zahlungsbedingungNrField;
        
        private string belegNrField;
        
        private string kontoinhaber2Field;
        
        private string kontoinhaber1Field;
        
        private string rechnungNrLangField;
        
        private string kontoNrField;
        
        private string rechnungNrField;
        
        private string waehrungKzField;
        
        private string ibanField;
        
        private string valutadatumField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string buchungstext1
        {
            get
            {
                return this.buchungstext1Field;
            }
            set
            {
                this.buchungstext1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string zahlwegMandatsreferenz
        {
            get
            {
                return this.zahlwegMandatsreferenzField;
            }
            set
            {
                this.zahlwegMandatsreferenzField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string bestellungBelegNr
        {
            get
            {
                return this.bestellungBelegNrField;
            }
            set
            {
                this.bestellungBelegNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string buchungstext2
        {
            get
            {
                return this.buchungstext2Field;
            }
            set
            {
                this.buchungstext2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string bankleitzahl
        {
            get
            {
                return this.bankleitzahlField;
            }
            set
            {
                this.bankleitzahlField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rechnungDatum
        {
            get
            {
                return this.rechnungDatumField;
            }
            set
            {
                this.rechnungDatumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string bic
        {
            get
            {
                return this.bicField;
            }
            set
            {
                this.bicField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string kundenNrKreditor
        {
            get
            {
                return this.kundenNrKreditorField;
            }
            set
            {
                this.kundenNrKreditorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rappenrundungJN
        {
            get
            {
                return this.rappenrundungJNField;
            }
            set
            {
                this.rappenrundungJNField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string bestellungBelegart
        {
            get
            {
                return this.bestellungBelegartField;
            }
            set
            {
                this.bestellungBelegartField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string betriebNr
        {
            get
            {
                return this.betriebNrField;
            }
            set
            {
                this.betriebNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string zahlungstext1
        {
            get
            {
                return this.zahlungstext1Field;
            }
            set
            {
                this.zahlungstext1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string zahlungstext2
        {
            get
            {
                return this.zahlungstext2Field;
            }
            set
            {
                this.zahlungstext2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string eingangsdatum
        {
            get
            {
                return this.eingangsdatumField;
            }
            set
            {
                this.eingangsdatumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string zahlungstext3
        {
            get
            {
                return this.zahlungstext3Field;
            }
            set
            {
                this.zahlungstext3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string datumWirtschaftsjahr
        {
            get
            {
                return this.datumWirtschaftsjahrField;
            }
            set
            {
                this.datumWirtschaftsjahrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string eingangsrechngArtNr
        {
            get
            {
                return this.eingangsrechngArtNrField;
            }
            set
            {
                this.eingangsrechngArtNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> betragBrutto
        {
            get
            {
                return this.betragBruttoField;
            }
            set
            {
                this.betragBruttoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string esrKodierzeile
        {
            get
            {
                return this.esrKodierzeileField;
            }
            set
            {
                this.esrKodierzeileField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string zahlungsbedingungNr
        {
            get
            {
                return this.zahlungsbedingungNrField;
            }
            set
            {
                this.zahlungsbedingungNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string belegNr
        {
            get
            {
                return this.belegNrField;
            }
            set
            {
                this.belegNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string kontoinhaber2
        {
            get
            {
                return this.kontoinhaber2Field;
            }
            set
            {
                this.kontoinhaber2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string kontoinhaber1
        {
            get
            {
                return this.kontoinhaber1Field;
            }
            set
            {
                this.kontoinhaber1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rechnungNrLang
        {
            get
            {
                return this.rechnungNrLangField;
            }
            set
            {
                this.rechnungNrLangField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string kontoNr
        {
            get
            {
                return this.kontoNrField;
            }
            set
            {
                this.kontoNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rechnungNr
        {
            get
            {
                return this.rechnungNrField;
            }
            set
            {
                this.rechnungNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string waehrungKz
        {
            get
            {
                return this.waehrungKzField;
            }
            set
            {
                this.waehrungKzField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string iban
        {
            get
            {
                return this.ibanField;
            }
            set
            {
                this.ibanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string valutadatum
        {
            get
            {
                return this.valutadatumField;
            }
            set
            {
                this.valutadatumField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://providing.webservices.kvasy.jalmevik.de/")]
    public class EingangRechngResult
    {
        
        private DefaultResult resultRecField;
        
        private Rechnungsimport rechnungImpRecField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DefaultResult resultRec
        {
            get
            {
                return this.resultRecField;
            }
            set
            {
                this.resultRecField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Rechnungsimport rechnungImpRec
        {
            get
            {
                return this.rechnungImpRecField;
            }
            set
            {
                this.rechnungImpRecField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://providing.webservices.kvasy.jalmevik.de/")]
    public class DefaultResult
    {
        
        private string hinweistextField;
        
        private string erfolgJNField;
        
        private string fehlertextField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string hinweistext
        {
            get
            {
                return this.hinweistextField;
            }
            set
            {
                this.hinweistextField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string erfolgJN
        {
            get
            {
                return this.erfolgJNField;
            }
            set
            {
                this.erfolgJNField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fehlertext
        {
            get
            {
                return this.fehlertextField;
            }
            set
            {
                this.fehlertextField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://providing.webservices.kvasy.jalmevik.de/")]
    public class ImportBuchung
    {
        
        private System.Nullable<decimal> steuerbetragField;
        
        private string aufwandsartArtField;
        
        private string buchungstext1Field;
        
        private System.Nullable<decimal> betragNettoBruttobuchungField;
        
        private System.Nullable<decimal> zaehlerBruttobuchungField;
        
        private string aufwandsartBezField;
        
        private string periodeUstAnmeldungField;
        
        private string mengeEinhField;
        
        private string rechnungsdatumField;
        
        private string buchungstext2Field;
        
        private string kostentraegerField;
        
        private string faelligkeitField;
        
        private string kundenNrKreditorField;
        
        private string mitarbeiterNrField;
        
        private string betriebNrField;
        
        private System.Nullable<decimal> skontobetragField;
        
        private string geschaeftsbereichField;
        
        private string fibuKontoNrField;
        
        private string steuerkennzeichenField;
        
        private string belegNrField;
        
        private string auftragNrField;
        
        private string eingangsrechnungsartNrField;
        
        private System.Nullable<decimal> betragNettoNettobuchungField;
        
        private System.Nullable<decimal> betragBruttoEingangsrechngField;
        
        private string bemerkungField;
        
        private System.Nullable<decimal> skontofaehigerBetragField;
        
        private string rechnungNrField;
        
        private string waehrungKzField;
        
        private System.Nullable<decimal> mengeField;
        
        private string kostenstelleField;
        
        private string valutadatumField;
        
        private System.Nullable<decimal> skontosatzField;
        
        private System.Nullable<decimal> betragBruttoBuchungField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> steuerbetrag
        {
            get
            {
                return this.steuerbetragField;
            }
            set
            {
                this.steuerbetragField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string aufwandsartArt
        {
            get
            {
                return this.aufwandsartArtField;
            }
            set
            {
                this.aufwandsartArtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string buchungstext1
        {
            get
            {
                return this.buchungstext1Field;
            }
            set
            {
                this.buchungstext1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> betragNettoBruttobuchung
        {
            get
            {
                return this.betragNettoBruttobuchungField;
            }
            set
            {
                this.betragNettoBruttobuchungField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> zaehlerBruttobuchung
        {
            get
            {
                return this.zaehlerBruttobuchungField;
            }
            set
            {
                this.zaehlerBruttobuchungField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string aufwandsartBez
        {
            get
            {
                return this.aufwandsartBezField;
            }
            set
            {
                this.aufwandsartBezField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string periodeUstAnmeldung
        {
            get
            {
                return this.periodeUstAnmeldungField;
            }
            set
            {
                this.periodeUstAnmeldungField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string mengeEinh
        {
            get
            {
                return this.mengeEinhField;
            }
            set
            {
                this.mengeEinhField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rechnungsdatum
        {
            get
            {
                return this.rechnungsdatumField;
            }
            set
            {
                this.rechnungsdatumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string buchungstext2
        {
            get
            {
                return this.buchungstext2Field;
            }
            set
            {
                this.buchungstext2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string kostentraeger
        {
            get
            {
                return this.kostentraegerField;
            }
            set
            {
                this.kostentraegerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string faelligkeit
        {
            get
            {
                return this.faelligkeitField;
            }
            set
            {
                this.faelligkeitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string kundenNrKreditor
        {
            get
            {
                return this.kundenNrKreditorField;
            }
            set
            {
                this.kundenNrKreditorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string mitarbeiterNr
        {
            get
            {
                return this.mitarbeiterNrField;
            }
            set
            {
                this.mitarbeiterNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string betriebNr
        {
            get
            {
                return this.betriebNrField;
            }
            set
            {
                this.betriebNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> skontobetrag
        {
            get
            {
                return this.skontobetragField;
            }
            set
            {
                this.skontobetragField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string geschaeftsbereich
        {
            get
            {
                return this.geschaeftsbereichField;
            }
            set
            {
                this.geschaeftsbereichField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fibuKontoNr
        {
            get
            {
                return this.fibuKontoNrField;
            }
            set
            {
                this.fibuKontoNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string steuerkennzeichen
        {
            get
            {
                return this.steuerkennzeichenField;
            }
            set
            {
                this.steuerkennzeichenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string belegNr
        {
            get
            {
                return this.belegNrField;
            }
            set
            {
                this.belegNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string auftragNr
        {
            get
            {
                return this.auftragNrField;
            }
            set
            {
                this.auftragNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string eingangsrechnungsartNr
        {
            get
            {
                return this.eingangsrechnungsartNrField;
            }
            set
            {
                this.eingangsrechnungsartNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> betragNettoNettobuchung
        {
            get
            {
                return this.betragNettoNettobuchungField;
            }
            set
            {
                this.betragNettoNettobuchungField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> betragBruttoEingangsrechng
        {
            get
            {
                return this.betragBruttoEingangsrechngField;
            }
            set
            {
                this.betragBruttoEingangsrechngField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string bemerkung
        {
            get
            {
                return this.bemerkungField;
            }
            set
            {
                this.bemerkungField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> skontofaehigerBetrag
        {
            get
            {
                return this.skontofaehigerBetragField;
            }
            set
            {
                this.skontofaehigerBetragField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string rechnungNr
        {
            get
            {
                return this.rechnungNrField;
            }
            set
            {
                this.rechnungNrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string waehrungKz
        {
            get
            {
                return this.waehrungKzField;
            }
            set
            {
                this.waehrungKzField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> menge
        {
            get
            {
                return this.mengeField;
            }
            set
            {
                this.mengeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string kostenstelle
        {
            get
            {
                return this.kostenstelleField;
            }
            set
            {
                this.kostenstelleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string valutadatum
        {
            get
            {
                return this.valutadatumField;
            }
            set
            {
                this.valutadatumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> skontosatz
        {
            get
            {
                return this.skontosatzField;
            }
            set
            {
                this.skontosatzField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> betragBruttoBuchung
        {
            get
            {
                return this.betragBruttoBuchungField;
            }
            set
            {
                this.betragBruttoBuchungField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://providing.webservices.kvasy.jalmevik.de/")]
    public class ZahlungSperrGrund
    {
        
        private string sperrgrundBezField;
        
        private System.Nullable<int> sperrgrundIdField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string sperrgrundBez
        {
            get
            {
                return this.sperrgrundBezField;
            }
            set
            {
                this.sperrgrundBezField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> sperrgrundId
        {
            get
            {
                return this.sperrgrundIdField;
            }
            set
            {
                this.sperrgrundIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://providing.webservices.kvasy.jalmevik.de/")]
    public class ZahlSperrGruendeResult
    {
        
        private ZahlungSperrGrund[] zahlungSperrGruendeTabField;

        private DefaultResult resultRecField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("zahlungSperrGruendeTab", IsNullable=true)]
        public ZahlungSperrGrund[] zahlungSperrGruendeTab
        {
            get
            {
                return this.zahlungSperrGruendeTabField;
            }
            set
            {
                this.zahlungSperrGruendeTabField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DefaultResult resultRec
        {
            get
            {
                return this.resultRecField;
            }
            set
            {
                this.resultRecField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://providing.webservices.kvasy.jalmevik.de/")]
    public class EingangRechngenResult
    {
        
        private Rechnungsimport[] rechnungImpTabField;
        
        private DefaultResult resultRecField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("rechnungImpTab", IsNullable=true)]
        public Rechnungsimport[] rechnungImpTab
        {
            get
            {
                return this.rechnungImpTabField;
            }
            set
            {
                this.rechnungImpTabField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DefaultResult resultRec
        {
            get
            {
                return this.resultRecField;
            }
            set
            {
                this.resultRecField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void getEingangRechnungenCompletedEventHandler(object sender, getEingangRechnungenCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class getEingangRechnungenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal getEingangRechnungenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public EingangRechngenResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((EingangRechngenResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void getPackageRevisionCompletedEventHandler(object sender, getPackageRevisionCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class getPackageRevisionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal getPackageRevisionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void getZahlSperrGruendeCompletedEventHandler(object sender, getZahlSperrGruendeCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class getZahlSperrGruendeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal getZahlSperrGruendeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public ZahlSperrGruendeResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((ZahlSperrGruendeResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void setArchivReferenzCompletedEventHandler(object sender, setArchivReferenzCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class setArchivReferenzCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal setArchivReferenzCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public DefaultResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((DefaultResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void setBuchungenEingangRechngCompletedEventHandler(object sender, setBuchungenEingangRechngCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class setBuchungenEingangRechngCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal setBuchungenEingangRechngCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public DefaultResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((DefaultResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void setEingangRechnungCompletedEventHandler(object sender, setEingangRechnungCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class setEingangRechnungCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal setEingangRechnungCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public EingangRechngResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((EingangRechngResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void setRechnungGesperrtCompletedEventHandler(object sender, setRechnungGesperrtCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class setRechnungGesperrtCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal setRechnungGesperrtCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public DefaultResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((DefaultResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void setStatusCompletedEventHandler(object sender, setStatusCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class setStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal setStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public DefaultResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((DefaultResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void setZahlungGesperrtCompletedEventHandler(object sender, setZahlungGesperrtCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class setZahlungGesperrtCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal setZahlungGesperrtCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public DefaultResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((DefaultResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void updateEingangRechungCompletedEventHandler(object sender, updateEingangRechungCompletedEventArgs e);
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class updateEingangRechungCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal updateEingangRechungCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }
        
        /// <remarks/>
        public EingangRechngResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((EingangRechngResult)(this.results[0]));
            }
        }
    }
}
