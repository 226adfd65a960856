/*
 * Copies a doctype under a new internal name and persists it. The clone gets a fresh id and new
 * names, is inserted, and is linked to the same active tables and fields as the source. It is then
 * reloaded after the doctype cache is rebuilt and returned.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.Services
{
    public class DoctypeCopyHelper
    {
        private readonly IDoctypeService _doctypeService;

        public DoctypeCopyHelper(IDoctypeService doctypeService)
        {
            _doctypeService = doctypeService ?? throw new ArgumentNullException(nameof(doctypeService));
        }

        public Doctype CreateAndSaveCopyOf(Doctype sourceDoctype, string newInternalName)
        {
            if (sourceDoctype == null) throw new ArgumentNullException(nameof(sourceDoctype));
            // A whitespace-only name is also rejected with ArgumentNullException.
            if (String.IsNullOrWhiteSpace(newInternalName)) throw new ArgumentNullException(nameof(newInternalName));

            var doctypeCopy = (Doctype)sourceDoctype.Clone();

            // Id -1 is set before Insert; the table and field links and the reload below use
            // whatever Id the copy carries after Insert.
            doctypeCopy.Id = -1;
            doctypeCopy.Name = newInternalName;
            doctypeCopy.InternalName = newInternalName;
            doctypeCopy.DisplayNameTranslationContainer.Init(newInternalName, true);
            // The id lists are emptied and refilled from the source's lists; ActiveFields stays
            // empty in the copy.
            doctypeCopy.ActiveFieldIds.Clear();
            doctypeCopy.ActiveFields.Clear();
            doctypeCopy.ActiveTableIds.Clear();

            doctypeCopy.ActiveFieldIds.AddRange(sourceDoctype.ActiveFieldIds);
            doctypeCopy.ActiveTableIds.AddRange(sourceDoctype.ActiveTableIds);

            _doctypeService.Insert(doctypeCopy);
            _doctypeService.CreateDoctypeFieldForDoctype(doctypeCopy);

            foreach (var tableId in doctypeCopy.ActiveTableIds)
                _doctypeService.AddTableToDoctype(tableId, doctypeCopy.Id);

            foreach (var fieldId in doctypeCopy.ActiveFieldIds)
                _doctypeService.AddFieldToDoctype(fieldId, doctypeCopy.Id, 0);

            // The cache is rebuilt before GetDoctype so the reload can find the newly inserted
            // doctype.
            _doctypeService.InitCache(true);

            var reloadedDoctype = _doctypeService.GetDoctype(doctypeCopy.Id);
            return reloadedDoctype;
        }
    }
}
