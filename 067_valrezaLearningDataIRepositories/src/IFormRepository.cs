/*
 * Disposable repository contract for forms, form templates and form recognition containers, each
 * with insert, update and delete taking whole entities plus id and list getters. Containers can
 * also be built from an IDataReader and filtered by supplier, or by supplier and fingerprint
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.Learning.Domain.Entities.Forms;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IFormRepository : IRepository, IDisposable {
        void InsertForm(Form form);
        void UpdateForm(Form form);
        void DeleteForm(Form form);

        void InsertFormTemplate(FormTemplate formTemplate);
        void UpdateFormTemplate(FormTemplate formTemplate);
        void DeleteFormTemplate(FormTemplate formTemplate);

        void InsertFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer);
        void UpdateFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer);
        void DeleteFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer);

        /// <summary>
        /// These three take a caller-supplied IDataReader instead of an id, yielding one container
        /// or a list.
        /// </summary>
        FormRecognitionContainer CreateFormRecognitionContainerFromReader(IDataReader reader);

        FormRecognitionContainer GetFormRecognitionContainer(IDataReader reader);
        List<FormRecognitionContainer> GetFormRecognitionContainers(IDataReader reader);

        Form GetForm(int id);
        List<Form> GetForms();

        FormTemplate GetFormTemplate(int id);
        List<FormTemplate> GetFormTemplates();
        /// <summary>
        /// Templates can be listed for one form id, besides fetching them by template id or all at
        /// once.
        /// </summary>
        List<FormTemplate> GetFormTemplatesForForm(int formId);

        FormRecognitionContainer GetFormRecognitionContainer(int id);
        List<FormRecognitionContainer> GetFormRecognitionContainers();
        List<FormRecognitionContainer> GetFormRecognitionContainerForSupplier(int supplierId);
        List<FormRecognitionContainer> GetFormRecognitionContainerForSupplierAndFingerprint(int supplierId,
            int fingerprintId);
    }
}
