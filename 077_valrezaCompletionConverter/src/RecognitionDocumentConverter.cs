/*
 * Converts whole documents between RecognitionDocument and DocumentContainer, covering the profile
 * assignment, line item tables and the field collection. Fields are mapped one at a time through
 * DocumentFieldConverter. The profile and field services are fetched from the shared Ninject
 * kernel at call time. Toward the container, tables are rebuilt, fields are merged by result key,
 * and missing internal names are looked up afterwards. Toward the recognition document, the
 * profile id is resolved first, tables are rebuilt, and the Dokumenttyp field is handled apart
 * from the other fields.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using Ninject;

namespace valreza.Completion.Converter
{
    public class RecognitionDocumentConverter
    {
        static readonly ILog _log = LogManager.GetLogger(typeof (RecognitionDocumentConverter));

        /// <summary>
        /// With no target, the overload below creates a new container and resolves source.ProfileId
        /// to a profile name.
        /// </summary>
        public DocumentContainer Convert(RecognitionDocument source)
        {
            return Convert(null, source);
        }
        public RecognitionDocument Convert(DocumentContainer source)
        {
            if (source == null) throw new ArgumentNullException("source");
            return Convert(null, source);
        }




        /// <summary>
        /// An existing target keeps its header profile data. A new one gets the profile id and name
        /// from the lookup, which must return a profile. Tables are converted before fields.
        /// </summary>
        public DocumentContainer Convert(DocumentContainer target, RecognitionDocument source)
        {
            if (target == null)
            {
                target = new DocumentContainer();
                target.Header.AssignedProfileId = source.ProfileId;
                var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetById(source.ProfileId);
                target.Header.AssignedProfileName = profile.Name;    
            }
            target.BookingTableToUse = source.BookingTableToUse;
            target.Header.ClientId = source.ClientId;
            ConvertTables(target, source);
            ConvertFields(target, source);

            return target;
        }

        private static void ConvertTables(DocumentContainer target, RecognitionDocument source)
        {
            // The dictionary is replaced before the null check, so earlier line item data on the
            // target is discarded even when the source has no tables.
            target.LineItemData = new Dictionary<int, LineItemDataTable>();
            if (source.DataTables == null)
            {
                _log.Warn("No DataTables in RecognitionDocument");
                return;
            }
            foreach (var recognitionLineItemDataTable in source.DataTables)
            {
                target.AddResult(recognitionLineItemDataTable);
            }
        }

        private static void ConvertFields(DocumentContainer targetContainer, RecognitionDocument source)
        {
            if (source.Results == null)
            {
                _log.Warn("No Results in RecognitionDocument");
                return;
            }

            
            
            var converter = new DocumentFieldConverter();
            
            foreach (var result in source.Results)
            {
                
                // Each converted field replaces any field under the same key. Names already in the
                // container win over the recognition names.
                var documentField = converter.Convert(result.Value);

                if (targetContainer.FieldCollection.ContainsKey(result.Key))
                {
                    var oldField = targetContainer.FieldCollection[result.Key];

                    documentField.InternalNameOfField = oldField.InternalNameOfField;
                    documentField.FieldName = oldField.FieldName;
                }

                targetContainer.FieldCollection[result.Key] = documentField;
            }

            // Runs after the merge, so it also covers fields that were already in the container.
            SetInternalNameOfFields(targetContainer);

        }

        private static void SetInternalNameOfFields(DocumentContainer targetContainer)
        {
            var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            foreach (var documentField in targetContainer.FieldCollection.Values)
            {
                // Only blank internal names are filled: first by FieldId when positive, then by
                // FieldName if the id found nothing. A field found by neither lookup stays blank.
                if (string.IsNullOrWhiteSpace(documentField.InternalNameOfField))
                {
                    Field field = null;
                    
                    // Field by ID
                    if (documentField.FieldId > 0)
                    {
                        field = fieldService.GetField(documentField.FieldId);                        
                    }

                    // Field by name
                    if (field == null && !string.IsNullOrWhiteSpace(documentField.FieldName))
                    {
                        field = fieldService.GetField(documentField.FieldName);
                    }

                    if (field != null) documentField.InternalNameOfField = field.InternalName;                    
                }        
            }
        }

        /// <summary>
        /// The profile id is settled first, and the source container is stored on the target by
        /// reference. Doctype results are cleared before fields are added, so stale doctype entries
        /// are gone before the new Dokumenttyp entry is written.
        /// </summary>
        public RecognitionDocument Convert(RecognitionDocument target, DocumentContainer source)
        {
            if (source == null) throw new ArgumentNullException("source");
            
            if (target == null) target = new RecognitionDocument();

            CheckOrUpdateProfileId(target, source);
            
            target.DocumentContainer = source;
            target.BookingTableToUse = source.BookingTableToUse;
            if (source.Header != null)
            {
                target.ClientId = source.Header.ClientId;
                target.ArchiveId = source.Header.DocumentId.ToString() ?? "";
                target.OriginalFileName = source.GetFirstDocumentFile().FileName;
            }

            ConvertTable(target, source);

            if (source.FieldCollection.Values.Any(x=>x.FieldName == "Dokumenttyp"))
            {
                ClearDoctypeFields(target);
            }

            ConvertFields(target, source);
            
            return target;
        }

        private static void CheckOrUpdateProfileId(RecognitionDocument target, DocumentContainer source)
        {
            // Only a target without a positive ProfileId is resolved, using the header's id when
            // positive and otherwise the profile name. The resolved id is also written back into
            // the source header, so both sides agree.
            if (target.ProfileId <= 0)
            {
                var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();

                Learning.Domain.Entities.Profiles.Profile profile = null;

                if (source.Header.AssignedProfileId > 0)
                {
                    profile = profileService.GetById(source.Header.AssignedProfileId);

                }
                else
                {
                    profile = profileService.GetByName(source.Header.AssignedProfileName);
                }
                
                source.Header.AssignedProfileId = profile.Id;
                target.ProfileId = source.Header.AssignedProfileId;
            }
        }

        private void ClearDoctypeFields(RecognitionDocument targetDocument)
        {
            try
            {
                // Other doctype results are collected first and removed after the loop, since
                // removing from a dictionary while enumerating it would throw.
                targetDocument.Results.Remove("Dokumenttyp");

                var removeKeyList = new List<string>();
                foreach (var result in targetDocument.Results)
                {
                    if (result.Value.IsDoctypeResult)
                    {
                        // Data is cleared on each result before it leaves the dictionary.
                        result.Value.ClearData(false);
                        removeKeyList.Add(result.Key);
                    }
                }
                foreach (var key in removeKeyList)
                {
                    targetDocument.Results.Remove(key);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; conversion goes on with whatever results remain.
                _log.Error(ex);
            }
        }

        private static void ConvertFields(RecognitionDocument targetDocument, DocumentContainer source)
        {
            var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            var converter = new DocumentFieldConverter();
            
            foreach (var docField in source.FieldCollection.Values)
            {
                try
                {
                    // Dokumenttyp is converted without a Field lookup and stored under that fixed
                    // key. It then gets the FieldId of the doctype field matching its DoctypeId.
                    // Other doctype fields are skipped below.
                    if (docField.FieldName == "Dokumenttyp")
                    {
                        var uncompleteDoctypeField = converter.ConvertToRecognitionResult(docField);
                        targetDocument.Results["Dokumenttyp"] = uncompleteDoctypeField;

                        uncompleteDoctypeField.DoctypeId = docField.DoctypeId;

                        var doctypeField = fieldService.GetDoctypeField(uncompleteDoctypeField.DoctypeId);
                        uncompleteDoctypeField.FieldId = doctypeField.Id;
                        continue;
                    }

                    if (docField.IsDoctype) continue;

                    // The name is tried first and the id only as a fallback. A found Field gives
                    // the result its identity and value type; otherwise the result is added under
                    // its own FieldName.
                    var field = fieldService.TryGetField(docField.FieldName);

                    if (field == null && docField.FieldId > 0)
                    {                        
                        field = fieldService.TryGetField(docField.FieldId);
                    }
                    
                    if (field != null)
                    {
                        var recognitionResult = converter.ConvertToRecognitionResult(field, docField);
                        targetDocument.AddFinalResult(field, recognitionResult);
                    }
                    else
                    {
                        var recognitionResult = converter.ConvertToRecognitionResult(docField);
                        targetDocument.AddFinalResult(recognitionResult.FieldName, recognitionResult);                        
                    }

                }
                catch (Exception ex)
                {                   
                    // Errors are logged per field, so one failing field does not stop the rest.
                    _log.Error(ex);
                }
            }
        }

        private static void ConvertTable(RecognitionDocument target, DocumentContainer source)
        {
            // The list starts empty, so the removal below only hits tables added earlier in this
            // loop. With two source tables of Id 3, only the one enumerated later remains.
            target.DataTables = new List<LineItemDataTable>();

            //Here an id check will be fine, because the table ids must be the same for data rows.
            foreach (var tableModel in source.LineItemData.Values)
            {
                var isTableAlreadyExists = 
                    target.DataTables
                        .Where(x=>x.Id == tableModel.Id)
                        .ToList();

                foreach (var existing in isTableAlreadyExists)
                {
                    target.DataTables.Remove(existing);
                }

                target.DataTables.Add(tableModel);
            }
        }
    }
}
