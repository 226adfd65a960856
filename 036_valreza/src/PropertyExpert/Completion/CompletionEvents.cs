/*
 * Handles capture events for documents in the completion step. When a document loads, it reads the
 * document id field, fetches that document's details from the archive service and pre-fills the
 * insurer and claim-number fields. When the user leaves either field, an empty value is rejected;
 * a value that differs from the archive's stored one triggers a yes/no question before the archive
 * is updated. Key presses run a duplicate check for profiles that carry a particular custom
 * setting. `_belegId` is set on load, and `_archiveId` and `_userName` are set on each field
 * leave; `WriteLog` reads all three.
 */
using System;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Log;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.PropertyExpert.PropertyExpert.Services;
using valreza.PropertyExpert.PropertyExpert.Domain;
using valreza.ValnoVia;

namespace valreza.PropertyExpert.Completion
{
    [Programmability("Erfassungsschnittstelle PropertyExpert")]
    public class CompletionEvents : CompletionEventBase
    {
        private ILogService _logService = Kernel.Instance.Get<ILogService>();
        private string _belegId = null;
        private string _archiveId;
        private string _userName;


        public override void OnDocumentLoading(object sender, PreDocumentLoadingEventArgs e)
        {
            // `Bind` runs at the start of both load handlers, before any service is resolved from
            // `Kernel.Instance` further down.
            KernelManager.Bind();
           
          
            base.OnDocumentLoading(sender, e);
        }

