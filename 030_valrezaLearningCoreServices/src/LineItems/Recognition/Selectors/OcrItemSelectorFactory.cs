/*
 * Picks which OcrItemSelector subclass handles a column, either from a whole Field or from a
 * single FieldType. The checks run in a fixed order, and the first match wins.
 */
using System;
using valreza.AF.Common.Recognition;
using valreza.Learning.Domain.Entities.CI;
using FieldType = valreza.Learning.Domain.Entities.CI.FieldType;
using valreza.Learning.Domain.Entities.Recognition;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services.LineItems.Recognition.Selectors
{
  public class OcrItemSelectorFactory
  {
    /// <summary>
    /// A null column gets the default selector. An amount or number column other than "Discount",
    /// or one that is named or typed as an article number, gets the amount selector. A column with
    /// a description, text or sentence field type, a value list, or the name "Description" gets the
    /// description selector, and anything else gets the default one. Because of this order, a
    /// "Discount" column with a value list gets the description selector.
    /// </summary>
    public OcrItemSelector Create(Field column, Alignment alignment)
    {
      if (column == null)
      {
        return new DefautOcrItemSelector(alignment);
      }

      if (column.IsAmountOrNumberType() && column.InternalName != "Discount")
      {
        return new AmountOrNumberOcrItemSelector(alignment);
      }

      if (column.InternalName == "ArticleNo" || column.InternalName == "ArticleNo2" ||
          column.InternalName == "ArticleNo3" || column.FieldTypes.Any(fieldType => fieldType.InternalName == InternalNameFieldtypeMapper.ArticleNo))
      {
        return new AmountOrNumberOcrItemSelector(alignment);
      }

      if (column.FieldTypes.Any(fieldType => fieldType.InternalName == "Description" ||
                                             fieldType.InternalName == "Text" ||
                                             fieldType.InternalName == "Sentence") ||
          (column.ValueLists != null && column.ValueLists.Any()) || column.InternalName == "Description")
      {
        return new DescriptionOcrItemSelector(alignment);
      }

      return new DefautOcrItemSelector(alignment);
    }

    public OcrItemSelector Create(FieldType fieldType, Alignment alignment)
    {
      // Unlike the Field overload, a null field type is an error here rather than a reason to fall
      // back to the default selector.
      if (fieldType == null) throw new ArgumentNullException("fieldType");


      // Only the internal name is checked, so currency, amount, number and article-number types
      // all share the amount selector.
      if (fieldType.InternalName == "Currency" ||
          fieldType.InternalName == "Amount" ||
          fieldType.InternalName == "Number" ||
          fieldType.InternalName == InternalNameFieldtypeMapper.ArticleNo)
      {
        return new AmountOrNumberOcrItemSelector(alignment);
      }

      if (fieldType.InternalName == "Description" ||
          fieldType.InternalName == "Text" ||
          fieldType.InternalName == "Sentence")
      {
        return new DescriptionOcrItemSelector(alignment);
      }

      return new DefautOcrItemSelector(alignment);
    }
  }
}
