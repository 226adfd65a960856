/*
 * Holds one field mapping: an internal field name paired with a schema field name, flagged for
 * whether the field belongs to line items rather than to the document header.
 */
namespace valreza.ElectronicDataInterchange.SchemaMapper.Model
{
  public class CaptureThisFieldMapping
  {
    public string        InternalFieldName { get; set; }
    public string        SchemaFieldName   { get; set; }
    public bool IsLineItemField { get; set; }

    public override string ToString()
    {
      // Yields, for example, "InternalFieldName: PositionNumber, SchemaFieldName: X,
      // IsLineItemField: True"; the mapping passes embed this text in their log messages.
      return $"{nameof (InternalFieldName)}: {InternalFieldName}, {nameof (SchemaFieldName)}: {SchemaFieldName}, {nameof (IsLineItemField)}: {IsLineItemField}";
    }
  }
}
