#region

using System.Collections.Generic;
using System.Linq;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.CompletionV2.Services;


#endregion

namespace valreza.Completion.Controls {
    /// <summary>
    /// This class manages the collection of missing controls of a document.
    /// </summary>
    public class MissingControlCollector {
        #region Methods
        #region Public Methods

        /// <summary>The method checks if all fields that are marked as valid for the current document type are present in the list of controls. If there are fields still missing, these fields are added to the returned list.</summary>
        /// <param name="doctype">current doc type</param>
        /// <param name="existingControls">existing controls</param>
        /// <returns>list of controls that are missing</returns>
        public List<Field> GetMissingFields(Doctype doctype, IEnumerable<ICompletionControl> existingControls) {
            List<Field> result = new List<Field>();

            // existing
            var existingIds = (from c in existingControls.OfType<IFieldCompletionControl>()
                               select c.LinkedField != null ? c.LinkedField.Id : -1).ToList();

            ICompletionService fService = CompletionSession.Instance.CompletionService;
            // A field is reported only when no control shows it, completion is allowed to show it
            // and it is not an address field.
            foreach (var fieldId in doctype.ActiveFieldIds) {
                // field is already existing
                if(existingIds.Any(c => c == fieldId)) {
                    continue;
                }

                // field must not be shown 
                if(!fService.ShowFieldInCompletion(fieldId)) {
                    continue;
                }

                // yes, missing, so add it to the list
                var field = fService.GetFieldById(fieldId);

                // do not add address fields
                if(field.IsAddressType()) {
                    continue;
                }

                // add to others
                result.Add(field);
            }

            return result;
        }

        /// <summary>This method checks if all tables that are marked as valid for the current document type are present in the list of controls. If there are tables still missing, these tables are added to the returned list.</summary>
        /// <param name="doctype">current doc type</param>
        /// <param name="existingControls">existing controls</param>
        /// <returns>list of tables that are missing</returns>
        public List<LineItemTable> GetMissingTables(Doctype doctype, IEnumerable<ICompletionControl> existingControls) {
            // Despite its name, this list gathers the tables that already have controls; the
            // missing tables go into a separate list.
            List<LineItemTable> result = new List<LineItemTable>();

            // first check existing controls
            foreach (var c in existingControls) {
                ILineItemCompletionControl cLi = c as ILineItemCompletionControl;
                // Controls without a linked table are ignored, so their table counts as missing.
                if (cLi != null && cLi.LinkedTable != null)
                {
                    result.Add(cLi.LinkedTable);
                }
            }

            // now build missed tables
            var missingResult = new List<LineItemTable>();
            foreach (var tableId in doctype.ActiveTableIds) {
                // Duplicate ids in ActiveTableIds add the same table more than once. The lookup
                // result is added as returned, even if it is null.
                if(result.All(c => c.Id != tableId)) {
                    missingResult.Add(CompletionSession.Instance.LineItemCompletionService.GetTableById(tableId));
                }
            }

            return missingResult;
        }
        #endregion
        #endregion
    }
}
