/*
 * Builds one invoice record from a recognised document and saves it through the record service
 * instead of the normal export, since Process sets skipNormalExport to true. Process first loads
 * the profile's relevant fields into _fields, which GetField needs for its fallback lookup. It
 * then resolves the cached Field members, reads their values with GetFieldValue, fills a
 * RechnungItem, builds its search text and calls InsertOrUpdate. The cached Field members are
 * instance state: once a member is non-null, later calls on the same instance keep it, even for
 * another profile.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Bookkeepers;
using Bookkeepers.Export;
using Bookkeepers.Services;

namespace Bookkeepers.Export
{
    [Programmability("Daten für Mandantenportal schreiben", 999999)]
    public class ExportToPortal : IPreExportFileProcessing
    {
        #region Felder definieren
        private Field _dateField;
        private Field _serviceDate;
        private Field _numberField;
        private Field _vatIdField;
        private Field _shField;
        private Field _documentInputField;
        private List<Field> _fields;
        private Field waehrungField;

        /// <summary>
        /// Returns the cached field when it is non-null. Otherwise, with a table, it first matches
        /// the display name (only if fieldName is non-empty), then the internal name across all
        /// table types. Last, it returns the first profile field with a matching internal name, or
        /// null if none matches.
        /// </summary>
        private Field GetField(Field field, String internalName, LineItemTable table = null, string fieldName = null)
        {
            if (field != null)
                return field;

            if (table != null)
            {
                foreach (var t in table.Types)
                {
                    foreach (var f in t.Fields)
                    {
                        if (!string.IsNullOrEmpty(fieldName))
                        {
                            if (f.Value.Name == fieldName)
                                return f.Value;
                        }
                    }
                }

                foreach (var t in table.Types)
                {
                    foreach (var f in t.Fields)
                    {
                        if (f.Value.InternalName == internalName)
                            return f.Value;
                    }
                }
            }

            // _fields must already be set; a null list makes FirstOrDefault throw.
            return _fields.FirstOrDefault(c => c.InternalName == internalName);

        }

        private Field _waehrungField;
        private Field _ktoField;
        private Field _supplierField;
        private Field _debitorField;
        private Field _umsatzField;
        private Field _buTextField;
        private Field _vatField;
        private Field _clientField;

        /// <summary>
        /// Prefers the typed InternalValue over Text, so an entry holding 12.50m returns a boxed
        /// decimal, not its text. It returns an empty string when the field is null, is absent from
        /// the collection, or has neither value.
        /// </summary>
        public object GetFieldValue(Dictionary<string, DocumentField> coll, Field field)
        {
            if (field == null)
                return string.Empty;

            if (coll != null && coll.ContainsKey(field.Name))
            {
                var xField = coll[field.Name];
                if (xField != null && xField.InternalValue != null)
                    return xField.InternalValue;
                if (xField != null && xField.Text != null)
                    return xField.Text;
            }

            return string.Empty;
        }
        #endregion


        /// <summary>
        /// Reads every property it names, so it must run after the record is filled. KredDebId,
        /// ReferenzNr and RechnungsNr must be non-null, because ToString is called on them
        /// directly. A null Betrag or Rechnungsdatum gives an empty string.
        /// </summary>
        private void GetFullTextString(Domain.RechnungItem rt)
        {
            string fullTextResult = "";
            fullTextResult += "Name: " + rt.KredDebName + ", " +
                "KreditorDebitor: " + rt.KredDebId.ToString() + ", " +
                "Betrag: " + rt.Betrag.ToString() + ", " +
                "Bezahlt: Nein" + ", " +
                "Datum: " + rt.Rechnungsdatum.ToString() + ", " +
                "Rechnungsdatum: " + rt.Rechnungsdatum.ToString() + ", " +
                "Referenznummer: " + rt.ReferenzNr.ToString() + ", " +
                "Refnr: " + rt.ReferenzNr.ToString() + ", " +
                "Rechnungsnummer: " + rt.RechnungsNr.ToString() + ", " +
                "Rechnungsnr: " + rt.RechnungsNr.ToString();
            rt.FullTextSearch = fullTextResult;
        }

        /// <summary>
        /// skipNormalExport is set before any work, so it is already true if a later step throws.
        /// documentContainer must be a DocumentContainer or the cast throws.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            skipNormalExport = true;
            DocumentContainer doc = (DocumentContainer)documentContainer;

            // Rebinding on each call replaces any earlier binding, so the Get below resolves these
            // concrete classes.
            Kernel.Instance.Rebind<Repositories.IRechnungRecordRepository>().To<Repositories.RechnungRecordRepository>();
            Kernel.Instance.Rebind<Services.IRechnungRecordService>().To<Services.RechnungRecordService>();
            var _rebService = Kernel.Instance.Get<IRechnungRecordService>();

            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            IClientService clientService = Kernel.Instance.Get<IClientService>();
            // Must come before the GetField calls, since their fallback searches this list.
            _fields = profileService.GetRelevantFieldsForProfile(profile);

            _dateField = GetField(_dateField, "InvoiceDate");
            _serviceDate = GetField(_serviceDate, "ServiceDate");
            _numberField = GetField(_numberField, "InvoiceNumber");
            _shField = GetField(_shField, "DebitAndCreditSign");
            _documentInputField = GetField(_documentInputField, "DocumentInputType");
            _ktoField = GetField(_ktoField, "PostingAccount");
            _waehrungField = GetField(_waehrungField, "CurrencyUnit");
            _umsatzField = GetField(_umsatzField, "Gross");
            _buTextField = GetField(_buTextField, "Description", null, "Description");

            // These three are fetched again on every call rather than cached through GetField.
            _supplierField = clientService.GetSupplierNumberField(profile.Id);
            _debitorField = clientService.GetDebitorNumberField(profile.Id);
            _clientField = clientService.GetClientNumberField(profile.Id);
            _vatField = GetField(_vatField, "TaxRateKey");

            // Incoming is used when the profile has no input-type field. If it has one, the
            // document must contain it. Its Text must be a DocumentInputType name, or Enum.Parse
            // throws.
            DocumentInputType inputType = DocumentInputType.Incoming;
            if (_documentInputField != null)
            {
                if (!doc.FieldCollection.ContainsKey(_documentInputField.Name))
                {
                    throw new Exception("Dokumentinput Feld muss definiert sein");
                }

                inputType = (DocumentInputType)Enum.Parse(typeof(DocumentInputType), doc.FieldCollection[_documentInputField.Name].Text);
            }

            // as string yields null when GetFieldValue returns a non-string InternalValue.
            string supplierNumber = this.GetFieldValue(doc.FieldCollection, _supplierField) as string;
            string debitorNumber = this.GetFieldValue(doc.FieldCollection, _debitorField) as string;
            string clientNumber = this.GetFieldValue(doc.FieldCollection, _clientField) as string;
            var invoiceDate = this.GetFieldValue(doc.FieldCollection, _dateField);
            var gross = this.GetFieldValue(doc.FieldCollection, _umsatzField);
            var invoiceNumber = this.GetFieldValue(doc.FieldCollection, _numberField) as string;

            // These casts unbox, so a non-empty gross or date value must be a boxed decimal or
            // DateTime; anything else throws InvalidCastException. Incoming uses the supplier
            // number, every other type the debitor number. Currency is always EUR.
            var rt = new Domain.RechnungItem()
            {
                Betrag = gross != null && !string.Empty.Equals(gross) ? (decimal)gross : (decimal?)null,
                Rechnungsdatum = invoiceDate != null && !string.Empty.Equals(invoiceDate) ? (DateTime?)invoiceDate : (DateTime?)null,
                IsAusgang = inputType == DocumentInputType.Outgoing,
                IsEingang = inputType == DocumentInputType.Incoming,
                KredDebId = inputType == DocumentInputType.Incoming ? supplierNumber : debitorNumber,
                RechnungsNr = invoiceNumber,
                ReferenzNr = doc.Header.DocumentId.ToString(),
                ClientId = doc.Header.ClientId,
                Währung = "EUR",
                IsAnlage = false,
                NachErf = true,
                IsVollständig = true,
            };

            // Read by the fixed key BillCompany, not through a profile field. It stays empty when
            // the key is absent or its entry is null.
            string kreditorName = "";
            if (doc.FieldCollection.ContainsKey("BillCompany"))
            {
                var tRechnungsteller = doc.FieldCollection["BillCompany"];
                if (tRechnungsteller != null)
                {
                    kreditorName = tRechnungsteller.Text;
                }
            }
            rt.KredDebName = kreditorName;

            // Local time of this export, not a document value.
            rt.Buchungsdatum = DateTime.Now;
            GetFullTextString(rt);
            // The service decides between insert and update; this class only supplies the filled
            // record.
            _rebService.InsertOrUpdate(rt);
        }
    }
}
