/*
 * Lets code read field values by name from a RecognitionDocument through IGetFieldText. Both
 * readers first look at a matching cell of the optional table row and then at the document's final
 * results. GetFinalResult is tried before GetFinalResultByInternalName. GetObject returns the
 * InternalValue and GetTextInternal the Text of whatever is found. Unlike
 * DocumentContainerGetFieldTextAdapter, there is no PropertyCollection fallback and no debug
 * logging.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Log;

namespace valreza.Learning.Core.IServices.Programmability;

public class RecognitionDocumentGetFieldTextAdapter : GetFieldTextAdapterBase, IGetFieldText
{
    private readonly RecognitionDocument _recognitionDocument;

    public RecognitionDocumentGetFieldTextAdapter(RecognitionDocument recognitionDocument)
    {
        // A null document is rejected here, so a badly wired adapter fails at construction rather
        // than on its first field read.
        _recognitionDocument = recognitionDocument ?? throw new ArgumentNullException(nameof(recognitionDocument));
    }

    public string ArchiveId => _recognitionDocument.ArchiveId;

    /// <inheritdoc />
    public string Barcode => _recognitionDocument.GetBarcode();

    /// <inheritdoc />
    public string StationName
    {
        get { return LogServiceStationNames.GetStationNameByManagerMode(_recognitionDocument.Mode); }
    }

    /// <inheritdoc />
    public DateTime CreationDate => _recognitionDocument.CreationDate;

    public ManagerMode Mode => _recognitionDocument.Mode;

    /// <inheritdoc />
    public override object GetObject(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null)
    {
        // The first row cell whose display name or internal name equals the argument wins,
        // shadowing any document-level result of that name.
        if (row != null)
        {
            var firstOrDefault = row.GetCellResults()
                .FirstOrDefault(x => x.FieldName == fieldNameOrInternalFieldName
                                     || x.InternalNameOfField == fieldNameOrInternalFieldName);
            if (firstOrDefault != null)
            {
                return firstOrDefault.InternalValue;
            }
        }

        // Name lookup comes before internal-name lookup here, the reverse of the DocumentContainer
        // adapter: a string that names one field and is the internal name of another resolves to
        // the first. Null is returned when neither lookup finds a result.
        var result = _recognitionDocument?.GetFinalResult(fieldNameOrInternalFieldName)
                     ?? _recognitionDocument?.GetFinalResultByInternalName(fieldNameOrInternalFieldName);
        return result?.InternalValue;
    }

    protected override string GetTextInternal(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null)
    {
        if (row != null)
        {
            var firstOrDefault = row.GetCellResults()
                .FirstOrDefault(x => x.FieldName == fieldNameOrInternalFieldName
                    || x.InternalNameOfField == fieldNameOrInternalFieldName);
            if (firstOrDefault != null)
            {
                return firstOrDefault.Text;
            }
        }

        // Same lookup order as GetObject, but returns the result's Text, so a found result with
        // null Text and an unknown field both give null.
        var result = _recognitionDocument?.GetFinalResult(fieldNameOrInternalFieldName)
                     ?? _recognitionDocument?.GetFinalResultByInternalName(fieldNameOrInternalFieldName);
        return result?.Text;
    }
}
