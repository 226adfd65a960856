/*
 * Declares storage and lookup of per-field display behaviour, held in
 * DoctypeDisplaySettingContainer objects keyed by field id and an optional table id. Containers
 * can be read one at a time or in groups for head or table fields, and they can be inserted,
 * updated, inserted-or-updated or deleted. Formats can also be changed or removed per field type.
 * GetFormatedText turns an internal value into display text for a field, a table and a doctype.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICompletionFieldBehaviorService : IService
    {
        /// <summary>
        /// Returns the behaviour of a field under one doctype. The tableId can be left out, and it
        /// is then null.
        /// </summary>
        CompletionFieldBehavior Get(int fieldId, int doctypeId, int? tableId = null);
        DoctypeDisplaySettingContainer GetSettingContainer(int fieldId, int? tableId = null);
        List<DoctypeDisplaySettingContainer> GetAllSettingContainers();
        List<DoctypeDisplaySettingContainer> GetAllSettingContainersForHeadFields();
        List<DoctypeDisplaySettingContainer> GetAllSettingContainersForTableFields();
        void Insert(DoctypeDisplaySettingContainer container);
        void InsertDisplaySetting(DoctypeDisplaySettingContainer container, int doctypeId);
        void Update(DoctypeDisplaySettingContainer doctypeDisplaySettingContainer);
        void UpdateFormatsForFieldtype(IList<Format> possibleFormats, FieldType fieldType);
        void DeleteFormatForFieldtype(Format format, FieldType fieldType);
        void DeleteFormat(Format format);
        void Delete(DoctypeDisplaySettingContainer container);
        void Delete(int fieldId, int? tableId);
        void DeleteAllForField(int fieldId);
        void InsertOrUpdate(DoctypeDisplaySettingContainer doctypeDisplaySettingContainer);
        void InitCache(bool forceRefresh);
        /// <summary>
        /// There are two overloads: this one takes a field id and the next takes a Field object.
        /// Both also need the table and doctype ids.
        /// </summary>
        string GetFormatedText(int fieldId, int tableId, int getDoctypeId, object internalValue);

        string GetFormatedText(Field field, int tableId, int getDoctypeId, object internalValue);
    }
}
