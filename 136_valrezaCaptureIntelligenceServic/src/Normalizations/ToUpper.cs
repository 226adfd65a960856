/*
 * Converts text to upper case as a normalization: the object target goes to the inherited
 * ProcessNormalizdationDelegate together with ProcessCi.
 */
using System;
using System.Xml.Serialization;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
  [Serializable]
  public class ToUpper : CaptureIntelligenceBase
  {
    /// <summary>
    /// The service is kept in the inherited CiClassBase.
    /// </summary>
    public ToUpper(CiClassBaseService classBase)
    {
      CiClassBase = classBase;
    }

    public override string ToString()
    {
      return "Text in Großbuchstaben";
    }

    [CiMainMethod(CiType.Normalization)]
    [CiMethodValidity(CiMethodValidity.CellFieldFieldFormat, CiMethodValidity.RowFieldFixed, CiMethodValidity.RowFieldFixed, CiMethodValidity.Table
      )]
    [CiArgument("text", "text", "text", CiFormulaValidity.Expression | CiFormulaValidity.Value, true, null)]
    [CiCategory("Datum")]
    [CiDescription("Text in Großbuchstaben")]
    public void GROSSBUCHSTABEN(object text)
    {
      // A null target is ignored.
      if (text != null)
      {
        ProcessNormalizdationDelegate(text, ProcessCi);           
      }
    }

    private string ProcessCi(string text)
    {
      // Null or empty text is returned as given; otherwise ToUpper() follows the current culture's
      // casing rules.
      if (!string.IsNullOrEmpty(text))
        return text.ToUpper();
      return text;
    }
  }
}
