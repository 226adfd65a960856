/*
 * Declares what a programmability implementation offers on the current document: identifiers such
 * as barcode, archive id, doctype id, client id and manager mode; reading and writing field values
 * and validity by field id or Field; and lookups in value list columns. It extends
 * IGetFieldResult, so implementers also provide field results by name.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Programmability
{
    public interface IProgrammabilityBase : IGetFieldResult
    {
        #region fields
        #endregion
        #region constructors and destructors
        #endregion
        #region methods

        int ClientId { get; }

        string GetBarcode();

        string GetArchiveId();
        
        /// <summary>
        /// Needed for BusinessProcessing at the backside
        /// </summary>
        /// <returns></returns>
        int GetDoctypeId();
        
        /// <summary>
        /// Needed for BusinessProcessing at the backside
        /// </summary>
        /// <returns></returns>
        ManagerMode GetManagerMode();
        
        /// <summary>
        /// Needed for BusinessProcessing at the backside
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        object GetFieldValue(int fieldId);

        /// <summary>
        /// Takes a check value, the column to compare, the value list name and the column whose
        /// values come back as a list of objects.
        /// </summary>
        List<object> GetColumnValuesFromValueList(string checkValue, string columnName, string valueListName, string returnColumn);

        /// <summary>
        /// Returns the field's ValidityContainer and hands back its internal value through the out
        /// parameter.
        /// </summary>
        ValidityContainer GetValidityAndValue(string internalName, out object internalValue);

        string GetSenderName();

        DocumentField GetOrCreateFieldResult(string internalName);

        /// <summary>
        /// Callers that omit the row and table ids pass -1 for both, and RecognitionSource.Unknown
        /// as the source.
        /// </summary>
        void SetFieldValue(     
            int fieldId,
            object internalValue,
            ValidityContainer state = null,
            int rowId = -1,
            int tableId = -1,
            RecognitionSource recognitionSource = RecognitionSource.Unknown);
        /// <summary>
        /// Overload keyed by Field and text; internalValue, validity and onlyIfNotCompleted are
        /// optional, and onlyIfNotCompleted defaults to false.
        /// </summary>
        void SetFieldValue(
            Field field,
            string text,
            object internalValue = null,
            bool onlyIfNotCompleted = false,
            ValidityContainer validity = null,
            int rowId = -1,
            int tableId = -1,
            RecognitionSource recognitionSource = RecognitionSource.Unknown);
        
        /// <summary>
        /// Row and table ids default to -1, as in SetFieldValue.
        /// </summary>
        void SetFieldValidity(int fieldId, ValidityContainer validityContainer, int rowId = -1, int tableId = -1);

        ISimpleRecognitionResult GetSimpleRecognitionResult(string internalName);
        #endregion
        #region properties
        #endregion
    }
}
