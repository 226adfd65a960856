using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.ValueObjects.Recognition;

// ReSharper disable once CheckNamespace
namespace valreza.Learning.Core.IServices
{
    public interface IRecognizeDoctypeByBarcode : IService
    {
        /// <summary>
        /// Sets the doctype of a RecognitionContainer by barcode, choosing from the doctype list
        /// passed in for the profile, and returns a bool.
        /// </summary>
        bool SetDoctypeByBarcode(RecognitionContainer container, List<Doctype> doctypesForProfile);
    }
}