        public override void OnDocumentLoaded(object sender, PostDocumentLoadingEventArgs e)
        {
            KernelManager.Bind();
            // Pre-filling happens only when the document has an id field; otherwise nothing is set
            // and `_belegId` stays null.
            if (e.DocumentContainer.FieldCollection.ContainsKey(Constants.BelegId_Fieldname))
            {
                string belegid = e.DocumentContainer.FieldCollection[Constants.BelegId_Fieldname].Text;

                IArchiveService service = Kernel.Instance.Get<IArchiveService>();

                // The id text must parse as an integer, so "1234" queries document 1234, while an
                // empty or non-numeric text makes `Int32.Parse` throw.
                DocumentInformation info = service.GetDocumentInformation(Int32.Parse(belegid));

                // Both archive values are written with validity state Safe and source Learning.
                this.SetFieldValue(Constants.Versicherer_Fieldname, info.Insurer, new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Safe, valreza.CaptureThis.Common.Recognition.ValiditySource.Learning, 0, null));
                this.SetFieldValue(Constants.Schadennummer_Fieldname, info.DamageNumber, new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Safe, valreza.CaptureThis.Common.Recognition.ValiditySource.Learning, 0, null));
                _belegId = belegid;
            }

            
        }

        public override void OnFieldLeaving(object sender, FieldLeavingEventArgs e)
        {          
            // Archive id and user are captured on every field leave, before the per-field handlers
            // run.
            _archiveId = GetArchiveId();
            _userName = e.Username;


            if (e.Field.Name == Constants.Schadennummer_Fieldname)
            {
                DamageNumberOnLeaving(e);
                
            }
            else if (e.Field.Name == Constants.Versicherer_Fieldname)
            {
                InsurerOnLeaving(e);              
            }
            else if (e.Field.Name == Constants.InvoiceNumberFieldName)
            {

            }     
            // The base handler runs after the per-field handler, whether or not that handler set
            // `CanCommit` to false.
            base.OnFieldLeaving(sender, e);
        }

        /// <summary>
        /// Blocks the commit when the value is empty. Otherwise it compares the value with the
        /// claim number stored in the archive and acts only when they differ. For example, if the
        /// stored number is S-100 and the user types S-200, the service is asked whether S-200
        /// exists. That answer only chooses which question to show, since both "yes" answers make
        /// the same link call.
        /// </summary>
        private void DamageNumberOnLeaving(FieldLeavingEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Value))
            {
                e.CanCommit = false;
                e.Message = "Schadennummer darf nicht leer sein!";  
            }
            else
            {
                // The comparison is against a fresh archive read, not against the value written
                // during load.
                DocumentInformation info = GetDocumentInfos();
                if (info.DamageNumber != e.Value) 
                {                
                    IArchiveService service = Kernel.Instance.Get<IArchiveService>();
                    bool exists = service.DamageNumberExists(e.Value);

                    if (exists)
                    {                    
                        if (MessageBoxAdapter.Show("Die Schadennummer existiert bereits. Möchten Sie dieses Dokument auf diesen Schaden verlinken?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                        {
                            // `info.BelegId` comes from `GetDocumentInfos`, which copies it from
                            // the id field.
                            service.LinkDocumentIdToDamageNumber(info.BelegId, e.Value);
                        }
                    }
                    else
                    {
                        if (MessageBoxAdapter.Show("Die Schadennummer existiert nicht. Möchten Sie den Schaden anlegen und das Dokument auf diesen Schaden verlinken?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                        {
                            service.LinkDocumentIdToDamageNumber(info.BelegId, e.Value);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Uses the same empty check and difference test as the claim number, but confirms with a
        /// single question and updates the insurer by `info.DocumentId`.
        /// </summary>
        private void InsurerOnLeaving(FieldLeavingEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Value))
            {
                e.CanCommit = false;
                e.Message = "Versicherer darf nicht leer sein!";  
            }
            else
            {
                DocumentInformation info = GetDocumentInfos();
                if (info.Insurer != e.Value)
                {
                    IArchiveService service = Kernel.Instance.Get<IArchiveService>();
                    if (MessageBoxAdapter.Show("Möchten Sie die Versicherung für dieses Dokument Tatsächlich ändern?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        service.SetInsurer(info.DocumentId, e.Value);
                    }
                }
            }      
        }

        /// <summary>
        /// Reads the id field of the open document. An empty id yields a new, unfilled
        /// `DocumentInformation` without calling the archive. Otherwise the archive is queried and
        /// the parsed id is stored in `BelegId` for the later link call.
        /// </summary>
        private DocumentInformation GetDocumentInfos()
        {
            object belegid = this.GetFieldValueUnsafe(Constants.BelegId_Fieldname);
            if (string.IsNullOrEmpty(belegid.ToString())) return new DocumentInformation();
            IArchiveService service = Kernel.Instance.Get<IArchiveService>();
            DocumentInformation result = service.GetDocumentInformation(Int32.Parse(belegid.ToString()));
            result.BelegId = Int32.Parse(belegid.ToString());
            return result;

        }

        /// <summary>
        /// Writes only when a document id was captured on load. `logtype` defaults to "Info", and
        /// archive id and user come from the most recent field leave.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_belegId))
            {
                _logService.Insert(_archiveId, message, _belegId, logtype, _userName, "Nacherfassung");
            }
            
        }


        /// <summary>
        /// On each key press the profile is reloaded by id, and only profiles whose custom settings
        /// contain the given key run the duplicate check.
        /// </summary>
        public override void OnKeyPress(object sender, OnKeyPressEventArgs e)
        {
            var service = Kernel.Instance.Get<valreza.Learning.Core.IServices.IProfileService>();
            var profile = service.GetById(e.Profile.Id);

            if (profile.CustomSettings.ContainsKey("NornetixWebsite"))
            {
                DuplicateChecker duplicateChecker = new DuplicateChecker();
                // The checker is bound to this completion instance with no recognition context, so
                // its field reads come from the current document.
                duplicateChecker.Intialize(this, null);
                DuplicateRecordAction action;
                // The barcode field and the header's document id are passed as the checker's
                // barcode and archive id.
                var x = duplicateChecker.GetDuplicate(true, GetFieldValueUnsafe("Barcode").ToString(), this.DocumentContainer.Header.DocumentId.ToString(), e.Username, out action);
                if (x.Count > 0)
                {
                }
            }
          

        }
    }
}
