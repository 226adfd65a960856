/*
 * Lets code read field values of a ValidationInputContainer by name through IGetFieldText. Both
 * readers return null at once for a null, empty or whitespace name. Otherwise they prefer a
 * matching cell of the optional table row and then fall back to the container. The container
 * lookups differ: GetObject uses GetByInternalNameOfField, while GetTextInternal uses
 * GetByPropName.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Core.IServices.Log;

namespace valreza.Learning.Core.IServices.Programmability;

public class ValidationInputContainerGetFieldTextAdapter : GetFieldTextAdapterBase, IGetFieldText
{
    private readonly ValidationInputContainer _validationInputContainer;

    private string _barcode;

    public ValidationInputContainerGetFieldTextAdapter(ValidationInputContainer validationInputContainer)
    {
        _validationInputContainer = validationInputContainer;
    }

    public string ArchiveId => _validationInputContainer.DocumentId.ToString() ?? "";

    /// <inheritdoc />
    public string Barcode => _validationInputContainer.Barcode;

    /// <inheritdoc />
    public string StationName
    {
        get { return LogServiceStationNames.GetStationNameByManagerMode(_validationInputContainer.Mode); }
    }

    /// <inheritdoc />
    public DateTime CreationDate => _validationInputContainer.CreationDate;
    public ManagerMode Mode => _validationInputContainer.Mode;

    /// <inheritdoc />
    public override object GetObject(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null)
    {
        // Blank names are rejected before any lookup, so a blank argument never matches a row cell
        // whose name is also empty.
        if (string.IsNullOrWhiteSpace(fieldNameOrInternalFieldName)) return null;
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

        // Only the internal field name is used here, with no lookup by display name; an unknown
        // name gives null.
        var simpleValidationInputField =
            _validationInputContainer.GetByInternalNameOfField(fieldNameOrInternalFieldName);
        return simpleValidationInputField?.Value;
    }

    protected override string GetTextInternal(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null)
    {
        if (string.IsNullOrWhiteSpace(fieldNameOrInternalFieldName)) return null;
        if (row != null)
        {
            var firstOrDefault = row.GetCellResults()
                .FirstOrDefault(x => x.FieldName == fieldNameOrInternalFieldName
                    || x.InternalNameOfField == fieldNameOrInternalFieldName);
            if (firstOrDefault != null)
            {
                // Row text is built from the cell's InternalValue rather than from a Text
                // property, and a cell holding null gives an empty string, not null.
                return firstOrDefault.InternalValue?.ToString() ?? "";
            }
        }

        var simpleValidationInputField = _validationInputContainer.GetByPropName(fieldNameOrInternalFieldName);

        // Null means no such field was found, while a field holding a null value yields an empty
        // string.
        if (simpleValidationInputField == null) return null;
        return simpleValidationInputField.Value?.ToString() ?? "";
    }
}
