/*
 * Holds one XML text value that no schema field mapping consumed, with its line position when it
 * lies inside a line item.
 */
using valreza.ElectronicDataInterchange.SchemaMapper;

// ReSharper disable once CheckNamespace
namespace valreza.ElectronicDataInterchange.SchemaMapper
{
   public class UnmappedXmlValue
   {
      public UnmappedXmlValue(string value)
      {
         Value = value;
      }

      /// <summary>
      /// Stays empty for header-level values; the collector sets it together with IsLineItemField
      /// when the node carries position attributes.
      /// </summary>
      public string LinePositionNo { get; set; } = string.Empty;

      public string Value { get; set; }

      public bool IsLineItemField { get; set; }
   }
}
