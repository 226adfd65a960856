namespace valreza.Sepa.SepaDocument {
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18058")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.001.002.03")]
    public class AmountTypeSepa {
        
        private ActiveOrHistoricCurrencyAndAmountSepa instdAmtField;
        
        private static XmlSerializer sSerializer;
        
        public AmountTypeSepa() {
            this.instdAmtField = new ActiveOrHistoricCurrencyAndAmountSepa();
        }
        
        public ActiveOrHistoricCurrencyAndAmountSepa InstdAmt {
            get {
                return this.instdAmtField;
            }
            set {
                this.instdAmtField = value;
            }
        }
        
        private static XmlSerializer Serializer {
            get {
                if ((sSerializer == null)) {
                    sSerializer = new XmlSerializer(typeof(AmountTypeSepa));
                }
                return sSerializer;
            }
        }
        
        public virtual string Serialize() {
            using (MemoryStream memoryStream = new MemoryStream()) {
                Serializer.Serialize(memoryStream, this);
                memoryStream.Seek(0, SeekOrigin.Begin);
                using (StreamReader streamReader = new StreamReader(memoryStream)) {
                    return streamReader.ReadToEnd();
                }
            }
        }
        
        public static bool Deserialize(string xml, ref AmountTypeSepa obj, ref Exception exception) {
            exception = null;
            obj = null;
            try {
                obj = Deserialize(xml);
                return true;
            }
            catch (Exception ex) {
                exception = ex;
                return false;
            }
        }
        
        public static bool Deserialize(string xml, ref AmountTypeSepa obj) {
            Exception exception = null;
            return Deserialize(xml, ref obj, ref exception);
        }
        
        public static AmountTypeSepa Deserialize(string xml) {
            using (StringReader stringReader = new StringReader(xml)) {
                return ((AmountTypeSepa)(Serializer.Deserialize(XmlReader.Create(stringReader))));
            }
        }
        
        public static AmountTypeSepa Deserialize(Stream s) {
            return ((AmountTypeSepa)(Serializer.Deserialize(s)));
        }
        
        public virtual bool SaveToFile(string fileName, ref Exception exception) {
            exception = null;
            try {
                this.SaveToFile(fileName);
                return true;
            }
            catch (Exception ex) {
                exception = ex;
                return false;
            }
        }
        
        public virtual void SaveToFile(string fileName) {
            string xmlString = this.Serialize();
            FileInfo xmlFile = new FileInfo(fileName);
            using (StreamWriter streamWriter = xmlFile.CreateText()) {
                streamWriter.WriteLine(xmlString);
                streamWriter.Close();
            }
        }
        
        public static bool LoadFromFile(string fileName, ref AmountTypeSepa obj, ref Exception exception) {
            exception = null;
            obj = null;
            try {
                obj = LoadFromFile(fileName);
                return true;
            }
            catch (Exception ex) {
                exception = ex;
                return false;
            }
        }
        
        public static bool LoadFromFile(string fileName, ref AmountTypeSepa obj) {
            Exception exception = null;
            return LoadFromFile(fileName, ref obj, ref exception);
        }
        
        public static AmountTypeSepa LoadFromFile(string fileName) {
            using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                using (StreamReader streamReader = new StreamReader(file)) {
                    string xmlString = streamReader.ReadToEnd();
                    streamReader.Close();
                    file.Close();
                    return Deserialize(xmlString);
                }
            }
        }
    }
}
