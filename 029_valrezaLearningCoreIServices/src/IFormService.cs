/*
 * Declares persistence and recognition for forms. Insert, Update, Delete and InsertOrUpdate are
 * each overloaded for Form, FormTemplate and FormRecognitionContainer, and each entity can be
 * fetched by id or as a full list. Templates are listed by form id and containers by supplier,
 * optionally with a fingerprint. RecognizeForm runs a container against a MultiPageResultReader
 * and yields FormRecognitionResults.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Forms;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices
{
  public interface IFormService : IService
  {
    void Insert(Form form);
    void Update(Form form);
    void Delete(Form form);

    void Insert(FormTemplate formTemplate);
    void Update(FormTemplate formTemplate);
    void Delete(FormTemplate formTemplate);

    /// <summary>
    /// Overload resolution uses the argument's static type, so a variable typed as
    /// FormRecognitionContainer reaches this overload rather than the Form or FormTemplate one.
    /// </summary>
    void Insert(FormRecognitionContainer formRecognitionContainer);
    void Update(FormRecognitionContainer formRecognitionContainer);
    void Delete(FormRecognitionContainer formRecognitionContainer);

    Form GetForm(int id);
    List<Form> GetForms();

    FormTemplate GetFormTemplate(int id);
    List<FormTemplate> GetFormTemplates();

    FormRecognitionContainer GetFormRecognitionContainer(int id);
    List<FormRecognitionContainer> GetFormRecognitionContainers();

    List<FormTemplate> GetFormTemplatesForForm(int formId);
    List<FormRecognitionContainer> GetFormRecognitionContainerForSupplier(int supplierId);
    /// <summary>
    /// Container queries by supplier come in three forms: without a fingerprint filter, with
    /// fingerprint null, or with a given fingerprint id.
    /// </summary>
    List<FormRecognitionContainer> GetFormRecognitionContainerForSupplierFingerprintNull(int supplierId);
    List<FormRecognitionContainer> GetFormRecognitionContainerForSupplierAndFingerprint(int supplierId, int fingerprintId);

    void InsertOrUpdate(Form form);
    void InsertOrUpdate(FormTemplate formTemplate);
    void InsertOrUpdate(FormRecognitionContainer formRecognitionContainer);

    FormRecognitionResults RecognizeForm(FormRecognitionContainer formRecognitionContainer, MultiPageResultReader reader);
  }
}
