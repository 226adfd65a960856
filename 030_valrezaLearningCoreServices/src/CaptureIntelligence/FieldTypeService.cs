/*
 * Keeps field type definitions in the database and in the shared EntityCache.FieldTypes in step.
 * The cache-based getters call InitCache first, which reloads every field type when forced or when
 * the cache judges from the table's last-change timestamp that it is stale. Writes store the field
 * type row, its links to formats or special formats, its linked value list and its CI
 * normalization and validation rules, then put the entry into the cache directly. The
 * InsertOrUpdate methods settle name clashes before choosing insert or update, either by asking
 * the user or by appending " Neu" to the name. CreateAndUpdateSpecialFormats turns raw sample
 * values into regex list elements and saves them through UpdateFieldtype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Data.Cache.Cache;
using valreza.Translation;
using valreza.Translation.Service;
using System.IO;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    /// <summary>
    /// Service für den Zugriff und die Verwaltung der Felddefinitionen
    /// </summary>
    public class FieldTypeService : valreza.Learning.Core.ServiceBase.ServiceBase, IFieldTypeService
    {
        /// <summary>
        /// Every catch block in the class logs through this logger and then rethrows with throw;,
        /// so the caller still gets the original exception and stack trace.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(FieldTypeService));

        #region Implementation of IFieldTypeService

        /// <summary>
        /// Replaces the stored CI rules of a field type with the ones on the object. For each of
        /// the two CI types it deletes all stored objects for the field type's container, then
        /// creates a method and inserts a CI object for every rule in the list. A null list only
        /// deletes, and DeleteFieldtype relies on that. fieldType.Id must already be set, and the
        /// work runs in its own write unit of work, which is committed here.
        /// </summary>
        private void AttachCiRulesToFieldType(FieldType fieldType)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.WriteOnly))
            {
                ICIService ciService = ServiceFactory.Get<ICIService>(uow);

                // One container carries the field type's Id and is reused for both passes; only
                // its CiType changes between them.
                CiDbContentContainer fieldTypeValidityContainer = new CiDbContentContainer { FieldTypeId = fieldType.Id, CiType = CiType.FieldTypeNormalization };
                ciService.DeleteCiObjects(fieldTypeValidityContainer, true);
                if (fieldType.Normalizations != null)
                {
                    foreach (var normalization in fieldType.Normalizations)
                    {
                        ciService.CreateMethod(normalization, fieldTypeValidityContainer, normalization.MethodInfo);

                        // Each rule gets a Clone of the container rather than the shared instance,
                        // because the shared one has its CiType switched to FieldTypeValidation
                        // further down.
                        normalization.ValidityContainer = (CiDbContentContainer)fieldTypeValidityContainer.Clone();
                        ciService.InsertCiObject(normalization);
                    }
                }

                // With the type switched on the same container, the delete below targets the
                // validation objects of this field type.
                fieldTypeValidityContainer.CiType = CiType.FieldTypeValidation;
                ciService.DeleteCiObjects(fieldTypeValidityContainer, true);
                if (fieldType.Validations != null)
                {
                    foreach (var validation in fieldType.Validations)
                    {
                        ciService.CreateMethod(validation, fieldTypeValidityContainer, validation.MethodInfo);

                        validation.ValidityContainer = (CiDbContentContainer)fieldTypeValidityContainer.Clone();
                        ciService.InsertCiObject(validation);
                    }
                }

                // This commits only the CI changes; the calling method commits its own unit of
                // work separately.
                uow.Commit();
            }
        }

        /// <summary>
        /// Lädt die Felddefianitionen aus der Datenbank
        /// </summary>
        private void LoadFieldtypesIntoCache()
        {
            // Reads all field types, resolves each one's format or special format assignments and
            // linked value list, and hands the whole set to the cache in one Fill call.
            using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
            {
                try
                {
                    var fieldTypeRepository = RepositoryFactory.Get<IFieldTypeRepository>(uow);
                    // The variable names are the reverse of their interfaces: formatService holds
                    // the ISpecialFormatService and specialFormatService the IFormatService. The
                    // call below passes them in that crossed order, so each one still reaches the
                    // parameter of its own type.
                    var formatService = ServiceFactory.Get<ISpecialFormatService>(uow);
                    var specialFormatService = ServiceFactory.Get<IFormatService>(uow);
                    var listService = ServiceFactory.Get<IValueListService>(uow);

                    // Taken before the query and passed to Fill with the loaded list, so the
                    // recorded load time is from before the read.
                    DateTime loadedTime = DateTime.Now;

                    var fieldTypes = fieldTypeRepository.GetAll();

                    foreach (var fieldType in fieldTypes)
                    {
                        FilltFieldtype(fieldType, fieldTypeRepository, specialFormatService, formatService, listService);
                    }

                    EntityCache.FieldTypes.Fill(fieldTypes, loadedTime);

                    uow.Commit();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }

            // Runs only in Debug builds and checks that the cache object exists, not that it holds
            // any entries.
            System.Diagnostics.Debug.Assert(EntityCache.FieldTypes != null, "Formate wurden nicht in den Cache geladen!!!");
        }

        /// <summary>
        /// Completes a field type read from the repository by turning its stored assignment Ids
        /// into objects. Format categories get Format objects, SpecialFormat categories get
        /// SpecialFormat objects, and any other category throws NotSupportedException. The objects
        /// are appended to AssignedFormats or AssignedSpecialFormats, so calling this twice on one
        /// object adds each assignment twice.
        /// </summary>
        private static void FilltFieldtype(FieldType fieldType, IFieldTypeRepository fieldTypeRepository, IFormatService formatService,
                ISpecialFormatService specialFormatService, IValueListService listService)
        {
            if (fieldType.Category.Category == FieldTypeCategory.FieldTypeCategoryEnum.Format)
            {
                // The cast depends on the category matching the concrete type. An object whose
                // category says Format but which is not a FormatFieldType throws
                // InvalidCastException here.
                FormatFieldType ff = (FormatFieldType)fieldType;
                var asFormatIds = fieldTypeRepository.GetFieldTypeFormatIds(ff.Id);
                foreach (int asFormatId in asFormatIds)
                {
                    Format asFormat = formatService.GetFormat(asFormatId);

                    // This check runs only in Debug builds; in a release build a null result would
                    // be added to the list.
                    System.Diagnostics.Debug.Assert(asFormat != null);

                    ff.AssignedFormats.Add(asFormat);
                }
            }
            else if (fieldType.Category.Category == FieldTypeCategory.FieldTypeCategoryEnum.SpecialFormat)
            {
                SpecialFormatFieldType ff = (SpecialFormatFieldType)fieldType;
                var asFormatIds = fieldTypeRepository.GetFieldTypeSpecialFormatIds(ff.Id);
                foreach (int asFormatId in asFormatIds)
                {
                    SpecialFormat asFormat = specialFormatService.GetSpecialFormat(asFormatId);

                    System.Diagnostics.Debug.Assert(asFormat != null);

                    ff.AssignedSpecialFormats.Add(asFormat);
                }
            }
            else
            {
                // The exception message is just the name of the category.
                throw new NotSupportedException(fieldType.Category.Category.ToString());
            }

            // A ValueListId of zero or below means there is no linked list, and LinkedValueList
            // stays as it is.
            if (fieldType.ValueListId > 0)
            {
                fieldType.LinkedValueList = listService.GetValueList(fieldType.ValueListId);
                System.Diagnostics.Debug.Assert(fieldType.LinkedValueList != null);
            }
        }

        /// <summary>
        /// Fügt die übergebene Felddefinition in die Datenbank ein.
        /// </summary>
        /// <param name="fieldtype">Die einzufügende Felddefinition.</param>
        public void InsertFieldtype(FieldType fieldtype)
        {
            // The order of steps matters. A new value list and the field type row are inserted
            // first so their Ids exist. Then the assignment links are written, then the CI rules.
            // Last, the cache entry is added before the unit of work commits.
            using (var uow = CreateUnitOfWork(UnitOfWorkType.WriteOnly))
            {
                try
                {
                    var fieldTypeRepository = RepositoryFactory.Get<IFieldTypeRepository>(uow);
                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    var specialFormatService = ServiceFactory.Get<ISpecialFormatService>(uow);
                    var listService = ServiceFactory.Get<IValueListService>(uow);

                    // Only an unsaved list (Id 0 or below) is inserted. An already saved list is
                    // linked as it is, and its contents are not written back here.
                    if (fieldtype.LinkedValueList != null)
                    {
                        if (fieldtype.LinkedValueList.Id <= 0)
                        {
                            listService.Insert(fieldtype.LinkedValueList);
                        }
                    }

                    fieldTypeRepository.Insert(fieldtype);
                    // The link rows and the CI container below use this Id, so the repository
                    // insert must assign it.
                    System.Diagnostics.Debug.Assert(fieldtype.Id > 0);

                    if (fieldtype.Category.Category == FieldTypeCategory.FieldTypeCategoryEnum.SpecialFormat)
                    {
                        SpecialFormatFieldType ff = (SpecialFormatFieldType)fieldtype;
                        foreach (var asFormat in ff.AssignedSpecialFormats)
                        {
                            // Unsaved special formats are inserted first so the link row has an
                            // Id. Saved ones are linked without being updated.
                            if (asFormat.Id <= 0) specialFormatService.InsertSpecialFormat(asFormat);

                            fieldTypeRepository.InsertFieldtypeSpecialFormat(ff.Id, asFormat.Id);
                        }
                    }

                    if (fieldtype.Category.Category == FieldTypeCategory.FieldTypeCategoryEnum.Format)
                    {
                        FormatFieldType ff = (FormatFieldType)fieldtype;

                        // Clears any link rows for this Id before the current set is written, the
                        // same pattern UpdateFieldtype uses.
                        fieldTypeRepository.DeleteFieldtypeFormatsByFieldtype(ff.Id);

                        foreach (Format format in ff.AssignedFormats)
                        {
                            int asFormatId = format.Id;
                            // An unsaved format is matched against stored ones, first by
                            // InternalName and then by an equal FormatProvider, and is inserted
                            // only when neither matches. On a match the link row uses the stored
                            // Id, while the object in AssignedFormats keeps its Id of 0 or below.
                            if (asFormatId <= 0)
                            {
                                Format existingFormat = formatService.GetFormatByInternalName(format.InternalName);
                                if (existingFormat == null)
                                {
                                    existingFormat = GetExistingFormat(format, formatService);
                                }

                                if (existingFormat == null)
                                {
                                    formatService.InsertFormat(format);
                                    asFormatId = format.Id;
                                }
                                else
                                {
                                    asFormatId = existingFormat.Id;
                                }
                            }

                            fieldTypeRepository.InsertFieldtypeFormat(ff.Id, asFormatId);
                        }
                    }

                    // Replaces the stored CI rules in a separate unit of work that is committed on
                    // its own.
                    AttachCiRulesToFieldType(fieldtype);

                    // InitCache runs before the new entry is added, so any reload it triggers
                    // comes first and cannot replace the entry afterwards.
                    InitCache();
                    EntityCache.FieldTypes.AddOrReplace(fieldtype.Id, fieldtype);

                    uow.Commit();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Walks the list from GetFormats and returns the first format whose
        /// FormatProvider.CompareTo reports a match with the given format's provider. It returns
        /// null when nothing matches or the list is empty.
        /// </summary>
        private static Format GetExistingFormat(Format assignedFormat, IFormatService formatService)
        {
            Format existingFormat = null;
            List<Format> formats = formatService.GetFormats();
            foreach (var format in formats)
            {
                if (format.FormatProvider.CompareTo(assignedFormat.FormatProvider))
                {
                    existingFormat = format;
                    break;
                }
            }
            return existingFormat;
        }

        /// <summary>
        /// Unless forced, the cache decides whether to reload. It receives GetMaxLastChangeOnInDB
        /// as a delegate, so the database timestamp is read only if the cache calls it. A reload
        /// replaces the whole field type set through LoadFieldtypesIntoCache.
        /// </summary>
        public void InitCache(bool forceRefresh = false)
        {
            if (forceRefresh || EntityCache.FieldTypes.ShouldReloadCache(GetMaxLastChangeOnInDB))
            {
                LoadFieldtypesIntoCache();
            }
        }

        /// <summary>
        /// Liefert den LastChange der letzten geänderten Felddefinition
        /// </summary>
        /// <returns>Tabelle Felddefinitionen, Spalte LastChange</returns>
        private DateTime GetMaxLastChangeOnInDB()
        {
            // Reads the last-change timestamp that the repository keeps under the key
            // "FieldTypes". InitCache uses it to tell whether the cache is stale.
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var lastChangedOnRepository = RepositoryFactory.Get<Data.IRepositories.ILastChangeOnRepository>(uow);
                    DateTime lastChange = lastChangedOnRepository.GetLastChangeOn("FieldTypes");
                    uow.Commit();
                    return lastChange;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Insertet oder Updated einen FieldType anhand des Namens.
        /// </summary>
        /// <param name="fieldType">Der FieldType mit den neuen Informationen.
        /// <para>Ausnahmen:</para>
        /// Gibt ArgumentNullException zurück wenn fieldType = null
        /// </param>
        public void InsertOrUpdateFieldtype(FieldType fieldType)
        {
            // The translation service is resolved before the null check, so it is fetched even
            // when the call then fails with ArgumentNullException.
            ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();

            if (fieldType == null) throw new ArgumentNullException("fieldType");

            try
            {
                // An Id of zero or below marks a field type not yet stored. It is matched to
                // stored ones by Name using ==, so case must match.
                if (fieldType.Id <= 0)
                {
                    List<FieldType> fieldTypes = GetFieldtypes();
                    var existingFieldType = fieldTypes.FirstOrDefault(x => x.Name == fieldType.Name);
                    if (existingFieldType != null)
                    {
                        // Only interactive sessions show the dialog. Without a user, the code
                        // takes the rename-and-insert path below without asking.
                        if (Environment.UserInteractive)
                        {
                            string question1 = translationService.Translate(TranslationKeys.Feldtyp_Import_Frage, "Achtung der Felddyp '{0}' ist bereits vorhanden!");
                            string question2 = translationService.Translate(TranslationKeys.Wie_fortfahren, "Wie möchten Sie fortfahren?");
                            string sMessage = String.Format(question1, fieldType.Name);
                            var result = frmMessageBox.Show(sMessage, question2, CustomMessageBoxIcon.Question, "",
                                translationService.Translate(TranslationKeys.Überschreiben, "Überschreiben"),
                                translationService.Translate(TranslationKeys.Neu_anlegen, "Neu anlegen"));
                            // Abort leaves the database untouched. UserDefinedResult1 takes over
                            // the stored Id and overwrites that field type. UserDefinedResult2
                            // renames through checkName and inserts a new one. Any other result
                            // does nothing.
                            if (result == CustomDialogResult.Abort)
                            {
                                return;
                            }
                            if (result == CustomDialogResult.UserDefinedResult1)
                            {
                                // Taking the stored Id makes UpdateFieldtype overwrite the
                                // existing row and all of its links with this object's data.
                                fieldType.Id = existingFieldType.Id;
                                UpdateFieldtype(fieldType);
                            }
                            else if (result == CustomDialogResult.UserDefinedResult2)
                            {
                                // The Id is reset to 0 so InsertFieldtype writes a new row.
                                // checkName then appends " Neu" until the name is unused.
                                fieldType.Id = 0;
                                checkName(fieldType);
                                InsertFieldtype(fieldType);
                            }
                        }
                        else
                        {
                            fieldType.Id = 0;
                            checkName(fieldType);
                            InsertFieldtype(fieldType);
                        }
                    }
                    else
                    {
                        // No stored field type has this name, so it is inserted under its own
                        // name.
                        fieldType.Id = 0;
                        InsertFieldtype(fieldType);
                    }
                }
                else
                {
                    // For a stored field type, the only clash that counts is another cached entry
                    // with the same name and a different Id; its own entry is ignored.
                    List<FieldType> fieldTypes = GetFieldtypes();
                    List<FieldType> sameNameFieldTypes = fieldTypes.FindAll(x => x.Name == fieldType.Name);
                    // Despite its name, the flag becomes true when at least one other field type
                    // has the same name. Example: saving Id 4 under the name "Betrag" while Id 9
                    // already has that name sets the flag, and the update is refused.
                    bool sameTypeAndId = false;
                    foreach (var fieldTypeWithSameName in sameNameFieldTypes)
                    {
                        if (fieldType.Id == fieldTypeWithSameName.Id)
                        {
                        }
                        else
                        {
                            sameTypeAndId = true;
                        }
                    }

                    if (sameTypeAndId)
                    {
                        // In an interactive session the user is only informed, and no update is
                        // made whatever the dialog returns. Without a user, the refusal is raised
                        // as an Exception with the translated warning text.
                        if (Environment.UserInteractive)
                        {
                            string warning = translationService.Translate(TranslationKeys.Feldtyp_Umbenennen, "Achtung der Felddyp '{0}' ist bereits vorhanden! Geben Sie bitte einen anderen Namen für diesen Feldtyp an.");
                            string message = String.Format(warning, fieldType.Name);
                            string caption = translationService.Translate(TranslationKeys.Speichern_verweigert, "Speichern verweigert");
                            var result = frmMessageBox.Show(message, caption, CustomMessageBoxIcon.Information, "");
                            if (result == CustomDialogResult.Abort)
                            {
                                return;
                            }
                        }
                        else
                        {
                            string warning = translationService.Translate(TranslationKeys.Feldtyp_Umbenennen, "Achtung der Felddyp '{0}' ist bereits vorhanden! Geben Sie bitte einen anderen Namen für diesen Feldtyp an.");
                            throw new Exception(warning);
                        }
                    }
                    else
                    {
                        UpdateFieldtype(fieldType);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Updated/inserted die Felddefinitionen nach ihrem Namen.
        /// Wenn Overwrite == true  Wird ein Eintrag anhand seines Namens gefunden, wird er upgedated.
        /// Wenn Overwrite == false  Wird ein neuer Eintrag eingefügt, bei Namensgleichheit mit angepasstem Namen.
        /// Felddefinitionen ohne Namen werden übersprungen.
        /// </summary>
        /// <param name="overwrite">Überschreiben ja / nein.</param>
        /// <param name="allFieldTypes">Die Felddefinitionen
        /// <para>Ausnahmen:</para>
        /// Gibt ArgumentNullException zurück wenn eine der Felddefinitionen null ist
        /// </param>
        public void InsertOrUpdateAll(bool overwrite, List<FieldType> allFieldTypes)
        {
            // Handles the items in order and stores each one as it goes. A null item throws
            // ArgumentNullException after the earlier items are already saved, and a null list
            // throws NullReferenceException at the foreach.
            foreach (var fieldType in allFieldTypes)
            {
                if (fieldType == null) throw new ArgumentNullException("fieldType");
                // Items without a name are skipped without error.
                if (String.IsNullOrEmpty(fieldType.Name))
                {
                    continue;
                }
                try
                {
                    // For unsaved items without overwrite, each becomes a new field type, renamed
                    // with " Neu" when its name clashes. With overwrite, the item updates the
                    // stored field type of the same name; if no stored one has that name, the item
                    // is neither inserted nor updated.
                    if (!(fieldType.Id > 0))
                    {
                        if (!overwrite)
                        {
                            fieldType.Id = 0;
                            checkName(fieldType);
                            InsertFieldtype(fieldType);
                        }
                        else
                        {
                            List<FieldType> fieldTypes = GetFieldtypes();
                            var existingFieldType = fieldTypes.FirstOrDefault(x => x.Name == fieldType.Name);
                            if (existingFieldType != null)
                            {
                                fieldType.Id = existingFieldType.Id;
                                UpdateFieldtype(fieldType);
                            }
                        }
                    }
                    else
                    {
                        // Saved items are updated only when no other Id has the same name. A clash
                        // is skipped silently, unlike InsertOrUpdateFieldtype, which asks or
                        // throws.
                        List<FieldType> fieldTypes = GetFieldtypes();
                        List<FieldType> sameNameFieldTypes = fieldTypes.FindAll(x => x.Name == fieldType.Name);
                        bool sameTypeAndId = false;
                        foreach (var fieldTypeWithSameName in sameNameFieldTypes)
                        {
                            if (fieldType.Id == fieldTypeWithSameName.Id)
                            {
                            }
                            else
                            {
                                sameTypeAndId = true;
                            }
                        }
                        if (!sameTypeAndId)
                        {
                            UpdateFieldtype(fieldType);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Appends " Neu" and checks again, repeating by recursion until no cached field type has
        /// the name. Example: with "Datum" and "Datum Neu" stored, "Datum" becomes "Datum Neu" and
        /// then "Datum Neu Neu". Each round calls GetFieldtypes, which runs InitCache again.
        /// </summary>
        private void checkName(FieldType fieldType)
        {
            List<FieldType> fieldTypes = GetFieldtypes();
            var existingFieldType = fieldTypes.FirstOrDefault(x => x.Name == fieldType.Name);
            if (existingFieldType != null)
            {
                fieldType.Name = fieldType.Name + " Neu";
                checkName(fieldType);
            }
        }

        /// <summary>
        /// Updated die übergebene Felddefinition. Anhand ihrer eindeutigen Id wird die Felddefinition gesucht.
        /// </summary>
        /// <param name="fieldType">Die gefüllte Felddefinition (Die ID der Felddefinition muss gefüllt sein!).</param>
        public void UpdateFieldtype(FieldType fieldType)
        {
            // Rewrites the field type from the object's current state. Format and special format
            // links are deleted and re-inserted, unsaved formats, special formats and value lists
            // are inserted and saved ones updated. Then the row, the CI rules, every field that
            // references the field type, and the cache entry are brought into line.
            using (var uow = CreateUnitOfWork(UnitOfWorkType.WriteOnly))
            {
                try
                {
                    var fieldTypeRepository = RepositoryFactory.Get<IFieldTypeRepository>(uow);
                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    var specialFormatService = ServiceFactory.Get<ISpecialFormatService>(uow);
                    var listService = ServiceFactory.Get<IValueListService>(uow);
                    var fieldService = ServiceFactory.Get<IFieldService>(uow);


                    // Both caches are reloaded first, so the format lookups and
                    // GetFieldsForFieldtype below work on current data.
                    fieldService.InitCache(true);
                    formatService.InitCache(true);
                    // While the loop inserts and updates formats, the format service is told not
                    // to reload its cache. After the loop the flag is cleared and a forced reload
                    // picks up all the changes at once.
                    formatService.DisableCacheReload = true;
                    var formatFieldType = fieldType as FormatFieldType;

                    if (formatFieldType != null)
                    {
                        fieldTypeRepository.DeleteFieldtypeFormatsByFieldtype(formatFieldType.Id);

                        var completionFormatService = ServiceFactory.Get<ICompletionFieldBehaviorService>(uow);

                        foreach (Format format in formatFieldType.AssignedFormats)
                        {
                            int asFormatId = format.Id;
                            // As in InsertFieldtype, an unsaved format is matched by InternalName
                            // and then by FormatProvider. Unlike there, a match copies the stored
                            // Id into the incoming object and overwrites the stored format with it
                            // through UpdateFormat.
                            if (asFormatId <= 0)
                            {
                                Format existingFormat = formatService.GetFormatByInternalName(format.InternalName);
                                if (existingFormat == null)
                                {
                                    existingFormat = GetExistingFormat(format, formatService);
                                }

                                if (existingFormat == null)
                                {
                                    formatService.InsertFormat(format);
                                    asFormatId = format.Id;
                                }
                                else
                                {
                                    format.Id = existingFormat.Id;
                                    formatService.UpdateFormat(format);
                                    asFormatId = existingFormat.Id;
                                }
                            }

                            fieldTypeRepository.InsertFieldtypeFormat(formatFieldType.Id, asFormatId);
                        }

                        // Gets the final list of assigned formats, so completion behaviour follows
                        // the new assignment.
                        completionFormatService.UpdateFormatsForFieldtype(formatFieldType.AssignedFormats, fieldType);
                    }

                    formatService.DisableCacheReload = false;
                    formatService.InitCache(true);

                    SpecialFormatFieldType specialFormatFieldType = fieldType as SpecialFormatFieldType;
                    if (specialFormatFieldType != null)
                    {
                        fieldTypeRepository.DeleteFieldtypeSpecialFormatsByFieldtype(fieldType.Id);

                        foreach (var asFormat in specialFormatFieldType.AssignedSpecialFormats)
                        {
                            // Special formats are not matched by name. Anything with an Id of 0 or
                            // below is inserted, everything else is updated, and then each is
                            // linked by its Id.
                            if (asFormat.Id <= 0) specialFormatService.InsertSpecialFormat(asFormat); else specialFormatService.UpdateSpecialFormat(asFormat);

                            fieldTypeRepository.InsertFieldtypeSpecialFormat(fieldType.Id, asFormat.Id);
                        }
                    }

                    if (fieldType.LinkedValueList != null)
                    {
                        // Unlike InsertFieldtype, a saved linked value list is also written back
                        // here.
                        if (fieldType.LinkedValueList.Id <= 0) listService.Insert(fieldType.LinkedValueList); else listService.Update(fieldType.LinkedValueList);
                    }

                    fieldTypeRepository.Update(fieldType);

                    // Deletes and re-inserts the normalization and validation rules from the
                    // object, in a separate unit of work.
                    AttachCiRulesToFieldType(fieldType);

                    //update fields #
                    List<Domain.Entities.Recognition.Field> samefields = fieldService.GetFieldsForFieldtype(fieldType);
                    // Fields hold their own FieldType objects. In each field that references this
                    // Id, the first matching entry is swapped for the updated object and the field
                    // is saved. The entry moves to the end of the list: [A, X, B] with X updated
                    // becomes [A, B, X].
                    foreach (var xField in samefields)
                    {
                        int xFieldTypeIndex = -1;
                        for (int i = 0; i < xField.FieldTypes.Count; i++)
                        {
                            if (xField.FieldTypes[i].Id == fieldType.Id)
                            {
                                xFieldTypeIndex = i;
                                break;
                            }
                        }
                        if (xFieldTypeIndex >= 0)
                        {
                            xField.FieldTypes.RemoveAt(xFieldTypeIndex);
                            xField.FieldTypes.Add(fieldType);
                            fieldService.Update(xField);
                        }
                    }

                    // The cache entry is replaced directly instead of being reloaded.
                    EntityCache.FieldTypes.AddOrReplace(fieldType);
                    uow.Commit();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Löscht die übergebene Felddefinition. Anhand ihrer eindeutigen Id wird die Felddefinition gesucht.
        /// </summary>
        /// <param name="fieldType">Die gefüllte Felddefinition (Die ID der Felddefinition muss gefüllt sein!).</param>
        public void DeleteFieldtype(FieldType fieldType)
        {
            // Removes everything that points at the field type before deleting the row itself: its
            // link rows, its entries in fields, and the completion behaviour for each assigned
            // format. After the row it deletes a saved linked value list, the CI rules and the
            // cache entry.
            using (var uow = CreateUnitOfWork(UnitOfWorkType.WriteOnly))
            {
                try
                {
                    var fieldTypeRepository = RepositoryFactory.Get<IFieldTypeRepository>(uow);

                    fieldTypeRepository.DeleteFieldtypeSpecialFormatsByFieldtype(fieldType.Id);
                    fieldTypeRepository.DeleteFieldtypeFormatsByFieldtype(fieldType.Id);

                    var fieldService = ServiceFactory.Get<IFieldService>(uow);
                    List<Domain.Entities.Recognition.Field> samefields = fieldService.GetFieldsForFieldtype(fieldType);
                    foreach (var xField in samefields)
                    {
                        int xFieldTypeIndex = -1;
                        for (int i = 0; i < xField.FieldTypes.Count; i++)
                        {
                            if (xField.FieldTypes[i].Id == fieldType.Id)
                            {
                                xFieldTypeIndex = i;
                                break;
                            }
                        }
                        // Only the first entry with this Id is removed from each field.
                        if (xFieldTypeIndex >= 0)
                        {
                            xField.FieldTypes.RemoveAt(xFieldTypeIndex);
                            fieldService.Update(xField);
                        }
                    }

                    // Completion entries are removed for each format listed on the passed object,
                    // so that object must carry its assigned formats.
                    if (fieldType.Category.Category == FieldTypeCategory.FieldTypeCategoryEnum.Format)
                    {
                        var completionFormatService = ServiceFactory.Get<ICompletionFieldBehaviorService>(uow);
                        FormatFieldType ff = (FormatFieldType)fieldType;
                        foreach (Format format in ff.AssignedFormats)
                        {
                            completionFormatService.DeleteFormatForFieldtype(format, fieldType);
                        }
                    }

                    fieldTypeRepository.Delete(fieldType);

                    // A saved linked value list is deleted together with the field type, not just
                    // unlinked, and the cast requires it to be a ValueList.
                    if (fieldType.LinkedValueList != null && fieldType.LinkedValueList.Id > 0)
                    {
                        var listService = ServiceFactory.Get<IValueListService>(uow);
                        listService.DeleteValueList((ValueList)fieldType.LinkedValueList);
                    }

                    //Validity Container wird im CI-Service gelöscht
                    fieldType.Validations = null;
                    // With both rule lists null, AttachCiRulesToFieldType only deletes the stored
                    // normalization and validation objects and inserts none.
                    fieldType.Normalizations = null;
                    AttachCiRulesToFieldType(fieldType);

                    if (EntityCache.FieldTypes != null) EntityCache.FieldTypes.Remove(fieldType.Id);

                    uow.Commit();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Finds every cached format field type that lists a format with the same Id, removes the
        /// format from it and saves it through UpdateFieldtype. The objects come from the cache, so
        /// their lists are changed in place before the links are rewritten.
        /// </summary>
        public void DeleteFormat(Format format)
        {
            if (format == null) throw new ArgumentNullException("format");

            List<FieldType> fieldtypes = GetFieldtypes();

            var formatFieldTypes = fieldtypes.OfType<FormatFieldType>();
            foreach (var formatFieldType in formatFieldTypes)
            {
                if (formatFieldType.AssignedFormats.Any(v => v.Id == format.Id))
                {
                    formatFieldType.AssignedFormats.Remove(format);
                    UpdateFieldtype(formatFieldType);
                }
            }
        }

        /// <summary>
        /// Liefert eine Felddefinition für die gegebene Id.
        /// </summary>
        /// <param name="id">Eindeutige Id der Felddefinition.</param>
        /// <returns>Die gefundene Felddefinition wird als Objekttyp zurück gegeben.
        /// Ist keine Felddefinition gefunden Worden wird null zurückgegeben.</returns>
        public FieldType GetFieldtype(int id)
        {
            //Das ist Theoretisch etwas performanter als ein Datenbankkontakt
            //Da der Cache wahrscheinlich gültig ist aber er wird geprüft
            //Somit ist der Schnellere fall immer drin und der andere um 
            //zwei abfragen (eine per data, eine mit last_changed) erweitert
            InitCache();
            // A miss returns null instead of throwing.
            if (EntityCache.FieldTypes != null && EntityCache.FieldTypes.ContainsKey(id)) return EntityCache.FieldTypes[id];
            return null;
        }

        /// <summary>
        /// Reads one field type straight from the database and resolves its assignments and value
        /// list. It does not use or update the cache. The service variables have crossed names, as
        /// in LoadFieldtypesIntoCache.
        /// </summary>
        public FieldType GetFieldtypeFromDatabase(int id)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
            {
                try
                {
                    var fieldTypeRepository = RepositoryFactory.Get<IFieldTypeRepository>(uow);
                    var formatService = ServiceFactory.Get<ISpecialFormatService>(uow);
                    var specialFormatService = ServiceFactory.Get<IFormatService>(uow);
                    var listService = ServiceFactory.Get<IValueListService>(uow);

                    FieldType fieldType = fieldTypeRepository.Get(id);

                    FilltFieldtype(fieldType, fieldTypeRepository, specialFormatService, formatService, listService);

                    uow.Commit();
                    return fieldType;
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        public FieldType GetFieldTypeByInternalName(string internalName)
        {
            // A name made only of whitespace is rejected the same way as null, with
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(internalName)) throw new ArgumentNullException(nameof(internalName));

            //Das ist Theoretisch etwas performanter als ein Datenbankkontakt
            //Da der Cache wahrscheinlich gültig ist aber er wird geprüft
            //Somit ist der Schnellere fall immer drin und der andere um 
            //zwei abfragen (eine per data, eine mit last_changed) erweitert
            InitCache();
            if (EntityCache.FieldTypes != null)
            {
                // The comparison is ordinal, so case must match exactly. SingleOrDefault returns
                // null when nothing matches and throws InvalidOperationException when two cached
                // field types share the internal name.
                return EntityCache.FieldTypes.Values.SingleOrDefault(v =>
                                v.InternalName.Equals(internalName, StringComparison.Ordinal));
            }

            return null;
        }

        /// <summary>
        /// Liefert eine Liste aller Felddefinitionen.
        /// </summary>
        /// <returns>Eine Liste von Felddefinitionen, wenn nichts gefunden wird eine leere Liste.</returns>
        public List<FieldType> GetFieldtypes()
        {
            InitCache();
            if (EntityCache.FieldTypes != null)
            {
                // ToList builds a new list on each call, so callers can add or remove entries
                // without touching the cache. The FieldType objects in it are still the cached
                // instances.
                return EntityCache.FieldTypes.Values.ToList();
            }
            return new List<FieldType>();
        }

        public List<string> GetAllInternalNames()
        {
            InitCache();
            if (EntityCache.FieldTypes != null)
            {
                // Builds a new list on each call, in the order the cache enumerates its values.
                return EntityCache.FieldTypes.Values.Select(v => v.InternalName).ToList();
            }
            return new List<string>();
        }

        /// <summary>
        /// Erstellt oder aktualisiert die angegebenen Formaten des übergebenen FieldTypes.
        /// Es kann auch eine Liste leer sein, dann wird der FieldType trotzdem aktualisiert.
        /// </summary>
        /// <param name="fieldType">Der angegebene FieldType</param>
        /// <param name="values">Die Formate die erstellt oder aktualisiert werden sollen.</param>
        /// <returns>true, falls die Formate in der Datenbank verändert wurden. Es kommt auf die Source an.
        /// false, falls die Verän0derungen keine Auswirkung auf die Datenbank hatten.</returns>
        public bool CreateAndUpdateSpecialFormats(SpecialFormatFieldType fieldType, List<string> values, RegexListElementSource source)
        {
            // Duplicate input values are dropped before conversion, and regexes longer than 1000
            // characters are discarded. Two distinct inputs can convert to the same regex, so the
            // counts below give, for each regex, how many distinct input values produced it.
            List<string> regexList = values.Distinct()
                                            .Select(x => x.ToRegexForRegexList())
                                            .Where(l => l.Length <= 1000).ToList();
            var countedFormats = CreateCountDictionary(regexList);

            //Optimisierung, wenn man die RegexlListElemente des Feldtypes auf "DataAction.Delete"-Setzt 
            //und bei den Formaten aus der Datei die Items ändert, anstatt neue zu erzeugen
            #region Import Debug Infos
            if (source == RegexListElementSource.ImportedFile && DebugTools.IsDeveloperPC())
            {
                var directoryInfo = new System.IO.DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VALREZA"));
                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }
                string fileName = Path.Combine(directoryInfo.FullName, @"_CaptureThis_ImportFormats_Stats.csv");
                File.AppendAllLines(fileName,
                    new[]
                    { string.Format("{0};{1};{2};{3}", fieldType.InternalName, values.Count, regexList.Count, countedFormats.Count) }
                );
            }
            #endregion

            // SingleOrDefault throws when more than one special format is assigned. With none, or
            // a null list, a new special format named after the field type and holding a new regex
            // list is created and attached; the list itself is created first if needed.
            var format = fieldType.AssignedSpecialFormats?.SingleOrDefault();
            if (format == null)
            {
                format = new SpecialFormat { Name = fieldType.Name, InternalName = fieldType.InternalName };
                format.RegexList = new RegexList() { Name = "Regexes", InternalName = format.InternalName };
                if (fieldType.AssignedSpecialFormats == null)
                {
                    fieldType.AssignedSpecialFormats = new List<SpecialFormat>();
                }
                fieldType.AssignedSpecialFormats.Add(format);
            }

            // Marks every existing element. Those from the same source are set to Delete for now,
            // and all others to AllowInsert. Elements that show up again in the new data are
            // revived in the loop below, so whatever stays Delete is what this source no longer
            // supplies.
            foreach (var regexListElement in format.RegexList.Regexes.BaseList)
            {
                regexListElement.DataAction = regexListElement.Source == source ? RegexListElementAction.Delete : RegexListElementAction.AllowInsert;
            }

            var elements = new List<RegexListElement>();
            DateTime createdOn = DateTime.Now;
            foreach (var formatWithHitCount in countedFormats)
            {
                // Only an element already marked Delete, which means one from the same source, is
                // reused. A matching regex from another source is left alone, and a new Insert
                // element is added beside it.
                RegexListElement existingElement = format.RegexList.Regexes.BaseList.FirstOrDefault(r => r.Regex == formatWithHitCount.Key);
                if (existingElement != default(RegexListElement) && existingElement.DataAction == RegexListElementAction.Delete)
                {
                    existingElement.DataAction = RegexListElementAction.AllowInsert;
                    existingElement.IsActive = true;
                    existingElement.ImportHitCount = formatWithHitCount.Value;
                    existingElement.LastChangeOn = createdOn;
                }
                else
                {
                    RegexListElement newElement = new RegexListElement(formatWithHitCount.Key) { Source = source, DataAction = RegexListElementAction.Insert, IsActive = true, ImportHitCount = formatWithHitCount.Value };
                    newElement.LastChangeOn = createdOn;
                    existingElement = newElement;
                    elements.Add(existingElement);
                }
            }
            format.RegexList.Regexes.AddRange(elements);

            // Every element that existed before the marking loop now carries Delete or
            // AllowInsert, so this is true whenever the format had any element before this call.
            bool hasDataActionsToExecute = format.RegexList.Regexes.BaseList.Any(r =>
                r.DataAction == RegexListElementAction.Delete || r.DataAction == RegexListElementAction.Insert || r.DataAction == RegexListElementAction.AllowInsert
            );
            // The regex list, the format and the field type all get the same timestamp before
            // UpdateFieldtype writes the field type with its special formats and links.
            if (hasDataActionsToExecute)
            {
                format.RegexList.LastChangeOn = createdOn;
                format.LastChangeOn = createdOn;
                fieldType.LastChangeOn = createdOn;
                UpdateFieldtype(fieldType);
            }
            // After saving, every element is reset to Nothing so the pending actions are not
            // carried into a later save. Elements left as Delete are not removed from the
            // in-memory list here.
            foreach (var regexListElement in format.RegexList.Regexes.BaseList)
            {
                regexListElement.DataAction = RegexListElementAction.Nothing;
            }
            bool result = hasDataActionsToExecute;
            return result;
        }

        /// <summary>
        /// Counts how often each string occurs. Example: ["a","b","a"] gives {a: 2, b: 1}, and an
        /// empty list gives an empty dictionary.
        /// </summary>
        private Dictionary<string, int> CreateCountDictionary(List<string> values)
        {
            var selectedBy = from los in values
                             group los by los into grp
                             select new { key = grp.Key, cnt = grp.Count() };

            var result = selectedBy.ToDictionary(p => p.key, p => p.cnt);

            return result;
        }

        #endregion
    }
}
