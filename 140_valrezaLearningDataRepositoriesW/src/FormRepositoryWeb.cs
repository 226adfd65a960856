/*
 * Web-side implementation of IFormRepository. It declares the members the interface requires for
 * forms, form templates and form recognition containers, and its constructor hands the unit of
 * work to RepositoryBase.
 */
using System.Collections.Generic;
using System.Data;
using System;
using valreza.Learning.Domain.Entities.Forms;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning.Data.Repositories.Web {
    public partial class FormRepositoryWeb : RepositoryBase, valreza.Learning.Data.IRepositories.IFormRepository {
        public FormRepositoryWeb(IUnitOfWork unitOfWork):base(unitOfWork) {
        }

        public FormRecognitionContainer CreateFormRecognitionContainerFromReader(IDataReader reader)
        {
            throw new NotImplementedException();
        }

        public void DeleteForm(Form form)
        {
            throw new NotImplementedException();
        }

        public void DeleteFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer)
        {
            throw new NotImplementedException();
        }

        public void DeleteFormTemplate(FormTemplate formTemplate)
        {
            throw new NotImplementedException();
        }

        public Form GetForm(int id)
        {
            throw new NotImplementedException();
        }

        public FormRecognitionContainer GetFormRecognitionContainer(IDataReader reader)
        {
            throw new NotImplementedException();
        }

        public FormRecognitionContainer GetFormRecognitionContainer(int id)
        {
            throw new NotImplementedException();
        }

        public List<FormRecognitionContainer> GetFormRecognitionContainerForSupplier(int supplierId)
        {
            throw new NotImplementedException();
        }

        public List<FormRecognitionContainer> GetFormRecognitionContainerForSupplierAndFingerprint(int supplierId, int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public List<FormRecognitionContainer> GetFormRecognitionContainers()
        {
            throw new NotImplementedException();
        }

        public List<FormRecognitionContainer> GetFormRecognitionContainers(IDataReader reader)
        {
            throw new NotImplementedException();
        }

        public FormTemplate GetFormTemplate(int id)
        {
            throw new NotImplementedException();
        }

        public List<FormTemplate> GetFormTemplates()
        {
            throw new NotImplementedException();
        }

        public List<FormTemplate> GetFormTemplatesForForm(int formId)
        {
            throw new NotImplementedException();
        }

        public List<Form> GetForms()
        {
            throw new NotImplementedException();
        }

        public void InsertForm(Form form)
        {
            throw new NotImplementedException();
        }

        public void InsertFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer)
        {
            throw new NotImplementedException();
        }

        public void InsertFormTemplate(FormTemplate formTemplate)
        {
            throw new NotImplementedException();
        }

        public void UpdateForm(Form form)
        {
            throw new NotImplementedException();
        }

        public void UpdateFormRecognitionContainer(FormRecognitionContainer formRecognitionContainer)
        {
            throw new NotImplementedException();
        }

        public void UpdateFormTemplate(FormTemplate formTemplate)
        {
            throw new NotImplementedException();
        }
    }
}
