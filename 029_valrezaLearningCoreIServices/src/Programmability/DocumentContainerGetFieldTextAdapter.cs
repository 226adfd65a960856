/*
 * Lets code read field values by name from a DocumentContainer, implementing IGetFieldText on top
 * of GetFieldTextAdapterBase. GetObject and GetTextInternal look in the same order and stop at the
 * first hit. They check a matching cell of the optional table row, then a header result found by
 * internal name, then one found by GetResult, then the container's PropertyCollection. ArchiveId,
 * Barcode, StationName, CreationDate and Mode are read from the wrapped container on every access,
 * so nothing is cached and each reflects the container's current state.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices.Log;

namespace valreza.Learning.Core.IServices.Programmability;

public class DocumentContainerGetFieldTextAdapter : GetFieldTextAdapterBase, IGetFieldText
{
    /// <summary>
    /// Held for the adapter's lifetime; the constructor does not check it for null, so a null
    /// container only fails when a member is first read.
    /// </summary>
    private readonly DocumentContainer _documentContainer;

    public DocumentContainerGetFieldTextAdapter(DocumentContainer documentContainer)
    {
        _documentContainer = documentContainer;
    }

    public string ArchiveId => _documentContainer.Header.DocumentId.ToString() ?? "";

    /// <inheritdoc />
    public string Barcode => _documentContainer.Barcode;

    /// <inheritdoc />
    public string StationName
    {
        // Derived from the container's Mode on every read, so the station name follows any later
        // change of mode.
        get { return LogServiceStationNames.GetStationNameByManagerMode(_documentContainer.Mode); }
    }

    /// <inheritdoc />
    public DateTime CreationDate => _documentContainer.PropCreationTime;

    public ManagerMode Mode => _documentContainer.Mode;

    /// <inheritdoc />
    public override object GetObject(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null)
    {
        // Row cells are checked before the header, so inside a table row a cell shadows a header
        // field with the same name; a cell matches on either its display name or its internal
        // name, and only the first match is used.
        if (row != null)
        {
            var firstOrDefault = row.GetCellResults()
                .FirstOrDefault(x => x.FieldName == fieldNameOrInternalFieldName || x.InternalNameOfField == fieldNameOrInternalFieldName);
            if (firstOrDefault != null)
            {
                DebugCTTools.WriteLine4Debug(
                    $"Load InternalValue {fieldNameOrInternalFieldName}={firstOrDefault.InternalValue} by Row {row.Id}"
                );
                return firstOrDefault.InternalValue;
            }
        }



        // Internal-name lookup is tried before GetResult, so if one string is the internal name of
        // one field and the name of another, the first field's value is returned.
        var documentField = _documentContainer.GetResultByInternalName(fieldNameOrInternalFieldName);

        if (documentField != null)
        {
            DebugCTTools.WriteLine4Debug(
                $"Load InternalValue {fieldNameOrInternalFieldName}={documentField.InternalValue} by Header");
            return documentField.InternalValue;
        }

        documentField = _documentContainer.GetResult(fieldNameOrInternalFieldName);
        if (documentField != null)
        {
            DebugCTTools.WriteLine4Debug(
                $"Load InternalValue {fieldNameOrInternalFieldName}={documentField.InternalValue} by Header");
            return documentField.InternalValue;
        }

        // ContainsKey guards the indexer, so an unknown key falls through to null instead of
        // throwing.
        if (_documentContainer.PropertyCollection.ContainsKey(fieldNameOrInternalFieldName))
        {
            var doctypeProperty = _documentContainer.PropertyCollection[fieldNameOrInternalFieldName];
            DebugCTTools.WriteLine4Debug(
                $"Load InternalValue {fieldNameOrInternalFieldName}={doctypeProperty.Value} by PropertyCollection");
            return doctypeProperty.Value;
        }

        return null;
    }

    protected override string GetTextInternal(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null)
    {
        if (row != null)
        {
            var firstOrDefault = row.GetCellResults()
                .FirstOrDefault(x => x.FieldName == fieldNameOrInternalFieldName || x.InternalNameOfField == fieldNameOrInternalFieldName);
            if (firstOrDefault != null)
            {
                DebugCTTools.WriteLine4Debug(
                    $"Load Text {fieldNameOrInternalFieldName}={firstOrDefault.Text} by Row {row.Id}");
                return firstOrDefault.Text;
            }
        }

        var documentField = _documentContainer.GetResultByInternalName(fieldNameOrInternalFieldName);

        // For a header field whose value is an IValueRow, the row's DisplayValue is returned in
        // place of the field's Text; this only happens on the internal-name lookup and writes no
        // debug line.
        if (documentField?.InternalValue != null && documentField.InternalValue is IValueRow)
            return (documentField.InternalValue as IValueRow).DisplayValue;

        if (documentField != null)
        {
            DebugCTTools.WriteLine4Debug("Load Text " + fieldNameOrInternalFieldName + "=" + documentField.Text + " by Header");
            return documentField.Text;
        }

        documentField = _documentContainer.GetResult(fieldNameOrInternalFieldName);

        if (documentField != null)
        {
            DebugCTTools.WriteLine4Debug("Load Text " + fieldNameOrInternalFieldName + "=" + documentField.Text + " by Header");
            return documentField.Text;
        }

        if (_documentContainer.PropertyCollection.ContainsKey(fieldNameOrInternalFieldName))
        {
            var doctypeProperty = _documentContainer.PropertyCollection[fieldNameOrInternalFieldName];
            DebugCTTools.WriteLine4Debug(
                $"Load Text {fieldNameOrInternalFieldName}={doctypeProperty.Value} by PropertyCollection");
            // A property that exists but holds null yields an empty string, while a missing key
            // yields null, so callers can tell found-but-empty from absent.
            return doctypeProperty.Value?.ToString() ?? "";
        }

        return null;
    }
}
