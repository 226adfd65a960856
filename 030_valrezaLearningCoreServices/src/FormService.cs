/*
 * Stores forms, form templates and recognition containers, and matches trained field regions
 * against OCR pages. Each store and lookup method opens its own unit of work, gets an
 * IFormRepository from RepositoryFactory, makes one repository call and commits. Any failure is
 * logged and rethrown unchanged. Lookups use a read-only unit of work but still commit before
 * returning. RecognizeForm walks each OCR page and finds the OCR item under each trained field
 * region and each grid cell. It collects these as exact form-training results keyed by field id.
 * InsertOrUpdate picks Insert or Update from the entity's Id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Forms;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.Extensions;
using valreza.AF.Core.Services;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Holds no instance state of its own, so each call stands alone; units of work and factories
    /// come from ServiceBase.
    /// </summary>
    public class FormService : valreza.Learning.Core.ServiceBase.ServiceBase, IFormService
    {
        /// <summary>
        /// Shared by all instances; every catch block below writes the exception here and then
        /// rethrows it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FormService));

        /// <summary>
        /// If reader is null, has no pages, or the container has no Data, the method returns an
        /// empty result set, still after committing the unit of work. Field matches go into Results
        /// keyed by field id. Grid matches go into GridResults, keyed by grid key and then by field
        /// id. There is no catch here, so exceptions leave this method without being logged.
        /// </summary>
        public FormRecognitionResults RecognizeForm(FormRecognitionContainer formRecognitionContainer, MultiPageResultReader reader)
        {
            var res = new FormRecognitionResults();
            // The same unit of work is handed to the field service below, so all field lookups run
            // inside it.
            using (var uow = CreateUnitOfWork())
            {
                if (reader != null && reader.OcrPages.Count > 0)
                {
                    if (formRecognitionContainer.Data != null)
                    {
                        var fieldService = ServiceFactory.Get<IFieldService>(uow);

                        foreach (var ocrPage in reader.OcrPages)
                        {
                            // A page without a word list is skipped whole, so neither its fields
                            // nor its grids are examined.
                            if (ocrPage.Words == null)
                            {
                                continue;
                            }

                            // Every trained field is tested against every page, not only against a
                            // page it belongs to, so a field can be matched on any page.
                            foreach (var fieldContainerKvp in formRecognitionContainer.Data.FieldContainer)
                            {
                                var field = fieldService.GetField(fieldContainerKvp.Key);

                                // The stored region is converted to twips with 300 for both axes
                                // before the search. A twip is 1/1440 inch, so at 300 dpi one
                                // pixel spans 4.8 twips and a 100-pixel-wide region spans 480
                                // twips. A null item means nothing was found there, and the field
                                // is skipped for this page.
                                var item = formRecognitionContainer.FinItem(fieldContainerKvp.Value.Region.PixelToTwips(300f, 300f), ocrPage);
                                if (item != null)
                                {
                                    var result = new RecognitionResult();
                                    result.LinkedOcrItem = item;
                                    result.FieldName = field.Name;
                                    result.RecognitionType = RecognitionType.Exact;
                                    result.RecognitionSource = RecognitionSource.FormTraining;

                                    // The first match wins. If a field was already matched on an
                                    // earlier page, later matches for the same field id are
                                    // dropped, so Results keeps the earliest page's item.
                                    if (!res.Results.ContainsKey(field.Id))
                                    {
                                        res.Results.Add(field.Id, result);
                                    }
                                }
                            }

                            // Unlike plain fields, a grid is only examined on the OCR page whose
                            // number equals its own Page.
                            foreach (var gridKvp in formRecognitionContainer.Data.Grid)
                            {
                                if (gridKvp.Value.Page == ocrPage.Page)
                                {
                                    // Each grid whose page matches gets a new inner dictionary,
                                    // even if none of its cells match. Add requires the grid key
                                    // to be new in GridResults.
                                    res.GridResults.Add(gridKvp.Key, new Dictionary<int, RecognitionResult>());
                                    foreach (var row in gridKvp.Value.Rows)
                                    {
                                        foreach (var cell in row.LinkedDataCells)
                                        {
                                            // Cells with FieldId 0 or below are not linked to a
                                            // field and are skipped before any region search.
                                            if (cell.FieldId > 0)
                                            {
                                                var item = formRecognitionContainer.FinItem(cell.Region.PixelToTwips(300f, 300f), ocrPage);
                                                if (item != null)
                                                {
                                                    // Here the field is fetched only after an item is
                                                    // found, whereas the loop above fetches it for every
                                                    // field on every page.
                                                    var field = fieldService.GetField(cell.FieldId);
                                                    var result = new RecognitionResult();
                                                    result.LinkedOcrItem = item;
                                                    result.FieldName = field.Name;
                                                    result.RecognitionType = RecognitionType.Exact;
                                                    result.RecognitionSource = RecognitionSource.FormTraining;

                                                    // Inner results are keyed by field id alone, so only
                                                    // one result per field is kept per grid. When
                                                    // several rows link cells to the same field, the
                                                    // first row that matches is kept and later rows are
                                                    // dropped.
                                                    if (!res.GridResults[gridKvp.Key].ContainsKey(field.Id))
                                                    {
                                                        res.GridResults[gridKvp.Key].Add(field.Id, result);
                                                    }
                                                }
                                            }
                                        }
                                    }                        
                                }
                            }
                        }                        
                    }
                }

                // Commits after all lookups, including when nothing matched.
                uow.Commit();
            }

            return res;
        }

        #region Form Insert / Update / Delete

        /// <summary>
        /// Each write opens and commits its own unit of work, so one call is one commit. The bare
        /// throw rethrows the original exception with its stack trace after logging.
        /// </summary>
        public void Insert(Form form)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.InsertForm(form);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Does not look at Id; InsertOrUpdate is what chooses between this and Insert.
        /// </summary>
        public void Update(Form form)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.UpdateForm(form);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(Form form)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.DeleteForm(form);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        #region FormTemplate
        /// <summary>
        /// Same pattern as the Form overloads, routed to the template methods of the same
        /// repository.
        /// </summary>
        public void Insert(FormTemplate formTemplate)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.InsertFormTemplate(formTemplate);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(FormTemplate formTemplate)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.UpdateFormTemplate(formTemplate);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(FormTemplate formTemplate)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.DeleteFormTemplate(formTemplate);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        #region FormRecognitionContainer
        /// <summary>
        /// Same pattern again, for recognition containers.
        /// </summary>
        public void Insert(FormRecognitionContainer formRecognitionContainer)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.InsertFormRecognitionContainer(formRecognitionContainer);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(FormRecognitionContainer formRecognitionContainer)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.UpdateFormRecognitionContainer(formRecognitionContainer);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(FormRecognitionContainer formRecognitionContainer)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    repository.DeleteFormRecognitionContainer(formRecognitionContainer);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Read-only unit of work that is still committed. The return sits inside the using block,
        /// so disposal happens after Commit and after the result is taken.
        /// </summary>
        public Form GetForm(int id)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetForm(id);

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<Form> GetForms()
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetForms();

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public FormTemplate GetFormTemplate(int id)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetFormTemplate(id);

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<FormTemplate> GetFormTemplates()
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetFormTemplates();

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public FormRecognitionContainer GetFormRecognitionContainer(int id)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetFormRecognitionContainer(id);

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<FormRecognitionContainer> GetFormRecognitionContainers()
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetFormRecognitionContainers();

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<FormTemplate> GetFormTemplatesForForm(int formId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetFormTemplatesForForm(formId);

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every container for the supplier, whatever its fingerprint.
        /// </summary>
        public List<FormRecognitionContainer> GetFormRecognitionContainerForSupplier(int supplierId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res = repository.GetFormRecognitionContainerForSupplier(supplierId);

                    uow.Commit();

                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads all containers for the supplier, then filters them in memory.
        /// </summary>
        public List<FormRecognitionContainer> GetFormRecognitionContainerForSupplierFingerprintNull(int supplierId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var res =  repository.GetFormRecognitionContainerForSupplier(supplierId);
                    // FingerprintId below 1 counts as no fingerprint. For example, containers with
                    // ids 0, 3 and -1 leave 0 and -1 in the list.
                    var ret = res.Where(c => c.FingerprintId < 1)
                                                        .ToList();

                    uow.Commit();

                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Here the fingerprint filter is applied by the repository rather than in memory.
        /// </summary>
        public List<FormRecognitionContainer> GetFormRecognitionContainerForSupplierAndFingerprint(int supplierId, int fingerprintId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<IFormRepository>(uow);
                    var ret = repository.GetFormRecognitionContainerForSupplierAndFingerprint(supplierId, fingerprintId);

                    uow.Commit();

                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #region Save / update

        /// <summary>
        /// An Id above 0 means the form is already stored; 0 or a negative Id inserts. The check
        /// and the write do not share a unit of work, since each branch opens its own.
        /// </summary>
        public void InsertOrUpdate(Form form)
        {
            if (form.Id > 0)
            {
                Update(form);
            }
            else
            {
                Insert(form);
            }
        }

        /// <summary>
        /// Same Id rule as for Form: above 0 updates, otherwise inserts.
        /// </summary>
        public void InsertOrUpdate(FormTemplate formTemplate)
        {
            if (formTemplate.Id > 0)
            {
                Update(formTemplate);
            }
            else
            {
                Insert(formTemplate);
            }
        }

        /// <summary>
        /// Same Id rule, applied to recognition containers.
        /// </summary>
        public void InsertOrUpdate(FormRecognitionContainer formRecognitionContainer)
        {
            if (formRecognitionContainer.Id > 0)
            {
                Update(formRecognitionContainer);
            }
            else
            {
                Insert(formRecognitionContainer);
            }
        }

        #endregion
    }
}
