/*
 * Removes space characters from text in two ways. As a rule it returns the result directly. As a
 * normalization it hands ProcessCi to the inherited ProcessNormalizdationDelegate, which applies
 * it to the given target.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
  [Serializable]
  public class RemoveBlanks : CaptureIntelligenceBase
  {
    /// <summary>
    /// The service is kept in the inherited CiClassBase.
    /// </summary>
    public RemoveBlanks(CiClassBaseService classBase)
    {
      CiClassBase = classBase;
    }

    /// <summary>
    /// Display name for the class.
    /// </summary>
    public override string ToString()
    {
      return "Leerzeichen entfernen";
    }

    [CiMainMethod(CiType.Rule)]
    [CiCategory("Datum")]
    [CiDescription("Entfernt Leerzeichen")]
    [CiArgument("text", "text", "text", CiFormulaValidity.Fixed, true, null)]
    public string GLÄTTEN2(string text)
    {
      // Only the plain space character is removed, so tabs stay; null and empty input come back as
      // given.
      if (string.IsNullOrEmpty(text)) return text;
      return text.Replace(" ", "");
    }


    [CiMainMethod(CiType.Normalization)]
    [CiMethodValidity(CiMethodValidity.CellFieldFieldFormat, CiMethodValidity.RowFieldFixed, CiMethodValidity.RowFieldFixed, CiMethodValidity.Table
      )]
    [CiArgument("text", "text", "text", CiFormulaValidity.Expression | CiFormulaValidity.Value, true, null)]
    [CiCategory("Datum")]
    [CiDescription("Entfernt Leerzeichen")]
    public void GLÄTTEN(object text)
    {
      // A null target is ignored.
      if (text != null)
      {
        ProcessNormalizdationDelegate(text, ProcessCi);
      } 
    }

    public string ProcessCi(string input)
    {
      // Unlike GLÄTTEN2, a null input becomes an empty string here.
      if (input == null) return "";
      return input.Replace(" ", "");
    }
  }
}
