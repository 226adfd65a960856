/*
 * Declares one contract whose members take recognition inputs together with client id and profile.
 * The inputs are a value row, a source field with its text, a line-item row, a container or a
 * document. The members either return sequences of ISetFieldByValueListResult, a bool or a
 * RecognitionSource, or return nothing.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.ValueLists
{
    public interface IValueListTargetFieldService
    {
        /// <summary>
        /// Both lookup methods yield the same result type: this one starts from a value row and its
        /// column display settings, the other from a source field.
        /// </summary>
        IEnumerable<ISetFieldByValueListResult> GetFieldDataByTargetField(IValueRow valueRow, List<ColumnDisplaySettings> displaySettings, List<ISetFieldByValueListData> setFieldByValueListDataList, int clientId, Profile profile);

        bool SetRowByValueLists(LineItemDataRow lineItemDataRow, Field columnField, RecognitionSource recognitionSourceForNewValues, int clientId);

        /// <summary>
        /// The internal value is typed as object, so any value type or reference can be passed
        /// alongside the field's result text.
        /// </summary>
        IEnumerable<ISetFieldByValueListResult> GetFieldDataBySourceField(Field sourceField, string sourceFieldResultText, object internalValue, List<ISetFieldByValueListData> setFieldByValueListDataList, Profile profile, int clientId);

        void ResetCheckDate();

        /// <summary>
        /// The two overloads differ only in taking a RecognitionContainer or a RecognitionDocument.
        /// </summary>
        void SetFieldsByValueLists(RecognitionContainer recognitionContainer);

        void SetFieldsByValueLists(RecognitionDocument recognitionDocument);

        RecognitionSource GetRecognitionSourceToSet(Profile profile, string externalClientNumber);
    }
}
